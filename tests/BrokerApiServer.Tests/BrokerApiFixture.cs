/*
 * Runs the program in memory through WebApplicationFactory and seeds data for the tests: planets
 * through MetaverseBrokerDbContext, SSO accounts through raw SQL, game users as DynamoDB documents
 * written via the program's IServerLogic client, and signed web-portal JWTs. Every helper opens
 * its own DI scope and disposes it when done, so no seeding context outlives its call. Ids come
 * from random GUIDs or numbers, so repeated seeding adds fresh rows instead of colliding.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Repository.Context;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;

namespace BrokerApiServer.Tests;

/// <summary>
/// The program as it starts (its own container, start steps and routes), on the servers that
/// scripts/services.sh starts; test data is made through the project's own classes.
/// </summary>
public class BrokerApiFixture : WebApplicationFactory<Program>
{
    /// <summary>
    /// Stored as each seeded planet's ServerType; the exchange tests pass the same value to
    /// createOrder.
    /// </summary>
    public const string PlanetServerType = "rndplatform";

    public IServiceProvider AppServices => Services;

    /// <summary>
    /// Resolved from the running program's container, so these are the settings the program itself
    /// bound.
    /// </summary>
    public ServerConfigMetaverseBroker ServerConfig => Services.GetRequiredService<ServerConfigMetaverseBroker>();

    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens; callers cut prefixes of it for planet
    /// ids and nicknames.
    /// </summary>
    public static string newId() => Guid.NewGuid().ToString("N");

    public async Task<PlanetInfo> addPlanet(string secretKey = "secret")
    {
        using var scope = Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<MetaverseBrokerDbContext>();
        // Ten hex characters of a new GUID give the planet id a unique suffix.
        var planet = new PlanetInfo
        {
            PlanetId = "planet_" + newId()[..10],
            PlanetName = "test planet",
            CompanyName = "test company",
            SecretKey = secretKey,
            ServerType = PlanetServerType,
        };
        db.PlanetInfos.Add(planet);
        await db.SaveChangesAsync();
        return planet;
    }

    public async Task addSsoAccount(ulong accountId, string email)
    {
        using var scope = Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<SsoAccountDbContext>();
        // With an interpolated string, ExecuteSqlAsync sends accountId and email as SQL parameters
        // rather than splicing them into the query text.
        await db.Database.ExecuteSqlAsync($"INSERT INTO account (id, email) VALUES ({accountId}, {email})");
    }

    /// <summary>
    /// Writes the account, user, nickname and money documents of a new game user.
    /// </summary>
    public async Task<(string accountId, string userGuid)> addGameUser(double sapphire = 1000, bool isLoggedIn = true)
    {
        // A random long from 1 up to long.MaxValue minus one is always positive, so it also parses
        // as the ulong that addSsoAccount takes.
        var account_id = Random.Shared.NextInt64(1, long.MaxValue).ToString();
        var user_guid = newId();
        var account_doc = new AccountBaseDoc(account_id);
        var account = account_doc.getAttrib<AccountBaseAttrib>()!;
        account.AccountId = account_id;
        account.AccountIdString = account_id;
        account.UserGuid = user_guid;
        var user_doc = new UserBaseDoc(user_guid);
        var user = user_doc.getAttrib<UserBaseAttrib>()!;
        user.UserGuid = user_guid;
        user.AccountId = account_id;
        // Logout is five minutes back and login is now or ten minutes back, so the user counts as
        // logged in exactly when isLoggedIn is true.
        user.GameLoginDateTime = DateTime.UtcNow.AddMinutes(isLoggedIn ? 0 : -10);
        user.GameLogoutDateTime = DateTime.UtcNow.AddMinutes(-5);
        var nickname_doc = new NicknameDoc(user_guid);
        nickname_doc.getAttrib<NicknameAttrib>()!.Nickname = "nick_" + user_guid[..6];
        var money_doc = new MoneyDoc(user_guid);
        money_doc.getAttrib<MoneyAttrib>()!.Amounts[CurrencyType.Sapphire] = sapphire;

        var client = Services.GetRequiredService<IServerLogic>().getDynamoDbClient();
        // The four documents are inserted one at a time, and each Result is asserted, so a failed
        // write stops the caller with the Result's text.
        foreach (DynamoDbDocBase doc in new DynamoDbDocBase[] { account_doc, user_doc, nickname_doc, money_doc })
        {
            var result = await DynamoDBDocBaseHelper.simpleInsertDocumentWithDocType(client, doc);
            Assert.True(result.isSuccess(), result.toBasicString());
        }
        return (account_id, user_guid);
    }

    public string makeWebPortalToken(string accountId, string? secret = null, DateTime? expires = null)
    {
        // Without a secret the configured SSO JWT key is used, so the token passes validation; any
        // other string's UTF-8 bytes give a key the server refuses.
        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(secret ?? ServerConfig.SsoAccountAuthJwtSecretKey));
        // notBefore lies two hours back and expiry defaults to one hour ahead, so only an explicit
        // past expires makes the token expired; signing uses HMAC-SHA256.
        var token = new JwtSecurityToken(claims: [new Claim("id", accountId), new Claim("accountType", "Unknown"), new Claim("accessToken", "1")],
                                         notBefore: DateTime.UtcNow.AddHours(-2),
                                         expires: expires ?? DateTime.UtcNow.AddHours(1),
                                         signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }
}

/// <summary>
/// Binds the collection name to BrokerApiFixture, so xUnit creates one fixture for every class
/// marked with that collection.
/// </summary>
[CollectionDefinition(Name)]
public class BrokerApiCollection : ICollectionFixture<BrokerApiFixture>
{
    public const string Name = "BrokerApi";
}
