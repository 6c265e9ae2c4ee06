namespace GalraNo.Contract.ClinicalTasking
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "ToDoTask", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class ToDoTask : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string AttachedItemId { get; set; }

        [DataMember]
        public string AttachedPersonFirstName { get; set; }

        [DataMember]
        public Guid? AttachedPersonId { get; set; }

        [DataMember]
        public string AttachedPersonLastName { get; set; }

        [DataMember]
        public string AttachedPersonMiddleName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime DueDate { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
