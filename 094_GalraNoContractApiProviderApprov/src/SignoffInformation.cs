/*
 * Carries the item and provider data for AcceptDocument, RejectDocument and ReassignDocument. It
 * names the item, its type, the acting provider, the patient and encounter, and file details. Any
 * Guid that is not set arrives as Guid.Empty, and this class does not check for that.
 */
using System;
using System.Runtime.Serialization;
using GalraNo.Contract.ProviderApprovalQueue;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "SignoffInformation", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class SignoffInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid ItemId { get; set; }

        [DataMember]
        public ItemType ItemType { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }


        [DataMember]
        public Guid PersonId { get; set; }
        
        /// <summary>
        /// Only ReassignDocument clearly needs this. Accept and reject calls may leave it as
        /// Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid ReassignedProviderId { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public string ItemFile { get; set; }

        [DataMember]
        public string ItemFormat { get; set; }

        [DataMember]
        public string AppCreatedBy { get; set; }
    }
}
