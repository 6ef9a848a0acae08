/*
 * Exception that carries a numeric ErrorCode beside its message; the ServerErrorCode overload
 * stores the enum's integer value.
 */
namespace BrokerCore.Common
{
    public class ApiException : Exception
    {
        public int ErrorCode { get; init; }

        public ApiException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ApiException(ServerErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = (int)errorCode;
        }
    }
}
