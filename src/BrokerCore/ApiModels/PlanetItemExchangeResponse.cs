/*
 * Shapes for one exchange: the response returns a single order DTO, and the completion request
 * names the user and the order id to complete.
 */
using System.ComponentModel;
using Swashbuckle.AspNetCore.Annotations;

namespace BrokerCore.ApiModels;

[SwaggerSchema(
    Description = ""
    + "아이템 교환 응답")]
public class PlanetItemExchangeResponse
{
    [Description("교환 주문 정보")]
    public required PlanetItemExchangeOrderDto ExchangeOrder {
        get;
        init;
    }
}

[SwaggerSchema(
    Description = ""
    + "아이템 교환 요청")]
public class PlanetItemExchangeCompleteRequest
{
    [Description("사용자 GUID")]
    public required string UserGuid {
        get;
        init;
    }

    [Description("플래닛 아이템 주문 ID")]
    public required string ExchangeOrderId {
        get;
        init;
    }
}
