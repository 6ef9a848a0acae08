using ServerCommon.EchoSystem.Models;

namespace ServerCommon.BusinessLogDomain
{
    /// <summary>
    /// A sent mail as read back from the stored mail document.
    /// </summary>
    public class MailLogData : ILogInvoker.IInfo
    {
        public string MailGuid { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public bool IsSystemMail { get; set; }
        public bool IsReadMail { get; set; }
        public bool IsGetItem { get; set; }
        public string SenderNickname { get; set; } = string.Empty;
        public string SenderGuid { get; set; } = string.Empty;
        public string ReceiverNickname { get; set; } = string.Empty;
        public string ReceiverGuid { get; set; } = string.Empty;
        public DateTime CreateTime { get; set; }
        public DateTime ExpireTime { get; set; }
        public bool IsTextByMetaData { get; set; }
        public string packageOrderId { get; set; } = string.Empty;
        public List<MailItem> ItemList { get; set; } = new();
    }

    /// <summary>
    /// An echo system event that was refused on every attempt, with the last answer's code and
    /// messages.
    /// </summary>
    public class CaliumEchoSystemFailLogData : ILogInvoker.IInfo
    {
        public string FailCode { get; set; } = string.Empty;
        public List<string> FailMessages { get; set; } = new();
        public bool ReTry { get; set; }
        public CaliumEventRequest EventData { get; set; } = new();

        public CaliumEchoSystemFailLogData()
        {
        }

        /// <summary>
        /// Copy taken when the invoker fills a record body, so later changes to src do not reach
        /// the record.
        /// </summary>
        public CaliumEchoSystemFailLogData(ILogInvoker parent, CaliumEchoSystemFailLogData src)
        {
            FailCode = src.FailCode;
            FailMessages = new List<string>(src.FailMessages);
            ReTry = src.ReTry;
            EventData = src.EventData;
        }
    }
}
