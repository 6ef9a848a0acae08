using System.Diagnostics;
using Amazon.DynamoDBv2.DocumentModel;
using ServerCore;

namespace ServerCommon
{
    /// <summary>
    /// Writes one document as part of the batch.
    /// </summary>
    public class DBQEntityWrite
    {
        public DynamoDbDocBase Doc { get; }

        public DBQEntityWrite(DynamoDbDocBase doc)
        {
            Doc = doc;
        }
    }

    /// <summary>
    /// The step after the writes: its callbacks see whether the writes succeeded.
    /// </summary>
    public class QueryFinal
    {
    }

    /// <summary>
    /// Runs the batch's document writes as one BatchWriteItem request (dynalite, the DynamoDB
    /// server here, has no TransactWriteItems).
    /// </summary>
    public class QueryRunnerWithDocument
    {
        public async Task<Result> writeDocuments(DynamoDbClient dynamoDbClient, List<DynamoDbDocBase> docs)
        {
            var result = new Result();
            try
            {
                var batch_write = dynamoDbClient.getTable().CreateBatchWrite();
                foreach (var doc in docs)
                {
                    batch_write.AddDocumentToPut(doc.toDocument());
                }
                await batch_write.ExecuteAsync();
            }
            catch (Exception e)
            {
                result.setFail(ServerErrorCode.DbTransaction, $"Failed to write documents !!! : {e.Message}");
            }
            return result;
        }
    }

    public abstract class QueryBatchBase
    {
        public enum QueryResultType
        {
            MovedToNextTransaction,
            Complete,
        }
    }

    public class QueryBatch<TRunner> : QueryBatchBase where TRunner : QueryRunnerWithDocument, new()
    {
        private readonly IWithLogActor m_log_actor;
        private readonly LogActionType m_log_action_type;
        private readonly DynamoDbClient m_dynamo_db_client;
        private readonly List<DynamoDbDocBase> m_write_docs = new();
        private readonly List<(QueryFinal query, Func<QueryFinal, Task<QueryResultType>> onOk, Func<QueryFinal, Result, Task<QueryResultType>> onFail)> m_finals = new();

        public QueryBatch(IWithLogActor logActor, LogActionType logActionType, DynamoDbClient dynamoDbClient)
        {
            m_log_actor = logActor;
            m_log_action_type = logActionType;
            m_dynamo_db_client = dynamoDbClient;
        }

        public void addQuery(DBQEntityWrite query)
        {
            m_write_docs.Add(query.Doc);
        }

        public void addQuery(QueryFinal query, Func<QueryFinal, Task<QueryResultType>> onOk, Func<QueryFinal, Result, Task<QueryResultType>> onFail)
        {
            m_finals.Add((query, onOk, onFail));
        }

        /// <summary>
        /// Writes every document, then runs the final steps in order: their success callbacks
        /// after a good write, until one answers Complete, or their failure callbacks after a
        /// failed one. The write's Result is returned.
        /// </summary>
        public async Task<Result> doQueryWithStopwatch()
        {
            var stopwatch = Stopwatch.StartNew();
            var result = await new TRunner().writeDocuments(m_dynamo_db_client, m_write_docs);
            foreach (var (query, on_ok, on_fail) in m_finals)
            {
                var result_type = result.isSuccess() ? await on_ok(query) : await on_fail(query, result);
                if (result_type == QueryResultType.Complete)
                {
                    break;
                }
            }
            stopwatch.Stop();
            Log.getLogger().info($"QueryBatch {m_log_action_type} : {stopwatch.ElapsedMilliseconds}ms, docs:{m_write_docs.Count}, {result.toBasicString()} - {m_log_actor.GetType().Name}");
            return result;
        }
    }
}
