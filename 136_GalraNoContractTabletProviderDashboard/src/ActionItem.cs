namespace GalraNo.Contract.Tablet.ProviderDashboard
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "ActionItem", Namespace = "GalraNo.Contract.Tablet.ProviderDashboard")]
    public class ActionItem : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public ActionItemType ActionItemType { get; set; }

        [DataMember]
        public string AssociatedPatientName { get; set; }

        [DataMember]
        public Guid AssociatedPersonId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool HasAttachment { get; set; }

        [DataMember]
        public Guid ItemId { get; set; }

        [DataMember]
        public DateTime ListingDateTime { get; set; }
    }
}
