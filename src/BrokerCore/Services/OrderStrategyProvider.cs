using Microsoft.Extensions.DependencyInjection;
using ServerCommon;
using System.Collections.Concurrent;

namespace BrokerCore.Services
{
    /// <summary>
    /// ItemType에 따라 적절한 OrderStrategy를 제공하는 Factory 클래스.
    /// ServiceProvider를 통해 의존성이 주입된 Strategy를 반환합니다.
    /// </summary>
    public class OrderStrategyProvider : IOrderStrategyProvider
    {
        /// <summary>
        /// Maps item kinds to strategy types and resolves them from DI, so each strategy type must
        /// be registered.
        /// </summary>
        private readonly IServiceProvider m_service_provider;

        // ItemType과 Strategy 타입 매핑
        private readonly ConcurrentDictionary<BribevikItemType, Type> m_creation_strategy_map = new()
        {
            [BribevikItemType.Currency] = typeof(CurrencyExchangeCreationStrategy),
            [BribevikItemType.Product] = typeof(ProductExchangeCreationStrategy)
        };

        private readonly ConcurrentDictionary<BribevikItemType, Type> m_completion_strategy_map = new()
        {
            [BribevikItemType.Currency] = typeof(CurrencyOrderCompletionStrategy),
            [BribevikItemType.Product] = typeof(ProductOrderCompletionStrategy)
        };

        public OrderStrategyProvider(IServiceProvider serviceProvider)
        {
            m_service_provider = serviceProvider;
        }

        /// <summary>
        /// ItemType에 따른 주문 생성 전략 반환 (의존성 주입된 인스턴스)
        /// </summary>
        public IOrderCreationStrategy getCreationStrategy(BribevikItemType itemType)
        {
            // GetService returns null for an unregistered type and the ! hides that, so a missing
            // registration surfaces later at the caller.
            if (m_creation_strategy_map.TryGetValue(itemType, out var strategyType))
            {
                return (IOrderCreationStrategy)m_service_provider.GetService(strategyType)!;
            }
            // 기본값으로 Currency 전략 반환
            return m_service_provider.GetService<CurrencyExchangeCreationStrategy>()!;
        }

        /// <summary>
        /// ItemType에 따른 주문 완료 전략 반환 (의존성 주입된 인스턴스)
        /// </summary>
        public IOrderCompletionStrategy getCompletionStrategy(BribevikItemType itemType)
        {
            if (m_completion_strategy_map.TryGetValue(itemType, out var strategyType))
            {
                return (IOrderCompletionStrategy)m_service_provider.GetService(strategyType)!;
            }
            // 기본값으로 Currency 전략 반환
            return m_service_provider.GetService<CurrencyOrderCompletionStrategy>()!;
        }
    }
}
