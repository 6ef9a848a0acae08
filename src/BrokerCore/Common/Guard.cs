/*
 * Guard checks that throw instead of returning a flag, so a caller continues only when the
 * condition holds. Result checks throw ResultFailException, and the value checks throw
 * ApiException with the given code and message. Each method either returns nothing or throws, so
 * several checks can be stacked one after another at the top of a method.
 */
using System.Diagnostics.CodeAnalysis;


namespace BrokerCore.Common;

public static class Guard
{
    public static class Against
    {
        /// <summary>
        /// The exception is built from the failed result itself, so it keeps that result's own
        /// error details.
        /// </summary>
        public static void resultFail(
            Result result,
            string message = null)
        {
            if (ServerCommon.ResultHelper.isFail(result)) {
                throw new ResultFailException(result, message);
            }
        }

        /// <summary>
        /// On failure the result is not passed on, and the caller's code replaces its error.
        /// </summary>
        public static void resultFail(
            Result result,
            ServerErrorCode code,
            string message)
        {
            if (ServerCommon.ResultHelper.isFail(result)) {
                throw new ResultFailException(code, message);
            }
        }

        /// <summary>
        /// With [NotNull], flow analysis treats value as non-null after this method returns
        /// normally.
        /// </summary>
        public static void isNull(
            [NotNull]object value,
            ServerErrorCode code,
            string message)
        {
            if (value is null) {
                throw new ApiException(code, message);
            }
        }

        public static void isFalse(
            bool value,
            ServerErrorCode code,
            string message)
        {
            if (!value) {
                throw new ApiException(code, message);
            }
        }

        /// <summary>
        /// This throws when the value is true, which is the reverse of isFalse.
        /// </summary>
        public static void isTrue(
            bool value,
            ServerErrorCode code,
            string message)
        {
            if (value) {
                throw new ApiException(code, message);
            }
        }

        /// <summary>
        /// This throws for null, for "" and for text made only of whitespace such as "  ". After it
        /// returns, [NotNull] lets callers use value as non-null.
        /// </summary>
        public static void isNullOrEmptyOrWhiteSpace(
            [NotNull] string? value,
            ServerErrorCode code,
            string message)
        {
            if (value is null or "" || string.IsNullOrWhiteSpace(value)) {
                throw new ApiException(code, message);
            }
        }

        /// <summary>
        /// This throws every time, so code after the call is never reached.
        /// </summary>
        public static void throwException(
            ServerErrorCode code,
            string message)
        {
            throw new ApiException(code, message);
        }
    }
}
