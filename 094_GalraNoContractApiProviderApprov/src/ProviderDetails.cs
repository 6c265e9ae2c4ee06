/*
 * Holds the display name parts of the sign-off provider on a queue item. Each part is an
 * independent string, so callers put the name together and decide how to handle an empty part.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "ProviderDetails", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class ProviderDetails : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Prefix { get; set; }

        [DataMember]
        public string Credentials { get; set; }
    }
}
