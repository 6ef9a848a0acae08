/*
 * Sapphire balance models: the request has no fields, and the response returns the balance as a
 * long.
 */
using System.ComponentModel;
using Swashbuckle.AspNetCore.Annotations;

namespace BrokerCore.ApiModels;

[SwaggerSchema(
    Description = ""
    + "유저 사파이어 잔액 요청")]
public class UserSapphireRequest
{
    // 현재는 파라미터 없이 요청하므로 비어있습니다.
}

[SwaggerSchema(
    Description = ""
    + "유저 사파이어 잔액 응답")]
public class UserSapphireResponse
{
    [Description("사파이어 잔액")]
    public required long SapphireAmount {
        get;
        init;
    }
} 
