/*
 * Reads and writes per-day total exchange amount rows through an Entity Framework Core context,
 * keyed by exchange meta id, exchange date and season id. Every method catches exceptions and
 * turns them into a failed Result with SqlOperateError2 instead of throwing. The find-or-create
 * lookup inserts a zero-amount row through add when none exists, and increaseDailyAmount then
 * bumps that row's DailyAmount in memory and persists it. All methods share one context, so each
 * SaveChangesAsync also flushes any other changes pending in it.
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

public class PlanetItemExchangeOrderAmountTotalLimitRepo 
{
    /// <summary>
    /// Injected context shared by every method; its change tracker decides which columns each save
    /// writes.
    /// </summary>
    private readonly MetaverseBrokerDbContext m_db_context;

    public PlanetItemExchangeOrderAmountTotalLimitRepo(MetaverseBrokerDbContext dbContext)
    {
        m_db_context = dbContext;
    }

    public async Task<Result> add(PlanetItemExchangeOrderAmountTotalLimit limit, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            m_db_context.PlanetItemExchangeOrderAmountTotalLimits.Add(limit);
            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
        }

        return result;
    }

    public async Task<Result> update(PlanetItemExchangeOrderAmountTotalLimit limit, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            // Update marks every property modified, so the whole row is written, not only the
            // changed columns.
            m_db_context.PlanetItemExchangeOrderAmountTotalLimits.Update(limit);
            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
        }

        return result;
    }

    public async Task<Result> increaseDailyAmount(PlanetItemExchangeOrderAmountTotalLimit limit, int increaseAmount, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            // The increment is applied to the passed entity before saving and stays in memory even
            // if the save below throws; for example, DailyAmount 5 with increaseAmount 3 becomes
            // 8.
            limit.DailyAmount += increaseAmount;

            var entity = m_db_context.Entry(limit);
            // Flags only DailyAmount as changed, so for a tracked row the save writes just that
            // column.
            entity.Property(x => x.DailyAmount).IsModified = true;

            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
        }

        return result;
    }

    public async Task<Result> delete(PlanetItemExchangeOrderAmountTotalLimit limit, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            m_db_context.PlanetItemExchangeOrderAmountTotalLimits.Remove(limit);
            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
        }

        return result;
    }

    public async Task<(Result, PlanetItemExchangeOrderAmountTotalLimit?)> findByExchangeMetaAndDateOrCreate(string exchangeMetaId, DateOnly exchangeDate, string seasonId, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            // Matches on all three keys; FirstOrDefaultAsync yields null when no row exists, and
            // the first match if several do.
            var limit = await m_db_context.PlanetItemExchangeOrderAmountTotalLimits.Where(x => x.ExchangeMetaId == exchangeMetaId && x.ExchangeDate == exchangeDate && x.SeasonId == seasonId).FirstOrDefaultAsync(cancellationToken);
            if (limit == null)
            {
                limit = new PlanetItemExchangeOrderAmountTotalLimit()
                {
                    ExchangeMetaId = exchangeMetaId,
                    ExchangeDate = exchangeDate,
                    SeasonId = seasonId,
                    DailyAmount = 0
                };

                // The insert's Result replaces the empty one; on failure the new, unsaved entity
                // is still returned with it.
                result = await add(limit, cancellationToken);
            }
            return (result, limit);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
            return (result, null);
        }
    }

    public async Task<(Result, PlanetItemExchangeOrderAmountTotalLimit?)> findByExchangeMetaAndDate(string exchangeMetaId, DateOnly exchangeDate, string seasonId, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            var limit = await m_db_context.PlanetItemExchangeOrderAmountTotalLimits.Where(x => x.ExchangeMetaId == exchangeMetaId && x.ExchangeDate == exchangeDate && x.SeasonId == seasonId).FirstOrDefaultAsync(cancellationToken);
            // A missing row returns a successful Result with a null limit, so callers must check
            // both.
            return (result, limit);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SqlOperateError2, e.Message);
            return (result, null);
        }
    }
}
