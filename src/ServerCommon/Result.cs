namespace ServerCommon
{
    /// <summary>
    /// Outcome of an operation: a new Result is a success, and setFail turns the same object into a
    /// failure, so a Result handed to a helper carries the failure back to its caller.
    /// </summary>
    public class Result
    {
        public ServerErrorCode ErrorCode { get; set; } = ServerErrorCode.Success;
        public string ResultString { get; set; } = string.Empty;
    }

    public static class ResultHelper
    {
        public static bool isSuccess(this Result result)
        {
            return result.ErrorCode == ServerErrorCode.Success;
        }

        public static bool isFail(this Result result)
        {
            return result.ErrorCode != ServerErrorCode.Success;
        }

        public static void setFail(this Result result, ServerErrorCode errorCode, string resultString)
        {
            result.ErrorCode = errorCode;
            result.ResultString = resultString;
        }

        public static string toBasicString(this Result result)
        {
            return $"Result(ErrorCode:{result.ErrorCode}, ResultString:{result.ResultString})";
        }
    }
}
