/*
 * Authenticates a user into a planet user entity from either a web portal SSO token or an email
 * address. Token login reads the SSO secret from the broker server config, verifies the token's
 * signature and lifetime, pulls the account id from its claims, then loads account, user and
 * nickname data through the entity's auth action. Email login finds the SSO account by email and
 * goes through the same account-based load. The identity properties read from the entity and are
 * only meaningful after one of these logins succeeds.
 */
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Repository;
using ServerCore;
using ServerCommon;
using BrokerCore.Entity;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using BrokerCore.BrokerBusinessLog;

namespace BrokerCore.Services
{
    public class UserAuthService
    {
        /// <summary>
        /// Built and initialised synchronously in the constructor. Every auth path fills this same
        /// entity, so it holds the last user this instance authenticated.
        /// </summary>
        private readonly PlanetUserEntity m_planet_user_entity;
        private readonly SsoAccountRepo m_sso_account_repo;

        private readonly IServerLogic m_server_logic;

        public string AccountId => m_planet_user_entity.getEntityAttributeNotNull<AccountAttribute>().AccountId;
        public string UserGuid => m_planet_user_entity.getEntityAttributeNotNull<AccountAttribute>().UserGuid;
        public string Nickname => m_planet_user_entity.getEntityAttributeNotNull<NicknameAttribute>().Nickname;

        public IServerLogic ServerLogic => m_server_logic;

        public PlanetUserEntity PlanetUserEntity => m_planet_user_entity;

        private ServerConfigMetaverseBroker getServerConfig()
        {
            // The as cast gives null when the config is of another type; the caller then falls
            // back to an empty key, which its guard rejects.
            return m_server_logic.getServerConfig() as ServerConfigMetaverseBroker;
        }

        public UserAuthService(SsoAccountRepo ssoAccountRepo, IServerLogic serverLogic)
        {
            m_sso_account_repo = ssoAccountRepo;
            m_server_logic = serverLogic;
            m_planet_user_entity = new PlanetUserEntity(serverLogic);
            m_planet_user_entity.onInit().Wait();
        }

        // 게임 클라이언트에서 토큰으로 유저 인증 시도 중(with web portal)
        public async Task<Result> authByWebPortalToken(string webPortalToken, string? planetId = null)
        {
            if (planetId != null) // 필수 아님.
            {
                // When planetId is null, the entity's planet is left untouched and the login
                // business log below is skipped.
                m_planet_user_entity.setPlanetId(planetId);
            }

            string m_sso_jwt_secret_key = getServerConfig()?.SsoAccountAuthJwtSecretKey ?? string.Empty;
            Guard.Against.isNullOrEmptyOrWhiteSpace(m_sso_jwt_secret_key, ServerErrorCode.DbTransaction, "SSO JWT secret key is required in server config");

            Result jwt_result = verifySsoAccountAuthJwt(webPortalToken,
                                                        m_sso_jwt_secret_key,
                                                        out string account_id,
                                                        out AccountType account_type,
                                                        out ulong access_token);
            // Verification failures are logged with the result text and returned to the caller
            // without loading any account.
            if (jwt_result.isFail())
            {
                string error_msg = $"Broker Api Failed to Auth From Jwt !!! : {jwt_result.toBasicString()}";
                NLogExtend.error(ServerCore.Log.getLogger(""), error_msg);
                
                return jwt_result;
            }

            Result result = await authByAccount(account_id);
            if (result.isSuccess())
            {
                // 로그인 로그만 별도 로그로 기록
                if (planetId != null) // 로비 서버에서는 이 로그를 찍지 않음.
                {
                    BrokerBusinessLogger.collectLog(m_planet_user_entity,
                                                    LogActionType.UserUserAccountLogin,
                                                    new UserAuthLogInfo
                                                    {
                                                        AccountId = account_id,
                                                        UserGuid = UserGuid,
                                                        Nickname = Nickname
                                                    });
                }
            }
            return result;
        }

