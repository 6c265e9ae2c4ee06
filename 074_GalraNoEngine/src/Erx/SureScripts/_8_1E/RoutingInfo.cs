using System;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Message header routing data; defaults mark a production message with no authentication.
    /// </summary>
    public class RoutingInfo
    {
        public RoutingInfo()
        {
            To = string.Empty;
            From = string.Empty;
            MessageId = string.Empty;
            DigitalSignature = new DigitalSignature();
            RelatesToMessageId = string.Empty;
            Password = string.Empty;
            TestMessageInd = false;
            AuthenticateInd = false;
            Sender = new SecurityEntity();
            Receiver = new SecurityEntity();
            MailBox = new MailBox();
            // SentTime starts at the utility default date and must be set before sending.
            SentTime = Utility.DefaultDate();
            AppVersion = new AppVersion();
            // Version string is fixed to match the 8_1E namespace these classes live in.
            SMSVersion = "8.1E";
        }


        public bool TestMessageInd { get; set; } //1
        public string RelatesToMessageId { get; set; } //0..1
        public string MessageId { get; set; } //1
        public DigitalSignature DigitalSignature { get; set; }
        public DateTime SentTime { get; set; } //1
        public string To { get; set; } //1
        public string From { get; set; } //1
        public string Password { get; set; } //0..1
        public string LoginId { get; set; } //0..1
        public bool AuthenticateInd { get; set; } //1
        public SecurityEntity Receiver { get; set; } //0..1
        public SecurityEntity Sender { get; set; } //0..1
        public MailBox MailBox { get; set; } //0..1
        public AppVersion AppVersion { get; set; }
        public string SMSVersion { get; set; }
    }
}
