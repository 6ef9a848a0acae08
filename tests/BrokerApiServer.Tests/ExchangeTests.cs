/*
 * Drives PlanetItemExchangeService through creating and completing exchange orders, then checks
 * the stored orders and the daily total and per-user counters through a separate
 * MetaverseBrokerDbContext. Each test uses a fresh season id, so order and counter queries
 * filtered by season see only that test's rows. Product completion is verified by reading the
 * user's received mail through BrokerMail.
 */
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Entity;
using BrokerCore.Entity.Actions;
using BrokerCore.Repository.Context;
using BrokerCore.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace BrokerApiServer.Tests;

[Collection(BrokerApiCollection.Name)]
public class ExchangeTests
{
    /// <summary>
    /// Exchange meta ids that the counter rows store as ExchangeMetaId.
    /// </summary>
    private const string CurrencyPolicy = "currency_sapphire_emerald";
    private const string ProductPolicy = "product_70000_emerald";
    private readonly BrokerApiFixture m_fixture;

    public ExchangeTests(BrokerApiFixture fixture)
    {
        m_fixture = fixture;
    }

    /// <summary>
    /// The caller owns the returned scope and must dispose it only after it is done with the
    /// service, which lives in that scope; the user is found by guid with an empty account id.
    /// </summary>
    private async Task<(PlanetItemExchangeService service, IServiceScope scope)> exchangeServiceFor(string planetId, string userGuid)
    {
        var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<PlanetItemExchangeService>();
        await service.validateAndGetUser(string.Empty, userGuid, planetId);
        return (service, scope);
    }

    /// <summary>
    /// SingleOrDefaultAsync gives null when no counter row exists yet and throws if two rows match,
    /// so the filters on meta id, season and user expect at most one row each.
    /// </summary>
    private async Task<(PlanetItemExchangeOrderAmountTotalLimit? total, PlanetItemExchangeOrderAmountUserLimit? user)> limitsOf(string metaId, string seasonId, string userGuid)
    {
        using var scope = m_fixture.AppServices.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<MetaverseBrokerDbContext>();
        var total = await db.PlanetItemExchangeOrderAmountTotalLimits.SingleOrDefaultAsync(x => x.ExchangeMetaId == metaId && x.SeasonId == seasonId);
        var user = await db.PlanetItemExchangeOrderAmountUserLimits.SingleOrDefaultAsync(x => x.ExchangeMetaId == metaId && x.SeasonId == seasonId && x.UserGuid == userGuid);
        return (total, user);
    }

    /// <summary>
    /// A new context answers the query, so the result comes from the database and not from entities
    /// cached in the service's own context.
    /// </summary>
    private async Task<List<PlanetItemExchangeOrder>> ordersOf(string seasonId)
    {
        using var scope = m_fixture.AppServices.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<MetaverseBrokerDbContext>().PlanetItemExchangeOrders.Where(x => x.SeasonId == seasonId).ToListAsync();
    }

    [Fact]
    public async Task currencyOrderSpendsSapphireRaisesCountersAndCompletes()
    {
        var planet = await m_fixture.addPlanet();
        var (_, user_guid) = await m_fixture.addGameUser(sapphire: 1000);
        var season = BrokerApiFixture.newId();
        var (service, scope) = await exchangeServiceFor(planet.PlanetId, user_guid);
        using (scope)
        {
            // Ordering 2 units gives a Pending order with delta −20 and a balance falling from
            // 1000 to 980, which means 10 Sapphire per unit under this policy: 2 × 10 = 20.
            var (result, order) = await service.createOrder(planet.PlanetId, season, BrokerApiFixture.PlanetServerType, CurrencyPolicy, 2);
            Assert.True(result.isSuccess(), result.toBasicString());
            Assert.Equal(ExchangeOrderStatus.Pending, order.OrderStatus);
            Assert.Equal(-20, order.BribevikItemDeltaAmount);
            Assert.Equal(980, await service.getCurrencyAmount("Sapphire"));

            // Completing by order id moves the order to Completed, and the stored row then carries
            // CompletedAt.
            var completed = await service.completeOrder(order.OrderId);
            Assert.Equal(ExchangeOrderStatus.Completed, completed.OrderStatus);
        }
        var stored = Assert.Single(await ordersOf(season));
        Assert.Equal(ExchangeOrderStatus.Completed, stored.OrderStatus);
        Assert.NotNull(stored.CompletedAt);
        // Both counters hold units ordered, 2, not Sapphire spent, 20.
        var (total, user) = await limitsOf(CurrencyPolicy, season, user_guid);
        Assert.Equal(2, total!.DailyAmount);
        Assert.Equal(2, user!.DailyAmount);
    }

