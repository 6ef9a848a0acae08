/*
 * Represents a planet user as an entity carrying user, nickname and account attributes plus a
 * UserAuthAction that fills them from DynamoDB. The AccountId, UserGuid and Nickname properties
 * read those attributes and throw if onInit has not registered them. toLogActor builds a log actor
 * from the account and nickname attributes, the server type, and the planet id set through
 * setPlanetId.
 */
using BrokerCore.BrokerBusinessLog;
using BrokerCore.Entity.Actions;
using ServerCommon;
using ServerCore;

namespace BrokerCore.Entity
{
    public sealed class PlanetUserEntity
        : EntityBase, IWithLogActor
    {
        /// <summary>
        /// Fetched once in the constructor and handed to the UserAuthAction.
        /// </summary>
        private readonly DynamoDbClient m_dynamo_db_client;
        private readonly IServerLogic m_server_logic;
        
        public string AccountId => this.getEntityAttributeNotNull<AccountAttribute>().AccountId;
        public string UserGuid => this.getEntityAttributeNotNull<UserAttribute>().UserGuid;
        public string Nickname => this.getEntityAttributeNotNull<NicknameAttribute>().Nickname;

        /// <summary>
        /// Stays empty until setPlanetId is called, so log actors built before that carry an empty
        /// PlanetId.
        /// </summary>
        private string m_planet_id = string.Empty;
        
        public PlanetUserEntity(IServerLogic serverLogic) : base(EntityType.PlanetItemUser)
        {
            m_server_logic = serverLogic;
            m_dynamo_db_client = serverLogic.getDynamoDbClient();
        }

        public override OwnerEntityType onGetOwnerEntityType()
        {
            return OwnerEntityType.Account;
        }

        public override async Task<Result> onInit()
        {
            try
            {
                addEntityAttribute<UserAttribute>(new UserAttribute(this));
                addEntityAttribute<NicknameAttribute>(new NicknameAttribute(this));
                addEntityAction<UserAuthAction>(new UserAuthAction(this, m_dynamo_db_client));
                
                // Planet User 동일 Action 및 Attribute 추가
                addEntityAttribute<AccountAttribute>(new AccountAttribute(this));
            }
            catch (Exception e)
            {
                Log.getLogger().Error(e, "PlanetUserEntity.onInit() Exception => " + e.Message);
            }
            
            return await base.onInit();
        }

        public void setPlanetId(string planetId)
        {
            m_planet_id = planetId;
        }
        
        /// <summary>
        /// UserGuid is taken from AccountAttribute, not UserAttribute. Every value is whatever
        /// UserAuthAction last copied into the attributes.
        /// </summary>
        public ILogActor toLogActor()
        {
            AccountAttribute account = this.getEntityAttributeNotNull<AccountAttribute>();
            NicknameAttribute nickname = this.getEntityAttributeNotNull<NicknameAttribute>();
            var log_actor = new PlanetUserLogActor
            {
                ServerType = m_server_logic.getServerType().toServerType(),
                PlanetId = m_planet_id,
                AccountType = account.AccountType,
                AccountId = account.AccountId,
                AccountIdString = account.AccountIdString,
                UserNickname = nickname.Nickname,
                UserGuid = account.UserGuid,
            };

            return log_actor;
        }
    }
}
