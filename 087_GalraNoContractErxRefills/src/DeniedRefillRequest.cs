/*
 * Carries a denial for one refill request: the person, the request, a DenyReason and a free-text
 * note.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ErxRefills
{
    [DataContract(Name = "DeniedRefillRequest", Namespace = "GalraNo.Contract.ErxRefills")]
    public class DeniedRefillRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        public DeniedRefillRequest()
        {
            RequestId = Guid.Empty;
            // Set explicitly because the enum's zero default is ePERSON_UNKNOWN, while eNONE is
            // its last member.
            Reason = DenyReason.eNONE;
            Note = string.Empty;
        }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid RequestId { get; set; }

        [DataMember]
        public DenyReason Reason { get; set; }

        [DataMember]
        public string Note { get; set; }
    }
}
