/*
 * Holds the settings that appsettings.json binds into nested AWS, DynamoDB and echo-system
 * sections plus region and world ids, and declares the IServerLogic contract through which other
 * code reaches the DynamoDB client, this config and the server type name.
 */
namespace ServerCommon
{
    /// <summary>
    /// Server settings bound from appsettings.json.
    /// </summary>
    public class ServerConfig
    {
        public class CloudWatchLogConfig
        {
            /// <summary>
            /// CloudWatch logging stays off unless the bound settings turn it on.
            /// </summary>
            public bool Enable { get; set; } = false;
            public string CloudWatchLogGroup { get; set; } = string.Empty;
            public string CloudWatchLogNamePattern { get; set; } = string.Empty;
            public string CloudWatchLogLevel { get; set; } = string.Empty;
            public string CloudWatchLogLayout { get; set; } = string.Empty;
        }

        public class AwsConfig
        {
            public string Region { get; set; } = string.Empty;
            public string AccessKey { get; set; } = string.Empty;
            public string SecretKey { get; set; } = string.Empty;
            public CloudWatchLogConfig CloudWatchLog { get; set; } = new();
        }

        public class DynamoDbConfig
        {
            public string ServiceUrl { get; set; } = string.Empty;
            public string TableName { get; set; } = string.Empty;
        }

        public class EchoSystemSetting
        {
            public string BaseAddress { get; set; } = string.Empty;
        }

        /// <summary>
        /// Each section starts as an empty instance, so a section missing from the settings leaves
        /// empty strings rather than a null section.
        /// </summary>
        public AwsConfig AWS { get; set; } = new();
        public DynamoDbConfig DynamoDb { get; set; } = new();
        public EchoSystemSetting EchoSystemConfig { get; set; } = new();
        /// <summary>
        /// A RegionId or WorldId absent from the settings stays zero.
        /// </summary>
        public int RegionId { get; set; }
        public int WorldId { get; set; }

        public int getRegionId() => RegionId;
        public int getWorldId() => WorldId;
    }

    public class ServerProgramVersion
    {
    }

    public interface IServerLogic
    {
        DynamoDbClient getDynamoDbClient();
        ServerConfig getServerConfig();
        string getServerType();
    }
}
