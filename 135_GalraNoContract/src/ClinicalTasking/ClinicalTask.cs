namespace GalraNo.Contract.ClinicalTasking
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "ClinicalTask", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class ClinicalTask : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<int> AssignedGroups { get; set; }

        [DataMember]
        public List<int> AssignedUsers { get; set; }

        [DataMember]
        public Guid AttachedEncounterId { get; set; }

        [DataMember]
        public string AttachedItemDescription { get; set; }

        [DataMember]
        public string AttachedItemId { get; set; }

        [DataMember]
        public PatientItemType AttachedItemType { get; set; }

        [DataMember]
        public Guid? AttachedPersonId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime DueDate { get; set; }

        [DataMember]
        public TaskPriority Priority { get; set; }

        [DataMember]
        public string Subject { get; set; }
    }
}
