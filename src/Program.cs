/*
 * Builds and starts the broker's web API. It registers configuration objects, services,
 * repositories and two database contexts, then runs the start steps in order: server logic init,
 * migration of the broker database, and meta data load. A failed step throws and ends the start
 * before the app runs. Planet routes take the planet access token issued by /api/planet/auth,
 * while /api/user routes take the web portal token. Both kinds read the token from the
 * Authorization header. An exception handler turns failures into JSON error bodies. The records at
 * the end are the request bodies.
 */
using BrokerCore;
using BrokerCore.ApiModels;
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Entity;
using BrokerCore.Entity.Actions;
using BrokerCore.Repository;
using BrokerCore.Repository.Context;
using BrokerCore.Services;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);
var config = builder.Configuration;
var services = builder.Services;
// Both contexts use this server version, so the provider generates SQL for it without asking the
// server.
var mariadb_version = new MariaDbServerVersion(new Version(10, 11));

// Get returns null for a missing section, and AddSingleton rejects a null instance, so a missing
// section fails at registration.
services.AddSingleton(config.GetSection("ServerConfigMetaverseBroker").Get<ServerConfigMetaverseBroker>()!);
services.AddSingleton<BrokerServerLogic>();
// IServerLogic resolves to the same singleton as BrokerServerLogic, so both share one instance and
// its state.
services.AddSingleton<IServerLogic>(provider => provider.GetRequiredService<BrokerServerLogic>());
services.AddSingleton<BrokerApiMetaLoader>();
// Each scope, such as a request, gets one BrokerMetaTableRef, built from getMetaTable the first
// time that scope asks for it.
services.AddScoped(provider => new BrokerMetaTableRef(provider.GetRequiredService<BrokerApiMetaLoader>().getMetaTable()));
services.AddSingleton(config.GetSection("JwtOption").Get<JwtOption>()!);
services.AddSingleton<JwtGenerator>();
services.AddSingleton<JwtParser>();
// The services and repositories are scoped, and AddDbContext registers its context as scoped too,
// so they all share one context per request.
services.AddScoped<PlanetService>();
services.AddScoped<UserAuthService>();
services.AddScoped<PlanetInfoRepo>();
services.AddScoped<PlanetItemExchangeOrderRepo>();
services.AddScoped<PlanetItemExchangeOrderAmountTotalLimitRepo>();
services.AddScoped<PlanetItemExchangeOrderAmountUserLimitRepo>();
services.AddScoped<SapphireExchangeOrderRepo>();
services.AddScoped<SsoAccountRepo>();
services.AddDbContext<MetaverseBrokerDbContext>(options => options.UseMySql(config.GetConnectionString("MetaverseBroker"), mariadb_version));
// The account context is only read; it is never migrated here.
services.AddDbContext<SsoAccountDbContext>(options => options.UseMySql(config.GetConnectionString("SsoAccount"), mariadb_version));
services.addExchangeServices();
services.AddEndpointsApiExplorer();
services.AddSwaggerGen(options => options.EnableAnnotations());

var app = builder.Build();

// Start steps in order; the first failure stops the start.
var init_result = await app.Services.GetRequiredService<BrokerServerLogic>().onInit();
// Guard throws ResultFailException on a failed result, so a failed init stops the start here.
Guard.Against.resultFail(init_result);
// The context is scoped, so it is resolved from a temporary scope, which disposes it after the
// migration.
using (var scope = app.Services.CreateScope())
{
    // Applies any pending migrations of the broker database.
    scope.ServiceProvider.GetRequiredService<MetaverseBrokerDbContext>().Database.Migrate();
}
// A relative MetaDataPath such as "Meta" resolves under the app's base directory, and an absolute
// one is used as it is. A missing key is null, and Path.Combine throws on null.
var meta_result = app.Services.GetRequiredService<BrokerApiMetaLoader>().load(Path.Combine(AppContext.BaseDirectory, config["MetaDataPath"]!));
Guard.Against.resultFail(meta_result);