    [Theory]
    [InlineData(101, ServerErrorCode.DailyUserAmountLimitExceeded)]
    [InlineData(1001, ServerErrorCode.DailyTotalAmountLimitExceeded)]
    public async Task orderOverDailyLimitStoresNothing(int amount, ServerErrorCode expected)
    {
        var planet = await m_fixture.addPlanet();
        // A balance of 100000 covers either amount, so only the limits can refuse the order.
        var (_, user_guid) = await m_fixture.addGameUser(sapphire: 100000);
        var season = BrokerApiFixture.newId();
        var (service, scope) = await exchangeServiceFor(planet.PlanetId, user_guid);
        using (scope)
        {
            var error = await Assert.ThrowsAsync<ResultFailException>(() => service.createOrder(planet.PlanetId, season, BrokerApiFixture.PlanetServerType, CurrencyPolicy, amount));
            Assert.Equal(expected, error.Result.ErrorCode);
            // The balance stays 100000 and no order row exists, so the limit check fails before
            // any Sapphire is spent or an order is written.
            Assert.Equal(100000, await service.getCurrencyAmount("Sapphire"));
        }
        Assert.Empty(await ordersOf(season));
    }

    [Fact]
    public async Task productOrderRaisesCountersAndCompletionMailsTheProduct()
    {
        var planet = await m_fixture.addPlanet();
        var (_, user_guid) = await m_fixture.addGameUser();
        var season = BrokerApiFixture.newId();
        var (service, scope) = await exchangeServiceFor(planet.PlanetId, user_guid);
        using (scope)
        {
            var (result, order) = await service.createOrder(planet.PlanetId, season, BrokerApiFixture.PlanetServerType, ProductPolicy, 2);
            Assert.True(result.isSuccess(), result.toBasicString());
            // Counters rise at order creation, before completion, and again count units, 2.
            var (total, user) = await limitsOf(ProductPolicy, season, user_guid);
            Assert.Equal(2, total!.DailyAmount);
            Assert.Equal(2, user!.DailyAmount);

            var completed = await service.completeOrder(order.OrderId);
            Assert.Equal(ExchangeOrderStatus.Completed, completed.OrderStatus);

            // BrokerMail is built for the service's PlanetUser and must pass onInit before its
            // actions are fetched.
            var broker_mail = new BrokerMail(service.PlanetUser, m_fixture.AppServices.GetRequiredService<IServerLogic>());
            Assert.True((await broker_mail.onInit()).isSuccess());
            var (mail_result, mails) = await broker_mail.getEntityActionNotNull<BrokerMailRecvAction>().findReceivedMailDoc(user_guid);
            Assert.True(mail_result.isSuccess(), mail_result.toBasicString());
            var mail = Assert.Single(mails).getAttrib<MailAttrib>()!;
            Assert.Equal("Your product has arrived", mail.Title);
            // Assert.Equal compares the sequences in order, so the mail must list the two item ids
            // in this order.
            Assert.Equal([11001u, 11002u], mail.ItemList.Select(item => item.ItemId));
        }
        Assert.Equal(ExchangeOrderStatus.Completed, Assert.Single(await ordersOf(season)).OrderStatus);
    }
}
