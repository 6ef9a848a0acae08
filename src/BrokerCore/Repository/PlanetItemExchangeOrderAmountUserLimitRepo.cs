/*
 * Keeps per-user, per-day exchange amount rows the same way as the total limit repository, adding
 * the user guid to the lookup key of exchange meta id, exchange date and season id. Exceptions
 * become a failed Result rather than propagating: add, update and delete report SqlOperateError1,
 * while both finds report SqlOperateError2. The find-or-create method inserts a zero-amount row
 * when none matches, and increaseDailyAmount adds to DailyAmount and saves through update.
 */
using BrokerCore.DbEntity;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using ServerCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrokerCore.Repository;

public class PlanetItemExchangeOrderAmountUserLimitRepo 
{
    /// <summary>
    /// One injected context for all methods; each SaveChangesAsync flushes every change pending in
    /// it.
    /// </summary>
    private readonly MetaverseBrokerDbContext m_db_context;

    public PlanetItemExchangeOrderAmountUserLimitRepo(MetaverseBrokerDbContext dbContext)
    {
        m_db_context = dbContext;
    }

    public async Task<Result> add(PlanetItemExchangeOrderAmountUserLimit limit, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            m_db_context.PlanetItemExchangeOrderAmountUserLimits.Add(limit);
            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError1, e.Message);
        }

        return result;
    }

    public async Task<Result> update(PlanetItemExchangeOrderAmountUserLimit limit, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            // Update marks every property modified, so the whole row is written.
            m_db_context.PlanetItemExchangeOrderAmountUserLimits.Update(limit);
            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError1, e.Message);
        }

        return result;
    }

    public async Task<Result> delete(PlanetItemExchangeOrderAmountUserLimit limit, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            m_db_context.PlanetItemExchangeOrderAmountUserLimits.Remove(limit);
            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError1, e.Message);
        }

        return result;
    }

    public async Task<(Result, PlanetItemExchangeOrderAmountUserLimit?)> findByUserAndDate(
        string exchangeMetaId, string userGuid, DateOnly exchangeDate, string seasonId, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            // All four keys must match; the result is null when no row exists.
            var limit = await m_db_context.PlanetItemExchangeOrderAmountUserLimits.Where(x =>
                x.ExchangeMetaId == exchangeMetaId && x.ExchangeDate == exchangeDate && x.SeasonId == seasonId &&
                x.UserGuid == userGuid).FirstOrDefaultAsync(cancellationToken);

            return (result, limit);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
            return (result, null);
        }
    }

    /// <summary>
    /// Has no try/catch of its own, so only exceptions raised inside update are turned into a
    /// failed Result; the cancellation token here has no default.
    /// </summary>
    public async Task<Result> increaseDailyAmount(PlanetItemExchangeOrderAmountUserLimit userLimit, int increaseAmount, CancellationToken cancellationToken)
    {
        // Example: DailyAmount 2 plus increaseAmount 5 gives 7 in memory before any save, and it
        // stays 7 if the save fails.
        userLimit.DailyAmount += increaseAmount;

        var entry = m_db_context.Entry(userLimit);
        // Update below marks all properties modified anyway, so the whole row is written, not just
        // DailyAmount.
        entry.Property(x => x.DailyAmount).IsModified = true;

        return await update(userLimit, cancellationToken);
    }

    public async Task<(Result, PlanetItemExchangeOrderAmountUserLimit?)> findByExchangeMetaAndDateOrCreate(
        string orderExchangeMetaId, string orderUserGuid, DateOnly exchangeDate, string orderSeasonId, CancellationToken cancellationToken)
    {
        var result = new Result();
        try
        {
            var limit = await m_db_context.PlanetItemExchangeOrderAmountUserLimits.Where(x =>
                x.ExchangeMetaId == orderExchangeMetaId && x.ExchangeDate == exchangeDate && x.SeasonId == orderSeasonId &&
                x.UserGuid == orderUserGuid).FirstOrDefaultAsync(cancellationToken);
            if (limit == null)
            {
                limit = new PlanetItemExchangeOrderAmountUserLimit()
                {
                    ExchangeMetaId = orderExchangeMetaId,
                    UserGuid = orderUserGuid,
                    ExchangeDate = exchangeDate,
                    SeasonId = orderSeasonId,
                    DailyAmount = 0
                };

                // The add Result is returned with the new entity even when the insert failed, so
                // callers should check the Result before using the row.
                result = await add(limit, cancellationToken);
            }
            return (result, limit);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
            // Only the lookup or an exception thrown outside add lands here, since add catches its
            // own failures.
            return (result, null);
        }
    }
}
