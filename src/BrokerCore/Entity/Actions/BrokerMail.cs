/*
 * Holds one mail's attribute together with its send and receive actions, all built over the
 * server's DynamoDB client. onInit registers them first, because the NotNull lookups that follow
 * throw on anything missing. It then initializes the attribute and the send action in that order
 * and returns the first failed result. Base initialization runs only when both steps succeed.
 * toLogActor passes logging through to the parent entity.
 */
using BrokerCore.BrokerBusinessLog;
using ServerCommon;
using ServerCore;
using BrokerCore.Entity;

namespace BrokerCore.Entity.Actions;

public class BrokerMail : EntityBase, IWithLogActor
{
    private readonly EntityBase m_parent;
    private readonly IServerLogic  m_server_logic;
    
    public BrokerMail(EntityBase parent, IServerLogic serverLogic) : base(EntityType.BrokerMail, parent)
    {
        m_parent = parent;
        m_server_logic = serverLogic;
    }

    public override async Task<Result> onInit()
    {
        addEntityAttribute<MailAttribute>(new MailAttribute(this, m_parent));
        addEntityAction<BrokerMailSendAction>(new BrokerMailSendAction(this, m_server_logic.getDynamoDbClient()));
        addEntityAction<BrokerMailRecvAction>(new BrokerMailRecvAction(this, m_server_logic.getDynamoDbClient()));
        
        MailAttribute mail_attribute = this.getEntityAttributeNotNull<MailAttribute>();
        Result result = await mail_attribute.onInit();
        if (result.isFail())
        {
            return result;
        }
        BrokerMailSendAction mail_send_action = this.getEntityActionNotNull<BrokerMailSendAction>();
        result = await mail_send_action.onInit();
        if (result.isFail())
        {
            return result;
        }

        return await base.onInit();
    }
    
    public ILogActor toLogActor()
    {
        var log_actor = m_parent as IWithLogActor;
        // Throws when the parent does not implement IWithLogActor, so this entity can log only
        // under such a parent.
        NullReferenceCheckHelper.throwIfNull(log_actor, () => $"m_parent is not IWithLogActor", nameof(log_actor));
        return log_actor.toLogActor();
    }
}
