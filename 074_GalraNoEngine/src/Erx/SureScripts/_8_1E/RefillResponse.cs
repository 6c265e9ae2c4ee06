namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// A RefillRequest plus the approval status sent back to the pharmacy.
    /// </summary>
    public class RefillResponse : RefillRequest
    {
        public RefillResponse()
        {
            ApprovalStatus = new ApprovalStatus();
        }

        public ApprovalStatus ApprovalStatus { get; set; }
    }
}
