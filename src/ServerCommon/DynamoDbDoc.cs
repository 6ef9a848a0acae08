using Amazon.DynamoDBv2.DocumentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ServerCommon.EchoSystem.Models;

namespace ServerCommon
{
    /// <summary>
    /// One item of the server table: PK is "prefix#key", SK is "empty" unless the doc has a second
    /// key, DocType names the doc class and the attrib is one map attribute named after its class.
    /// </summary>
    public abstract class DynamoDbDocBase
    {
        /// <summary>
        /// Enums are written by name and dates in UTC in both directions; a CurrencyType key in
        /// MoneyAttrib.Amounts, for example, is stored as its name, so changing these settings
        /// changes how stored attribs read back.
        /// </summary>
        private static readonly JsonSerializerSettings m_json_settings = new()
        {
            Converters = { new StringEnumConverter() },
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        };

        private readonly string m_pk_prefix;
        private string m_pk_key;
        private string m_sk;
        private object m_attrib;

        protected DynamoDbDocBase(string pkPrefix, string pkKey, string sk, object attrib)
        {
            m_pk_prefix = pkPrefix;
            m_pk_key = pkKey;
            m_sk = sk;
            m_attrib = attrib;
        }

        /// <summary>
        /// Also called with another key value by makePrimaryKey: prefix "user_base" and key "u1"
        /// give "user_base#u1".
        /// </summary>
        public string makePK(string pkKey) => $"{m_pk_prefix}#{pkKey}";

        public string getPK() => makePK(m_pk_key);

        public string getSK() => m_sk;

        public TAttrib? getAttrib<TAttrib>() where TAttrib : class
        {
            // Null when TAttrib is not the attrib's runtime type; callers in this code ask for the
            // type their doc constructor set and use the null-forgiving operator.
            return m_attrib as TAttrib;
        }

        public string toBasicString()
        {
            return $"{GetType().Name}(PK:{getPK()}, SK:{getSK()})";
        }

        public Document toDocument()
        {
            var document = new Document();
            document["PK"] = getPK();
            document["SK"] = m_sk;
            document["DocType"] = GetType().Name;
            // The attrib goes through JSON into a nested map named after its class, e.g.
            // "MoneyAttrib", so renaming an attrib class or property changes the stored attribute
            // names.
            document[m_attrib.GetType().Name] = Document.FromJson(JsonConvert.SerializeObject(m_attrib, m_json_settings));
            return document;
        }

        public void fromDocument(Document document)
        {
            // Strips "prefix#" from PK: "money#u1" with prefix "money" (5 characters) gives
            // Substring(6) = "u1".
            m_pk_key = document["PK"].AsString().Substring(m_pk_prefix.Length + 1);
            m_sk = document["SK"].AsString();
            // The map is looked up by the current attrib's class name and DocType is not read, so
            // the doc object must be of the class that wrote the item.
            var attrib_json = document[m_attrib.GetType().Name].AsDocument().ToJson();
            // Deserialising creates a new attrib object, so a reference taken earlier through
            // getAttrib still points to the old one.
            m_attrib = JsonConvert.DeserializeObject(attrib_json, m_attrib.GetType(), m_json_settings)!;
        }
    }

    public class AccountBaseAttrib
    {
        public string AccountId { get; set; } = string.Empty;
        public string AccountIdString { get; set; } = string.Empty;
        public string UserGuid { get; set; } = string.Empty;
        public AccountType AccountType { get; set; } = AccountType.Unknown;
    }

    public class AccountBaseDoc : DynamoDbDocBase
    {
        public AccountBaseDoc() : this(string.Empty) { }
        public AccountBaseDoc(string accountId) : base("account_base", accountId, "empty", new AccountBaseAttrib()) { }
    }

    public class UserBaseAttrib
    {
        public string UserGuid { get; set; } = string.Empty;
        public string AccountId { get; set; } = string.Empty;
        public DateTime GameLoginDateTime { get; set; }
        public DateTime GameLogoutDateTime { get; set; }
    }

