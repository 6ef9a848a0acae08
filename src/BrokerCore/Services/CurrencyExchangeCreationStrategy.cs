/*
 * Creates currency-type exchange orders. Inside an EF Core execution strategy and SQL transaction,
 * it checks the daily limits, inserts the order, spends sapphire from the user's DynamoDB balance
 * through CurrencyControlHelper, raises the total and per-user daily amounts, and commits. If
 * anything fails after the spend, the catch block spends the negated amount, rolls back the SQL
 * work and rethrows. Only when the policy's reward item is sapphire does a successful commit also
 * start an echo system event. The user's account id, guid and nickname are read from the shared
 * PlanetUserEntity.
 */
using BrokerCore.Common;
using BrokerCore.Entity;
using BrokerCore.Repository;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using MetaAssets;
using ServerCommon;
using ServerCommon.EchoSystem.Models;
using ServerCore;
using BrokerCore.DbEntity;

namespace BrokerCore.Services
{
    public class CurrencyExchangeCreationStrategy : IOrderCreationStrategy
    {
        /// <summary>
        /// User whose account attributes supply the guid for the spend and the identity for the
        /// event payload.
        /// </summary>
        private readonly PlanetUserEntity                                 m_planet_user_entity;
        private readonly MetaverseBrokerDbContext                         m_broker_db_context;
        private readonly PlanetItemExchangeOrderRepo                      m_planet_item_exchange_repo;
        private readonly PlanetItemExchangeOrderAmountTotalLimitRepo      m_planet_item_exchange_order_amount_total_limit;
        private readonly PlanetItemExchangeOrderAmountUserLimitRepo       m_planet_item_exchange_order_amount_user_limit;
        /// <summary>
        /// Taken from the server logic at construction and handed to CurrencyControlHelper before
        /// each spend.
        /// </summary>
        private readonly DynamoDbClient                                   m_dynamo_db_client;
        private readonly EchoSystemService                                m_echo_system_service;
        /// <summary>
        /// May be null, since the constructor parameter is optional, so every use goes through the
        /// null-conditional operator.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<CurrencyExchangeCreationStrategy> m_logger;


        /// <summary>
        /// serverLogic is used only to obtain the DynamoDB client; it is not kept.
        /// </summary>
        public CurrencyExchangeCreationStrategy(IServerLogic                       serverLogic,
                                                PlanetUserEntity                   planetUserEntity,
                                                MetaverseBrokerDbContext           brokerDbContext,
                                                PlanetItemExchangeOrderRepo        planetItemExchangeRepo,
                                                PlanetItemExchangeOrderAmountTotalLimitRepo  planetItemExchangeOrderAmountTotalLimit,
                                                PlanetItemExchangeOrderAmountUserLimitRepo   planetItemExchangeOrderAmountUserLimit,
                                                EchoSystemService                  echoSystemService,
                                                Microsoft.Extensions.Logging.ILogger<CurrencyExchangeCreationStrategy>? logger = null)
        {
            m_planet_user_entity                              = planetUserEntity;
            m_broker_db_context                               = brokerDbContext;
            m_planet_item_exchange_repo                       = planetItemExchangeRepo;
            m_planet_item_exchange_order_amount_total_limit   = planetItemExchangeOrderAmountTotalLimit;
            m_planet_item_exchange_order_amount_user_limit    = planetItemExchangeOrderAmountUserLimit;
            m_dynamo_db_client                                = serverLogic.getDynamoDbClient();
            m_echo_system_service                             = echoSystemService;
            m_logger                                          = logger;
        }

