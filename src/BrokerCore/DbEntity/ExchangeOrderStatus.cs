/*
 * Order states stored with an exchange order. There is no member for 0, so
 * default(ExchangeOrderStatus) names no status.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore;
using Swashbuckle.AspNetCore.Annotations;
using ServerCommon;


namespace BrokerCore.DbEntity
{
    public enum ExchangeOrderStatus
    {
        Pending = 1, // 처리 중
        Completed = 2, // 완료됨
    }
}
