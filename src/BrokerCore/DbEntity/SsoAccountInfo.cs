/*
 * Keyless EF Core entity for SSO account rows: it can be queried, but it is never tracked or
 * saved.
 */
using Microsoft.EntityFrameworkCore;

namespace BrokerCore.DbEntity
{
    [Keyless]
    public class SsoAccountInfo
    {
        public UInt64 Id { get; init; }              // Sso 아이디
        public string Email { get; init; } = string.Empty;              // Sso 이메일
        public UInt64? AccessToken { get; init; } = null;
        public UInt64? AccessTokenIgm { get; init; } = null;
    }
}
