namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class MedicalQuestion
    {
        [DataMember]
        public string AdjustMed { get; set; }

        [DataMember]
        public string ApptWhen { get; set; }

        [DataMember]
        public string AssignedGroups { get; set; }

        [DataMember]
        public string AssignedUsers { get; set; }

        [DataMember]
        public DateTime CallDate { get; set; }

        [DataMember]
        public string CallTime { get; set; }

        [DataMember]
        public string ChkAdjustMed { get; set; }

        [DataMember]
        public string ChkComAdjust { get; set; }

        [DataMember]
        public string ChkComAppt { get; set; }

        [DataMember]
        public string ChkComCounsel { get; set; }

        [DataMember]
        public string ChkComNewMed { get; set; }

        [DataMember]
        public string ChkComOther { get; set; }

        [DataMember]
        public string ChkComReferral { get; set; }

        [DataMember]
        public string ChkComSendRes { get; set; }

        [DataMember]
        public string ChkCounselPt { get; set; }

        [DataMember]
        public string ChkMedQuestStatus { get; set; }

        [DataMember]
        public string ChkNewMed { get; set; }

        [DataMember]
        public string ChkOtherAction { get; set; }

        [DataMember]
        public string ChkPatient { get; set; }

        [DataMember]
        public string ChkReferral { get; set; }

        [DataMember]
        public string ChkSchedAppt { get; set; }

        [DataMember]
        public string ChkSendResults { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public IEnumerable<ContactDetail> ContactDetails { get; set; }

        [DataMember]
        public ContactInformation ContactInfo { get; set; }

        [DataMember]
        public string ContactType { get; set; }

        [DataMember]
        public string CounselPt { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NewMed { get; set; }

        [DataMember]
        public string OptPreferredContact { get; set; }

        [DataMember]
        public string OtherAction { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string PhoneOther { get; set; }

        [DataMember]
        public string PhoneOtherExt { get; set; }

        [DataMember]
        public string Relationship { get; set; }

        [DataMember]
        public string SendRef { get; set; }

        [DataMember]
        public TelephoneCallSettings Settings { get; set; }

        [DataMember]
        public string TaskPriority { get; set; }

        [DataMember]
        public string TaskedTo { get; set; }

        [DataMember]
        public string TestResul { get; set; }

        [DataMember]
        public string Urgency { get; set; }
    }
}
