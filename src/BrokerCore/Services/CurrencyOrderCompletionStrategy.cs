/*
 * Completes a currency order with a single repository call that sets the stored order's status to
 * Completed. No currency moves here, because CurrencyExchangeCreationStrategy spends it when the
 * order is created.
 */
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Entity;
using BrokerCore.Repository;

namespace BrokerCore.Services
{
    public class CurrencyOrderCompletionStrategy : IOrderCompletionStrategy
    {
        private readonly PlanetItemExchangeOrderRepo m_planet_item_exchange_repo;


        public CurrencyOrderCompletionStrategy(PlanetItemExchangeOrderRepo planetItemExchangeOrderRepo)
        {
            m_planet_item_exchange_repo = planetItemExchangeOrderRepo;
        }

        public async Task<PlanetItemExchangeOrder>
        completeOrder(PlanetUserEntity planetUserEntity, PlanetItemExchangeOrder orderCreated, CancellationToken cancellationToken = default)
        {
            // Looks the order up by id and updates its status. A failed update throws, and a
            // missing order comes back null and is rejected with ArgumentException.
            var (result, order_completed) = await m_planet_item_exchange_repo.findAndUpdateStatus(orderCreated.OrderId, ExchangeOrderStatus.Completed, cancellationToken);
            Guard.Against.resultFail(result);
            Guard.Against.isNull(order_completed, ServerErrorCode.ArgumentException, "CurrencyOrderCompletionStrategy => Order not found");
            return order_completed;
        }
    }
}
