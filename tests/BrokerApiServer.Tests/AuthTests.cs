/*
 * Exercises the broker's authentication and user lookup against the shared fixture: table creation
 * on server start, planet secret-key login over HTTP, web-portal JWT and email lookup through
 * UserAuthService, and login state and balance reads through PlanetItemExchangeService. Each test
 * makes its own planet and game user with fresh random ids, so tests sharing the fixture don't
 * read each other's rows. Services come from new DI scopes, so each scoped service starts without
 * state from another test.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using BrokerCore;
using BrokerCore.Common;
using BrokerCore.Services;
using Microsoft.Extensions.DependencyInjection;

namespace BrokerApiServer.Tests;

/// <summary>
/// Joining the collection makes xUnit hand every class in it the same BrokerApiFixture, so one
/// running program serves them all, and the collection's tests don't run in parallel.
/// </summary>
[Collection(BrokerApiCollection.Name)]
public class AuthTests
{
    private readonly BrokerApiFixture m_fixture;

    public AuthTests(BrokerApiFixture fixture)
    {
        m_fixture = fixture;
    }

    [Fact]
    public async Task serverInitMakesTheTableOnce()
    {
        var config = m_fixture.ServerConfig;
        // A fresh table name keeps this test away from the program's own table, while copying the
        // AWS settings and ServiceUrl keeps the same DynamoDB endpoint.
        var own_config = new ServerConfigMetaverseBroker { AWS = config.AWS, DynamoDb = new() { ServiceUrl = config.DynamoDb.ServiceUrl, TableName = "init-" + BrokerApiFixture.newId() } };
        var server_logic = new BrokerServerLogic(own_config);
        Assert.True((await server_logic.onInit()).isSuccess());
        var client = server_logic.getDynamoDbClient().getClient();
        Assert.Contains(own_config.DynamoDb.TableName, (await client.ListTablesAsync()).TableNames);

        await client.DeleteTableAsync(own_config.DynamoDb.TableName);
        // Table deletion can finish after the call returns, so the loop polls every 100 ms until
        // the name is gone; otherwise the later absence check could fail merely because deletion
        // was still pending.
        while ((await client.ListTablesAsync()).TableNames.Contains(own_config.DynamoDb.TableName))
        {
            await Task.Delay(100);
        }
        // The second onInit on the same server logic still succeeds yet leaves the table absent,
        // showing that an instance creates the table only on its first init.
        Assert.True((await server_logic.onInit()).isSuccess());
        Assert.DoesNotContain(own_config.DynamoDb.TableName, (await client.ListTablesAsync()).TableNames);
    }

    [Fact]
    public async Task planetAuthIssuesAnAlreadyExpiredToken()
    {
        var planet = await m_fixture.addPlanet("right-secret");
        var client = m_fixture.CreateClient();
        // Both helpers share one client; errorCode reads the errorCode property of the JSON body
        // that a failed call returns.
        async Task<HttpResponseMessage> auth(string planetId, string secretKey) =>
            await client.PostAsJsonAsync("/api/planet/auth", new { planetId, secretKey });
        async Task<string> errorCode(HttpResponseMessage response) =>
            (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("errorCode").GetString()!;

        var response = await auth(planet.PlanetId, "right-secret");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var token = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("accessToken").GetString()!;

        response = await auth(planet.PlanetId, "wrong-secret");
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // A known planet with the wrong key and an unknown planet id give different codes, sent as
        // enum member names in the body.
        Assert.Equal(nameof(ServerErrorCode.PlanetSecretKeyIncorrect), await errorCode(response));
        response = await auth("no_such_planet", "right-secret");
        Assert.Equal(nameof(ServerErrorCode.PlanetNotFound), await errorCode(response));

        // The token's fixed expiry has passed, so a planet route refuses it.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        response = await client.GetAsync("/api/planet/planets");
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // Validating the same token directly through PlanetService throws ApiException, so the
        // refusal shows at the service level as well as over HTTP.
        Assert.Throws<ApiException>(() => m_fixture.AppServices.CreateScope().ServiceProvider.GetRequiredService<PlanetService>().validate(token));
    }

    [Fact]
    public async Task webPortalTokenAndEmailFindTheUser()
    {
        var planet = await m_fixture.addPlanet();
        var (account_id, user_guid) = await m_fixture.addGameUser();
        var email = BrokerApiFixture.newId() + "@example.com";
        // The fixture returns the account id as a string, while the SSO account row takes it as an
        // unsigned number.
        await m_fixture.addSsoAccount(ulong.Parse(account_id), email);

        using var scope = m_fixture.AppServices.CreateScope();
        var user_auth = scope.ServiceProvider.GetRequiredService<UserAuthService>();
        Assert.True((await user_auth.authByWebPortalToken(m_fixture.makeWebPortalToken(account_id), planet.PlanetId)).isSuccess());
        // A successful token login fills AccountId, UserGuid and Nickname on the service; the
        // expected nickname is the fixture's "nick_" plus the first six characters of the user
        // guid.
        Assert.Equal((account_id, user_guid, "nick_" + user_guid[..6]), (user_auth.AccountId, user_auth.UserGuid, user_auth.Nickname));

        using var other_scope = m_fixture.AppServices.CreateScope();
        // A second scope gives a fresh UserAuthService, so the email lookup finds the user without
        // any state left by the token login.
        var email_auth = other_scope.ServiceProvider.GetRequiredService<UserAuthService>();
        Assert.True((await email_auth.authFromEmail(email)).isSuccess());
        Assert.Equal(user_guid, email_auth.UserGuid);
    }

    [Fact]
    public async Task badWebPortalTokensAndUnknownAccountsAreRefused()
    {
        var (account_id, _) = await m_fixture.addGameUser();
        using var scope = m_fixture.AppServices.CreateScope();
        var user_auth = scope.ServiceProvider.GetRequiredService<UserAuthService>();

        // A token signed with a different key throws ResultFailException with JwtInvalid, and one
        // that expired ten minutes ago throws with SsoJwtExpired.
        var error = await Assert.ThrowsAsync<ResultFailException>(() => user_auth.authByWebPortalToken(m_fixture.makeWebPortalToken(account_id, secret: "another-secret-of-thirty-two-bytes!!")));
        Assert.Equal(ServerErrorCode.JwtInvalid, error.Result.ErrorCode);
        error = await Assert.ThrowsAsync<ResultFailException>(() => user_auth.authByWebPortalToken(m_fixture.makeWebPortalToken(account_id, expires: DateTime.UtcNow.AddMinutes(-10))));
        Assert.Equal(ServerErrorCode.SsoJwtExpired, error.Result.ErrorCode);
        // An account id with no written account document does not throw: the call returns a failed
        // Result carrying AccountNotFound, while an unknown email throws ApiException instead.
        var result = await user_auth.authByWebPortalToken(m_fixture.makeWebPortalToken("424242424242"));
        Assert.Equal(ServerErrorCode.AccountNotFound, result.ErrorCode);
        var email_error = await Assert.ThrowsAsync<ApiException>(() => user_auth.authFromEmail("nobody-" + BrokerApiFixture.newId() + "@example.com"));
        Assert.Equal((int)ServerErrorCode.SsoAccountNotFound, email_error.ErrorCode);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task userIsLoggedInOnlyWhenLoginIsLaterThanLogout(bool isLoggedIn)
    {
        var planet = await m_fixture.addPlanet();
        // The fixture sets logout five minutes back and login either now or ten minutes back, so
        // login is later than logout only when isLoggedIn is true.
        var (_, user_guid) = await m_fixture.addGameUser(isLoggedIn: isLoggedIn);
        using var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<PlanetItemExchangeService>();
        // An empty account id with a user guid makes the lookup go by guid.
        await service.validateAndGetUser(string.Empty, user_guid, planet.PlanetId);
        Assert.Equal(isLoggedIn, service.isUserLoggedIn());
    }

    [Fact]
    public async Task currencyAmountReadsTheBalanceOfAKnownCurrency()
    {
        var planet = await m_fixture.addPlanet();
        var (account_id, _) = await m_fixture.addGameUser(sapphire: 777);
        using var scope = m_fixture.AppServices.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<PlanetItemExchangeService>();
        // Here the lookup goes by account id, with an empty user guid.
        await service.validateAndGetUser(account_id, string.Empty, planet.PlanetId);
        // The lowercase name still finds the Sapphire balance, while "Gold", which is not a
        // CurrencyType member, throws ApiException carrying ArgumentException.
        Assert.Equal(777, await service.getCurrencyAmount("sapphire"));
        var error = await Assert.ThrowsAsync<ApiException>(() => service.getCurrencyAmount("Gold"));
        Assert.Equal((int)ServerErrorCode.ArgumentException, error.ErrorCode);
    }
}
