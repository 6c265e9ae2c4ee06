using GalraNo.GaldaRel.Core;
using GalraNo.GaldaRel.Practice;

namespace GalraNo.GaldaRel
{
    /// <summary>
    /// The user, enterprise and practice the portal library works for in this process.
    /// </summary>
    public class GaldaRelSessionGlobals
    {
        public enum ApplicationType
        {
            EMR,
            PatientPortal
        }

        private static readonly GaldaRelSessionGlobals _instance = new GaldaRelSessionGlobals();

        public static GaldaRelSessionGlobals Instance
        {
            get { return _instance; }
        }

        public EmrUser CurrentUser { get; set; }

        public NGWebEntity User { get; set; }

        public GaldaRelEnterprise CurrentEnterprise { get; set; }

        public GaldaRelPractice CurrentPractice { get; set; }

        public ApplicationType HostApplicationType { get; set; }
    }
}
