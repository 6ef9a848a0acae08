/*
 * Tests three things: mail-document expiry and deletion in DynamoDB, the path taken when the
 * Calium ledger endpoint cannot be reached, and the business log lines written for planet login
 * and order creation. Log checks read the JSON business log files in the output logs folder. Those
 * files are written by every test, so lines are filtered by an id unique to the current test.
 * userService hands back a PlanetItemExchangeService whose user has already been validated, which
 * gives the mail and echo tests a PlanetUser.
 */
using System.Text.Json;
using Amazon.DynamoDBv2.DocumentModel;
using BrokerCore.Entity;
using BrokerCore.Entity.Actions;
using BrokerCore.Services;
using Microsoft.Extensions.DependencyInjection;

namespace BrokerApiServer.Tests;

[Collection(BrokerApiCollection.Name)]
public class LogAndMailTests
{
    private readonly BrokerApiFixture m_fixture;

    public LogAndMailTests(BrokerApiFixture fixture)
    {
        m_fixture = fixture;
    }

    /// <summary>
    /// Resolved from the root AppServices rather than from a test scope.
    /// </summary>
    private DynamoDbClient dynamoDbClient => m_fixture.AppServices.GetRequiredService<IServerLogic>().getDynamoDbClient();

    /// <summary>
    /// Reads every business-*.log file, splits it on newlines and parses each line containing the
    /// text as JSON. Every matched line must therefore be a complete JSON document, or Parse
    /// throws. FileShare.ReadWrite lets it open files that the logger still holds open for writing.
    /// </summary>
    private static List<JsonElement> businessLogLines(string containing)
    {
        var lines = new List<JsonElement>();
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "logs"), "business-*.log"))
        {
            using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            lines.AddRange(reader.ReadToEnd().Split('\n').Where(line => line.Contains(containing)).Select(line => JsonDocument.Parse(line).RootElement));
        }
        return lines;
    }

    private async Task<PlanetItemExchangeService> userService(IServiceScope scope, string planetId, string userGuid)
    {
        var service = scope.ServiceProvider.GetRequiredService<PlanetItemExchangeService>();
        await service.validateAndGetUser(string.Empty, userGuid, planetId);
        return service;
    }

    [Fact]
    public async Task expiredMailIsDroppedAndDeletedAndDeleteMailRemovesOne()
    {
        var planet = await m_fixture.addPlanet();
        var (_, user_guid) = await m_fixture.addGameUser();
        // Seeds two mail documents, one that expired a minute ago and one that expires in a day.
        // The mail guid doubles as the sort key, which the check at the stored query relies on.
        foreach (var (mail_guid, expire_time) in new[] { ("expired", DateTime.UtcNow.AddMinutes(-1)), ("live", DateTime.UtcNow.AddDays(1)) })
        {
            var doc = new ReceivedMailDoc(user_guid, mail_guid);
            var attrib = doc.getAttrib<MailAttrib>()!;
            attrib.MailGuid = mail_guid;
            attrib.ExpireTime = expire_time;
            Assert.True((await DynamoDBDocBaseHelper.simpleInsertDocumentWithDocType(dynamoDbClient, doc)).isSuccess());
        }

        using var scope = m_fixture.AppServices.CreateScope();
        var service = await userService(scope, planet.PlanetId, user_guid);
        var broker_mail = new BrokerMail(service.PlanetUser, m_fixture.AppServices.GetRequiredService<IServerLogic>());
        // onInit runs before the receive action is fetched from the entity.
        await broker_mail.onInit();
        // Only the live mail is returned. The query below then checks storage, to show the expired
        // document was deleted and not merely filtered out.
        var (result, mails) = await broker_mail.getEntityActionNotNull<BrokerMailRecvAction>().findReceivedMailDoc(user_guid);
        Assert.True(result.isSuccess());
        Assert.Equal("live", Assert.Single(mails).getAttrib<MailAttrib>()!.MailGuid);

        // A ReceivedMailDoc built from the user guid alone supplies the partition key. Querying by
        // that key alone returns all of this user's mail documents.
        var query = DynamoDbClientHelper.makeQueryConfigForReadByPKOnly(dynamoDbClient, new ReceivedMailDoc(user_guid).getPK());
        var (_, stored) = await DynamoDBDocBaseHelper.simpleQueryDocTypesWithQueryOperationConfig<ReceivedMailDoc>(dynamoDbClient, query);
        Assert.Equal("live", Assert.Single(stored!).getSK());

        // The same query config is reused after the delete. No document should remain.
        Assert.True((await broker_mail.getEntityActionNotNull<BrokerMailRecvAction>().deleteMail(user_guid, "live")).isSuccess());
        (_, stored) = await DynamoDBDocBaseHelper.simpleQueryDocTypesWithQueryOperationConfig<ReceivedMailDoc>(dynamoDbClient, query);
        Assert.Empty(stored!);
    }

    [Fact]
    public async Task unreachableLedgerKeepsTheEventAndLogsTheFailure()
    {
        var planet = await m_fixture.addPlanet();
        var (account_id, user_guid) = await m_fixture.addGameUser();
        var echo_config = m_fixture.ServerConfig.EchoSystemConfig;
        var base_address = echo_config.BaseAddress;
        // Points the ledger at a local address the test expects to refuse the POST. The config
        // object belongs to the shared fixture, so the finally block restores the original address
        // for other tests.
        echo_config.BaseAddress = "http://127.0.0.1:9/calium/event";
        try
        {
            using var scope = m_fixture.AppServices.CreateScope();
            var service = await userService(scope, planet.PlanetId, user_guid);
            var echo_service = scope.ServiceProvider.GetRequiredService<EchoSystemService>();
            // Queues a Sapphire_Consume payload with a delta of -5. processCaliumEvent then tries
            // to post it and returns the failure code.
            await echo_service.createAndSetEventPayload(account_id, "nick", user_guid, -5, BrokerApiFixture.PlanetServerType, "Sapphire_Consume");
            var result = await echo_service.processCaliumEvent(service.PlanetUser);
            Assert.Equal(ServerErrorCode.PostCaliumEventRequestFail, result.ErrorCode);
        }
        finally
        {
            echo_config.BaseAddress = base_address;
        }

        // Scans the whole table for CaliumEventDoc items and picks the one for this user. After
        // the failed post that item must still exist and still be in Entered status.
        var filter = new ScanFilter();
        filter.AddCondition("DocType", ScanOperator.Equal, nameof(CaliumEventDoc));
        var event_docs = await dynamoDbClient.getTable().Scan(filter).GetRemainingAsync();
        var event_doc = Assert.Single(event_docs, d => d["CaliumEventAttrib"].AsDocument()["UserGuid"].AsString() == user_guid);
        Assert.Equal(nameof(CaliumEventStatus.Entered), event_doc["CaliumEventAttrib"].AsDocument()["Status"].AsString());
        // The failure must also appear as an ECHO_SYSTEM_FAIL business log line containing the
        // user guid.
        Assert.Contains(businessLogLines(user_guid), line => line.GetProperty("LogAction").GetString() == nameof(LogActionType.ECHO_SYSTEM_FAIL));
    }

    [Fact]
    public async Task planetLoginAndOrderWriteOneLineEach()
    {
        // Authenticating with the same secret given to addPlanet is what writes the login line.
        var planet = await m_fixture.addPlanet("log-secret");
        var (_, user_guid) = await m_fixture.addGameUser();
        using var scope = m_fixture.AppServices.CreateScope();
        await scope.ServiceProvider.GetRequiredService<PlanetService>().auth(planet.PlanetId, "log-secret");
        var service = await userService(scope, planet.PlanetId, user_guid);
        await service.createOrder(planet.PlanetId, BrokerApiFixture.newId(), BrokerApiFixture.PlanetServerType, "product_70000_emerald", 1);

        // Assert.Single requires exactly one PlanetAccountLogin line mentioning this planet id,
        // and likewise one create-order line for the user below.
        var login = Assert.Single(businessLogLines(planet.PlanetId), line => line.GetProperty("LogAction").GetString() == nameof(LogActionType.PlanetAccountLogin));
        Assert.Equal(planet.PlanetId, login.GetProperty("LogActor").GetProperty("PlanetId").GetString());
        var order = Assert.Single(businessLogLines(user_guid), line => line.GetProperty("LogAction").GetString() == nameof(LogActionType.PlanetItemExchangeCreateOrder));
        Assert.Equal(user_guid, order.GetProperty("LogActor").GetProperty("UserGuid").GetString());
        Assert.Equal(planet.PlanetId, order.GetProperty("LogActor").GetProperty("PlanetId").GetString());
    }
}
