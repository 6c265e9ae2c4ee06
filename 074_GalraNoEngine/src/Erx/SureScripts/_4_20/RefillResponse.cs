/*
 * A refill reply: every new-prescription field plus an approval status that starts empty.
 */
namespace GalraNo.Engine.Erx.SureScripts._4_20
{
    public class RefillResponse : NewRxRequest
    {
        public RefillResponse()
        {
            ApprovalStatus = new ApprovalStatus();
        }

        public ApprovalStatus ApprovalStatus { get; set; }
    }
}
