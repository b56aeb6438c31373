using GameLogicSupport.Json;


namespace Networking.Main
{
    /// <summary>
    /// MessageTime and ChatRoom locate the reported message.
    /// </summary>
    public class ReportPlayerRequest : ClientToServerMessage
    {
        [Json]
        public string PlayerId;

        [Json]
        public long MessageTime;

        // Used to quickly find log files where the evidence for the report is to be found.
        [Json(Optional = true)]
        public string ChatRoom;
        /// <summary>
        /// Optional; zero when the report does not concern an alliance.
        /// </summary>
        [Json(Optional = true)]
        public int AllianceId;
    }
}
