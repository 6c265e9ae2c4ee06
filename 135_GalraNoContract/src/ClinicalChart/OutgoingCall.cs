namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "OutgoingCall", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class OutgoingCall : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("txt_actions_2")]
        public string ApptScheduled { get; set; }

        [DataMember]
        public List<int> AssignedGroups { get; set; }

        [DataMember]
        public List<int> AssignedUsers { get; set; }

        [DataMember]
        [Column("txt_call_date")]
        public DateTime CallDate { get; set; }

        [DataMember]
        [Column("txt_call_time")]
        public string CallTime { get; set; }

        [DataMember]
        [Column("chk_action_2")]
        public string ChkApptScheduled { get; set; }

        [DataMember]
        [Column("chk_action_5")]
        public string ChkGuardianContacted { get; set; }

        [DataMember]
        [Column("chk_action_3")]
        public string ChkLeftMessage { get; set; }

        [DataMember]
        [Column("chk_action_6")]
        public string ChkOtherAction { get; set; }

        [DataMember]
        [Column("opt_outgoingcall_status")]
        public string ChkOutgoingCallStatus { get; set; }

        [DataMember]
        [Column("chk_patient")]
        public string ChkPatient { get; set; }

        [DataMember]
        [Column("chk_action_1")]
        public string ChkPatientContacted { get; set; }

        [DataMember]
        [Column("chk_action_4")]
        public string ChkTestResults { get; set; }

        [DataMember]
        [Column("txt_comment")]
        public string Comments { get; set; }

        [DataMember]
        public IEnumerable<ContactDetail> ContactDetails { get; set; }

        [DataMember]
        public ContactInformation ContactInfo { get; set; }

        [DataMember]
        [Column("txt_contact_type")]
        public string ContactType { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("txt_actions_5")]
        public string GuardianContacted { get; set; }

        [DataMember]
        [Column("txt_actions_3")]
        public string LeftMessage { get; set; }

        [DataMember]
        [Column("txt_name")]
        public string Name { get; set; }

        [DataMember]
        [Column("opt_preferred_contact")]
        public string OptPreferredContact { get; set; }

        [DataMember]
        [Column("txt_actions_6")]
        public string OtherAction { get; set; }

        [DataMember]
        [Column("txt_actions_1")]
        public string PatientContacted { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        [Column("txt_phone_other")]
        public string PhoneOther { get; set; }

        [DataMember]
        [Column("txt_phone_other_ext")]
        public string PhoneOtherExt { get; set; }

        [DataMember]
        [Column("txt_relationship")]
        public string Relationship { get; set; }

        [DataMember]
        public TelephoneCallSettings Settings { get; set; }

        [DataMember]
        [Column("txt_task_priority")]
        public string TaskPriority { get; set; }

        [DataMember]
        [Column("txt_tasked_to")]
        public string TaskedTo { get; set; }

        [DataMember]
        [Column("txt_actions_4")]
        public string TestResults { get; set; }

        [DataMember]
        [Column("txt_urgency")]
        public string Urgency { get; set; }
    }
}
