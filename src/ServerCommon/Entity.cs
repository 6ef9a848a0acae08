namespace ServerCommon
{
    /// <summary>
    /// An entity holds its attributes and actions, one of each type.
    /// </summary>
    public abstract class EntityBase
    {
        private readonly EntityType m_entity_type;
        private readonly EntityBase? m_parent;
        /// <summary>
        /// Keyed by the generic type argument, not the runtime type: an attribute added through
        /// addEntityAttribute&lt;EntityAttributeBase&gt;(x) is found only by
        /// getEntityAttribute&lt;EntityAttributeBase&gt;().
        /// </summary>
        private readonly Dictionary<Type, EntityAttributeBase> m_entity_attributes = new();
        private readonly Dictionary<Type, EntityActionBase> m_entity_actions = new();

        protected EntityBase(EntityType entityType)
        {
            m_entity_type = entityType;
        }

        protected EntityBase(EntityType entityType, EntityBase parent)
        {
            m_entity_type = entityType;
            m_parent = parent;
        }

        public virtual OwnerEntityType onGetOwnerEntityType()
        {
            // Walks up the parent chain until some class overrides this; an entity with no parent
            // and no override reports None.
            return m_parent?.onGetOwnerEntityType() ?? OwnerEntityType.None;
        }

        /// <summary>
        /// Initialises every action it holds and returns the first failure.
        /// </summary>
        public virtual async Task<Result> onInit()
        {
            // Stops at the first failing action and returns its result, so the actions after it
            // stay uninitialised; attributes are not initialised here.
            foreach (var action in m_entity_actions.Values)
            {
                var result = await action.onInit();
                if (result.isFail())
                {
                    return result;
                }
            }
            return new Result();
        }

        protected void addEntityAttribute<TAttribute>(TAttribute attribute) where TAttribute : EntityAttributeBase
        {
            // A second attribute of the same type replaces the first instead of failing.
            m_entity_attributes[typeof(TAttribute)] = attribute;
        }

        protected void addEntityAction<TAction>(TAction action) where TAction : EntityActionBase
        {
            m_entity_actions[typeof(TAction)] = action;
        }

        public TAttribute? getEntityAttribute<TAttribute>() where TAttribute : EntityAttributeBase
        {
            // Null when nothing was registered under TAttribute.
            return m_entity_attributes.GetValueOrDefault(typeof(TAttribute)) as TAttribute;
        }

        public TAction? getEntityAction<TAction>() where TAction : EntityActionBase
        {
            return m_entity_actions.GetValueOrDefault(typeof(TAction)) as TAction;
        }

        public string toBasicString()
        {
            return $"{GetType().Name}({m_entity_type})";
        }
    }

    public abstract class EntityActionBase
    {
        private readonly EntityBase m_owner;

        protected EntityActionBase(EntityBase owner)
        {
            m_owner = owner;
        }

        public EntityBase getOwner() => m_owner;

        public abstract Task<Result> onInit();
        public abstract void onClear();
    }

    public abstract class EntityAttributeBase
    {
    }

    public class AccountAttribute : EntityAttributeBase
    {
        public string AccountId { get; set; } = string.Empty;
        public string AccountIdString { get; set; } = string.Empty;
        public string UserGuid { get; set; } = string.Empty;
        public AccountType AccountType { get; set; } = AccountType.Unknown;

        public AccountAttribute(EntityBase owner)
        {
        }

        public void copyEntityAttributeFromDoc(AccountBaseDoc doc)
        {
            // The AccountBaseDoc constructor sets this attrib type, so the null-forgiving access
            // holds; only plain values are copied, so later changes to the doc do not reach the
            // attribute.
            var attrib = doc.getAttrib<AccountBaseAttrib>()!;
            AccountId = attrib.AccountId;
            AccountIdString = attrib.AccountIdString;
            UserGuid = attrib.UserGuid;
            AccountType = attrib.AccountType;
        }
    }

    public class UserAttribute : EntityAttributeBase
    {
        public string UserGuid { get; set; } = string.Empty;
        public string AccountId { get; set; } = string.Empty;
        public DateTime GameLoginDateTime { get; set; }
        public DateTime GameLogoutDateTime { get; set; }

        public UserAttribute(EntityBase owner)
        {
        }

        public void copyEntityAttributeFromDoc(UserBaseDoc doc)
        {
            var attrib = doc.getAttrib<UserBaseAttrib>()!;
            UserGuid = attrib.UserGuid;
            AccountId = attrib.AccountId;
            GameLoginDateTime = attrib.GameLoginDateTime;
            GameLogoutDateTime = attrib.GameLogoutDateTime;
        }
    }

    public class NicknameAttribute : EntityAttributeBase
    {
        public string Nickname { get; set; } = string.Empty;

        public NicknameAttribute(EntityBase owner)
        {
        }

        public void copyEntityAttributeFromDoc(NicknameDoc doc)
        {
            Nickname = doc.getAttrib<NicknameAttrib>()!.Nickname;
        }
    }

    public class MailItem
    {
        /// <summary>
        /// Serialised by property name inside MailAttrib, so renaming a property changes the stored
        /// map.
        /// </summary>
        public uint ItemId { get; set; }
        public int Count { get; set; }
        public uint ProductId { get; set; }
        public bool isRepeatProduct { get; set; }
    }

    public class MailAttribute : EntityAttributeBase
    {
        private bool m_is_new = false;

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

        public MailAttribute(EntityBase owner, EntityBase parent)
        {
        }

        public Task<Result> onInit()
        {
            return Task.FromResult(new Result());
        }

        /// <summary>
        /// Marks the attribute as a new mail, so the next toDocBase makes a record to insert.
        /// </summary>
        public void newEntityAttribute()
        {
            m_is_new = true;
        }

        /// <summary>
        /// Makes the received-mail record of this mail, keyed by receiver and mail guid. Only a mail
        /// marked new can become a record to insert.
        /// </summary>
        public Task<(Result, DynamoDbDocBase?)> toDocBase(bool isForInsert)
        {
            var result = new Result();
            if (isForInsert && m_is_new == false)
            {
                result.setFail(ServerErrorCode.InvalidParameter, $"mail is not new - MailGuid:{MailGuid}");
                return Task.FromResult<(Result, DynamoDbDocBase?)>((result, null));
            }
            var doc = new ReceivedMailDoc(ReceiverGuid, MailGuid);
            var attrib = doc.getAttrib<MailAttrib>()!;
            // The attrib has the same field names, so it takes every field of the attribute.
            Newtonsoft.Json.JsonConvert.PopulateObject(Newtonsoft.Json.JsonConvert.SerializeObject(this), attrib);
            m_is_new = false;
            return Task.FromResult<(Result, DynamoDbDocBase?)>((result, doc));
        }
    }
}
