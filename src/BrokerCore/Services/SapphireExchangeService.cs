/*
 * Handles a user's sapphire withdrawal to a planet as an order. It authenticates the game user
 * into a planet user entity, reads the sapphire balance, creates a pending order while deducting
 * sapphire, and later marks the order complete. authUser must run before the identity properties
 * and the order methods, because those read account, user and nickname attributes from the entity
 * it fills. Order creation writes the order first and spends the currency next; it deletes the
 * order if spending fails, and otherwise emits an echo system event and a business log.
 */
using ServerCommon;
using BrokerCore.Repository;
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Entity;
using BrokerCore.BrokerBusinessLog;

using ServerCommon.EchoSystem.Models;

namespace BrokerCore.Services
{
    public class SapphireExchangeService
    {
        /// <summary>
        /// Created and initialised in the constructor. onInit is waited on synchronously, so
        /// construction blocks until the entity is ready.
        /// </summary>
        private readonly PlanetUserEntity m_planet_user_entity;

        private readonly SapphireExchangeOrderRepo m_sapphire_exchange_repo;
        private readonly DynamoDbClient m_dynamo_db_client;
        private readonly EchoSystemService m_echo_system_service;
        private IServerLogic m_server_logic;

        /// <summary>
        /// These read attributes from the entity on each access, so they reflect whatever authUser
        /// loaded.
        /// </summary>
        public string AccountId => m_planet_user_entity.getEntityAttributeNotNull<AccountAttribute>().AccountId;
        public string UserGuid => m_planet_user_entity.getEntityAttributeNotNull<AccountAttribute>().UserGuid;
        public string Nickname => m_planet_user_entity.getEntityAttributeNotNull<NicknameAttribute>().Nickname;

        /// <summary>
        /// Updated only by getCurrentSapphire and stays 0 until that runs.
        /// </summary>
        public Int64 CurrentSapphireAmount { get; private set; }

        public SapphireExchangeService(IServerLogic serverLogic, SapphireExchangeOrderRepo sapphireExchangeOrderRepo, EchoSystemService echoSystemService)
        {
            m_planet_user_entity = new PlanetUserEntity(serverLogic);
            m_planet_user_entity.onInit().Wait();

            m_sapphire_exchange_repo = sapphireExchangeOrderRepo;
            m_echo_system_service = echoSystemService;
            m_dynamo_db_client = serverLogic.getDynamoDbClient();
            m_server_logic = serverLogic;
        }

        public bool isUserLoggedIn()
        {
            var user_attribute = m_planet_user_entity.getEntityAttributeNotNull<UserAttribute>();
            // A login time strictly later than the logout time means logged in; equal times count
            // as logged out.
            return user_attribute.GameLoginDateTime > user_attribute.GameLogoutDateTime;
        }

        // 섭피어 외부 거래 생성 시도중 작업 중 게임 유저 Auth
        public async Task authUser(string userGuid, string planetId)
        {
            // The planet id is set before the lookups. The account lookup uses the AccountId that
            // the user lookup placed on UserAttribute, so the three steps must keep this order.
            m_planet_user_entity.setPlanetId(planetId);

            var entity_action = m_planet_user_entity.getEntityActionNotNull<UserAuthAction>();
            Result result = await entity_action.findAndSetUser(userGuid);
            Guard.Against.resultFail(result);

            string account_id = m_planet_user_entity.getEntityAttributeNotNull<UserAttribute>().AccountId;
            result = await entity_action.findAndSetAccount(account_id);
            Guard.Against.resultFail(result);

            result = await entity_action.findAndSetNickName(userGuid);
            Guard.Against.resultFail(result);
        }

        // 섭피어 잔고 확인
        public async Task<Int64> getCurrentSapphire()
        {
            CurrencyControlHelper.setDbConnector(m_dynamo_db_client);
            string user_guid = m_planet_user_entity.getEntityAttributeNotNull<AccountAttribute>().UserGuid;
            (Result result, double current_sapphire_amount_double) = await CurrencyControlHelper.getMoneyByUserGuid(user_guid, CurrencyType.Sapphire);
            Guard.Against.resultFail(result);
            // Convert.ToInt64 rounds the stored double to the nearest integer, with halves going
            // to the even value, so 12.5 becomes 12 and 13.5 becomes 14.
            CurrentSapphireAmount = Convert.ToInt64(current_sapphire_amount_double);
            return CurrentSapphireAmount;
        }

