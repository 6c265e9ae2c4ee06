using System;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Directory entry with string fields empty and active dates at the utility default until
    /// filled.
    /// </summary>
    public class DirectoryInformation
    {
        public DateTime ActiveEndTime { get; set; }
        public DateTime ActiveStartTime { get; set; }
        public string ServiceLevel { get; set; }
        public string AccountID { get; set; }
        public string PortalID { get; set; }

        public DirectoryInformation()
        {
            PortalID = string.Empty;
            AccountID = string.Empty;
            ServiceLevel = string.Empty;
            ActiveStartTime = Utility.DefaultDate();
            ActiveEndTime = Utility.DefaultDate();
        }
    }
}
