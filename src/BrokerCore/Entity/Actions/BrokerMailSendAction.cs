/*
 * Builds a mail and writes it to the receiver's received-mail records. sendMail overwrites the
 * owner's MailAttribute with the option's values and converts that attribute into a
 * ReceivedMailDoc. It writes the document through a QueryBatch whose final step calls the caller's
 * success or failure callback, then records a business log entry from the stored document.
 * createSystemSendMailOptionByMeta builds the option for a system mail from product and mail
 * metadata.
 */
using Amazon.DynamoDBv2.DocumentModel;
using BrokerCore.BrokerBusinessLog;
using MetaAssets;
using ServerCommon;
using ServerCommon.BusinessLogDomain;
using ServerCore;

#nullable enable
namespace BrokerCore.Entity.Actions;

public class BrokerMailSendAction : EntityActionBase
{
    private readonly DynamoDbClient m_dynamo_db_client;
    
    public BrokerMailSendAction(EntityBase owner, DynamoDbClient dynamoDbClient) : base(owner)
    {
        m_dynamo_db_client = dynamoDbClient;
    }

    public override void onClear()
    {
    }

    public override Task<Result> onInit()
    {
        return Task.FromResult(new Result());
    }
    
    /// <summary>
    /// The id is a fixed-width timestamp to hundredths of a second, a hyphen, and 32 hex digits
    /// from a new guid in "N" format. String comparison of ids therefore follows creation time, and
    /// the guid part keeps ids apart within the same hundredth.
    /// </summary>
    private string makeMailGuid(DateTime now)
    {
        string guid = Guid.NewGuid().ToString("N");
        return $"{now.ToString("yyyy/MM/dd/HH:mm:ss:ff")}-{guid}";
    }

    private void setMailAttribute(in MailSendOption option)
    {
        DateTime now = DateTimeHelper.Current;
        // The expiry is always computed here as the current time plus SystemMailStoragePeriod
        // seconds, whatever ExpireDate the option carries.
        DateTime expireDate = now.AddSeconds(MetaHelper.GameConfigMeta.SystemMailStoragePeriod);
        
        var guid_pack = makeMailGuid(now);
        MailAttribute attribute = getOwner().getEntityAttributeNotNull<MailAttribute>();
        attribute.MailGuid = guid_pack;
        attribute.SenderNickName = option.SenderNickName;
        attribute.SenderGuid = option.SenderGuid;
        attribute.ReceiverNickName = option.ReceiverNickName;
        attribute.ReceiverGuid = option.ReceiverUserGuid;
        attribute.Title = option.Title;
        attribute.Text = option.Text;
        attribute.CreateTime = now;
        attribute.ExpireTime = expireDate;
        attribute.IsSystemMail = option.IsSystemMail;
        // A new mail always starts unread, with its items not yet collected.
        attribute.IsRead = false;
        attribute.IsGetItem = false;
        attribute.IsTextByMetaData = option.IsTextByMetaData;
        attribute.ItemList = option.ItemList;
        attribute.newEntityAttribute(); 
    }

    public async Task<Result> sendMail(MailSendOption mailSendOption, Func<Task> operationSuccess, Func<Task> operationFail)
    {
        Result result = new Result();
        
        var user_guid = mailSendOption.ReceiverUserGuid;
        // Receiver context attached to each error and success log line below.
        var str_builder = new System.Text.StringBuilder();
        str_builder.Append($"guid : {user_guid}, nickname : {mailSendOption.ReceiverNickName}");
        str_builder.Append($" accountId : {mailSendOption.AccountId}");

        setMailAttribute(mailSendOption);
        
        (Result doc_result, DynamoDbDocBase? doc) = await getOwner().getEntityAttributeNotNull<MailAttribute>().toDocBase(true);
        // On conversion failure the conversion result is returned, and neither callback runs.
        if (doc_result.isFail() || doc == null)
        {
            Log.getLogger().error("fail create system mail, " + str_builder.ToString());
            return doc_result;
        }

        var mail_doc = doc as ReceivedMailDoc;
        // Throws when the converted document is not a ReceivedMailDoc.
        NullReferenceCheckHelper.throwIfNull(mail_doc, () => "mail_doc is null !!! - receiverUserGuid:" + mailSendOption.ReceiverUserGuid, nameof(mail_doc));
        
        var log_actor = getOwner() as IWithLogActor;
        NullReferenceCheckHelper.throwIfNull(log_actor, () => "log_actor is null !!! - receiverUserGuid:" + mailSendOption.ReceiverUserGuid, nameof(log_actor));
        // The batch is logged under the owner's log actor with the MailSend action type.
        var batch = new QueryBatch<QueryRunnerWithDocument>(log_actor, LogActionType.MailSend, m_dynamo_db_client);
        batch.addQuery(new DBQEntityWrite(mail_doc));
        // The success handler awaits operationSuccess and returns MovedToNextTransaction. The
        // error handler awaits operationFail and returns Complete.
        batch.addQuery(new QueryFinal(), async query =>
        {
            await operationSuccess();
            return QueryBatchBase.QueryResultType.MovedToNextTransaction;
        }, async (query, errorResult) =>
        {
            await operationFail();
            return QueryBatchBase.QueryResultType.Complete;
        });

        var query_result = await batch.doQueryWithStopwatch();
        // On batch failure the error is logged and the failed result returned, so no business log
        // is recorded.
        if (query_result.isFail())
        {
            Log.getLogger().error("broker system mail send error, " + str_builder.ToString());
            return query_result;
        }

        // Log fields come from the stored document's MailAttrib rather than the option, and the
        // entry is recorded as PlanetItemMailSend.
        var task_log_data = new PlanetItemMailSendLogInfo();
        MailAttrib? mail_attrib = mail_doc.getAttrib<MailAttrib>();
        NullReferenceCheckHelper.throwIfNull(mail_attrib, () => "mail_attrib is null !!! - receiverUserGuid:" + mailSendOption.ReceiverUserGuid, nameof(mail_attrib));
        MailLogData logData = task_log_data;
        setMailInfo(in logData, in mail_attrib);
        BrokerBusinessLogger.collectLog(log_actor, LogActionType.PlanetItemMailSend, task_log_data);
        Log.getLogger().info("system mail send success, " + str_builder.ToString());
        // Returns the fresh success Result created at the start, not the batch result.
        return result;
    }

