/*
 * Sends a calium event for one user to the echo system over HTTP and records the outcome.
 * createAndSetEventPayload must be called first: it stores the user guid and builds the request
 * payload in instance fields. To fill in the epoch and inflation rate, it reads the user's calium
 * storage doc from DynamoDB. processCaliumEvent then posts that stored payload with retries and
 * writes a business log entry for each attempt. If every attempt fails, it saves a CaliumEventDoc
 * with status Entered that holds the event data, and emits a fail business log.
 */
using BrokerCore.BrokerBusinessLog;
using BrokerCore.Common;
using ServerCommon;
using ServerCommon.EchoSystem;
using ServerCommon.EchoSystem.Models;
using ServerCore;

namespace BrokerCore.Services
{
    public class EchoSystemService
    {
        private readonly IServerLogic m_server_logic;
        /// <summary>
        /// Shared between the two public methods: each createAndSetEventPayload call replaces the
        /// payload that the next processCaliumEvent sends.
        /// </summary>
        private CaliumEventRequest? m_calium_event_payload;        
        private const int m_retry_count_max = 5;
        private const int m_retry_interval_ms = 1000;
        private string m_user_guid = string.Empty;

        public EchoSystemService(IServerLogic serverLogic)
        {
            m_server_logic = serverLogic;
        }

        /// <summary>
        /// The storage lookup runs before the payload is built and depends on m_user_guid, which is
        /// set just above. The nickname goes into m_div_type and the account id into m_div_id.
        /// Calium delta is always 0 here, and a missing storage doc yields an epoch and inflation
        /// rate of 0.
        /// </summary>
        public async Task createAndSetEventPayload(string accountId, string nickname, string userGuid, long sapphireDelta, string serverType, string eventType, string subType = "BrokerApiServer")
        {
            m_user_guid = userGuid;
            CaliumStorageAttrib? calium_storage_attrib = await findCaliumStorage();
            m_calium_event_payload = new CaliumEventRequest()
            {
                m_event_id = System.Guid.NewGuid().ToString("N"),
                m_server_type = serverType,
                m_event_type = eventType,
                m_sub_type = subType,
                m_div_type = nickname,
                m_div_id = accountId,
                m_calium_delta = 0,
                m_sapphire_delta = sapphireDelta,
                m_current_epoch = calium_storage_attrib?.DailyEpoch ?? 0,
                m_current_inflation_rate = calium_storage_attrib?.ExchangerStorage.DailyInflationRate ?? 0
            };
        }

        private async Task<CaliumStorageAttrib?> findCaliumStorage()
        {
            DynamoDbClient dynamoDbClient = m_server_logic.getDynamoDbClient();

            // The primary key is built from the user guid with the literal "empty" as its second
            // part. If the key cannot be built, the method returns null instead of failing.
            var (result_pk, primary_key_object) = await DynamoDBDocBaseHelper.makePrimaryKey<CaliumStorageDoc>(m_user_guid, "empty");
            if (ResultHelper.isFail(result_pk) || primary_key_object == null)
            {                
                return null;
            }

            var config = DynamoDbClientHelper.makeQueryConfigForReadByPKOnly(dynamoDbClient, primary_key_object.PK);

            // Only the doc is used here. When no doc comes back, both the attrib and the return
            // value are null.
            var (result, doc) = await DynamoDBDocBaseHelper.simpleQueryDocTypeWithQueryOperationConfig<CaliumStorageDoc>(dynamoDbClient, config, true);
            var attrib = doc?.getAttrib<CaliumStorageAttrib>();            
            return attrib;
        }

