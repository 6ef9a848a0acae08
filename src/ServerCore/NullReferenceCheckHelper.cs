using System.Diagnostics.CodeAnalysis;

namespace ServerCore
{
    public static class NullReferenceCheckHelper
    {
        /// <summary>
        /// The message is built only when the value is null.
        /// </summary>
        public static void throwIfNull([NotNull] object? value, Func<string> msg, string paramName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName, msg());
            }
        }
    }
}
