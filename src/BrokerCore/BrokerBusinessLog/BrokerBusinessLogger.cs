/*
 * Turns a broker event into one business log record and builds the planet item exchange log info
 * from an exchange order. collectLog wraps the given info in a private invoker and passes it to
 * BusinessLogger.collectLogs, which takes the actor and the time and writes the record.
 * BusinessLogger.setup must have run first, because collectLogs writes through static fields that
 * setup fills. PlanetWithLogActor supplies an actor for calls made by a planet alone, with only
 * its planet id set.
 */
using BrokerCore.DbEntity;
using ServerCommon;

namespace BrokerCore.BrokerBusinessLog
{
    public static class BrokerBusinessLogger
    {
        /// <summary>
        /// Writes one business log record holding the one info. An extension, so an entity that
        /// has a log actor can call it on itself.
        /// </summary>
        public static void collectLog(this IWithLogActor logActor, LogActionType logActionType, IBusinessLogInfo<ILogInvoker.IInfo> info)
        {
            // There is a single invoker, and its hasLog is always true, so each call writes
            // exactly one record.
            var invokers = new List<ILogInvoker> { new BrokerLogInvoker(info) };
            BusinessLogger.collectLogs(new LogAction(logActionType), logActor, invokers);
        }

        /// <summary>
        /// Copies the order field by field into a new info, turning OrderStatus into text with
        /// ToString; CompletedAt is carried over as it is, including null.
        /// </summary>
        public static PlanetItemExchangeLogInfo createFromExchangeOrder(this PlanetItemExchangeOrder order)
        {
            return new PlanetItemExchangeLogInfo
            {
                OrderId = order.OrderId,
                OrderStatus = order.OrderStatus.ToString(),
                ExchangeMetaId = order.ExchangeMetaId,
                ExchangeMetaAmount = order.ExchangeMetaAmount,
                AccountId = order.AccountId,
                UserGuid = order.UserGuid,
                Nickname = order.Nickname,
                PlanetId = order.PlanetId,
                BribevikItemType = order.BribevikItemType,
                BribevikItemId = order.BribevikItemId,
                BribevikItemDeltaAmount = order.BribevikItemDeltaAmount,
                PlanetItemType = order.PlanetItemType,
                PlanetItemId = order.PlanetItemId,
                PlanetItemDeltaAmount = order.PlanetItemDeltaAmount,
                SeasonId = order.SeasonId,
                CreatedAt = order.CreatedAt,
                CompletedAt = order.CompletedAt,
            };
        }

        private sealed class BrokerLogInvoker : ILogInvoker
        {
            private readonly IBusinessLogInfo<ILogInvoker.IInfo> m_info;

            /// <summary>
            /// The record's LogDomain comes from this value, so every record written through
            /// collectLog has LogDomainType.None.
            /// </summary>
            public BrokerLogInvoker(IBusinessLogInfo<ILogInvoker.IInfo> info)
                : base(LogDomainType.None)
            {
                m_info = info;
            }

            /// <summary>
            /// Always true, so collectLogs never skips this invoker.
            /// </summary>
            public override bool hasLog() => true;

            protected override void fillup(ref BusinessLog.LogBody body)
            {
                // The broker infos return themselves from createWithParent, so the body holds the
                // caller's own object, and the record is formatted right after this call.
                body.append(m_info.createWithParent(this));
            }
        }
    }

    /// <summary>
    /// Log actor for a planet acting on its own behalf (planet sign-in), with no user.
    /// </summary>
    public class PlanetWithLogActor : IWithLogActor
    {
        private readonly string m_planet_id;

        public PlanetWithLogActor(string planetId)
        {
            m_planet_id = planetId;
        }

        /// <summary>
        /// Only PlanetId is set; ServerType and AccountType keep their default values and the
        /// strings stay empty, and all of them are still written into the record.
        /// </summary>
        public ILogActor toLogActor() => new PlanetUserLogActor { PlanetId = m_planet_id };
    }

    public class PlanetUserLogActor : ILogActor
    {
        public ServerType ServerType { get; set; }
        public string PlanetId { get; set; } = string.Empty;
        public AccountType AccountType { get; set; }
        public string AccountId { get; set; } = string.Empty;
        public string AccountIdString { get; set; } = string.Empty;
        public string UserNickname { get; set; } = string.Empty;
        public string UserGuid { get; set; } = string.Empty;
    }
}
