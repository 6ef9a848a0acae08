/*
 * Strategy contracts for exchange orders, with the implementation chosen per BribevikItemType. A
 * provider hands out one creation strategy and one completion strategy for an item type. Creation
 * returns a Result together with the order. Completion takes the planet user entity and the
 * created order, and returns the order.
 */
using System.Threading;
using System.Threading.Tasks;
using ServerCommon;
using BrokerCore.DbEntity;
using MetaAssets;
using BrokerCore.Entity;

namespace BrokerCore.Services;

public interface IOrderCreationStrategy
{
    /// <summary>
    /// The Result is returned next to the order, so callers must check it before using the order.
    /// </summary>
    Task<(Result result, PlanetItemExchangeOrder order)> createOrder(
        PlanetItemExchangeOrder order,
        string planetServerType,
        PlanetItemExchangePolicyMetaData exchangePolicy,
        CancellationToken cancellationToken
    );
}

public interface IOrderCompletionStrategy
{
    Task<PlanetItemExchangeOrder> completeOrder(
        PlanetUserEntity planetUserEntity,
        PlanetItemExchangeOrder order_created,
        CancellationToken cancellationToken = default
    );
}

public interface IOrderStrategyProvider
{
    IOrderCreationStrategy getCreationStrategy(BribevikItemType itemType);
    IOrderCompletionStrategy getCompletionStrategy(BribevikItemType itemType);
}
