// Stand-in for the AWS CloudWatch Logs sink: AWS CloudWatch Logs cannot be had here, so no log
// stream is ever opened. isOpened() answers false, which makes BrokerServerLogic skip the
// CloudWatch path, and setup(...) refuses every configuration.
namespace ServerCommon
{
    public static class CloudWatchLog
    {
        public static bool isOpened() => false;

        public static bool setup(string group, string namePattern, string level, string region, string accessKey, string secretKey, string layout) => false;
    }
}
