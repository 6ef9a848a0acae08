using NLog;
using NLog.Config;

namespace ServerCore
{
    /// <summary>
    /// Entry point to NLog. Before initLog runs, getLogger still works: NLog then uses whatever
    /// configuration it finds by itself (the shipped nlog.config, or none, which drops messages).
    /// </summary>
    public static class Log
    {
        private const string m_config_file_name = "nlog.config";
        private static string m_default_logger_name = "Server";

        /// <summary>
        /// Loads nlog.config from the program folder with serverName and env as config variables.
        /// The handler is hooked before the load, so it also runs for this first configuration.
        /// </summary>
        public static void initLog(string serverName, string env, EventHandler<LoggingConfigurationChangedEventArgs> handler)
        {
            m_default_logger_name = serverName;
            LogManager.ConfigurationChanged += handler;

            var config = new XmlLoggingConfiguration(Path.Combine(AppContext.BaseDirectory, m_config_file_name));
            config.Variables["serverName"] = serverName;
            config.Variables["env"] = env;
            LogManager.Configuration = config;
        }

        public static Logger getLogger(string name = "")
        {
            return LogManager.GetLogger(string.IsNullOrEmpty(name) ? m_default_logger_name : name);
        }
    }

    public static class NLogExtend
    {
        public static void info(this Logger logger, string message) => logger.Info(message);

        public static void error(this Logger logger, string message) => logger.Error(message);

        public static void fatal(this Logger logger, string message) => logger.Fatal(message);
    }
}
