/*
 * Mutable record holding what one mail needs: receiver, sender, title and text, attached items,
 * expiry and related ids. Callers fill it through either constructor and its properties, and
 * append items with addItems. validate reports whether the two required fields are set.
 */
using Microsoft.IdentityModel.Tokens;
using ServerCommon;
using ServerCore;

namespace BrokerCore.Entity.Actions
{
    public record MailSendOption
    {
        public string ReceiverUserGuid { get; set; } = string.Empty;
        public string ReceiverNickName { get; set; } = string.Empty;
        public string SenderNickName { get; set; } = string.Empty;
        public string SenderGuid { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public List<string> ContentsArguments { get; set; } = [];

        public bool IsTextByMetaData { get; set; } = true;

        public List<MailItem> ItemList { get; set; } = [];

        public DateTime ExpireDate { get; set; } = DateTimeHelper.MaxTime;

        public string PackageOrderId { get; set; } = string.Empty;

        public bool IsSystemMail { get; set; } = true;

        public string PlanetId { get; set; } = string.Empty;

        public string AccountId { get; set; } = string.Empty;

        public MailSendOption()
        {
        }

        /// <summary>
        /// The sender fields keep their empty defaults here, and IsSystemMail and IsTextByMetaData
        /// stay true.
        /// </summary>
        public MailSendOption(
            string receiverUserGuid,
            string receiverNickName,
            string title,
            string text)
        {
            ReceiverUserGuid = receiverUserGuid;
            ReceiverNickName = receiverNickName;
            Title = title;
            Text = text;
        }

        /// <summary>
        /// A null list is ignored. Items are appended, so passing the same list twice adds its
        /// items twice.
        /// </summary>
        public void addItems(List<MailItem>? mailItems)
        {
            if (mailItems != null)
            {
                ItemList.AddRange(mailItems);
            }
        }

        /// <summary>
        /// Only ReceiverUserGuid and Title are checked; empty text, no items or an empty sender
        /// still pass.
        /// </summary>
        public bool validate()
        {
            return (!string.IsNullOrEmpty(ReceiverUserGuid) && !string.IsNullOrEmpty(Title));
        }
    }
}
