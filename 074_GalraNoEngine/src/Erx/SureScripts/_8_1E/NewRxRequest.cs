using System;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// The 4.20 new-prescription message, but for its header, whose message id 8.1E holds as text;
    /// RefillRequest and RefillResponse derive from it.
    /// </summary>
    public class NewRxRequest : _4_20.NewRxRequest
    {
        public NewRxRequest()
        {
            Header = new RoutingInfo();
        }

        public new RoutingInfo Header         // 1
        {
            get { return (RoutingInfo)base.Header; }
            set { base.Header = value; }
        }

        /// <summary>
        /// The message ID is used as both the request's RxId and the header message ID.
        /// </summary>
        public void SetTransactionData(string To, string From, string MessageID, string RelatedMessageID)
        {
            Guid rxId;
            Guid.TryParse(MessageID, out rxId);
            base.SetTransactionData(To, From, rxId, RelatedMessageID);
            Header.MessageId = MessageID;
        }
    }
}
