/*
 * Tests sapphire exchange orders from creation to listing. Creating an order lowers the user's
 * balance, stores a pending order and sends a Sapphire_Consume event to a local echo endpoint. An
 * order above the balance fails, an order completes only once, and the HTTP order list filters,
 * pages and sorts. Each helper opens its own scope and calls authUser before createOrder or
 * completeOrder. ordersOf reads the DbContext directly to see the stored rows, and echoEventsOf
 * polls the echo endpoint until the event appears.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Repository;
using BrokerCore.Repository.Context;
using BrokerCore.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace BrokerApiServer.Tests;

[Collection(BrokerApiCollection.Name)]
public class SapphireExchangeTests
{
    private readonly BrokerApiFixture m_fixture;

    public SapphireExchangeTests(BrokerApiFixture fixture)
    {
        m_fixture = fixture;
    }

    private async Task<SapphireExchangeOrder> createOrder(string planetId, string userGuid, long sapphireReduceDelta)
    {
        using var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<SapphireExchangeService>();
        await service.authUser(userGuid, planetId);
        // The balance returned alongside the order is discarded here.
        var (order, _) = await service.createOrder(planetId, BrokerApiFixture.PlanetServerType, sapphireReduceDelta, 1);
        return order;
    }

    private async Task<SapphireExchangeOrder> completeOrder(string planetId, string userGuid, string orderId)
    {
        using var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<SapphireExchangeService>();
        await service.authUser(userGuid, planetId);
        return await service.completeOrder(orderId);
    }

    private async Task<List<SapphireExchangeOrder>> ordersOf(string userGuid)
    {
        using var scope = m_fixture.AppServices.CreateScope();
        // Each test creates a fresh user, so filtering by guid returns only that test's orders.
        return await scope.ServiceProvider.GetRequiredService<MetaverseBrokerDbContext>().SapphireExchangeOrders.Where(x => x.UserGuid == userGuid).ToListAsync();
    }

    /// <summary>
    /// Tries up to 50 times, 100 ms apart, matching events whose m_div_id equals the account id. It
    /// returns an empty list if none appears, which makes a following Assert.Single fail.
    /// </summary>
    private static async Task<List<JsonElement>> echoEventsOf(string accountId)
    {
        using var http = new HttpClient();
        for (int i = 0; i < 50; i++)
        {
            // Expects a service on this local port that lists the events it has received.
            var events = await http.GetFromJsonAsync<List<JsonElement>>("http://127.0.0.1:8100/calium/event");
            var found = events!.Where(e => e.GetProperty("m_div_id").GetString() == accountId).ToList();
            if (found.Count > 0)
            {
                return found;
            }
            await Task.Delay(100);
        }
        return [];
    }

    [Fact]
    public async Task orderLowersBalanceIsPendingAndReachesTheEchoSystem()
    {
        var planet = await m_fixture.addPlanet();
        var (account_id, user_guid) = await m_fixture.addGameUser(sapphire: 500);

        using var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<SapphireExchangeService>();
        await service.authUser(user_guid, planet.PlanetId);
        // The balance 500 minus the reduction 120 leaves 380, both in the returned value and on a
        // fresh read.
        var (order, current_sapphire) = await service.createOrder(planet.PlanetId, BrokerApiFixture.PlanetServerType, 120, 12);

        Assert.Equal(380, current_sapphire);
        Assert.Equal(380, await service.getCurrentSapphire());
        Assert.Equal(ExchangeOrderStatus.Pending, Assert.Single(await ordersOf(user_guid)).OrderStatus);
        var echo_event = Assert.Single(await echoEventsOf(account_id));
        Assert.Equal("Sapphire_Consume", echo_event.GetProperty("m_event_type").GetString());
        // The delta is sent to the echo system as a negative number.
        Assert.Equal(-120, echo_event.GetProperty("m_sapphire_delta").GetDouble());
        Assert.Equal(order.OrderId, (await ordersOf(user_guid))[0].OrderId);
    }

    [Fact]
    public async Task reduceAboveBalanceFailsAndLeavesNoOrder()
    {
        var planet = await m_fixture.addPlanet();
        var (_, user_guid) = await m_fixture.addGameUser(sapphire: 50);

        // The request asks for 51 against a balance of 50, one over. It must throw MoneyNotEnough
        // and store nothing.
        var error = await Assert.ThrowsAsync<ResultFailException>(() => createOrder(planet.PlanetId, user_guid, 51));
        Assert.Equal(ServerErrorCode.MoneyNotEnough, error.Result.ErrorCode);
        Assert.Empty(await ordersOf(user_guid));
    }

    [Fact]
    public async Task completingTwiceOrAnUnknownOrderFails()
    {
        var planet = await m_fixture.addPlanet();
        var (_, user_guid) = await m_fixture.addGameUser();
        var order = await createOrder(planet.PlanetId, user_guid, 10);

        var completed = await completeOrder(planet.PlanetId, user_guid, order.OrderId);
        Assert.Equal(ExchangeOrderStatus.Completed, completed.OrderStatus);
        Assert.NotNull(completed.CompletedAt);
        // A second completion of the same order throws with JsonKeyNotFound.
        var error = await Assert.ThrowsAsync<ResultFailException>(() => completeOrder(planet.PlanetId, user_guid, order.OrderId));
        Assert.Equal(ServerErrorCode.JsonKeyNotFound, error.Result.ErrorCode);

        using var scope = m_fixture.AppServices.CreateScope();
        // For an unknown id the repository does not throw; it returns a failed result and a null
        // order.
        var (result, unknown) = await scope.ServiceProvider.GetRequiredService<SapphireExchangeOrderRepo>().findAndComplete("unknown-order");
        Assert.True(result.isFail());
        Assert.Null(unknown);
    }

    [Fact]
    public async Task userOrderListFiltersByOptionAndPagesOverHttp()
    {
        var planet = await m_fixture.addPlanet();
        var (account_id, user_guid) = await m_fixture.addGameUser();
        // created_at keeps whole seconds, so the orders are a second apart to sort by it.
        var first = await createOrder(planet.PlanetId, user_guid, 1);
        await Task.Delay(1100);
        var second = await createOrder(planet.PlanetId, user_guid, 2);
        await Task.Delay(1100);
        var third = await createOrder(planet.PlanetId, user_guid, 3);
        // Completing the middle order splits the three into two pending and one completed for the
        // option filters.
        await completeOrder(planet.PlanetId, user_guid, second.OrderId);

        var client = m_fixture.CreateClient();
        // The web portal token for the account authorises the HTTP calls.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", m_fixture.makeWebPortalToken(account_id));
        async Task<List<string>> orderIds(object request)
        {
            var response = await client.PostAsJsonAsync("/api/user/sapphire/orders", request);
            response.EnsureSuccessStatusCode();
            var body = await response.Content.ReadFromJsonAsync<JsonElement>();
            return body.GetProperty("orders").EnumerateArray().Select(o => o.GetProperty("orderId").GetString()!).ToList();
        }

        // Option 0 lists all three, option 1 the two pending, and option 2 the completed one, each
        // oldest first.
        Assert.Equal([first.OrderId, second.OrderId, third.OrderId], await orderIds(new { planetId = planet.PlanetId, option = 0 }));
        Assert.Equal([first.OrderId, third.OrderId], await orderIds(new { planetId = planet.PlanetId, option = 1 }));
        Assert.Equal([second.OrderId], await orderIds(new { planetId = planet.PlanetId, option = 2 }));
        // Three orders at size 2 leave only third on page 2.
        Assert.Equal([third.OrderId], await orderIds(new { planetId = planet.PlanetId, option = 0, pageIndex = 2, pageSize = 2 }));
        // Descending order with size 2 gives third then second.
        Assert.Equal([third.OrderId, second.OrderId], await orderIds(new { planetId = planet.PlanetId, option = 0, pageSize = 2, sortOrder = "desc" }));
    }
}
