/*
 * Creates HMAC-SHA256 signed JWTs whose payload carries the planet id as sid and the planet server
 * type as typ. They are signed with the UTF-8 bytes of the configured secret, which JwtParser also
 * uses.
 */
using System.Text;
using BrokerCore.Common;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace BrokerCore.Services
{
    public class JwtGenerator
    {
        private readonly JwtOption m_jwt_option;

        public JwtGenerator(JwtOption jwtOption)
        {
            m_jwt_option = jwtOption;
        }

        public JwtOption JwtOption => m_jwt_option;

        public string generateAccessToken(string planetId, string planetServerType, string? refreshToken = null)
        {
            // Issued-at is a fixed instant rather than the current time, and expiry is one year
            // after it. So the same planetId and type always produce the same token string, and
            // every token shares one expiry.
            DateTime iat = new DateTime(2025, 3, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime expires = iat.AddYears(1);

            var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(this.m_jwt_option.Secret));
            var signingCredentials = new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256);

            var claims = new[]
            {
                new Claim("sid", planetId),
                new Claim("typ", planetServerType),
            };

            var jwtHeader = new JwtHeader(signingCredentials);
            // No issuer or audience is set, which matches JwtParser skipping those checks.
            var jwtPayload = new JwtPayload(issuer: null,
                                            audience: null,
                                            claims: claims,
                                            notBefore: null,
                                            expires: expires,
                                            issuedAt: iat);

            var secToken = new JwtSecurityToken(jwtHeader, jwtPayload);
            var handler = new JwtSecurityTokenHandler();
            var tokenString = handler.WriteToken(secToken);

            return tokenString;
        }

    }
}
