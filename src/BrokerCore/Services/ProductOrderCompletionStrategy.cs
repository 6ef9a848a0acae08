/*
 * Completes a product exchange order by marking it completed and sending the product's system mail
 * inside one database transaction. completeOrder first resolves metadata in a chain: the order's
 * exchange policy gives a product id, the product gives its first system mail key, and that key
 * gives the mail template. It then builds a broker mail for the user and runs the status update
 * and the mail send under the context's execution strategy, with the mail send owning the commit.
 * The user entity is stored in a field on each call, so one instance carries the user of its
 * latest call.
 */
using BrokerCore.Common;
using BrokerCore.Entity;
using BrokerCore.Entity.Actions;
using BrokerCore.Repository;
using BrokerCore.Repository.Context;
using MetaAssets;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using ServerCommon;
using BrokerCore.DbEntity;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace BrokerCore.Services
{
    public class ProductOrderCompletionStrategy : IOrderCompletionStrategy
    {
        /// <summary>
        /// Set at the start of each completeOrder call, not in the constructor, so it is null until
        /// the first call.
        /// </summary>
        private PlanetUserEntity m_planet_user_entity;
        private readonly BrokerMetaTableRef m_meta_table_ref;
        private readonly IServerLogic m_server_logic;
        private readonly MetaverseBrokerDbContext m_broker_db_context;
        private readonly PlanetItemExchangeOrderRepo m_planet_item_exchange_repo;
        public ProductOrderCompletionStrategy(BrokerMetaTableRef metaTableRef, IServerLogic serverLogic, MetaverseBrokerDbContext brokerDbContext, PlanetItemExchangeOrderRepo planetItemExchangeRepo)
        {
            m_meta_table_ref = metaTableRef;
            m_server_logic = serverLogic;
            m_broker_db_context = brokerDbContext;
            m_planet_item_exchange_repo = planetItemExchangeRepo;
        }

        public async Task<PlanetItemExchangeOrder> completeOrder(PlanetUserEntity planetUserEntity, 
                                                                 PlanetItemExchangeOrder orderCreated, 
                                                                 CancellationToken cancellationToken = default)
        {
            // BrokerMail 엔티티 준비
            m_planet_user_entity = planetUserEntity;
            // The metadata lookups happen before any transaction starts, so a missing policy,
            // product or mail entry fails without touching the order.
            PlanetItemExchangePolicyMetaData exchange_policy = getExchangePolicyMeta(orderCreated.ExchangeMetaId);
            ProductMetaData product_meta = getProductMeta(exchange_policy.BribevikItemId);
            SystemMailMetaData mail_meta = getSystemMailMeta(product_meta.SystemMail_First);

            // The mail entity must be initialised before its send action can be fetched; an init
            // failure is reported with the init result's own error code.
            var broker_mail = new BrokerMail(m_planet_user_entity, m_server_logic);
            Result init_result = await broker_mail.onInit();
            Guard.Against.resultFail(init_result, init_result.ErrorCode, "BrokerMail onInit error");

            var mail_send_action = broker_mail.getEntityActionNotNull<BrokerMailSendAction>();
            MailSendOption mail_option = mail_send_action.createSystemSendMailOptionByMeta(product_meta, 
                                                                                           mail_meta, 
                                                                                           m_planet_user_entity.UserGuid, 
                                                                                           m_planet_user_entity.Nickname);
            // 트랜잭션 범위 결과
            PlanetItemExchangeOrder? order_completed_result_object = null;

            // 트랜잭션 범위 구동
            var strategy = m_broker_db_context.Database.CreateExecutionStrategy();
            // EF Core requires a user-started transaction to run inside the execution strategy's
            // delegate so that the whole unit can be retried. On a retry the delegate runs again
            // from the status update with a fresh transaction.
            Result transaction_result = await strategy.ExecuteAsync(async () =>
            {
                await using var transaction = await m_broker_db_context.Database.BeginTransactionAsync(cancellationToken);
                
                (Result order_update_result, PlanetItemExchangeOrder? order_completed) = 
                    await m_planet_item_exchange_repo.findAndUpdateStatus(orderCreated.OrderId, 
                                                                          ExchangeOrderStatus.Completed, 
                                                                          cancellationToken);
                // If the status update fails, the transaction is rolled back before any mail is
                // sent, so no mail goes out for an order that was not updated.
                if (ResultHelper.isFail(order_update_result))
                {
                    await transaction.RollbackAsync(cancellationToken);
                    return order_update_result;
                }

                try
                {
                    // The commit happens inside sendMail through the first callback and the
                    // rollback through the second, so the mail send decides whether the order
                    // status change is kept.
                    Result mail_send_result = await mail_send_action.sendMail(mail_option,
                                                                              async () => // 트랜잭션 결과 처리
                                                                              {
                                                                                  await transaction.CommitAsync(cancellationToken);
                                                                              },
                                                                              async () =>
                                                                              {
                                                                                  await transaction.RollbackAsync(cancellationToken);
                                                                              });
                    if (ResultHelper.isFail(mail_send_result))
                    {
                        await transaction.RollbackAsync(cancellationToken);
                        return mail_send_result;
                    }

                    // The completed order leaves the delegate only through this outer variable.
                    // When the repo returns no order, the variable stays null and completeOrder
                    // returns null.
                    if (order_completed != null)
                    {
                        order_completed_result_object = order_completed;
                    }
                }
                catch (Exception ex)
                {
                    // A DbTransaction's Connection becomes null once it has been committed or
                    // rolled back, so this check avoids rolling back a transaction that the mail
                    // callbacks already finished.
                    if (transaction.GetDbTransaction().Connection != null)
                    {
                        await transaction.RollbackAsync(cancellationToken);
                    }
                    return new Result
                    {
                        ErrorCode = ServerErrorCode.DbTransaction,
                        ResultString = $"ProductOrderCompletionStrategy Transaction Error => {ex.Message}"
                    };
                }
                return new Result();
            });
            // Every failure from the delegate is passed to the guard here, including a caught
            // exception that was turned into DbTransaction.
            Guard.Against.resultFail(transaction_result, null);

            return order_completed_result_object;
        }

        private PlanetItemExchangePolicyMetaData getExchangePolicyMeta(string exchangeMetaId)
        {
            PlanetItemExchangePolicyMetaData? exchange_policy;
            m_meta_table_ref.MetaTable.PlanetItemExchangePolicyMetaTable.PlanetItemExchangePolicyDataListbyID.TryGetValue(exchangeMetaId, out exchange_policy);
            Guard.Against.isNull(exchange_policy, ServerErrorCode.MetaDataNotFound, "planet_item_exchange_policy_meta not found");
            return exchange_policy!;
        }

        // ex) BribevikItemId가 "70000"인 경우
        // ProductMetaId는 70000이 된다.
        private ProductMetaData getProductMeta(string productMetaIdString)
        {
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text, so the policy's item id must be a plain integer.
            int product_meta_id = Convert.ToInt32(productMetaIdString);
            ProductMetaData? product_meta;
            m_meta_table_ref.MetaTable.ProductMetaTable.ProductMetaDataListbyId.TryGetValue(product_meta_id, out product_meta);
            Guard.Against.isNull(product_meta, ServerErrorCode.MetaDataNotFound, "product meta not found");
            return product_meta!;
        }

        /// <summary>
        /// Looks up the mail template by string key; as with the other two lookups, a miss is
        /// reported as MetaDataNotFound.
        /// </summary>
        private SystemMailMetaData getSystemMailMeta(string systemMailDataId)
        {
            SystemMailMetaData? system_mail_meta;
            m_meta_table_ref.MetaTable.SystemMailMetaTable.SystemMailMetaDataListbyKey.TryGetValue(systemMailDataId, out system_mail_meta);
            Guard.Against.isNull(system_mail_meta, ServerErrorCode.MetaDataNotFound, "system_mail_meta not found");
            return system_mail_meta!;
        }
    }
}
