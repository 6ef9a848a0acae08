using System.Net.Http.Json;
using ServerCommon.EchoSystem.Models;

namespace ServerCommon.EchoSystem
{
    /// <summary>
    /// Posts calium events to the echo system ledger at its base address.
    /// </summary>
    public class EchoSystemRequester
    {
        private static readonly HttpClient m_http_client = new();
        private readonly string m_base_address;

        public EchoSystemRequester(string baseAddress)
        {
            m_base_address = baseAddress;
        }

        /// <summary>
        /// A failed send or an answer other than SUCCESS gives PostCaliumEventRequestFail, with the
        /// ledger's answer when there is one.
        /// </summary>
        public async Task<(Result, CaliumEventResponse?)> postCaliumEventAsync(CaliumEventRequest request)
        {
            var result = new Result();
            try
            {
                using var response = await m_http_client.PostAsJsonAsync(m_base_address, request);
                var event_response = await response.Content.ReadFromJsonAsync<CaliumEventResponse>();
                if (response.IsSuccessStatusCode == false || event_response?.m_code != CaliumEventResponse.SuccessCode)
                {
                    result.setFail(ServerErrorCode.PostCaliumEventRequestFail, $"echo system refused the event : status:{(int)response.StatusCode}, code:{event_response?.m_code}");
                }
                return (result, event_response);
            }
            catch (Exception e)
            {
                result.setFail(ServerErrorCode.PostCaliumEventRequestFail, $"Failed to post calium event !!! : {e.Message}");
                return (result, null);
            }
        }
    }
}
