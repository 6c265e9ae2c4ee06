namespace GalraNo.Contract.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "TelephoneCallSettings", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCallSettings : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<string> AppointmentScheduleList { get; set; }

        [DataMember]
        public IEnumerable<string> CallReason { get; set; }

        [DataMember]
        public IEnumerable<string> ContactTypes { get; set; }

        [DataMember]
        public IEnumerable<string> Priorities { get; set; }

        [DataMember]
        public IEnumerable<string> ReferralList { get; set; }

        [DataMember]
        public IEnumerable<string> Relationships { get; set; }

        [DataMember]
        public IEnumerable<string> UrgencyList { get; set; }
    }
}
