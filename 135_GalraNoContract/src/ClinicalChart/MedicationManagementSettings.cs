namespace GalraNo.Contract.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "MedicationManagementSettings", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class MedicationManagementSettings : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<string> ContactTypes { get; set; }

        [DataMember]
        public IEnumerable<string> NotificationList { get; set; }

        [DataMember]
        public IEnumerable<string> Priorities { get; set; }

        [DataMember]
        public IEnumerable<string> Relationships { get; set; }

        [DataMember]
        public IEnumerable<string> UrgencyList { get; set; }
    }
}
