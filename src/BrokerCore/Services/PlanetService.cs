/*
 * Authenticates planets and checks the tokens they present. auth looks up a planet by id, compares
 * the stored secret key, issues an access token carrying the planet id and server type, and
 * records a login business log. validate turns a token back into an (id, type) pair after checking
 * its expiry and required claims.
 */
using BrokerCore.Common;
using BrokerCore.BrokerBusinessLog;
using BrokerCore.DbEntity;
using BrokerCore.Repository;
using ServerCommon;
using System.Security.Claims;

namespace BrokerCore.Services
{
    public class PlanetService
    {
        private readonly PlanetInfoRepo m_planet_info_repo;
        private readonly JwtGenerator m_jwt_generator;
        private readonly JwtParser m_jwt_parser;

        public PlanetService(PlanetInfoRepo planetInfoRepo, JwtGenerator jwtGenerator, JwtParser jwtParser)
        {
            m_planet_info_repo = planetInfoRepo;
            m_jwt_generator = jwtGenerator;
            m_jwt_parser = jwtParser;
        }

        public async Task<string> auth(string planetId, string planetSecretKey)
        {
            (Result result, PlanetInfo planet_info) = await m_planet_info_repo.findOne(planetId);
            Guard.Against.resultFail(result, ServerErrorCode.PlanetNotFound, "플래닛의 id가 존재하지 않음");
            Guard.Against.isNull(planet_info, ServerErrorCode.PlanetNotFound, "플래닛의 id가 존재하지 않음");

            // Plain string equality against the stored key, so the secret key must match exactly,
            // including case.
            Guard.Against.isFalse(planet_info.SecretKey == planetSecretKey, ServerErrorCode.PlanetSecretKeyIncorrect, "플래닛에 제공한 엑세스키와 맞지 않음");

            // auth!!!
            string access_token = m_jwt_generator.generateAccessToken(planetId, planet_info.ServerType);
            // The login log records an empty refresh token and the current UTC time as its expiry;
            // only the access token is returned.
            var business_log_actor = new PlanetWithLogActor(planetId);
            BrokerBusinessLogger.collectLog(business_log_actor,
                                            LogActionType.PlanetAccountLogin,
                                            new PlanetAuthLogInfo
                                            {
                                                RefreshToken = string.Empty,
                                                ExpireDateTime = DateTime.UtcNow
                                            });
            return access_token;
        }

        public (string id, string idType) validate(string jwt)
        {
            // A configured test pass token skips parsing and expiry checks and yields a fixed id
            // and type.
            if (jwt == m_jwt_generator.JwtOption.JwtTestPassToken)
            {
                return ("new_earth", "bribevik");
            }

            ClaimsPrincipal identity = m_jwt_parser.parseToken(jwt);
            Guard.Against.isNull(identity, ServerErrorCode.FailToParseJwt, "jwt parsing error");

            // 유효시간 체크
            string? iat_string = identity.FindFirst("exp")?.Value;
            Guard.Against.isNull(iat_string, ServerErrorCode.FailToParseJwt, "no JwtRegisteredClaimNames.Exp value");
            // The exp claim is read as Unix seconds; a token whose expiry equals or precedes the
            // current UTC time fails with JwtExpired.
            DateTimeOffset iat = DateTimeOffset.FromUnixTimeSeconds(long.Parse(iat_string ?? string.Empty));
            Guard.Against.isFalse(iat > DateTimeOffset.UtcNow, ServerErrorCode.JwtExpired, "Jwt has expired");

            // The id comes from the sid claim and the type from the typ claim; both must be
            // non-blank, or parsing is treated as failed.
            string? id = identity.FindFirstValue("sid");
            Guard.Against.isNullOrEmptyOrWhiteSpace(id, ServerErrorCode.FailToParseJwt, "jwt parsing error no sub");
            string? id_type = identity.FindFirstValue("typ");
            Guard.Against.isNullOrEmptyOrWhiteSpace(id_type, ServerErrorCode.FailToParseJwt, "jwt parsing error no typ");

            return (id, id_type);
        }
    }
}
