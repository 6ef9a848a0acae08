/*
 * Defines the property bags logged by collectLog, one class per kind of broker event. JsonText
 * writes their public properties into a record's body, with enums as names and times in UTC. Each
 * class implements IBusinessLogInfo over its own type. String properties start empty, so a field
 * the caller never sets is written as an empty string rather than null. PlanetItemMailSendLogInfo
 * declares no fields of its own; its whole content comes from MailLogData.
 */
using ServerCommon;
using ServerCommon.BusinessLogDomain;

namespace BrokerCore.BrokerBusinessLog
{
    // Each info is made fresh for one collectLog call, so createWithParent hands back the info itself.

    public class UserAuthLogInfo : ILogInvoker.IInfo, IBusinessLogInfo<UserAuthLogInfo>
    {
        /// <summary>
        /// AccountId is text here, while the sapphire order table stores account ids as unsigned
        /// bigints.
        /// </summary>
        public string AccountId { get; set; } = string.Empty;
        public string UserGuid { get; set; } = string.Empty;
        public string Nickname { get; set; } = string.Empty;

        public UserAuthLogInfo createWithParent(ILogInvoker parent) => this;
    }

    public class PlanetAuthLogInfo : ILogInvoker.IInfo, IBusinessLogInfo<PlanetAuthLogInfo>
    {
        public string RefreshToken { get; set; } = string.Empty;
        /// <summary>
        /// The caller must set this; left unset it stays DateTime.MinValue and is logged as that
        /// value.
        /// </summary>
        public DateTime ExpireDateTime { get; set; }

        public PlanetAuthLogInfo createWithParent(ILogInvoker parent) => this;
    }

    /// <summary>
    /// A sapphire exchange order (the old planet currency exchange).
    /// </summary>
    public class ExchangeOldLogInfo : ILogInvoker.IInfo, IBusinessLogInfo<ExchangeOldLogInfo>
    {
        public string OrderId { get; set; } = string.Empty;
        public string OrderStatus { get; set; } = string.Empty;
        /// <summary>
        /// Longs, like the sapphire order's deltas, so any order amount fits without narrowing.
        /// </summary>
        public long SapphireDelta { get; set; }
        public long EmeraldDelta { get; set; }
        public DateTime CreatedAt { get; set; }

        public ExchangeOldLogInfo createWithParent(ILogInvoker parent) => this;
    }

    /// <summary>
    /// One attempt to report a sapphire change to the echo system; Result is "Success" or "Fail".
    /// </summary>
    public class UserEchoSystemLogInfo : ILogInvoker.IInfo, IBusinessLogInfo<UserEchoSystemLogInfo>
    {
        public string AccountId { get; set; } = string.Empty;
        public string Nickname { get; set; } = string.Empty;
        public string EventType { get; set; } = string.Empty;
        public string ServerType { get; set; } = string.Empty;
        /// <summary>
        /// A double holds whole numbers exactly only up to 2^53, so larger sapphire amounts would
        /// be written rounded.
        /// </summary>
        public double SapphireDelta { get; set; }
        public string Result { get; set; } = string.Empty;

        public UserEchoSystemLogInfo createWithParent(ILogInvoker parent) => this;
    }

    /// <summary>
    /// This class adds only createWithParent; every logged field is inherited from MailLogData.
    /// </summary>
    public class PlanetItemMailSendLogInfo : MailLogData, IBusinessLogInfo<PlanetItemMailSendLogInfo>
    {
        public PlanetItemMailSendLogInfo createWithParent(ILogInvoker parent) => this;
    }

    /// <summary>
    /// A planet item exchange order as created or completed; made by createFromExchangeOrder.
    /// </summary>
    public class PlanetItemExchangeLogInfo : ILogInvoker.IInfo, IBusinessLogInfo<PlanetItemExchangeLogInfo>
    {
        public string OrderId { get; set; } = string.Empty;
        /// <summary>
        /// Holds the order status as the text createFromExchangeOrder gets from ToString, not the
        /// enum value.
        /// </summary>
        public string OrderStatus { get; set; } = string.Empty;
        public string ExchangeMetaId { get; set; } = string.Empty;
        public int ExchangeMetaAmount { get; set; }
        public string AccountId { get; set; } = string.Empty;
        public string UserGuid { get; set; } = string.Empty;
        public string Nickname { get; set; } = string.Empty;
        public string PlanetId { get; set; } = string.Empty;
        /// <summary>
        /// StringEnumConverter writes this enum and PlanetItemType by name, not by number.
        /// </summary>
        public BribevikItemType BribevikItemType { get; set; }
        public string BribevikItemId { get; set; } = string.Empty;
        /// <summary>
        /// Kept exactly as the order carries it; this class does no sign or range check.
        /// </summary>
        public int BribevikItemDeltaAmount { get; set; }
        public PlanetItemType PlanetItemType { get; set; }
        public string PlanetItemId { get; set; } = string.Empty;
        public int PlanetItemDeltaAmount { get; set; }
        public string SeasonId { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Nullable; when null, the record has a JSON null in this field.
        /// </summary>
        public DateTime? CompletedAt { get; set; }

        public PlanetItemExchangeLogInfo createWithParent(ILogInvoker parent) => this;
    }
}
