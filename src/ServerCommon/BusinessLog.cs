using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ServerCore;

namespace ServerCommon
{
    /// <summary>
    /// Who a business log record is about; its public properties are written into the record.
    /// </summary>
    public interface ILogActor
    {
    }

    public interface IWithLogActor
    {
        ILogActor toLogActor();
    }

    /// <summary>
    /// Log actor of the server itself.
    /// </summary>
    public class LogicActorLog : ILogActor
    {
        public int RegionId { get; private set; }
        public int WorldId { get; private set; }
        public ServerType ServerType { get; private set; }
        public string ServerName { get; private set; } = string.Empty;

        public void initLogInfo(int regionId, int worldId, ServerType serverType, string serverName)
        {
            RegionId = regionId;
            WorldId = worldId;
            ServerType = serverType;
            ServerName = serverName;
        }
    }

    /// <summary>
    /// One source of business log data: when hasLog() is true, fillup appends its infos to the
    /// body of one record.
    /// </summary>
    public abstract class ILogInvoker
    {
        /// <summary>
        /// Base of every log info; its public properties are written into the record body.
        /// </summary>
        public class IInfo
        {
        }

        private readonly LogDomainType m_log_domain_type;

        protected ILogInvoker(LogDomainType logDomainType)
        {
            m_log_domain_type = logDomainType;
        }

        public LogDomainType getLogDomainType() => m_log_domain_type;

        public abstract bool hasLog();

        protected abstract void fillup(ref BusinessLog.LogBody body);

        internal void fillupBody(ref BusinessLog.LogBody body) => fillup(ref body);
    }

    /// <summary>
    /// One business log record, the unit that JsonText turns into a line.
    /// </summary>
    public class BusinessLog
    {
        public class LogBody
        {
            public List<ILogInvoker.IInfo> Infos { get; } = new();

            public void append(ILogInvoker.IInfo info) => Infos.Add(info);
        }

        public LogActionType LogAction { get; }
        public LogDomainType LogDomain { get; }
        public DateTime LogTime { get; }
        public ILogActor LogActor { get; }
        public LogBody Body { get; }

        public BusinessLog(LogActionType logAction, LogDomainType logDomain, DateTime logTime, ILogActor logActor, LogBody body)
        {
            LogAction = logAction;
            LogDomain = logDomain;
            LogTime = logTime;
            LogActor = logActor;
            Body = body;
        }
    }

    public class LogAction
    {
        public LogActionType LogActionType { get; }

        public LogAction(LogActionType logActionType)
        {
            LogActionType = logActionType;
        }
    }

    /// <summary>
    /// Formats a record as one line of JSON: enums by name, times in ISO 8601 UTC.
    /// </summary>
    public class JsonText
    {
        private static readonly JsonSerializerSettings m_settings = new()
        {
            Formatting = Formatting.None,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            Converters = { new StringEnumConverter() },
        };

        public string toText(BusinessLog log) => JsonConvert.SerializeObject(log, m_settings);
    }

    /// <summary>
    /// Writes formatted records to the NLog logger "BusinessLog", which nlog.config sends to the
    /// business log file.
    /// </summary>
    public class NLogAppender
    {
        public const string LoggerName = "BusinessLog";

        public void write(string text) => Log.getLogger(LoggerName).Info(text);
    }

    public static class BusinessLogger
    {
        private static NLogAppender m_appender = null!;
        private static JsonText m_formatter = null!;

        public static void setup(NLogAppender appender, JsonText formatter, LogTransToOutputType outputType)
        {
            m_appender = appender;
            m_formatter = formatter;
        }

        /// <summary>
        /// Writes one record per invoker that has a log; the actor and time are shared by them all.
        /// </summary>
        public static void collectLogs(LogAction logAction, IWithLogActor withLogActor, List<ILogInvoker> invokers)
        {
            var log_actor = withLogActor.toLogActor();
            var log_time = DateTime.UtcNow;
            foreach (var invoker in invokers)
            {
                if (invoker.hasLog() == false)
                {
                    continue;
                }

                var body = new BusinessLog.LogBody();
                invoker.fillupBody(ref body);
                var log = new BusinessLog(logAction.LogActionType, invoker.getLogDomainType(), log_time, log_actor, body);
                m_appender.write(m_formatter.toText(log));
            }
        }
    }
}
