/*
 * Creates product-type orders without touching any currency. Inside an EF Core execution strategy
 * and SQL transaction, it checks the daily limits, inserts the order, raises the total and
 * per-user daily amounts by ExchangeMetaAmount, and commits. Unlike the currency strategy, it
 * catches any failure, rolls back and returns it as a Result with the NotFoundExchangeItemStrategy
 * code and the exception message.
 */
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Repository;
using BrokerCore.Repository.Context;
using MetaAssets;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace BrokerCore.Services
{

    public class ProductExchangeCreationStrategy : IOrderCreationStrategy
    {
        private readonly MetaverseBrokerDbContext                         m_broker_db_context;
        private readonly PlanetItemExchangeOrderAmountTotalLimitRepo      m_planet_item_exchange_order_amount_total_limit;
        private readonly PlanetItemExchangeOrderAmountUserLimitRepo       m_planet_item_exchange_order_amount_user_limit;
        private readonly PlanetItemExchangeOrderRepo                      m_planet_item_exchange_repo;
    
        public ProductExchangeCreationStrategy(MetaverseBrokerDbContext brokerDbContext,
                                           PlanetItemExchangeOrderAmountTotalLimitRepo  planetItemExchangeOrderAmountTotalLimit,
                                           PlanetItemExchangeOrderAmountUserLimitRepo   planetItemExchangeOrderAmountUserLimit,
                                           PlanetItemExchangeOrderRepo        planetItemExchangeRepo)
        {
            m_broker_db_context = brokerDbContext;
            m_planet_item_exchange_order_amount_total_limit = planetItemExchangeOrderAmountTotalLimit;
            m_planet_item_exchange_order_amount_user_limit  = planetItemExchangeOrderAmountUserLimit;
            m_planet_item_exchange_repo                     = planetItemExchangeRepo;
        }
        public async Task<(Result result, PlanetItemExchangeOrder order)>
        createOrder(PlanetItemExchangeOrder order, string planetServerType, PlanetItemExchangePolicyMetaData exchangePolicy, CancellationToken cancellationToken = default)
        {
            var strategy = m_broker_db_context.Database.CreateExecutionStrategy();
            var execute_result = await strategy.ExecuteAsync(async () =>
            {
                // Holds the daily limit check result. By the time it is returned it has passed its
                // guard.
                Result? result = null;
                await using IDbContextTransaction transaction = await m_broker_db_context.Database.BeginTransactionAsync(cancellationToken);
                try
                {
                    var daily_limit_checker = new DailyAmountLimitChecker(m_planet_item_exchange_order_amount_total_limit, m_planet_item_exchange_order_amount_user_limit);
                    var (dailyLimitCheckResult, total_limit, user_limit)  = await daily_limit_checker.dailyLimitCheck(order, exchangePolicy, cancellationToken);
                    result = dailyLimitCheckResult;
                    // The insert comes before the limit result is checked. A failing check throws,
                    // and the catch block rolls the insert back.
                    Guard.Against.resultFail(await m_planet_item_exchange_repo.add(order, cancellationToken));

                    Guard.Against.resultFail(result);
                    Guard.Against.isNull(total_limit, ServerErrorCode.FailedGetPlanetItemExchangeOrder, "PlanetItemExchangeOrderAmountTotalLimit not found");
                    Guard.Against.isNull(user_limit, ServerErrorCode.FailedGetPlanetItemExchangeOrder, "PlanetItemExchangeOrderAmountUserLimit not found");


                    // The daily counters grow by the number of exchanges requested, within the
                    // same transaction as the order insert.
                    Guard.Against.resultFail(await m_planet_item_exchange_order_amount_total_limit.increaseDailyAmount(total_limit, order.ExchangeMetaAmount, cancellationToken));
                    Guard.Against.resultFail(await m_planet_item_exchange_order_amount_user_limit.increaseDailyAmount(user_limit, order.ExchangeMetaAmount, cancellationToken));

                    await transaction.CommitAsync(cancellationToken);
                }
                catch(Exception ex)
                {
                    // Skips rollback when the underlying transaction no longer holds a connection,
                    // as after a commit.
                    if (transaction.GetDbTransaction().Connection != null)
                    {
                        await transaction.RollbackAsync(cancellationToken);
                    }
                    // Because the error is returned rather than thrown, the execution strategy
                    // sees a normal completion and does not retry.
                    return new Result
                    {
                        ErrorCode = ServerErrorCode.NotFoundExchangeItemStrategy,
                        ResultString = "ProductExchangeCreationStrategy Transaction Error => " + ex.Message
                    };
                }
                return result;
            });
            return (execute_result, order);
        }
    }
}
