/*
 * Entry point for planet item exchanges. It loads the user by account id or guid, reads currency
 * balances from DynamoDB, pages stored orders, and creates or completes orders. Creating an order
 * looks up the exchange policy in the meta table, builds a Pending order, and hands it to the
 * creation strategy chosen by the policy's reward item type. Completing an order finds the Pending
 * order and uses the completion strategy for its stored type. Both paths collect a business log on
 * the user entity after success. Order building and balance lookups read the user's account
 * attributes, which validateAndGetUser loads.
 */
using BrokerCore.BrokerBusinessLog;
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Entity;
using BrokerCore.Repository;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using MetaAssets;
using ServerCommon;
using ServerCommon.EchoSystem.Models;
using ServerCore;

namespace BrokerCore.Services
{
    public class PlanetItemExchangeService
    {
        private readonly PlanetUserEntity         m_planet_user;
        private readonly IOrderStrategyProvider   m_strategies;
        private readonly BrokerMetaTableRef       m_meta_table_ref;
        private readonly PlanetItemExchangeOrderRepo m_planet_item_exchange_repo;
        private readonly DynamoDbClient           m_dynamo_db_client;

        public PlanetItemExchangeService(IServerLogic serverLogic,
                                        PlanetUserEntity planetUser,
                                        IOrderStrategyProvider strategies,
                                        BrokerMetaTableRef metaTableRef,
                                        PlanetItemExchangeOrderRepo planetItemExchangeOrderRepo)
        {
            m_planet_user         = planetUser;
            m_strategies          = strategies;
            m_meta_table_ref      = metaTableRef;
            // A constructor cannot await, so this blocks until the entity's initialization
            // finishes. Later calls assume it is done.
            m_planet_user.onInit().Wait();
            m_planet_item_exchange_repo = planetItemExchangeOrderRepo;
            m_dynamo_db_client         = serverLogic.getDynamoDbClient();
        }

        public PlanetUserEntity PlanetUser => m_planet_user;


        public bool isUserLoggedIn()
        {
            var user_attribute = m_planet_user.getEntityAttributeNotNull<ServerCommon.UserAttribute>();

            // The user counts as logged in only when the last login is strictly later than the
            // last logout. Equal times count as logged out.
            return user_attribute.GameLoginDateTime > user_attribute.GameLogoutDateTime;
        }

        /// <summary>
        /// The planet id is set before the lookup. A null or empty accountId makes the lookup fall
        /// back to userGuid, and either failed lookup throws.
        /// </summary>
        public async Task validateAndGetUser(string accountId, string userGuid, string planetId)
        {
            m_planet_user.setPlanetId(planetId);
            var found_user_action = m_planet_user.getEntityActionNotNull<UserAuthAction>();

            if (!string.IsNullOrEmpty(accountId))
            {
                Result find_result = await found_user_action.findAndSetAllAttributeByAccountId(accountId);
                Guard.Against.resultFail(find_result);
            }
            else
            {
                Result find_result = await found_user_action.findAndSetAllAttributeByUserGuid(userGuid);
                Guard.Against.resultFail(find_result);
            }
        }

        public async Task<double> getCurrencyAmount(string currencyTypeString)
        {
            // Unrecognised currency strings map to None, which the next guard rejects as an
            // argument error.
            var currency_type = EnumHelper.convertEnumTypeAndValueStringToEnum(currencyTypeString, CurrencyType.None);
            Guard.Against.isFalse(currency_type != CurrencyType.None, ServerErrorCode.ArgumentException, "Invalid currency type");

            CurrencyControlHelper.setDbConnector(m_dynamo_db_client);

            var user_guid = m_planet_user.getEntityAttributeNotNull<ServerCommon.AccountAttribute>().UserGuid;

            var (result, current_sapphire_amount_double) = await CurrencyControlHelper.getMoneyByUserGuid(user_guid, currency_type);
            Guard.Against.resultFail(result);

            // Despite the variable name, this returns the balance of whichever currency was
            // requested.
            return current_sapphire_amount_double;
        }


        /// <summary>
        /// Filters, paging and sort order are passed straight to the repository. A failed query or
        /// a null list throws FailedGetPlanetItemExchangeOrder with the repository's message.
        /// </summary>
        public async Task<(IEnumerable<PlanetItemExchangeOrder> Orders, int TotalCount)> findOrderList(string planetId,
            string metaId,
            string seasonId,
            string userGuid,
            ExchangeOrderStatus? orderStatus     = null,
            int                  pageIndex   = 1,
            int                  pageSize    = 20,
            string               sortOrder   = "asc",
            CancellationToken    cancellationToken = default)
        {
            var (result, orders, total_count) = await m_planet_item_exchange_repo.findList(planetId,
                                                                                            metaId,
                                                                                            seasonId,
                                                                                            userGuid,
                                                                                            orderStatus,
                                                                                            pageIndex,
                                                                                            pageSize,
                                                                                            sortOrder,
                                                                                            cancellationToken);

            Guard.Against.resultFail(result, ServerErrorCode.FailedGetPlanetItemExchangeOrder, result.ResultString);
            Guard.Against.isNull(orders, ServerErrorCode.FailedGetPlanetItemExchangeOrder, result.ResultString);

            return (orders, total_count);
        }