// ApiException and ResultFailException are the client's errors, anything else the server's.
app.UseExceptionHandler(error_app => error_app.Run(async context =>
{
    // Error can be null; the switch then takes its default case, giving 500 and a null message.
    var error = context.Features.Get<IExceptionHandlerFeature>()?.Error;
    (int status, ServerErrorCode code) = error switch
    {
        ResultFailException e => (400, e.Result.ErrorCode),
        ApiException e => (400, (ServerErrorCode)e.ErrorCode),
        _ => (500, ServerErrorCode.UnhandledExceptionError),
    };
    // A ResultFailException built without a message carries the result's ResultString as its
    // message.
    context.Response.StatusCode = status;
    // The error code is written by its enum name, for example "UnhandledExceptionError" for a 500.
    await context.Response.WriteAsJsonAsync(new { errorCode = code.ToString(), message = error?.Message });
}));
// Serves only the OpenAPI JSON; UseSwaggerUI is not called.
app.UseSwagger();

// "Bearer abc" gives "abc". A header without that exact, case-sensitive prefix, such as "bearer
// abc", is returned whole, and a missing header gives "".
static string bearerToken(HttpContext context)
{
    var header = context.Request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ") ? header["Bearer ".Length..] : header;
}

// Every planet route first validates the planet's access token.
static (string planetId, string planetServerType) validatePlanet(HttpContext context)
{
    // The service comes from the request's own scope, so it shares that request's repositories and
    // context.
    return context.RequestServices.GetRequiredService<PlanetService>().validate(bearerToken(context));
}

// Any option other than Pending or Completed maps to null.
static ExchangeOrderStatus? toOrderStatus(FindOption option) => option switch
{
    FindOption.Pending => ExchangeOrderStatus.Pending,
    FindOption.Completed => ExchangeOrderStatus.Completed,
    _ => null,
};

// Copies the order's fields one to one, leaving out the nickname.
static PlanetItemExchangeOrderDto toDto(PlanetItemExchangeOrder order) => new()
{
    OrderId = order.OrderId,
    OrderStatus = order.OrderStatus,
    ExchangeMetaId = order.ExchangeMetaId,
    ExchangeMetaAmount = order.ExchangeMetaAmount,
    AccountId = order.AccountId,
    UserGuid = order.UserGuid,
    PlanetId = order.PlanetId,
    SeasonId = order.SeasonId,
    BribevikItemType = order.BribevikItemType,
    BribevikItemId = order.BribevikItemId,
    BribevikItemDeltaAmount = order.BribevikItemDeltaAmount,
    PlanetItemType = order.PlanetItemType,
    PlanetItemId = order.PlanetItemId,
    PlanetItemDeltaAmount = order.PlanetItemDeltaAmount,
    CreatedAt = order.CreatedAt,
    CompletedAt = order.CompletedAt,
};

static object userOf(UserAuthService user_auth) => new { accountId = user_auth.AccountId, userGuid = user_auth.UserGuid, nickname = user_auth.Nickname };

// The only planet route without validatePlanet; it trades the planet id and secret key for the
// access token the other routes need.
app.MapPost("/api/planet/auth", async (PlanetAuthRequest request, PlanetService planet_service) =>
    new { accessToken = await planet_service.auth(request.PlanetId, request.SecretKey) });

app.MapGet("/api/planet/planets", async (HttpContext context, PlanetInfoRepo planet_info_repo) =>
{
    validatePlanet(context);
    // Guard throws before the list is used if the query failed.
    var (result, planets) = await planet_info_repo.findAll();
    Guard.Against.resultFail(result);
    // The projection leaves out SecretKey, so the response carries no planet secret keys.
    return planets.Select(p => new { p.PlanetId, p.PlanetName, p.CompanyName, p.Description, p.ServerType, p.CreatedAt, p.UpdatedAt });
});

app.MapPost("/api/planet/user/auth", async (HttpContext context, WebPortalTokenRequest request, UserAuthService user_auth) =>
{
    // The planet id comes from the validated token, not from the request body.
    var (planet_id, _) = validatePlanet(context);
    // UserAuthService is scoped, so after this call its properties hold the signed-in user that
    // userOf reads.
    Guard.Against.resultFail(await user_auth.authByWebPortalToken(request.WebPortalToken, planet_id));
    return userOf(user_auth);
});

