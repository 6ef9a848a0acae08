namespace ServerCore
{
    /// <summary>
    /// The broker uses no Redis; the type exists only because IServerLogic implementations name it.
    /// </summary>
    public class RedisConnector
    {
    }
}
