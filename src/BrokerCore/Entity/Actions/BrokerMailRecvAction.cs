/*
 * Reads and removes a user's received-mail documents in DynamoDB. findReceivedMailDoc queries
 * every document under the user's partition key. While it scans them, it deletes each mail whose
 * ExpireTime has passed and returns only the live ones. deleteMail removes a single document
 * chosen by receiver and mail guid.
 */
using Amazon.DynamoDBv2.DocumentModel;
using ServerCommon;
using ServerCore;

namespace BrokerCore.Entity.Actions;

public class BrokerMailRecvAction : EntityActionBase
{
    private readonly DynamoDbClient m_dynamo_db_client;
    
    public BrokerMailRecvAction(EntityBase owner, DynamoDbClient dynamoDbClient) : base(owner)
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

    public async Task<(Result, List<ReceivedMailDoc>)> findReceivedMailDoc(string userGuid)
    {
        var err_msg = string.Empty;
        
        var received_mail_docs = new List<ReceivedMailDoc>();
        // This document is built only so its partition key can drive the query.
        var doc = new ReceivedMailDoc(userGuid);
        // One event id is shared by every expiry deletion made during this call.
        string event_tid = Guid.NewGuid().ToString("N");
        QueryOperationConfig query_config = DynamoDbClientHelper.makeQueryConfigForReadByPKOnly(m_dynamo_db_client, doc.getPK());
        (Result result, List<ReceivedMailDoc>? read_docs) = await DynamoDBDocBaseHelper.simpleQueryDocTypesWithQueryOperationConfig<ReceivedMailDoc>(m_dynamo_db_client, query_config);
        // When the query fails, the failed result is returned with an empty list.
        if (result.isSuccess())
        {
            foreach (var recv_mail_doc in read_docs)
            {
                MailAttrib? mail_attrib = recv_mail_doc.getAttrib<MailAttrib>();
                NullReferenceCheckHelper.throwIfNull(mail_attrib, () => "mail_attrib is null !!! - userGuid:" + userGuid, nameof(mail_attrib));
                // Expiry is a strict comparison, so a mail whose ExpireTime equals the current
                // time is still returned.
                if (DateTimeHelper.Current > mail_attrib.ExpireTime)
                {
                    Result to_delete_result = await DynamoDBDocBaseHelper.simpleDeleteDocumentWithDocType<ReceivedMailDoc>(m_dynamo_db_client, recv_mail_doc, event_tid);
                    // A failed deletion is only logged. The expired mail is still left out of the
                    // returned list, and the loop carries on with the next document.
                    if (to_delete_result.isFail())
                    {
                        err_msg = "Failed to simpleDeleteDocumentWithDocType() !!!, can't received mail : Mail:" + mail_attrib.toBasicString() + " - userGuid:" + userGuid;
                        Log.getLogger().error(err_msg);
                    }
                    else
                    {
                        err_msg = "Mail deleted with expired retention period !!! : deletedMail:" + mail_attrib.toBasicString() + " - userGuid:"+ userGuid;
                        Log.getLogger().info(err_msg);
                    }
                }
                else
                {
                    received_mail_docs.Add(recv_mail_doc);
                }
            }
        }
        // The returned result is the query's result, so deletion failures never turn it into a
        // failure.
        return (result, received_mail_docs);
    }

    /// <summary>
    /// The key doc is built from the receiver's user guid and the mail guid.
    /// </summary>
    public async Task<Result> deleteMail(string userGuid, string mailGuid)
    {
        var result = new Result();
        string err_msg = string.Empty;
        var mail_doc = new ReceivedMailDoc(userGuid, mailGuid);
        string event_tid = Guid.NewGuid().ToString("N");
        // The delete result is passed back unchanged, and a failure is also logged.
        result = await DynamoDBDocBaseHelper.simpleDeleteDocumentWithDocType<ReceivedMailDoc>(m_dynamo_db_client, mail_doc, event_tid);
        if (result.isFail())
        {
            err_msg = "Failed to simpleDeleteDocumentWithDocType() !!!, can't received mail : Mail:" + mail_doc.toBasicString();
            Log.getLogger().error(err_msg);
            return result;
        }

        return result;
    }
}
