/*
 * Request and response for a user's own exchange orders on one planet. Unlike the item exchange
 * list, the response returns the SapphireExchangeOrder entities through the ExchangeOrder alias
 * rather than DTOs.
 */
using System.ComponentModel;
using BrokerCore;
using ExchangeOrder = BrokerCore.DbEntity.SapphireExchangeOrder;
using Swashbuckle.AspNetCore.Annotations;

namespace BrokerCore.ApiModels;

[SwaggerSchema(
    Description = ""
    + "유저 교환 주문 목록 요청")]
public class UserExchangeOrderListRequest
{
    [Description("플래닛 GUID")]
    public required string PlanetId {
        get; init;
    }

    /// <summary>
    /// This property has no string enum converter, unlike the item exchange list request, and the
    /// description gives the numbers 0 to 2.
    /// </summary>
    [Description("조회 옵션 (0: 전체, 1: 대기, 2: 완료)")]
    public required FindOption Option {
        get; init;
    }

    /// <summary>
    /// The paging and sort fields have public setters, so they can still be changed after the
    /// object is built.
    /// </summary>
    [Description("페이지 번호")]
    public int PageIndex {
        get; set;
    } = 1;

    [Description("페이지 크기")]
    public int PageSize {
        get; set;
    } = 20;

    [Description("정렬 기준 => asc: 오름차순, desc: 내림차순")]
    public string SortOrder {
        get; set;
    } = "asc";
}

[SwaggerSchema(
    Description = ""
    + "유저 교환 주문 목록 응답")]
public class UserExchangeOrderListResponse
{
    [Description("교환 주문 목록")]
    public required IEnumerable<ExchangeOrder> Orders {
        get; init;
    }
} 