        public async Task<(Result result, PlanetItemExchangeOrder order)>
        createOrder(string planetId, string seasonId, string planetServerType, string exchangeMetaId, int exchangeMetaAmount, CancellationToken cancellationToken = default)
        {
            // The boolean from TryGetValue is ignored. A missing id leaves exchange_policy null,
            // and the next guard reports NotFoundEntity.
            m_meta_table_ref.MetaTable.PlanetItemExchangePolicyMetaTable.PlanetItemExchangePolicyDataListbyID.TryGetValue(exchangeMetaId, out var exchange_policy);
            Guard.Against.isNull(exchange_policy, ServerErrorCode.NotFoundEntity, $"Invalid ExchangeMetaId:{exchangeMetaId}");
            // Zero and negative amounts are rejected before any amount is multiplied or stored.
            Guard.Against.isFalse(exchangeMetaAmount > 0, ServerErrorCode.ArgumentException, $"Invalid ExchangeMetaAmount:{exchangeMetaAmount}");

            var order = makeExchangeOrderInfo(planetId, seasonId, exchange_policy, exchangeMetaAmount);

            // An unrecognised type string becomes None. If the provider has no strategy for the
            // type, the guard below throws NotFoundExchangeItemStrategy.
            BribevikItemType bribevik_item_type = EnumHelper.convertEnumTypeAndValueStringToEnum(exchange_policy.BribevikItemType, BribevikItemType.None);
            var strategy = m_strategies.getCreationStrategy(bribevik_item_type);
            Guard.Against.isNull(strategy, ServerErrorCode.NotFoundExchangeItemStrategy, "createOrder Invalid Item Type Strategy");

            var (result, order_info) = await strategy.createOrder(order, planetServerType, exchange_policy, cancellationToken);
            // The product strategy reports transaction errors as a failed Result, while the
            // currency strategy throws. This guard turns a failed Result into an exception.
            Guard.Against.resultFail(result, ServerErrorCode.NotFoundExchangeItemStrategy, result.ResultString);

            // Both strategies shown return the same instance they were given, so logging from
            // order matches order_info.
            var log = order.createFromExchangeOrder();
            m_planet_user.collectLog(LogActionType.PlanetItemExchangeCreateOrder, log);

            return (result, order_info);
        }

        public async Task<PlanetItemExchangeOrder> completeOrder(string orderId, CancellationToken cancellationToken = default)
        {
            // Only Pending orders are found. An already completed or unknown id yields null and
            // throws NotFoundOrderId.
            var (result, order_created) = await m_planet_item_exchange_repo.findOne(orderId, ExchangeOrderStatus.Pending, cancellationToken);
            Guard.Against.resultFail(result);

            Guard.Against.isNull(order_created, ServerErrorCode.NotFoundOrderId, "Invalid Order Id");

            // The strategy is chosen from the type stored on the order, not from the current meta
            // table.
            var strategy = m_strategies.getCompletionStrategy(order_created.BribevikItemType);
            Guard.Against.isNull(strategy, ServerErrorCode.NotFoundExchangeItemStrategy, "completeOrder Invalid Order Type");

            var order_completed = await strategy.completeOrder(m_planet_user, order_created, cancellationToken);

            var log = order_completed.createFromExchangeOrder();
            m_planet_user.collectLog(LogActionType.PlanetItemExchangeCompleteOrder, log);

            return order_completed;
        }
        #region Helper Method

        private PlanetItemExchangeOrder makeExchangeOrderInfo(string planetId, string seasonId, PlanetItemExchangePolicyMetaData exchangePolicy, int exchangeMetaAmount)
        {
            var current_time = DateTime.UtcNow;
            // The id is the UTC day as six digits followed by the 32 hex digits of a new GUID, 38
            // characters in all.
            var orderId      = $"{current_time:yyMMdd}{Guid.NewGuid():N}";

            // The order starts Pending with no completion time. Both delta amounts use checked
            // multiplication, so an overflow throws instead of wrapping; for example, 3 exchanges
            // at a BribevikItemAmount of 50 store 150.
            return new PlanetItemExchangeOrder
            {
                OrderId                = orderId,
                OrderStatus            = ExchangeOrderStatus.Pending,
                SeasonId               = seasonId,
                PlanetId               = planetId,
                AccountId              = m_planet_user.AccountId,
                UserGuid               = m_planet_user.UserGuid,
                Nickname               = m_planet_user.Nickname,
                BribevikItemType      = EnumHelper.convertEnumTypeAndValueStringToEnum(exchangePolicy.BribevikItemType, BribevikItemType.None),
                BribevikItemId        = exchangePolicy.BribevikItemId,
                BribevikItemDeltaAmount = checked(exchangeMetaAmount * exchangePolicy.BribevikItemAmount),
                PlanetItemType          = EnumHelper.convertEnumTypeAndValueStringToEnum(exchangePolicy.PlanetItemType, PlanetItemType.None),
                PlanetItemId            = exchangePolicy.PlanetItemId,
                PlanetItemDeltaAmount   = checked(exchangeMetaAmount * exchangePolicy.PlanetItemAmount),
                CreatedAt               = current_time,
                CompletedAt             = null,
                ExchangeMetaId          = exchangePolicy.ID,
                ExchangeMetaAmount      = exchangeMetaAmount
            };
        }
        #endregion
    }
}
