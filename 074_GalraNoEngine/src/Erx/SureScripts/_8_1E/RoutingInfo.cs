namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// The 4.20 header, but for its version, its message id, which 8.1E holds as text, and the
    /// digital signature.
    /// </summary>
    public class RoutingInfo : _4_20.RoutingInfo
    {
        public RoutingInfo()
        {
            MessageId = string.Empty;
            DigitalSignature = new DigitalSignature();
            // Version string is fixed to match the 8_1E namespace these classes live in.
            SMSVersion = "8.1E";
        }

        public new string MessageId { get; set; } //1
        public DigitalSignature DigitalSignature { get; set; }
    }
}