        // email을 통한 bribevik 로그인
        public async Task<Result> authFromEmail(string email)
        {
            (Result result, SsoAccountInfo? sso_account) = await m_sso_account_repo.findOneByEmail(email);
            Guard.Against.resultFail(result);
            Guard.Against.isNull(sso_account, ServerErrorCode.SsoAccountNotFound, "sso account not found");

            // The SSO account's Id is turned into the account id string, so email login ends in
            // the same load as token login.
            result = await authByAccount(sso_account.Id.ToString());
            Guard.Against.resultFail(result);
            Guard.Against.isNull(sso_account, ServerErrorCode.UserNotFound, "user not found");

            return result;
        }

        private Result verifySsoAccountAuthJwt(string ssoJwt, string ssoJwtSecret, out string id, out AccountType accountType, out ulong accessToken)
        {
            // The out parameters get defaults first because they must be assigned on every path,
            // including when validation throws.
            id = string.Empty;
            accountType = AccountType.Unknown;
            accessToken = 0;
            Result result = new Result();
            string message = string.Empty;
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                var tokenValidationParameters = getValidationUserTokenParameters(ssoJwtSecret);
                var claimsPrincipal = tokenHandler.ValidateToken(ssoJwt, tokenValidationParameters, out var validatedToken);

                // A missing id claim yields an empty id, and a missing or unrecognised accountType
                // yields Unknown.
                id = claimsPrincipal.Claims.FirstOrDefault(x => x.Type == "id")?.Value ?? string.Empty;
                var accountTypeClaim = claimsPrincipal.Claims.FirstOrDefault(x => x.Type == "accountType");
                accountType = accountTypeClaim?.Value is not null
                                ? EnumHelper.convertEnumTypeAndValueStringToEnum<AccountType>(accountTypeClaim.Value, AccountType.Unknown)
                                : AccountType.Unknown;
                var accessTokenClaim = claimsPrincipal.Claims.FirstOrDefault(x => x.Type == "accessToken");
                // Convert.ToUInt64 gives 0 for a missing claim but throws FormatException on
                // non-numeric text, which the general catch turns into JwtInvalid.
                accessToken = Convert.ToUInt64(accessTokenClaim?.Value);
            }
            catch (SecurityTokenExpiredException ex)
            {
                // SecurityTokenExpiredException derives from SecurityTokenException, so its catch
                // must come first for expiry to be reported with the SsoJwtExpired code.
                message = $"Expired WebAuthJWT !!! : SecurityTokenExpiredException:{ex}";
                result.setFail(ServerErrorCode.SsoJwtExpired, message);
            }
            catch (SecurityTokenException ex)
            {
                message = $"Failed to verify WebAuthJWT !!! : SecurityTokenException:{ex}";
                result.setFail(ServerErrorCode.JwtInvalid, message);
            }
            catch (Exception ex)
            {
                message = $"Exception !!!, WebAuthJWT !!! : Exception:{ex}";
                result.setFail(ServerErrorCode.JwtInvalid, message);
            }

            Guard.Against.resultFail(result);
            return result;
        }

        private static TokenValidationParameters getValidationUserTokenParameters(string sdsoAccountAuthJwtSecretKey)
        {
            // Only the signature and lifetime are checked; issuer and audience validation are
            // turned off. The symmetric key is the UTF-8 bytes of the configured secret, and the
            // lifetime check uses the library's default clock skew of five minutes.
            return new TokenValidationParameters
            {
                ValidateLifetime = true,
                ValidateAudience = false,
                ValidateIssuer = false,
                ValidIssuer = "",
                ValidAudience = "",
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(sdsoAccountAuthJwtSecretKey))
            };
        }

        // 임시 토큰이 만료된 이후 호출되는 메서드
        public async Task<Result> authByAccount(string accountId)
        {
            // account, user 테이블 검증 및 할당처리, 밴된 사용자인지 검사
            var entity_action = m_planet_user_entity.getEntityActionNotNull<UserAuthAction>();
            // Both login paths end here, and the result from the auth action is returned
            // unchanged.
            return await entity_action.findAndSetAllAttributeByAccountId(accountId);
        }
    }
}
