using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using ServerCore;

namespace ServerCommon
{
    /// <summary>
    /// The one DynamoDB table of the server (string keys PK and SK), reached through the url and
    /// table name of the server config.
    /// </summary>
    public class DynamoDbClient
    {
        /// <summary>
        /// Null until connectToDb succeeds; getClient and getTable assume it is set.
        /// </summary>
        private AmazonDynamoDBClient? m_client;
        /// <summary>
        /// Built by getTable and set back to null by connectToDb, so a new connection never reuses
        /// a handle bound to the old client.
        /// </summary>
        private ITable? m_table;
        private string m_table_name = string.Empty;

        public AmazonDynamoDBClient getClient() => m_client!;

        /// <summary>
        /// Built on first use, after createDBIfNotExists, so the table description can be read.
        /// </summary>
        public ITable getTable()
        {
            // The handle describes PK as hash key and SK as range key, both strings, the same
            // schema that createDBIfNotExists creates.
            m_table ??= new TableBuilder(getClient(), m_table_name)
                            .AddHashKey("PK", DynamoDBEntryType.String)
                            .AddRangeKey("SK", DynamoDBEntryType.String)
                            .Build();
            return m_table;
        }

        public Result connectToDb(ServerConfig serverConfig)
        {
            var result = new Result();
            try
            {
                // ServiceURL sends every call to the endpoint named in the config, and
                // AuthenticationRegion is the region used to sign the requests.
                var config = new AmazonDynamoDBConfig
                {
                    ServiceURL = serverConfig.DynamoDb.ServiceUrl,
                    AuthenticationRegion = serverConfig.AWS.Region,
                };
                var credentials = new BasicAWSCredentials(serverConfig.AWS.AccessKey, serverConfig.AWS.SecretKey);
                m_client = new AmazonDynamoDBClient(credentials, config);
                m_table_name = serverConfig.DynamoDb.TableName;
                m_table = null;
            }
            catch (Exception e)
            {
                result.setFail(ServerErrorCode.DbFailure, $"Failed to connect DynamoDB !!! : {e.Message}");
            }
            return result;
        }

        /// <summary>
        /// Creates the table when it is absent and waits until it is active; with resetTable an
        /// existing table is dropped first.
        /// </summary>
        public async Task<bool> createDBIfNotExists(bool resetTable)
        {
            try
            {
                var tables = await getClient().ListTablesAsync(new ListTablesRequest());
                // TableNames may be null, so comparing with true treats a null list as no table.
                bool exists = tables.TableNames?.Contains(m_table_name) == true;
                if (exists && resetTable)
                {
                    // With resetTable the existing table and all its items are dropped, and the
                    // code falls through to create it again.
                    await getClient().DeleteTableAsync(m_table_name);
                    exists = false;
                }
                if (exists)
                {
                    return true;
                }

                // PAY_PER_REQUEST billing needs no read or write capacity; only PK and SK are
                // declared because DynamoDB wants definitions just for key attributes.
                await getClient().CreateTableAsync(new CreateTableRequest
                {
                    TableName = m_table_name,
                    KeySchema = [new KeySchemaElement("PK", KeyType.HASH), new KeySchemaElement("SK", KeyType.RANGE)],
                    AttributeDefinitions = [new AttributeDefinition("PK", ScalarAttributeType.S), new AttributeDefinition("SK", ScalarAttributeType.S)],
                    BillingMode = BillingMode.PAY_PER_REQUEST,
                });
                // Polls up to 50 times, 100 ms apart, so it waits about five seconds for the new
                // table to become ACTIVE and returns false if it has not.
                for (int i = 0; i < 50; i++)
                {
                    var table = await getClient().DescribeTableAsync(m_table_name);
                    if (table.Table.TableStatus == TableStatus.ACTIVE)
                    {
                        return true;
                    }
                    await Task.Delay(100);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and reported only as false, so a caller cannot tell a failed
                // list, delete, create or describe apart.
                Log.getLogger().error($"Failed to create DynamoDB table {m_table_name} !!! : {e.Message}");
            }
            return false;
        }
    }

    public class PrimaryKey
    {
        public string PK { get; }

        public PrimaryKey(string pk)
        {
            PK = pk;
        }
    }

    public static class DynamoDbClientHelper
    {
        public static QueryOperationConfig makeQueryConfigForReadByPKSK(DynamoDbClient dynamoDbClient, string pk, string sk)
        {
            // Matches both key attributes exactly, so at most one item comes back, since PK and SK
            // together form the primary key.
            var expression = new Expression { ExpressionStatement = "PK = :pk AND SK = :sk" };
            expression.ExpressionAttributeValues[":pk"] = pk;
            expression.ExpressionAttributeValues[":sk"] = sk;
            // ConsistentRead makes the read see writes that finished before it, which the
            // read-then-write money spend path relies on.
            return new QueryOperationConfig { KeyExpression = expression, ConsistentRead = true };
        }

