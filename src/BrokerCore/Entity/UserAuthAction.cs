/*
 * Loads a user's account, user and nickname documents by partition key through
 * EntityHelper.findDocByPk and copies each one into the owner's matching attribute. Two entry
 * points chain the lookups. Starting from an account id, the account supplies the user guid.
 * Starting from a user guid, the user attribute supplies the account id. Each chain stops at the
 * first failure, and a missing document becomes a specific error code. The owner must already have
 * AccountAttribute, UserAttribute and NicknameAttribute registered, as PlanetUserEntity does.
 */
using System.Linq.Expressions;
using BrokerCore.BrokerBusinessLog;
using ServerCommon;
using ServerCore;

namespace BrokerCore.Entity;

public class UserAuthAction : EntityActionBase
{
    private readonly DynamoDbClient m_dynamo_db_client;

    public UserAuthAction(EntityBase owner, DynamoDbClient dynamoDbClient) : base(owner)
    {
        m_dynamo_db_client = dynamoDbClient; 
    }

    public override Task<Result> onInit()
    {
        return Task.FromResult(new Result());
    }

    public override void onClear()
    {
    }

    /// <summary>
    /// The find methods only return the document, or null, and change no attributes.
    /// </summary>
    public async Task<(Result, AccountBaseDoc?)> findAccountDoc(string accountId)
    {
        return await EntityHelper.findDocByPk<AccountBaseDoc>(accountId, getOwner(), m_dynamo_db_client);
    }
    public async Task<(Result, UserBaseDoc?)> findUserDoc(string userGuid)
    {
        return await EntityHelper.findDocByPk<UserBaseDoc>(userGuid, getOwner(), m_dynamo_db_client);
    }

    /// <summary>
    /// The nickname document is keyed by user guid.
    /// </summary>
    public async Task<(Result, NicknameDoc?)> findNicknameDoc(string userGuid)
    {
        return await EntityHelper.findDocByPk<NicknameDoc>(userGuid, getOwner(), m_dynamo_db_client);
    }

    //Account ID State Check -> Mapping User & Nickname
    public async Task<Result> findAndSetAllAttributeByAccountId(string accountId)
    {
        // Account
        Result result = await findAndSetAccount(accountId);
        // The account must load first, because its attribute supplies the user guid for the next
        // two lookups.
        if (result.isFail())
        {
            return result;
        }
        
        // User
        string userGuid = getOwner().getEntityAttributeNotNull<AccountAttribute>().UserGuid;
        result = await findAndSetUser(userGuid);
        if (result.isFail())
        {
            return result;
        }
        
        // Nickname
        result = await findAndSetNickName(userGuid);
        if (result.isFail())
        {
            return result;
        }
        
        // All three attributes are now filled. When a later step fails, the attributes copied
        // before it keep their new values.
        return result;
    }

    public async Task<Result> findAndSetAllAttributeByUserGuid(string userGuid)
    {
        // User
        Result result = await findAndSetUser(userGuid);
        // The user loads first, because UserAttribute supplies the account id needed at the end.
        if (result.isFail())
        {
            return result;
        }

        // Nickname
        result = await findAndSetNickName(userGuid);
        if (result.isFail())
        {
            return result;
        }
        
        // Account
        string accountId = getOwner().getEntityAttributeNotNull<UserAttribute>().AccountId;
        // This reads the AccountId that findAndSetUser just copied in.
        result = await findAndSetAccount(accountId);
        if (result.isFail())
        {
            return result;
        }
        
        return result;
    }
    
    public async Task<Result> findAndSetAccount(string accountId)
    {
        (Result result, AccountBaseDoc? doc) = await findAccountDoc(accountId);
        if (result.isFail())
        {
            return result;
        }
        
        // A successful query with no document is turned into AccountNotFound on the same result
        // object, with the account id as its message.
        if (doc == null)
        {
            result.setFail(ServerErrorCode.AccountNotFound, accountId);
            return result;
        }
        
        AccountAttribute attribute = getOwner().getEntityAttributeNotNull<AccountAttribute>();
        // The attribute changes only after a document was actually found.
        attribute.copyEntityAttributeFromDoc(doc);
        
        return result;
    }

    public async Task<Result> findAndSetUser(string userGuid)
    {
        (Result result, UserBaseDoc? doc) = await findUserDoc(userGuid);
        if (result.isFail())
        {
            return result;
        }
        
        if (doc == null)
        {
            // A missing user document becomes UserNotFoundByUserGuid, and the attribute is left
            // unchanged.
            result.setFail(ServerErrorCode.UserNotFoundByUserGuid, $"userGuid:{userGuid} not found - {getOwner().toBasicString()}");
            return result;
        }
        
        UserAttribute attribute = getOwner().getEntityAttributeNotNull<UserAttribute>();
        attribute.copyEntityAttributeFromDoc(doc);
        
        return result;
    }

    public async Task<Result> findAndSetNickName(string userGuid)
    {
        (Result result, NicknameDoc? doc) = await findNicknameDoc(userGuid);
        if (result.isFail())
        {
            return result;
        }
        
        if (doc == null)
        {
            // A missing nickname document becomes NicknameDocNotFound, and the attribute is left
            // unchanged.
            result.setFail(ServerErrorCode.NicknameDocNotFound, $"nickname not found by userGuid:{userGuid} - {getOwner().toBasicString()}");
            return result;
        }

        NicknameAttribute attribute = getOwner().getEntityAttributeNotNull<NicknameAttribute>();
        attribute.copyEntityAttributeFromDoc(doc);
        
        return result;
    }
}
