namespace BrokerCore.Common
{
    public class ServerConfigMetaverseBroker : ServerConfig
    {
        /// <summary>
        /// Secret of the web portal's HS256 tokens that UserAuthService verifies.
        /// </summary>
        public string SsoAccountAuthJwtSecretKey { get; set; } = string.Empty;
    }

    public class JwtOption
    {
        public string Secret { get; set; } = string.Empty;
        /// <summary>
        /// Unset (null) unless configured, so no request token, not even an empty one, matches it.
        /// </summary>
        public string JwtTestPassToken { get; set; }
    }

    /// <summary>
    /// Thrown by Guard when a Result has failed; carries the Result so the caller can report its
    /// code.
    /// </summary>
    public class ResultFailException : Exception
    {
        public Result Result { get; }

        public ResultFailException(Result result, string? message)
            : base(message ?? result.ResultString)
        {
            Result = result;
        }

        public ResultFailException(ServerErrorCode errorCode, string message)
            : base(message)
        {
            Result = new Result { ErrorCode = errorCode, ResultString = message };
        }
    }
}
