namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class MedicationManagement
    {
        [DataMember]
        public string AssignedGroups { get; set; }

        [DataMember]
        public string AssignedUsers { get; set; }

        [DataMember]
        public DateTime CallDate { get; set; }

        [DataMember]
        public string CallTime { get; set; }

        [DataMember]
        public int ChkMed1Approved { get; set; }

        [DataMember]
        public int ChkMed1ApptSched { get; set; }

        [DataMember]
        public int ChkMed1Called { get; set; }

        [DataMember]
        public int ChkMed1Faxed { get; set; }

        [DataMember]
        public int ChkMed1NotApproved { get; set; }

        [DataMember]
        public int ChkMed1Printed { get; set; }

        [DataMember]
        public int ChkMed1eRx { get; set; }

        [DataMember]
        public int ChkMed2Approved { get; set; }

        [DataMember]
        public int ChkMed2ApptSched { get; set; }

        [DataMember]
        public int ChkMed2Called { get; set; }

        [DataMember]
        public int ChkMed2Faxed { get; set; }

        [DataMember]
        public int ChkMed2NotApproved { get; set; }

        [DataMember]
        public int ChkMed2Printed { get; set; }

        [DataMember]
        public int ChkMed2eRx { get; set; }

        [DataMember]
        public int ChkMed3Approved { get; set; }

        [DataMember]
        public int ChkMed3ApptSched { get; set; }

        [DataMember]
        public int ChkMed3Called { get; set; }

        [DataMember]
        public int ChkMed3Faxed { get; set; }

        [DataMember]
        public int ChkMed3NotApproved { get; set; }

        [DataMember]
        public int ChkMed3Printed { get; set; }

        [DataMember]
        public int ChkMed3eRx { get; set; }

        [DataMember]
        public int ChkMed4Approved { get; set; }

        [DataMember]
        public int ChkMed4ApptSched { get; set; }

        [DataMember]
        public int ChkMed4Called { get; set; }

        [DataMember]
        public int ChkMed4Faxed { get; set; }

        [DataMember]
        public int ChkMed4NotApproved { get; set; }

        [DataMember]
        public int ChkMed4Printed { get; set; }

        [DataMember]
        public int ChkMed4eRx { get; set; }

        [DataMember]
        public int ChkMed5Approved { get; set; }

        [DataMember]
        public int ChkMed5ApptSched { get; set; }

        [DataMember]
        public int ChkMed5Called { get; set; }

        [DataMember]
        public int ChkMed5Faxed { get; set; }

        [DataMember]
        public int ChkMed5NotApproved { get; set; }

        [DataMember]
        public int ChkMed5Printed { get; set; }

        [DataMember]
        public int ChkMed5eRx { get; set; }

        [DataMember]
        public int ChkMed6Approved { get; set; }

        [DataMember]
        public int ChkMed6ApptSched { get; set; }

        [DataMember]
        public int ChkMed6Called { get; set; }

        [DataMember]
        public int ChkMed6Faxed { get; set; }

        [DataMember]
        public int ChkMed6NotApproved { get; set; }

        [DataMember]
        public int ChkMed6Printed { get; set; }

        [DataMember]
        public int ChkMed6eRx { get; set; }

        [DataMember]
        public string ChkMedMngtStatus { get; set; }

        [DataMember]
        public string ChkPatient { get; set; }

        [DataMember]
        public string ChkRequestNotification { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public IEnumerable<ContactDetail> ContactDetails { get; set; }

        [DataMember]
        public ContactInformation ContactInfo { get; set; }

        [DataMember]
        public string ContactType { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string Med1Comments { get; set; }

        [DataMember]
        public string Med1SigDesc { get; set; }

        [DataMember]
        public string Med1Strength { get; set; }

        [DataMember]
        public string Med2Comments { get; set; }

        [DataMember]
        public string Med2SigDesc { get; set; }

        [DataMember]
        public string Med2Strength { get; set; }

        [DataMember]
        public string Med3Comments { get; set; }

        [DataMember]
        public string Med3SigDesc { get; set; }

        [DataMember]
        public string Med3Strength { get; set; }

        [DataMember]
        public string Med4Comments { get; set; }

        [DataMember]
        public string Med4SigDesc { get; set; }

        [DataMember]
        public string Med4Strength { get; set; }

        [DataMember]
        public string Med5Comments { get; set; }

        [DataMember]
        public string Med5SigDesc { get; set; }

        [DataMember]
        public string Med5Strength { get; set; }

        [DataMember]
        public string Med6Comments { get; set; }

        [DataMember]
        public string Med6SigDesc { get; set; }

        [DataMember]
        public string Med6Strength { get; set; }

        [DataMember]
        public string Medication1 { get; set; }

        [DataMember]
        public string Medication2 { get; set; }

        [DataMember]
        public string Medication3 { get; set; }

        [DataMember]
        public string Medication4 { get; set; }

        [DataMember]
        public string Medication5 { get; set; }

        [DataMember]
        public string Medication6 { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Notification { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string Relationship { get; set; }

        [DataMember]
        public string ReturnCall { get; set; }

        [DataMember]
        public string ReturnCallExt { get; set; }

        [DataMember]
        public string SelectedPharmacy { get; set; }

        [DataMember]
        public MedicationManagementSettings Settings { get; set; }

        [DataMember]
        public string TaskPriority { get; set; }

        [DataMember]
        public string TaskedTo { get; set; }

        [DataMember]
        public string Urgency { get; set; }
    }
}