    /// <summary>
    /// Assigning fields through an in parameter compiles only for a reference type. The writes
    /// therefore land on the caller's log object, here task_log_data.
    /// </summary>
    private void setMailInfo(in MailLogData logData, in MailAttrib mailAttrib)
    {
        logData.MailGuid = mailAttrib.MailGuid;
        logData.Title = mailAttrib.Title;
        logData.Text = mailAttrib.Text;
        logData.IsSystemMail = mailAttrib.IsSystemMail;
        logData.IsReadMail = mailAttrib.IsRead;
        logData.IsGetItem = mailAttrib.IsGetItem;
        logData.SenderNickname = mailAttrib.SenderNickName;
        logData.SenderGuid = mailAttrib.SenderGuid;
        logData.ReceiverNickname = mailAttrib.ReceiverNickName;
        logData.ReceiverGuid = mailAttrib.ReceiverGuid;
        logData.CreateTime = mailAttrib.CreateTime;
        logData.ExpireTime = mailAttrib.ExpireTime;
        logData.IsTextByMetaData = mailAttrib.IsTextByMetaData;
        logData.packageOrderId = mailAttrib.packageOrderId;
        logData.ItemList = mailAttrib.ItemList;
    }
    
    /// <summary>
    /// Marks the mail as a system mail with text taken from metadata, using the mail meta's title
    /// and description. Sender fields are left unset. ExpireDate is filled in, but sendMail
    /// computes its own expiry.
    /// </summary>
    public MailSendOption createSystemSendMailOptionByMeta(
        ProductMetaData productMeta,
        SystemMailMetaData mailMeta,
        string receiverUserGuid,
        string receiverNickName)
    {
        DateTime now = DateTimeHelper.Current;
        
        var sendMailOption = new MailSendOption
        {
            ReceiverUserGuid = receiverUserGuid,
            ReceiverNickName = receiverNickName,
            IsSystemMail = true,
            IsTextByMetaData = true,
            Title = mailMeta.Mail_Title,
            Text = mailMeta.Mail_Desc,
            ExpireDate = now.AddSeconds(MetaHelper.GameConfigMeta.SystemMailStoragePeriod),
            ItemList = getMailItems(productMeta).ToList(),
            PackageOrderId = string.Empty,
        };
        
        return sendMailOption;
    }

    /// <summary>
    /// Items are produced only when ItemID_First is non-zero, one for each First_List entry. For
    /// example, product 7 with an entry of Id 100 and Value 2 gives ItemId 100, Count 2 and
    /// ProductId 7. Otherwise the list is empty. Select is lazy, and the caller's ToList
    /// materializes it.
    /// </summary>
    private static IEnumerable<MailItem> getMailItems(ProductMetaData productMetaData)
    {
        if (productMetaData.ItemID_First != 0)
        {
            return productMetaData.First_List.Select(itemMeta => new MailItem
            {
                ItemId = (uint)itemMeta.Id,
                Count = itemMeta.Value,
                ProductId = (uint)productMetaData.Id,
                isRepeatProduct = false,
            });
        }
        return new List<MailItem>();
    }
}