        /// <summary>
        /// Paging and sort arguments go straight to the repo; with the defaults this asks for page
        /// 1 of 20 orders in ascending order. Any repo failure or null list becomes DbFailure.
        /// </summary>
        public async Task<IEnumerable<SapphireExchangeOrder>> findOrderList(string planetId,
                                                                            string userGuid,
                                                                            ExchangeOrderStatus? orderStatus = null,
                                                                            int pageIndex = 1,
                                                                            int pageSize = 20,
                                                                            string sortOrder = "asc",
                                                                            CancellationToken cancellationToken = default)
        {
            (Result result, IEnumerable<SapphireExchangeOrder>? orders) = await m_sapphire_exchange_repo.findList(planetId, userGuid, orderStatus, pageIndex, pageSize, sortOrder, cancellationToken);
            Guard.Against.resultFail(result, ServerErrorCode.DbFailure, result.ResultString);
            Guard.Against.isNull(orders, ServerErrorCode.DbFailure, result.ResultString);

            return orders!;
        }

        // 외부 섭피어 출금 등록 시도 중
        public async Task<(SapphireExchangeOrder, Int64)> createOrder(string planetId, string planetServerType, Int64 sapphireReduceDelta, Int64 planetMoneyIncDelta)
        {
            // 주문서 생성
            var order = new SapphireExchangeOrder
            {
                OrderId = Guid.NewGuid().ToString(), // 신규 주문번호
                AccountId = Convert.ToUInt64(AccountId),
                UserGuid = UserGuid,
                PlanetId = planetId,
                OrderStatus = ExchangeOrderStatus.Pending,
                SapphireReducedDelta = sapphireReduceDelta,
                PlanetMoneyIncDelta = planetMoneyIncDelta,
                CreatedAt = DateTime.UtcNow,
                CompletedAt = null,
            };

            // The spend call takes a signed delta, so a reduction of 100 becomes -100; the same
            // negative value is sent in the echo system event.
            Int64 sapphire_delta = sapphireReduceDelta * -1;

            // 주문서 db 저장
            Result result = await m_sapphire_exchange_repo.add(order);
            // The order is stored as Pending before any sapphire is spent, so a spend failure can
            // be undone by deleting it.
            Guard.Against.resultFail(result);

            // 섭피어 재화 감소
            CurrencyControlHelper.setDbConnector(m_dynamo_db_client);
            (result, double current_sapphire_amount_double) = await CurrencyControlHelper.spendMoneyByUserGuid(UserGuid, CurrencyType.Sapphire, sapphire_delta);
            if (ResultHelper.isFail(result))
            {
                // Deletes the saved order when spending fails, then the guard rejects the failed
                // result.
                await m_sapphire_exchange_repo.delete(order);

                Guard.Against.resultFail(result);
            }
            // Reached only after a successful spend. The event is tagged as a sapphire consumption
            // from this server and carries the user's account, nickname and planet server type.
            await m_echo_system_service.createAndSetEventPayload(AccountId, Nickname, UserGuid, sapphire_delta, planetServerType, CaliumEventType.Sapphire_Consume.ToString(), "BrokerApiServer");
            m_echo_system_service.processCaliumEvent(m_planet_user_entity);

            BrokerBusinessLogger.collectLog(m_planet_user_entity,
                                            LogActionType.OldPlanetCurrencyExchangeCreateOrder,
                                            new ExchangeOldLogInfo
                                            {
                                                OrderId = order.OrderId,
                                                OrderStatus = order.OrderStatus.ToString(),
                                                SapphireDelta = order.SapphireReducedDelta,
                                                EmeraldDelta = order.PlanetMoneyIncDelta,
                                                CreatedAt = order.CreatedAt,
                                            });

            // Returns the order together with the amount the spend call reported, rounded to Int64
            // in the same way as getCurrentSapphire.
            return (order, Convert.ToInt64(current_sapphire_amount_double));
        }

        // 게임 클라이언트에서 서버 섭피어 출금 입금 완료 후 호출.
        public async Task<SapphireExchangeOrder> completeOrder(string orderId, CancellationToken cancellationToken = default)
        {
            (Result result, SapphireExchangeOrder? order) = await m_sapphire_exchange_repo.findAndComplete(orderId, cancellationToken);
            // Repo failures and an unknown order id are both reported as JsonKeyNotFound; the
            // finish log is written only for an order that was found.
            Guard.Against.resultFail(result, ServerErrorCode.JsonKeyNotFound, result.ResultString);
            Guard.Against.isNull(order, ServerErrorCode.JsonKeyNotFound, "Invalid Order Id");

            BrokerBusinessLogger.collectLog(m_planet_user_entity,
                                            LogActionType.OldPlanetCurrencyExchangeFinishOrder,
                                            new ExchangeOldLogInfo
                                            {
                                                OrderId = order.OrderId,
                                                OrderStatus = order.OrderStatus.ToString(),
                                                SapphireDelta = order.SapphireReducedDelta,
                                                EmeraldDelta = order.PlanetMoneyIncDelta,
                                                CreatedAt = order.CreatedAt,
                                            });

            return order!;
        }
    }
}
