/*
 * Carries a sign-off request and the comments shown with it as data contracts. Neither class has
 * column mappings, only data-contract members.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ProviderApprovalQueue
{
    [DataContract(Name = "SignoffInformation", Namespace = "GalraNo.Contract.ProviderApprovalQueue")]
    public class SignoffInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember]
        public Guid ItemId { get; set; }
        [DataMember]
        public ItemType ItemType { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public Guid ProviderId { get; set; }
        [DataMember]
        public Guid PersonId { get; set; }
        /// <summary>
        /// Defaults to Guid.Empty when no reassignment target is set.
        /// </summary>
        [DataMember]
        public Guid ReassignedProviderId { get; set; }
        [DataMember]
        public string ReassignedToProviderName { get; set; }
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

    /// <summary>
    /// CreatedDateTime carries no zone of its own here; the zone is kept separately as an
    /// abbreviation string.
    /// </summary>
    [DataContract(Name = "SignOffComment", Namespace = "GalraNo.Contract.ProviderApprovalQueue")]
    public class SignOffComment : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember]
        public string AuthorName { get; set; }
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public string CreateDateTimeZoneAbbreviation { get; set; }
        [DataMember]
        public string NoteText { get; set; }
        /// <summary>
        /// Set independently of NoteText. Nothing in this class keeps it equal to NoteText.Length,
        /// so senders must fill both.
        /// </summary>
        [DataMember]
        public int NoteTextLength { get; set; }
        [DataMember]
        public Guid ProviderId { get; set; }
        [DataMember]
        public bool DelegateIndicator { get; set; }
    }
}
