/*
 * Registers the exchange service, its creation and completion strategies, the strategy provider
 * and the user entity as scoped. Within one DI scope, every consumer of PlanetUserEntity therefore
 * receives the same instance and the same loaded user.
 */
using BrokerCore.Entity;
using Microsoft.Extensions.DependencyInjection;

namespace BrokerCore.Services
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection addExchangeServices(this IServiceCollection services)
        {
            services.AddScoped<PlanetUserEntity>();
            services.AddScoped<CurrencyExchangeCreationStrategy>();
            services.AddScoped<ProductExchangeCreationStrategy>();
            services.AddScoped<CurrencyOrderCompletionStrategy>();
            services.AddScoped<ProductOrderCompletionStrategy>();
            services.AddScoped<IOrderStrategyProvider, OrderStrategyProvider>();
            services.AddScoped<EchoSystemService>();
            services.AddScoped<SapphireExchangeService>();
            services.AddScoped<PlanetItemExchangeService>();
            return services;
        }
    }
}