        public async Task<Result> processCaliumEvent(IWithLogActor logActor)
        {
            // Throws when createAndSetEventPayload has not yet been called on this instance.
            Guard.Against.isNull(m_calium_event_payload, ServerErrorCode.UnhandledExceptionError, "m_calium_event_payload is null");

            ServerConfig server_config =  m_server_logic.getServerConfig();
            string url = server_config.EchoSystemConfig.BaseAddress;
            EchoSystemRequester echoSystemRequester = new EchoSystemRequester(url);

            Result result = new Result();
            CaliumEventResponse? echo_system_response = null;
            // Makes up to m_retry_count_max (5) attempts and leaves early on the first success.
            // After the loop, result and echo_system_response hold the values from the last
            // attempt.
            foreach (var _ in Enumerable.Range(0, m_retry_count_max))
            {
                (result, echo_system_response) = await echoSystemRequester.postCaliumEventAsync(m_calium_event_payload);                

                // One USER_ECHO_SYSTEM business log is collected per attempt, whether it succeeded
                // or not, so five failed attempts produce five entries.
                BrokerBusinessLogger.collectLog(logActor, LogActionType.USER_ECHO_SYSTEM, new UserEchoSystemLogInfo
                {                    
                    AccountId = m_calium_event_payload.m_div_id,
                    Nickname = m_calium_event_payload.m_div_type,
                    EventType = m_calium_event_payload.m_event_type,
                    ServerType = m_calium_event_payload.m_server_type,
                    SapphireDelta = m_calium_event_payload.m_sapphire_delta,
                    Result = ResultHelper.isSuccess(result) ? "Success" : "Fail"
                });
                if (ResultHelper.isSuccess(result))
                {
                    NLogExtend.info(Log.getLogger(), "EchoSystemRequest Success");
                    break;
                }

                NLogExtend.info(Log.getLogger(), "EchoSystemRequest Failed");
                // Only PostCaliumEventRequestFail waits m_retry_interval_ms (1000 ms) before the
                // next try; other error codes retry at once. If all five attempts fail this way,
                // the call spends about five seconds waiting.
                if (result.ErrorCode == ServerErrorCode.PostCaliumEventRequestFail)
                {
                    await Task.Delay(m_retry_interval_ms);
                }
            }
            
            if (ResultHelper.isSuccess(result))
            {
                return result;
            }

            // The failure is stored before it is logged. The JSON log and the fail business log
            // use the last response's code and messages, or empty values when no response came
            // back.
            await insertEventFailDoc(m_user_guid);
            var fail_log = new BusinessLogDomain.CaliumEchoSystemFailLogData
            {
                FailCode = echo_system_response?.m_code ?? string.Empty,
                FailMessages = echo_system_response?.m_messages ?? new System.Collections.Generic.List<string>(),
                ReTry = false,
                EventData = m_calium_event_payload
            };
            NLogExtend.info(Log.getLogger(), "EchoSystemRequest Failed " + Newtonsoft.Json.JsonConvert.SerializeObject(fail_log));

            LogAction log_action = new LogAction(LogActionType.ECHO_SYSTEM_FAIL);
            var invokers = new List<ILogInvoker>()
            {
                new CaliumEchoSystemFailBusinessLog(fail_log)
            };
            BusinessLogger.collectLogs(log_action, logActor, invokers);
            return result;
        }

        /// <summary>
        /// Copies each field of the stored payload into a new CaliumEventDoc keyed by the payload's
        /// event id. It then tags the doc with the user guid and marks it Entered before inserting
        /// it.
        /// </summary>
        private async Task insertEventFailDoc(string userGuid)
        {
            DynamoDbClient dynamoDbClient = m_server_logic.getDynamoDbClient();
            var request = m_calium_event_payload;
            Guard.Against.isNull(request, ServerErrorCode.UnhandledExceptionError, "m_calium_event_payload is null");
            CaliumEventDoc doc = new CaliumEventDoc(request.m_event_id);
            var attrib = doc.getAttrib<CaliumEventAttrib>();
            ServerCore.NullReferenceCheckHelper.throwIfNull(attrib, () => $"calium event attrib is null !!! - userGuid[{userGuid}]", nameof(attrib));
            attrib.UserGuid = userGuid;
            attrib.EventData.m_server_type = request.m_server_type;
            attrib.EventData.m_event_type = request.m_event_type;
            attrib.EventData.m_sub_type = request.m_sub_type;
            attrib.EventData.m_div_type = request.m_div_type;
            attrib.EventData.m_div_id = request.m_div_id;
            attrib.EventData.m_calium_delta = request.m_calium_delta;
            attrib.EventData.m_sapphire_delta = request.m_sapphire_delta;
            attrib.EventData.m_current_epoch = request.m_current_epoch;
            attrib.EventData.m_current_inflation_rate = request.m_current_inflation_rate;
            attrib.Status = CaliumEventStatus.Entered;
            await DynamoDBDocBaseHelper.simpleInsertDocumentWithDocType<CaliumEventDoc>(dynamoDbClient, doc);
        }

        /// <summary>
        /// Log invoker for ECHO_SYSTEM_FAIL. hasLog always reports true, and fillup appends one
        /// CaliumEchoSystemFailLogData built from this invoker and the captured data.
        /// </summary>
        private class CaliumEchoSystemFailBusinessLog : ILogInvoker
        {
            private readonly BusinessLogDomain.CaliumEchoSystemFailLogData m_data_to_log;
            public CaliumEchoSystemFailBusinessLog(BusinessLogDomain.CaliumEchoSystemFailLogData log)
                : base(LogDomainType.CaliumEchoSystemFail)
            {
                m_data_to_log = log;
            }
            public override bool hasLog() => true;
            
            protected override void fillup(ref BusinessLog.LogBody body)
            {
                body.append(new BusinessLogDomain.CaliumEchoSystemFailLogData(this, m_data_to_log));
            }
        }
    }
}