        public async Task<(Result result, PlanetItemExchangeOrder order)>
        createOrder(PlanetItemExchangeOrder order, string planetServerType, PlanetItemExchangePolicyMetaData exchangePolicy, CancellationToken cancellationToken = default)
        {
            var exchange_amount   = order.ExchangeMetaAmount;


            // EF Core needs a user-started transaction to run inside the execution strategy's
            // delegate. A retrying strategy may rerun the whole lambda after a transient failure.
            var strategy = m_broker_db_context.Database.CreateExecutionStrategy();
            var execute_result = await strategy.ExecuteAsync(async () =>
            {
                Result transaction_result = new();
                // Records whether DynamoDB was already charged, so the catch block refunds only a
                // spend that happened.
                var currency_updated = false;
                await using IDbContextTransaction transaction = await m_broker_db_context.Database.BeginTransactionAsync(cancellationToken);
                try
                {
                    var daily_limit_checker = new DailyAmountLimitChecker(m_planet_item_exchange_order_amount_total_limit, m_planet_item_exchange_order_amount_user_limit);
                    var (result, total_limit, user_limit)  = await daily_limit_checker.dailyLimitCheck(order, exchangePolicy, cancellationToken);
                    // The order is inserted before the limit result is checked. A failing check
                    // then throws, and the rollback removes the insert.
                    Guard.Against.resultFail(await m_planet_item_exchange_repo.add(order, cancellationToken));

                    Guard.Against.resultFail(result);
                    Guard.Against.isNull(total_limit, ServerErrorCode.FailedGetPlanetItemExchangeOrder, "PlanetItemExchangeOrderAmountTotalLimit not found");
                    Guard.Against.isNull(user_limit, ServerErrorCode.FailedGetPlanetItemExchangeOrder, "PlanetItemExchangeOrderAmountUserLimit not found");

                    // The spend goes to DynamoDB through CurrencyControlHelper and is not covered
                    // by the SQL transaction rollback, so the catch block gives it back.
                    var (currency_result, current_currency_amount) = await updateCurrency(exchange_amount, exchangePolicy);
                    Guard.Against.resultFail(currency_result);
                    currency_updated = true;

                    // Both counters grow by ExchangeMetaAmount, the number of exchanges, not by
                    // the sapphire total.
                    Guard.Against.resultFail(await m_planet_item_exchange_order_amount_total_limit.increaseDailyAmount(total_limit, exchange_amount, cancellationToken));
                    Guard.Against.resultFail(await m_planet_item_exchange_order_amount_user_limit.increaseDailyAmount(user_limit, exchange_amount, cancellationToken));

                    // Committing last keeps the order row and both counter updates all-or-nothing
                    // on the SQL side.
                    await transaction.CommitAsync(cancellationToken);

                    if (string.Equals(exchangePolicy.BribevikItemId, CurrencyType.Sapphire.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // For example, an exchange amount of 3 with a BribevikItemAmount of 100
                        // sends an event delta of 300.
                        var sapphire_delta = exchange_amount * exchangePolicy.BribevikItemAmount;
                        // The returned task is not awaited, so the order result does not wait for
                        // the event. Exceptions raised inside it do not reach this catch block.
                        notifyToEchoSystemEvent(planetServerType, sapphire_delta).ConfigureAwait(false);
                    }
                }
                catch
                {
                    if (currency_updated)
                    {
                        // Passing the negated amount makes updateCurrency spend a negative delta,
                        // which gives back the earlier charge.
                        await updateCurrency(-exchange_amount, exchangePolicy);
                    }
                    // Rollback runs only while the underlying transaction still holds a
                    // connection. A completed transaction, such as one already committed, reports
                    // none.
                    if (transaction.GetDbTransaction().Connection != null)
                    {
                        await transaction.RollbackAsync(cancellationToken);
                    }
                    throw;
                }
                // On success the caller receives a default-constructed Result. Failures leave this
                // method as exceptions instead.
                return transaction_result;
            });

            return (execute_result, order);
        }

        /// <summary>
        /// The caller in createOrder keeps only the Result. The balance is converted from double
        /// with Convert.ToInt64, which rounds to the nearest whole number.
        /// </summary>
        private async Task<(Result, long currency_amount)>
        updateCurrency(int exchangeMetaAmount, PlanetItemExchangePolicyMetaData exchangePolicy)
        {
            // For example, 2 exchanges at 50 per exchange spend 100, and the refund path with -2
            // yields -100.
            var currency_delta = exchangeMetaAmount * exchangePolicy.BribevikItemAmount;
            // CurrencyControlHelper is used statically, so the connector is set again before every
            // call.
            CurrencyControlHelper.setDbConnector(m_dynamo_db_client);

            var (result, current_sapphire_amount_double) = await CurrencyControlHelper.spendMoneyByUserGuid(getUserGuid(), CurrencyType.Sapphire, currency_delta);
            var current_sapphire_amount = Convert.ToInt64(current_sapphire_amount_double);

            return (result, current_sapphire_amount);
        }

        /// <summary>
        /// Builds a SEND_SAPPHIRE_TO_ME payload that carries the user's identity, the sapphire
        /// delta and the server type, then processes it for the user entity. Failures are logged
        /// and rethrown.
        /// </summary>
        private async Task
        notifyToEchoSystemEvent(string planetServerType, long sapphireDelta)
        {
            try
            {
                await m_echo_system_service.createAndSetEventPayload(
                    getUserAccountId(),
                    getUserNickname(),
                    getUserGuid(),
                    sapphireDelta: sapphireDelta,
                    planetServerType,
                    CaliumEventType.SEND_SAPPHIRE_TO_ME.ToString(),
                    "BrokerApiServer"
                );
                await m_echo_system_service.processCaliumEvent(m_planet_user_entity);
            }
            catch (Exception ex)
            {
                m_logger?.LogError(ex, "Failed to process calium event");
                throw;
            }
        }

        /// <summary>
        /// These helpers read from the injected PlanetUserEntity, so its account and nickname
        /// attributes must already be loaded when an order is created.
        /// </summary>
        private string getUserAccountId()                 => m_planet_user_entity.getEntityAttributeNotNull<AccountAttribute>().AccountId;
        private string getUserGuid()                      => m_planet_user_entity.getEntityAttributeNotNull<AccountAttribute>().UserGuid;
        private string getUserNickname()                  => m_planet_user_entity.getEntityAttributeNotNull<NicknameAttribute>().Nickname;
    }
}