        public static QueryOperationConfig makeQueryConfigForReadByPKOnly(DynamoDbClient dynamoDbClient, string pk)
        {
            // Matches every item under one partition key, for example every received mail of one
            // user, whose SK values are the mail guids.
            var expression = new Expression { ExpressionStatement = "PK = :pk" };
            expression.ExpressionAttributeValues[":pk"] = pk;
            return new QueryOperationConfig { KeyExpression = expression, ConsistentRead = true };
        }
    }

    public static class DynamoDBDocBaseHelper
    {
        /// <summary>
        /// Both parts must be non-empty, but the returned key holds only the PK, built with TDoc's
        /// prefix: for MoneyDoc and pk "u1" it is "money#u1".
        /// </summary>
        public static Task<(Result, PrimaryKey?)> makePrimaryKey<TDoc>(string pk, string sk) where TDoc : DynamoDbDocBase, new()
        {
            var result = new Result();
            if (string.IsNullOrEmpty(pk) || string.IsNullOrEmpty(sk))
            {
                result.setFail(ServerErrorCode.InvalidParameter, $"empty key of {typeof(TDoc).Name} - pk:{pk}, sk:{sk}");
                return Task.FromResult<(Result, PrimaryKey?)>((result, null));
            }
            var primary_key = new PrimaryKey(new TDoc().makePK(pk));
            return Task.FromResult<(Result, PrimaryKey?)>((result, primary_key));
        }

        /// <summary>
        /// The first document found, or null; with isFailOnEmpty, finding none is a failure.
        /// </summary>
        public static async Task<(Result, TDoc?)> simpleQueryDocTypeWithQueryOperationConfig<TDoc>(DynamoDbClient dynamoDbClient, QueryOperationConfig queryConfig, bool isFailOnEmpty = false) where TDoc : DynamoDbDocBase, new()
        {
            var (result, docs) = await simpleQueryDocTypesWithQueryOperationConfig<TDoc>(dynamoDbClient, queryConfig);
            if (result.isFail())
            {
                return (result, null);
            }
            // Takes the first of possibly several items; for a PK-only query that is the one with
            // the lowest SK, since DynamoDB returns items in ascending range-key order by default.
            var doc = docs!.FirstOrDefault();
            // With no match and isFailOnEmpty false, the result stays a success and the doc is
            // null, so callers must check both.
            if (doc == null && isFailOnEmpty)
            {
                result.setFail(ServerErrorCode.NotFoundEntity, $"{typeof(TDoc).Name} not found");
            }
            return (result, doc);
        }

        public static async Task<(Result, List<TDoc>?)> simpleQueryDocTypesWithQueryOperationConfig<TDoc>(DynamoDbClient dynamoDbClient, QueryOperationConfig queryConfig) where TDoc : DynamoDbDocBase, new()
        {
            var result = new Result();
            try
            {
                // GetRemainingAsync pages through the whole result set before returning, so all
                // matching items are read into memory.
                var documents = await dynamoDbClient.getTable().Query(queryConfig).GetRemainingAsync();
                var docs = documents.Select(document =>
                {
                    var doc = new TDoc();
                    // Each item fills a fresh TDoc, which is why TDoc needs a parameterless
                    // constructor; the doc's attrib type decides which map attribute is read.
                    doc.fromDocument(document);
                    return doc;
                }).ToList();
                return (result, docs);
            }
            catch (Exception e)
            {
                result.setFail(ServerErrorCode.DbQueryFailure, $"Failed to query {typeof(TDoc).Name} !!! : {e.Message}");
                return (result, null);
            }
        }

        public static async Task<Result> simpleInsertDocumentWithDocType<TDoc>(DynamoDbClient dynamoDbClient, TDoc doc) where TDoc : DynamoDbDocBase
        {
            var result = new Result();
            try
            {
                // PutItem replaces any item with the same PK and SK as a whole, so this both
                // inserts and overwrites; no condition guards an existing item.
                await dynamoDbClient.getTable().PutItemAsync(doc.toDocument());
            }
            catch (Exception e)
            {
                result.setFail(ServerErrorCode.DBSaveError, $"Failed to insert {doc.toBasicString()} !!! : {e.Message}");
            }
            return result;
        }

        public static async Task<Result> simpleDeleteDocumentWithDocType<TDoc>(DynamoDbClient dynamoDbClient, TDoc doc, string eventTid) where TDoc : DynamoDbDocBase
        {
            var result = new Result();
            try
            {
                // Deletes by the doc's PK and SK only; DynamoDB reports success even when no such
                // item exists, and eventTid appears only in the failure message.
                await dynamoDbClient.getTable().DeleteItemAsync(doc.getPK(), doc.getSK());
            }
            catch (Exception e)
            {
                result.setFail(ServerErrorCode.DBDeleteError, $"Failed to delete {doc.toBasicString()} !!! : eventTid:{eventTid}, {e.Message}");
            }
            return result;
        }
    }
}
