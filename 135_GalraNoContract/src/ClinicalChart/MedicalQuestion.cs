namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "MedicalQuestion", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class MedicalQuestion : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("txt_adjust_med")]
        public string AdjustMed { get; set; }

        [DataMember]
        [Column("txt_appt_when")]
        public string ApptWhen { get; set; }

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
        [Column("chk_adjust_med")]
        public string ChkAdjustMed { get; set; }

        [DataMember]
        [Column("chk_com_adjust")]
        public string ChkComAdjust { get; set; }

        [DataMember]
        [Column("chk_com_appt")]
        public string ChkComAppt { get; set; }

        [DataMember]
        [Column("chk_com_counsel")]
        public string ChkComCounsel { get; set; }

        [DataMember]
        [Column("chk_com_new_med")]
        public string ChkComNewMed { get; set; }

        [DataMember]
        [Column("chk_com_other")]
        public string ChkComOther { get; set; }

        [DataMember]
        [Column("chk_com_referral")]
        public string ChkComReferral { get; set; }

        [DataMember]
        [Column("chk_com_send_res")]
        public string ChkComSendRes { get; set; }

        [DataMember]
        [Column("chk_counsel_pt")]
        public string ChkCounselPt { get; set; }

        [DataMember]
        [Column("opt_medquest_status")]
        public string ChkMedQuestStatus { get; set; }

        [DataMember]
        [Column("chk_new_med")]
        public string ChkNewMed { get; set; }

        [DataMember]
        [Column("chk_other_action")]
        public string ChkOtherAction { get; set; }

        [DataMember]
        [Column("chk_patient")]
        public string ChkPatient { get; set; }

        [DataMember]
        [Column("chk_referral")]
        public string ChkReferral { get; set; }

        [DataMember]
        [Column("chk_sched_appt")]
        public string ChkSchedAppt { get; set; }

        [DataMember]
        [Column("chk_send_results")]
        public string ChkSendResults { get; set; }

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
        [Column("txt_counsel_pt")]
        public string CounselPt { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("txt_name")]
        public string Name { get; set; }

        [DataMember]
        [Column("txt_new_med")]
        public string NewMed { get; set; }

        [DataMember]
        [Column("opt_preferred_contact")]
        public string OptPreferredContact { get; set; }

        [DataMember]
        [Column("txt_other")]
        public string OtherAction { get; set; }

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
        [Column("txt_send_ref")]
        public string SendRef { get; set; }

        [DataMember]
        public TelephoneCallSettings Settings { get; set; }

        [DataMember]
        [Column("txt_task_priority")]
        public string TaskPriority { get; set; }

        [DataMember]
        [Column("txt_tasked_to")]
        public string TaskedTo { get; set; }

        [DataMember]
        [Column("txt_test_resul")]
        public string TestResul { get; set; }

        [DataMember]
        [Column("txt_urgency")]
        public string Urgency { get; set; }
    }
}
