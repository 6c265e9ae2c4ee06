using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ApplicationInfo
{
    [DataContract(Namespace = "GalraNo.Contract.Api.ApplicationInfo")]
    public class ComponentVersion
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Version { get; set; }
    }
}