app.MapPost("/api/planet/user/auth-email", async (HttpContext context, EmailRequest request, UserAuthService user_auth) =>
{
    validatePlanet(context);
    Guard.Against.resultFail(await user_auth.authFromEmail(request.Email));
    return userOf(user_auth);
});

app.MapGet("/api/planet/user/logged-in", async (HttpContext context, string userGuid, PlanetItemExchangeService exchange_service) =>
{
    var (planet_id, _) = validatePlanet(context);
    // Later calls on the same scoped service, such as isUserLoggedIn, read the user that this call
    // loads.
    await exchange_service.validateAndGetUser(string.Empty, userGuid, planet_id);
    return new { isLoggedIn = exchange_service.isUserLoggedIn() };
});

app.MapGet("/api/planet/user/currency", async (HttpContext context, string userGuid, string currencyType, PlanetItemExchangeService exchange_service) =>
{
    var (planet_id, _) = validatePlanet(context);
    await exchange_service.validateAndGetUser(string.Empty, userGuid, planet_id);
    return new { amount = await exchange_service.getCurrencyAmount(currencyType) };
});

app.MapGet("/api/planet/user/mails", async (HttpContext context, string userGuid, PlanetItemExchangeService exchange_service, IServerLogic server_logic) =>
{
    var (planet_id, _) = validatePlanet(context);
    await exchange_service.validateAndGetUser(string.Empty, userGuid, planet_id);
    // BrokerMail is built per request around the loaded user, and its onInit must succeed before
    // its actions are used.
    var broker_mail = new BrokerMail(exchange_service.PlanetUser, server_logic);
    Guard.Against.resultFail(await broker_mail.onInit());
    var (result, mail_docs) = await broker_mail.getEntityActionNotNull<BrokerMailRecvAction>().findReceivedMailDoc(userGuid);
    Guard.Against.resultFail(result);
    // Returns only each mail document's MailAttrib.
    return mail_docs.Select(doc => doc.getAttrib<MailAttrib>());
});

app.MapPost("/api/planet/sapphire/order", async (HttpContext context, SapphireOrderRequest request, SapphireExchangeService sapphire_service) =>
{
    var (planet_id, planet_server_type) = validatePlanet(context);
    // Authenticates the user on the scoped service before the order that uses that user is
    // created.
    await sapphire_service.authUser(request.UserGuid, planet_id);
    var (order, current_sapphire) = await sapphire_service.createOrder(planet_id, planet_server_type, request.SapphireReduceDelta, request.PlanetMoneyIncDelta);
    return new { order, currentSapphire = current_sapphire };
});

app.MapPost("/api/planet/sapphire/order/complete", async (HttpContext context, SapphireOrderCompleteRequest request, SapphireExchangeService sapphire_service) =>
{
    var (planet_id, _) = validatePlanet(context);
    await sapphire_service.authUser(request.UserGuid, planet_id);
    return await sapphire_service.completeOrder(request.OrderId);
});

app.MapGet("/api/planet/sapphire/orders", async (HttpContext context, int pageIndex, int pageSize, SapphireExchangeOrderRepo sapphire_repo) =>
{
    validatePlanet(context);
    var page = await sapphire_repo.getSapphireExchangeOrders(pageIndex, pageSize);
    // ToList materializes the current page, and the paging fields are copied next to it.
    return new { Items = page.ToList(), page.PageIndex, page.TotalPages, page.TotalCount, page.HasPreviousPage, page.HasNextPage };
});

app.MapPost("/api/planet/exchange/order", async (HttpContext context, ExchangeOrderRequest request, PlanetItemExchangeService exchange_service) =>
{
    var (planet_id, planet_server_type) = validatePlanet(context);
    await exchange_service.validateAndGetUser(string.Empty, request.UserGuid, planet_id);
    var (result, order) = await exchange_service.createOrder(planet_id, request.SeasonId, planet_server_type, request.ExchangeMetaId, request.ExchangeMetaAmount);
    // createOrder reports failure through its Result rather than by throwing, so the result is
    // checked before the order is used.
    Guard.Against.resultFail(result);
    return new PlanetItemExchangeResponse { ExchangeOrder = toDto(order) };
});

