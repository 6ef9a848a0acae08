/*
 * Request and response shapes for listing planet item exchange orders. A caller names the user by
 * SSO account id or by user GUID, and filters by planet, exchange meta, season and FindOption.
 * Results come back in pages and can be sorted. The response wraps a page of
 * PlanetItemExchangeOrderDto rows together with a total count. The DTO carries the order status,
 * the meta amount and the paired item types, ids and signed deltas on both sides of the exchange.
 */
using System.ComponentModel;
using System.IdentityModel.Tokens.Jwt;
using System.Reflection.Emit;
using Swashbuckle.AspNetCore.Annotations;
using System.Text.Json.Serialization; 



namespace BrokerCore.ApiModels;

/// <summary>
/// Pending (1) and Completed (2) have the same numbers as ExchangeOrderStatus. All (0) has no
/// matching status and means no status filter.
/// </summary>
[SwaggerSchema(Description = "조회 옵션 - 'All': 전체, 'Pending': 대기, 'Completed': 완료")]
public enum FindOption
{
    [Description("전체 목록 조회")]
    All = 0,
    [Description("대기 중인 주문 조회")]
    Pending = 1,
    [Description("완료된 주문 조회")]
    Completed = 2,
}


[SwaggerSchema(
    Description = ""
    + "교환 주문 목록 요청 <br> - SsoAccountId 또는 UserGuid 중 하나를 선택해서 유저 구분 <br>"
    + " - seasonId는 필수로 입력 (관련 내용은 사업부에 문의)")]
public class PlanetItemExchangeOrderListRequest
{
    [Description("SsoAccountId => sso의 accountId로 조회할 경우, UserGuid 불필요")]
    public string SsoAccountId {
        get; init;
    } = string.Empty;

    [Description("사용자 GUID => UserGuid으로 조회할 경우, SsoAccountId 불필요")]
    public string UserGuid {
        get; init;
    } = string.Empty;

    /// <summary>
    /// Because the property is required, every caller must set it in the initializer, so the
    /// string.Empty default is always overwritten.
    /// </summary>
    [Description("조회할 PlanetId => 웹 포탈에서 조회시 이기몹의 교환 정보를 얻으려면 반드시 igm26_obsarel을 명시해야함")]
    public required string PlanetId {
        get; init;
    } = string.Empty;

    /// <summary>
    /// No default is given here, so the caller must pass an explicit empty string to match every
    /// meta id.
    /// </summary>
    [Description("플래닛 아이템 교환 메타 ID => 메타테이블의 ID (빈문자열 일 경우 모두 조회)")]
    public required string ExchangeMetaId {
        get; init;
    }

    [Description("시즌 아이디 => lanriza 게임 시즌 이름으로 해당 시즌만 조회 (빈문자열 일 경우, 모두 조회)")]
    public required string SeasonId {
        get; init;
    } = string.Empty;

    /// <summary>
    /// With the string converter the option is read and written by name, for example "Pending"
    /// instead of 1.
    /// </summary>
    [Description("조회 옵션 => 'All': 전체, 'Pending': 대기, 'Completed': 완료")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public required FindOption Option {
        get; init;
    }

    /// <summary>
    /// These defaults apply only when the caller leaves the fields out. Nothing in this type checks
    /// that the values are positive.
    /// </summary>
    [Description("페이지 번호 (기본값:1)")]
    public int PageIndex {
        get; init;
    } = 1;

    [Description("페이지 크기 (기본값:20)")]
    public int PageSize {
        get; init;
    } = 20;

    [Description("정렬 기준 => asc: 오름차순, desc: 내림차순")]
    public string SortOrder {
        get; init;
    } = "asc";
}

[SwaggerSchema(
    Description = ""
    + "교환 주문 목록 응답")]
public class PlanetItemExchangeOrderListResponse
{
    /// <summary>
    /// This holds only the current page, while TotalCount counts all matching orders. For example,
    /// 45 matches with PageSize 20 gives 20 rows here and 45 in TotalCount.
    /// </summary>
    [Description("교환 주문 목록")]
    public required IEnumerable<PlanetItemExchangeOrderDto> Orders {
        get;
        init;
    }

    [Description("교환 주문 총 개수")]
    public required int TotalCount {
        get;
        init;
    }
}


[SwaggerSchema(
    Description = ""
    + "플래닛 아이템 교환 주문 정보")]
public class PlanetItemExchangeOrderDto
{
    [Description("교환 주문 아이디")]
    public required string OrderId {
        get;
        init;
    }

    /// <summary>
    /// OrderId and AccountId are init-only, but most other fields, including the status, have
    /// setters, so the same DTO can be changed after it is built.
    /// </summary>
    [Description("교환 주문 상태")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public required DbEntity.ExchangeOrderStatus OrderStatus {
        get;
        set;
    }

    [Description("플래닛 아이템 교환 메타 ID")]
    public required string ExchangeMetaId {
        get;
        set;
    }

    [Description("플래닛 아이템 교환 메타 갯수")]
    public required long ExchangeMetaAmount {
        get;
        set;
    }

    [Description("SSO 아이디")]
    public required string AccountId {
        get;
        init;
    }

    [Description("유저 아이디")]
    public required string UserGuid {
        get;
        set;
    }

    [Description("플래닛 아이디")]
    public required string PlanetId {
        get;
        set;
    }

    [Description("시즌 아이디")]
    public string SeasonId {
        get;
        init;
    } = string.Empty;

    [Description("rensalix 아이템 타입")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public required ServerCommon.BribevikItemType BribevikItemType {
        get;
        set;
    }

    [Description("rensalix 아이템 아이디")]
    public required string BribevikItemId {
        get;
        set;
    }

    /// <summary>
    /// Each side of the exchange has its own type, id and delta, and the deltas are signed counts
    /// of how the item amount changes.
    /// </summary>
    [Description("rensalix 아이템 증감 갯수")]
    public required long BribevikItemDeltaAmount {
        get;
        set;
    }

    [Description("플래닛 아이템 타입")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public required ServerCommon.PlanetItemType PlanetItemType {
        get;
        set;
    }

    [Description("플래닛 아이템 아이디")]
    public required string PlanetItemId {
        get;
        set;
    }

    [Description("플래닛 아이템 증감 갯수")]
    public required long PlanetItemDeltaAmount {
        get;
        set;
    }

    [Description("교환 주문 시작 시간")]
    public DateTime CreatedAt {
        get;
        set;
    }

    /// <summary>
    /// This is nullable, so an order with no completion time leaves it null, unlike CreatedAt.
    /// </summary>
    [Description("교환 주문 완료 시간")]

    public DateTime? CompletedAt {
        get;
        set;
    }
}
