/*
 * Server logic object for the broker API. It holds the broker configuration and a single DynamoDB
 * client, and exposes them through the IServerLogic getters that other services call. onInit must
 * run first: it starts NLog with a callback for configuration changes, sets up the JSON business
 * logger, then connects the DynamoDB client and creates its tables if absent, returning that
 * step's Result. Whenever NLog reports a configuration change, the callback re-applies the
 * CloudWatch log setup if the config enables it.
 */
using ServerCommon;
using ServerCore;
using BrokerCore.Common;

namespace BrokerCore
{
    public sealed class BrokerServerLogic : IServerLogic
    {
        private readonly ServerConfigMetaverseBroker m_server_config;
        private ServerProgramVersion m_server_program_version = new ServerProgramVersion();
        private readonly DynamoDbClient m_dynamo_db_client = new DynamoDbClient();

        private readonly ServerType m_server_type = ServerType.BrokerApi;
        /// <summary>
        /// The name is the enum's text, so toBasicString prints the same word twice in the form
        /// name(type).
        /// </summary>
        private readonly string m_server_name = ServerType.BrokerApi.ToString();
        private bool m_is_initialized = false;

        public BrokerServerLogic(ServerConfigMetaverseBroker serverConfig)
        {
            m_server_config = serverConfig;
        }
        public async Task<Result> onInit()
        {
            // The flag is set before any work runs. A second call therefore returns a fresh
            // successful Result without repeating logging or DB setup, whatever the first call
            // returned.
            if (m_is_initialized == true)
            {
                return new Result();
            }
            m_is_initialized = true;

            // Logging comes first because the business logger and DB steps below write through
            // Log.getLogger(). The handler passed here is onNLogConfigurationChanged.
            Log.initLog(ServerType.BrokerApi.ToString(), "Developer", onNLogConfigurationChanged);
            onInitBusinessLog();
            return await onInitDynamoDb();
        }

        private async Task<Result> onInitDynamoDb()
        {
            var server_config = getServerConfig();
            var dynamo_db_client = getDynamoDbClient();
            // A connection failure returns the connector's own Result unchanged. Table creation is
            // tried only after a successful connect.
            var result = dynamo_db_client.connectToDb(server_config);
            if (ResultHelper.isFail(result) == true)
            {
                var err_msg = $"Failed to create DB Table !!! - {toBasicString()}";
                NLogExtend.fatal(Log.getLogger(), err_msg);
                return result;
            }

            // createDBIfNotExists reports only a bool, so its failure is turned into
            // DBTableCreationFailure on the same Result object.
            if (await dynamo_db_client.createDBIfNotExists(false) == false)
            {
                var err_msg = $"Failed to create DB Table !!! - {toBasicString()}";
                ResultHelper.setFail(result, ServerErrorCode.DBTableCreationFailure, err_msg);
                NLogExtend.fatal(Log.getLogger(), ResultHelper.toBasicString(result));
                return result;
            }

            NLogExtend.info(Log.getLogger(), $"Success ServerLogicBase.onInitDatabase() - {toBasicString()}");
            return result;
        }
        private void onInitBusinessLog()
        {
            var text_formatter = new JsonText();
            BusinessLogger.setup(new NLogAppender(), text_formatter, LogTransToOutputType.OWN_APPENDERS);

            NLogExtend.info(Log.getLogger(), $"Success ServerLogicBase.onInitBusinessLog() - {toBasicString()}");
        }
        /// <summary>
        /// Runs on every NLog configuration change, not only at start. A CloudWatch setup failure
        /// is only logged as fatal; nothing is returned or thrown back to NLog.
        /// </summary>
        private void onNLogConfigurationChanged(object? sender, NLog.Config.LoggingConfigurationChangedEventArgs e)
        {
            var result = new Result();

            string err_msg;
            var serverConfig = getServerConfig();
            if (serverConfig.AWS.CloudWatchLog.Enable == true)
            {
                result = setupCloudwatchLog(serverConfig);
                if (ResultHelper.isFail(result) == true)
                {
                    err_msg = $"Failed to setupCloudwatchLog() !!! in onNLogConfigurationChanged() : {ResultHelper.toBasicString(result)} - {toBasicString()}";
                    NLogExtend.fatal(Log.getLogger(), err_msg);
                }
            }
        }
        /// <summary>
        /// Builds a fresh log actor on each call from the config's region and world ids, plus this
        /// server's type and name.
        /// </summary>
        public ILogActor toLogActor()
        {
            LogicActorLog log_actor = new LogicActorLog();
            log_actor.initLogInfo(getServerConfig().getRegionId(),
                                  getServerConfig().getWorldId(),
                                  ServerHelper.toServerType(getServerType()),
                                  getServerName());
            return log_actor;
        }
        public string toBasicString()
        {
            return $"{m_server_name}({m_server_type})";
        }
        public string getServerType()
        {
            return m_server_type.ToString();
        }
        public string getServerName()
        {
            return m_server_name;
        }
        public ServerConfig getServerConfig()
        {
            return m_server_config;
        }
        public ServerCore.RedisConnector getRedisConnector()
        {
            throw new NotImplementedException();
        }
        public DynamoDbClient getDynamoDbClient()
        {
            return m_dynamo_db_client;
        }

        private Result setupCloudwatchLog(ServerConfig serverConfig)
        {
            var result = new Result();

            // When CloudWatchLog is not opened, the method returns success without configuring
            // anything. Setup runs only while CloudWatchLog is opened.
            if (CloudWatchLog.isOpened() == false)
            {
                return result;
            }

            // All CloudWatch parameters, including the AWS region and credentials, come from the
            // AWS section of the server config.
            var is_success = CloudWatchLog.setup(serverConfig.AWS.CloudWatchLog.CloudWatchLogGroup,
                                                 serverConfig.AWS.CloudWatchLog.CloudWatchLogNamePattern,
                                                 serverConfig.AWS.CloudWatchLog.CloudWatchLogLevel,
                                                 serverConfig.AWS.Region,
                                                 serverConfig.AWS.AccessKey,
                                                 serverConfig.AWS.SecretKey,
                                                 serverConfig.AWS.CloudWatchLog.CloudWatchLogLayout);

            // A false from setup becomes a ServerLogicInitializeFailure Result, which is logged as
            // fatal before it is returned.
            if (is_success == false)
            {
                var err_msg = $"Failed to CloudWatchLog.setup() !!! - {toBasicString()}";
                ResultHelper.setFail(result, ServerErrorCode.ServerLogicInitializeFailure, err_msg);
                NLogExtend.fatal(Log.getLogger(), ResultHelper.toBasicString(result));
                return result;
            }
            
            return result;
        }
    }
}
