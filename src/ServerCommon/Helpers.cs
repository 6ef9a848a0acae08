/*
 * Turns strings into enum values and supplies the current UTC time; ServerHelper maps a server
 * type name onto ServerType through the same case-insensitive parse, falling back to None.
 */
namespace ServerCommon
{
    public static class EnumHelper
    {
        /// <summary>
        /// Parses the name case-insensitively; a null, empty or unknown name gives the default.
        /// </summary>
        public static TEnum convertEnumTypeAndValueStringToEnum<TEnum>(string enumValueString, TEnum defaultValue) where TEnum : struct, Enum
        {
            return Enum.TryParse(enumValueString, true, out TEnum value) ? value : defaultValue;
        }
    }

    public static class DateTimeHelper
    {
        /// <summary>
        /// Evaluated on each read, so every access gives a fresh UTC time rather than one fixed
        /// when the class loads.
        /// </summary>
        public static DateTime Current => DateTime.UtcNow;
        public static readonly DateTime MaxTime = DateTime.MaxValue;
    }

    public static class ServerHelper
    {
        public static ServerType toServerType(this string serverType)
        {
            return EnumHelper.convertEnumTypeAndValueStringToEnum(serverType, ServerType.None);
        }
    }
}
