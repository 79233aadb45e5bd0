/*
 * Mutable message record with a name, optional data and target and sending frame identifiers. The
 * constructor leaves UUID null and ForwardMessageToTarget false, so callers must set those
 * afterwards.
 */
namespace CalmeMex.IE.SsoBho
{
    public class ContentApiMessageEvent
    {
        public ContentApiMessageEvent(string messageName, string data = null, string targetFrameUUID = null, string sendingFrameUUID = null)
        {
            MessageName = messageName;
            Data = data;
            TargetFrameUUID = targetFrameUUID;
            SendingFrameUUID = sendingFrameUUID;
        }
        public string UUID { get; set; }
        public string MessageName { get; set; }
        public string Data { get; set; }
        public string TargetFrameUUID { get; set; }
        public string SendingFrameUUID { get; set; }
        public bool ForwardMessageToTarget { get; set; }
    }
}