app.MapPost("/api/planet/exchange/order/complete", async (HttpContext context, PlanetItemExchangeCompleteRequest request, PlanetItemExchangeService exchange_service) =>
{
    var (planet_id, _) = validatePlanet(context);
    await exchange_service.validateAndGetUser(string.Empty, request.UserGuid, planet_id);
    // completeOrder returns the order directly, with no Result to check here.
    var order = await exchange_service.completeOrder(request.ExchangeOrderId);
    return new PlanetItemExchangeResponse { ExchangeOrder = toDto(order) };
});

app.MapPost("/api/planet/exchange/orders", async (HttpContext context, PlanetItemExchangeOrderListRequest request, PlanetItemExchangeService exchange_service) =>
{
    validatePlanet(context);
    // The user is looked up from the body's SsoAccountId, UserGuid and PlanetId, and the list
    // below is filtered by the loaded user's guid.
    await exchange_service.validateAndGetUser(request.SsoAccountId, request.UserGuid, request.PlanetId);
    var (orders, total_count) = await exchange_service.findOrderList(request.PlanetId, request.ExchangeMetaId, request.SeasonId, exchange_service.PlanetUser.UserGuid,
                                                                     toOrderStatus(request.Option), request.PageIndex, request.PageSize, request.SortOrder);
    // Select maps the orders lazily; they are converted when the response is written.
    return new PlanetItemExchangeOrderListResponse { Orders = orders.Select(toDto), TotalCount = total_count };
});

app.MapGet("/api/planet/exchange/orders/page", async (HttpContext context, int pageIndex, int pageSize, PlanetItemExchangeOrderRepo exchange_repo) =>
{
    validatePlanet(context);
    var page = await exchange_repo.findPlanetItemExchangeOrders(pageIndex, pageSize);
    return new { Items = page.Select(toDto).ToList(), page.PageIndex, page.TotalPages, page.TotalCount, page.HasPreviousPage, page.HasNextPage };
});

// User routes take the web portal token as the bearer token, and it is checked by UserAuthService,
// not PlanetService.
app.MapGet("/api/user/sapphire", async (HttpContext context, UserAuthService user_auth, SapphireExchangeService sapphire_service) =>
{
    Guard.Against.resultFail(await user_auth.authByWebPortalToken(bearerToken(context)));
    await sapphire_service.authUser(user_auth.UserGuid, string.Empty);
    return new UserSapphireResponse { SapphireAmount = await sapphire_service.getCurrentSapphire() };
});

app.MapPost("/api/user/sapphire/orders", async (HttpContext context, UserExchangeOrderListRequest request, UserAuthService user_auth, SapphireExchangeService sapphire_service) =>
{
    Guard.Against.resultFail(await user_auth.authByWebPortalToken(bearerToken(context)));
    // The list is filtered by the guid of the user the token authenticated.
    var orders = await sapphire_service.findOrderList(request.PlanetId, user_auth.UserGuid, toOrderStatus(request.Option), request.PageIndex, request.PageSize, request.SortOrder);
    return new UserExchangeOrderListResponse { Orders = orders };
});

// Blocks until the host shuts down.
app.Run();

/// <summary>
/// Minimal APIs bind these records from the JSON body with web defaults, so property names match
/// without regard to case.
/// </summary>
record PlanetAuthRequest(string PlanetId, string SecretKey);
record WebPortalTokenRequest(string WebPortalToken);
record EmailRequest(string Email);
/// <summary>
/// The deltas are longs, matching the sapphire order columns.
/// </summary>
record SapphireOrderRequest(string UserGuid, long SapphireReduceDelta, long PlanetMoneyIncDelta);
record SapphireOrderCompleteRequest(string UserGuid, string OrderId);
record ExchangeOrderRequest(string UserGuid, string SeasonId, string ExchangeMetaId, int ExchangeMetaAmount);

public partial class Program { }
