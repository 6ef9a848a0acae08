/*
 * Validates a JWT against the shared secret and returns its claims principal, or null when
 * validation fails with a SecurityTokenException.
 */
using BrokerCore.Common;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace BrokerCore.Services
{
    public class JwtParser
    {
        private readonly JwtOption m_jwt_option;

        public JwtParser(JwtOption jwtOption)
        {
            m_jwt_option = jwtOption;
        }


        public ClaimsPrincipal? parseToken(string token)
        {
            var tokenHandler = new JwtSecurityTokenHandler();
            var key = Encoding.UTF8.GetBytes(m_jwt_option.Secret);

            // Only the signature and lifetime are enforced. Issuer and audience are not validated,
            // so the empty ValidIssuer and ValidAudience values have no effect.
            var validationParameters = new TokenValidationParameters
            {
                ValidateIssuer = false,
                ValidateAudience = false,
                ValidIssuer = "",
                ValidAudience = "",
                ValidateLifetime = true,
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = new SymmetricSecurityKey(key)
            };

            try
            {
                var claimsPrincipal = tokenHandler.ValidateToken(token, validationParameters, out var validatedToken);
                return claimsPrincipal;
            }
            catch (SecurityTokenException e)
            {
                ServerCore.NLogExtend.error(ServerCore.Log.getLogger(), "JWT 파싱 에러 => " + e.Message);
            }

            return null;
        }

    }
}
