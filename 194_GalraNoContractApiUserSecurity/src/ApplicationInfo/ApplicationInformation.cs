using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ApplicationInfo
{
    /// <summary>
    /// The versions, site and licence state of the server.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Api.ApplicationInfo")]
    public class ApplicationInformation
    {
        [DataMember]
        public Guid SiteID { get; set; }

        [DataMember]
        public string LicenseKey { get; set; }

        [DataMember]
        public bool LicenseKeyValid { get; set; }

        [DataMember]
        public bool EpmOnly { get; set; }

        [DataMember]
        public string ReleaseVersion { get; set; }

        [DataMember]
        public ComponentVersion[] ComponentVersions { get; set; }
    }
}
