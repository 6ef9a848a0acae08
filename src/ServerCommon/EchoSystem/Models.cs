/*
 * Holds the request and response shapes exchanged with the echo system ledger; EchoSystemRequester
 * posts a CaliumEventRequest as JSON and reads a CaliumEventResponse back.
 */
namespace ServerCommon.EchoSystem.Models
{
    public enum CaliumEventType
    {
        SEND_SAPPHIRE_TO_ME,
        Sapphire_Consume,
    }

    /// <summary>
    /// The event body the echo system takes; the field names are its JSON names.
    /// </summary>
    public class CaliumEventRequest
    {
        public string m_event_id { get; set; } = string.Empty;
        public string m_server_type { get; set; } = string.Empty;
        public string m_event_type { get; set; } = string.Empty;
        public string m_sub_type { get; set; } = string.Empty;
        public string m_div_type { get; set; } = string.Empty;
        public string m_div_id { get; set; } = string.Empty;
        public double m_calium_delta { get; set; }
        public double m_sapphire_delta { get; set; }
        public int m_current_epoch { get; set; }
        public double m_current_inflation_rate { get; set; }
    }

    public class CaliumEventResponse
    {
        /// <summary>
        /// The requester treats any other m_code, including the empty default left by a missing
        /// field, as a refused event.
        /// </summary>
        public const string SuccessCode = "SUCCESS";

        public string m_code { get; set; } = string.Empty;
        public List<string> m_messages { get; set; } = new();
    }
}
