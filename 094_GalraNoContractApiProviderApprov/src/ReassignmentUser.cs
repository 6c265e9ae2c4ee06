/*
 * Gives a provider a reassignment target can be chosen from. GetReassignmentUsers returns these as
 * a list of ids with display names.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "ReassignmentUser", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class ReassignmentUser : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string DisplayName { get; set; }
    }
}