    public class UserBaseDoc : DynamoDbDocBase
    {
        public UserBaseDoc() : this(string.Empty) { }
        public UserBaseDoc(string userGuid) : base("user_base", userGuid, "empty", new UserBaseAttrib()) { }
    }

    public class NicknameAttrib
    {
        public string Nickname { get; set; } = string.Empty;
    }

    public class NicknameDoc : DynamoDbDocBase
    {
        public NicknameDoc() : this(string.Empty) { }
        public NicknameDoc(string userGuid) : base("nickname", userGuid, "empty", new NicknameAttrib()) { }
    }

    public class MoneyAttrib
    {
        /// <summary>
        /// Keyed by currency; a currency with no entry reads as 0 through GetValueOrDefault in
        /// CurrencyControlHelper.
        /// </summary>
        public Dictionary<CurrencyType, double> Amounts { get; set; } = new();
    }

    public class MoneyDoc : DynamoDbDocBase
    {
        public MoneyDoc() : this(string.Empty) { }
        public MoneyDoc(string userGuid) : base("money", userGuid, "empty", new MoneyAttrib()) { }
    }

    public class MailAttrib
    {
        public string MailGuid { get; set; } = string.Empty;
        public string SenderNickName { get; set; } = string.Empty;
        public string SenderGuid { get; set; } = string.Empty;
        public string ReceiverNickName { get; set; } = string.Empty;
        public string ReceiverGuid { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public DateTime CreateTime { get; set; }
        public DateTime ExpireTime { get; set; }
        public bool IsSystemMail { get; set; }
        public bool IsRead { get; set; }
        public bool IsGetItem { get; set; }
        public bool IsTextByMetaData { get; set; }
        public List<MailItem> ItemList { get; set; } = new();
        public string packageOrderId { get; set; } = string.Empty;

        public string toBasicString()
        {
            return $"MailAttrib(MailGuid:{MailGuid}, ReceiverGuid:{ReceiverGuid}, Title:{Title}, ExpireTime:{ExpireTime:o})";
        }
    }

    /// <summary>
    /// A mail in its receiver's box: PK by receiver user guid, SK the mail guid.
    /// </summary>
    public class ReceivedMailDoc : DynamoDbDocBase
    {
        public ReceivedMailDoc() : this(string.Empty) { }
        public ReceivedMailDoc(string userGuid) : this(userGuid, "empty") { }
        /// <summary>
        /// The one-argument form sets SK to "empty", so addressing a single mail needs the
        /// two-argument form.
        /// </summary>
        public ReceivedMailDoc(string receiverUserGuid, string mailGuid) : base("received_mail", receiverUserGuid, mailGuid, new MailAttrib()) { }
    }

    public class CaliumStorageAttrib
    {
        public class ExchangerStorageAttrib
        {
            public double DailyInflationRate { get; set; }
        }

        public int DailyEpoch { get; set; }
        public ExchangerStorageAttrib ExchangerStorage { get; set; } = new();
    }

    public class CaliumStorageDoc : DynamoDbDocBase
    {
        /// <summary>
        /// Has no key part, so its PK is always "calium_storage#" with SK "empty", which makes it a
        /// single item in the table.
        /// </summary>
        public CaliumStorageDoc() : base("calium_storage", string.Empty, "empty", new CaliumStorageAttrib()) { }
    }

    public class CaliumEventAttrib
    {
        public string UserGuid { get; set; } = string.Empty;
        public CaliumEventStatus Status { get; set; }
        public CaliumEventRequest EventData { get; set; } = new();
    }

    /// <summary>
    /// An echo system event kept for a later resend, keyed by its event id.
    /// </summary>
    public class CaliumEventDoc : DynamoDbDocBase
    {
        /// <summary>
        /// The event id is the PK key part, so inserting an event again with the same id overwrites
        /// the earlier item.
        /// </summary>
        public CaliumEventDoc(string eventId) : base("calium_event", eventId, "empty", new CaliumEventAttrib()) { }
    }
}
