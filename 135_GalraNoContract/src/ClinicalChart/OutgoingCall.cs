namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class OutgoingCall
    {
        [DataMember]
        public string ApptScheduled { get; set; }

        [DataMember]
        public string AssignedGroups { get; set; }

        [DataMember]
        public string AssignedUsers { get; set; }

        [DataMember]
        public DateTime CallDate { get; set; }

        [DataMember]
        public string CallTime { get; set; }

        [DataMember]
        public string ChkApptScheduled { get; set; }

        [DataMember]
        public string ChkGuardianContacted { get; set; }

        [DataMember]
        public string ChkLeftMessage { get; set; }

        [DataMember]
        public string ChkOtherAction { get; set; }

        [DataMember]
        public string ChkOutgoingCallStatus { get; set; }

        [DataMember]
        public string ChkPatient { get; set; }

        [DataMember]
        public string ChkPatientContacted { get; set; }

        [DataMember]
        public string ChkTestResults { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public IEnumerable<ContactDetail> ContactDetails { get; set; }

        [DataMember]
        public ContactInformation ContactInfo { get; set; }

        [DataMember]
        public string ContactType { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string GuardianContacted { get; set; }

        [DataMember]
        public string LeftMessage { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string OptPreferredContact { get; set; }

        [DataMember]
        public string OtherAction { get; set; }

        [DataMember]
        public string PatientContacted { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string PhoneOther { get; set; }

        [DataMember]
        public string PhoneOtherExt { get; set; }

        [DataMember]
        public string Relationship { get; set; }

        [DataMember]
        public TelephoneCallSettings Settings { get; set; }

        [DataMember]
        public string TaskPriority { get; set; }

        [DataMember]
        public string TaskedTo { get; set; }

        [DataMember]
        public string TestResults { get; set; }

        [DataMember]
        public string Urgency { get; set; }
    }
}
