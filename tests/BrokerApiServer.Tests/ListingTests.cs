/*
 * Tests the order listing queries against the shared broker fixture. One test seeds item-exchange
 * orders that differ by planet, user, season and status. It then checks that findOrderList
 * filters, counts, pages and sorts them. Another test checks the paged results of both order
 * repositories and the planet list. Other tests in the collection write to the same database, so
 * the second test checks table-wide counts with bounds rather than exact totals.
 */
using BrokerCore.DbEntity;
using BrokerCore.Repository;
using BrokerCore.Services;
using Microsoft.Extensions.DependencyInjection;

namespace BrokerApiServer.Tests;

[Collection(BrokerApiCollection.Name)]
public class ListingTests
{
    /// <summary>
    /// Policy meta id used to create every order here, and the default filter in find;
    /// MetaDataTests asserts the shipped meta contains it.
    /// </summary>
    private const string CurrencyPolicy = "currency_sapphire_emerald";
    private readonly BrokerApiFixture m_fixture;

    public ListingTests(BrokerApiFixture fixture)
    {
        m_fixture = fixture;
    }

    /// <summary>
    /// Opens its own scope and runs validateAndGetUser on the scoped service before createOrder.
    /// When isCompleted is set, it returns what completeOrder gives back, so the caller holds the
    /// order in its completed state.
    /// </summary>
    private async Task<PlanetItemExchangeOrder> createOrder(string planetId, string userGuid, string seasonId, bool isCompleted = false)
    {
        using var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<PlanetItemExchangeService>();
        await service.validateAndGetUser(string.Empty, userGuid, planetId);
        var (_, order) = await service.createOrder(planetId, seasonId, BrokerApiFixture.PlanetServerType, CurrencyPolicy, 1);
        return isCompleted ? await service.completeOrder(order.OrderId) : order;
    }

    [Fact]
    public async Task exchangeOrderListFiltersPagesAndSorts()
    {
        var planet = await m_fixture.addPlanet();
        var other_planet = await m_fixture.addPlanet();
        var (_, user_guid) = await m_fixture.addGameUser();
        var (_, other_user_guid) = await m_fixture.addGameUser();
        var season = BrokerApiFixture.newId();
        // created_at keeps whole seconds, so the orders are a second apart to sort by it.
        var first = await createOrder(planet.PlanetId, user_guid, season, isCompleted: true);
        await Task.Delay(1100);
        var second = await createOrder(planet.PlanetId, user_guid, season);
        await Task.Delay(1100);
        var third = await createOrder(planet.PlanetId, user_guid, season);
        // Three decoys with another user, another planet and another season. find pins all three
        // of these values, so none of the decoys may appear in any result below.
        await createOrder(planet.PlanetId, other_user_guid, season);
        await createOrder(other_planet.PlanetId, user_guid, season);
        await createOrder(planet.PlanetId, user_guid, BrokerApiFixture.newId());

        using var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<PlanetItemExchangeService>();
        // Joins the total and the ids into one string, so one Assert.Equal checks both the count
        // and the row order. For example, page(3, third) is "3:" plus third's id, showing that the
        // total counts every match while only the page's rows are listed.
        static string page(int total, params PlanetItemExchangeOrder[] orders) => $"{total}:{string.Join(",", orders.Select(o => o.OrderId))}";
        // Planet, season and user are the same on every call. Only the meta id, status, paging and
        // sort change, with defaults of page 1, size 20, ascending.
        async Task<string> find(string metaId = CurrencyPolicy, ExchangeOrderStatus? status = null, int pageIndex = 1, int pageSize = 20, string sortOrder = "asc")
        {
            var (orders, total) = await service.findOrderList(planet.PlanetId, metaId, season, user_guid, status, pageIndex, pageSize, sortOrder);
            return page(total, orders.ToArray());
        }

        // A null status matches every status, so the completed first order is listed with the two
        // pending ones.
        Assert.Equal(page(3, first, second, third), await find());
        Assert.Equal(page(2, second, third), await find(status: ExchangeOrderStatus.Pending));
        Assert.Equal(page(1, first), await find(status: ExchangeOrderStatus.Completed));
        Assert.Equal(page(0), await find(metaId: "product_70000_emerald"));
        // Three matches with size 2 leave only third on page 2, while the total stays 3.
        Assert.Equal(page(3, third), await find(pageIndex: 2, pageSize: 2));
        // The upper-case "DESC" still sorts newest first, so the first page of size 2 is third
        // then second.
        Assert.Equal(page(3, third, second), await find(pageSize: 2, sortOrder: "DESC"));
    }

    [Fact]
    public async Task pagedListingsCountEveryOrder()
    {
        var planet = await m_fixture.addPlanet();
        var (_, user_guid) = await m_fixture.addGameUser();
        // Seeds one order in each table so both repositories have at least one row to page over.
        await createOrder(planet.PlanetId, user_guid, BrokerApiFixture.newId());
        using (var order_scope = m_fixture.AppServices.CreateScope())
        {
            var sapphire_service = order_scope.ServiceProvider.GetRequiredService<SapphireExchangeService>();
            await sapphire_service.authUser(user_guid, planet.PlanetId);
            await sapphire_service.createOrder(planet.PlanetId, BrokerApiFixture.PlanetServerType, 1, 1);
        }

        using var scope = m_fixture.AppServices.CreateScope();
        // Page 1 of size 1 over the whole table. With a size of 1, TotalPages equals TotalCount,
        // and a next page exists exactly when there is more than one row.
        var exchange_page = await scope.ServiceProvider.GetRequiredService<PlanetItemExchangeOrderRepo>().findPlanetItemExchangeOrders(1, 1);
        Assert.Single(exchange_page);
        Assert.True(exchange_page.TotalCount >= 1);
        Assert.Equal(exchange_page.TotalCount, exchange_page.TotalPages);
        Assert.Equal(exchange_page.TotalCount > 1, exchange_page.HasNextPage);

        var sapphire_repo = scope.ServiceProvider.GetRequiredService<SapphireExchangeOrderRepo>();
        var sapphire_page = await sapphire_repo.getSapphireExchangeOrders(1, 1000);
        Assert.Contains(sapphire_page, o => o.UserGuid == user_guid);
        // Asking for page number TotalCount at size 1 gives the last page. It holds one row and
        // has no next page, and it has a previous page unless the table holds a single row.
        var last_page = await sapphire_repo.getSapphireExchangeOrders(sapphire_page.TotalCount, 1);
        Assert.Single(last_page);
        Assert.True(last_page.HasPreviousPage || sapphire_page.TotalCount == 1);
        Assert.False(last_page.HasNextPage);

        var (result, planets) = await scope.ServiceProvider.GetRequiredService<PlanetInfoRepo>().findAll();
        Assert.True(result.isSuccess());
        Assert.Contains(planets, p => p.PlanetId == planet.PlanetId);
    }
}
