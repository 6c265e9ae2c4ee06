namespace GalraNo.Contract.ClinicalTasking
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class ClinicalTask
    {
        [DataMember]
        public string AssignedGroups { get; set; }

        [DataMember]
        public string AssignedUsers { get; set; }

        [DataMember]
        public Guid AttachedEncounterId { get; set; }

        [DataMember]
        public string AttachedItemDescription { get; set; }

        [DataMember]
        public string AttachedItemId { get; set; }

        [DataMember]
        public string AttachedItemType { get; set; }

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
