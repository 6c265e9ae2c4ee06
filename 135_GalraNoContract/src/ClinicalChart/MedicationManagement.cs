namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "MedicationManagement", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class MedicationManagement : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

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
        [Column("chk_approved")]
        public int ChkMed1Approved { get; set; }

        [DataMember]
        [Column("chk_appt_sched")]
        public int ChkMed1ApptSched { get; set; }

        [DataMember]
        [Column("chk_call")]
        public int ChkMed1Called { get; set; }

        [DataMember]
        [Column("chk_fax")]
        public int ChkMed1Faxed { get; set; }

        [DataMember]
        [Column("chk_not_approved")]
        public int ChkMed1NotApproved { get; set; }

        [DataMember]
        [Column("chk_printed")]
        public int ChkMed1Printed { get; set; }

        [DataMember]
        [Column("chk_e_rx")]
        public int ChkMed1eRx { get; set; }

        [DataMember]
        [Column("chk_approved2")]
        public int ChkMed2Approved { get; set; }

        [DataMember]
        [Column("chk_appt_sched2")]
        public int ChkMed2ApptSched { get; set; }

        [DataMember]
        [Column("chk_call2")]
        public int ChkMed2Called { get; set; }

        [DataMember]
        [Column("chk_fax2")]
        public int ChkMed2Faxed { get; set; }

        [DataMember]
        [Column("chk_not_approved2")]
        public int ChkMed2NotApproved { get; set; }

        [DataMember]
        [Column("chk_printed2")]
        public int ChkMed2Printed { get; set; }

        [DataMember]
        [Column("chk_e_rx2")]
        public int ChkMed2eRx { get; set; }

        [DataMember]
        [Column("chk_approved3")]
        public int ChkMed3Approved { get; set; }

        [DataMember]
        [Column("chk_appt_sched3")]
        public int ChkMed3ApptSched { get; set; }

        [DataMember]
        [Column("chk_call3")]
        public int ChkMed3Called { get; set; }

        [DataMember]
        [Column("chk_fax3")]
        public int ChkMed3Faxed { get; set; }

        [DataMember]
        [Column("chk_not_approved3")]
        public int ChkMed3NotApproved { get; set; }

        [DataMember]
        [Column("chk_printed3")]
        public int ChkMed3Printed { get; set; }

        [DataMember]
        [Column("chk_e_rx3")]
        public int ChkMed3eRx { get; set; }

        [DataMember]
        [Column("chk_approved4")]
        public int ChkMed4Approved { get; set; }

        [DataMember]
        [Column("chk_appt_sched4")]
        public int ChkMed4ApptSched { get; set; }

        [DataMember]
        [Column("chk_call4")]
        public int ChkMed4Called { get; set; }

        [DataMember]
        [Column("chk_fax4")]
        public int ChkMed4Faxed { get; set; }

        [DataMember]
        [Column("chk_not_approved4")]
        public int ChkMed4NotApproved { get; set; }

        [DataMember]
        [Column("chk_printed4")]
        public int ChkMed4Printed { get; set; }

        [DataMember]
        [Column("chk_e_rx4")]
        public int ChkMed4eRx { get; set; }

        [DataMember]
        [Column("chk_approved5")]
        public int ChkMed5Approved { get; set; }

        [DataMember]
        [Column("chk_appt_sched5")]
        public int ChkMed5ApptSched { get; set; }

        [DataMember]
        [Column("chk_call5")]
        public int ChkMed5Called { get; set; }

        [DataMember]
        [Column("chk_fax5")]
        public int ChkMed5Faxed { get; set; }

        [DataMember]
        [Column("chk_not_approved5")]
        public int ChkMed5NotApproved { get; set; }

        [DataMember]
        [Column("chk_printed5")]
        public int ChkMed5Printed { get; set; }

        [DataMember]
        [Column("chk_e_rx5")]
        public int ChkMed5eRx { get; set; }

        [DataMember]
        [Column("chk_approved6")]
        public int ChkMed6Approved { get; set; }

        [DataMember]
        [Column("chk_appt_sched6")]
        public int ChkMed6ApptSched { get; set; }

        [DataMember]
        [Column("chk_call6")]
        public int ChkMed6Called { get; set; }

        [DataMember]
        [Column("chk_fax6")]
        public int ChkMed6Faxed { get; set; }

        [DataMember]
        [Column("chk_not_approved6")]
        public int ChkMed6NotApproved { get; set; }

        [DataMember]
        [Column("chk_printed6")]
        public int ChkMed6Printed { get; set; }

        [DataMember]
        [Column("chk_e_rx6")]
        public int ChkMed6eRx { get; set; }

        [DataMember]
        [Column("opt_medmngt_status")]
        public string ChkMedMngtStatus { get; set; }

        [DataMember]
        [Column("chk_patient")]
        public string ChkPatient { get; set; }

        [DataMember]
        [Column("chk_req_notification")]
        public string ChkRequestNotification { get; set; }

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
        [Column("txt_email")]
        public string Email { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("txt_com_qu_ref1")]
        public string Med1Comments { get; set; }

        [DataMember]
        public string Med1SigDesc { get; set; }

        [DataMember]
        [Column("txt_strength1")]
        public string Med1Strength { get; set; }

        [DataMember]
        [Column("txt_com_qu_ref2")]
        public string Med2Comments { get; set; }

        [DataMember]
        public string Med2SigDesc { get; set; }

        [DataMember]
        [Column("txt_strength2")]
        public string Med2Strength { get; set; }

        [DataMember]
        [Column("txt_com_qu_ref3")]
        public string Med3Comments { get; set; }

        [DataMember]
        public string Med3SigDesc { get; set; }

        [DataMember]
        [Column("txt_strength3")]
        public string Med3Strength { get; set; }

        [DataMember]
        [Column("txt_com_qu_ref4")]
        public string Med4Comments { get; set; }

        [DataMember]
        public string Med4SigDesc { get; set; }

        [DataMember]
        [Column("txt_strength4")]
        public string Med4Strength { get; set; }

        [DataMember]
        [Column("txt_com_qu_ref5")]
        public string Med5Comments { get; set; }

        [DataMember]
        public string Med5SigDesc { get; set; }

        [DataMember]
        [Column("txt_strength5")]
        public string Med5Strength { get; set; }

        [DataMember]
        [Column("txt_com_qu_ref6")]
        public string Med6Comments { get; set; }

        [DataMember]
        public string Med6SigDesc { get; set; }

        [DataMember]
        [Column("txt_strength6")]
        public string Med6Strength { get; set; }

        [DataMember]
        [Column("txt_med")]
        public string Medication1 { get; set; }

        [DataMember]
        [Column("txt_med2")]
        public string Medication2 { get; set; }

        [DataMember]
        [Column("txt_med3")]
        public string Medication3 { get; set; }

        [DataMember]
        [Column("txt_med4")]
        public string Medication4 { get; set; }

        [DataMember]
        [Column("txt_med5")]
        public string Medication5 { get; set; }

        [DataMember]
        [Column("txt_med6")]
        public string Medication6 { get; set; }

        [DataMember]
        [Column("txt_name")]
        public string Name { get; set; }

        [DataMember]
        [Column("txt_notification")]
        public string Notification { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        [Column("txt_relationship")]
        public string Relationship { get; set; }

        [DataMember]
        [Column("txt_return_call")]
        public string ReturnCall { get; set; }

        [DataMember]
        [Column("txt_ext")]
        public string ReturnCallExt { get; set; }

        [DataMember]
        public string SelectedPharmacy { get; set; }

        [DataMember]
        public MedicationManagementSettings Settings { get; set; }

        [DataMember]
        [Column("txt_task_priority")]
        public string TaskPriority { get; set; }

        [DataMember]
        [Column("txt_tasked_to")]
        public string TaskedTo { get; set; }

        [DataMember]
        [Column("txt_urgency")]
        public string Urgency { get; set; }
    }
}
