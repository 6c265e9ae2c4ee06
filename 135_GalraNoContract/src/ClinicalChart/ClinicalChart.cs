namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ElectronicContentLib;
    using GalraNo.Contract.PatientProblems;
    using GalraNo.Contract.PatientVitalSigns;
    using GalraNo.Contract.Persons;

    /// <summary>
    /// A patient's chart as loaded for one user.
    /// </summary>
    [DataContract(Name = "ClinicalChart", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ClinicalChart : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<PatientChronicProblem> ChronicProblems { get; set; }

        [DataMember]
        public IEnumerable<PatientDiagnosis> Diagnosis { get; set; }

        [DataMember]
        public IEnumerable<PatientImage> EhrImages { get; set; }

        [DataMember]
        public IEnumerable<PatientEmail> Emails { get; set; }

        [DataMember]
        public IEnumerable<PatientEncounter> Encounters { get; set; }

        [DataMember]
        public bool EnterpriseChart { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public IEnumerable<PatientEquipmentReport> EquipmentReports { get; set; }

        [DataMember]
        public IEnumerable<PatientHistories> Histories { get; set; }

        [DataMember]
        public IEnumerable<PatientIcsDocument> IcsDocuments { get; set; }

        [DataMember]
        public TimeSpan LoadingTime { get; set; }

        [DataMember]
        public IEnumerable<PatientMedication> Medications { get; set; }

        [DataMember]
        public IEnumerable<ReportedPanel> OrderResults { get; set; }

        [DataMember]
        public IEnumerable<PatientOrder> Orders { get; set; }

        [DataMember]
        public IEnumerable<PatientDocument> PatientDocuments { get; set; }

        [DataMember]
        public List<PatientEmploymentHistory> PatientEmploymentHistories { get; set; }

        [DataMember]
        public List<PatientFamilyHistory> PatientFamilyHistories { get; set; }

        [DataMember]
        public List<PatientMedicalHistory> PatientMedicalHistories { get; set; }

        [DataMember]
        public IEnumerable<PatientProblemRecord> PatientProblems { get; set; }

        [DataMember]
        public IEnumerable<Patient> Patients { get; set; }

        [DataMember]
        public IEnumerable<PatientExtended> PatientsExtended { get; set; }

        [DataMember]
        public List<PatientSocialHistory> PatientSocialHistories { get; set; }

        [DataMember]
        public List<PatientSocialPedsHistory> PatientSocialPedsHistories { get; set; }

        [DataMember]
        public Person Person { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public IEnumerable<PatientProcedure> Procedures { get; set; }

        [DataMember]
        public bool ReadOnlyMode { get; set; }

        [DataMember]
        public IEnumerable<PatientReport> Reports { get; set; }

        [DataMember]
        public IEnumerable<TemplateAudit> TemplateAudits { get; set; }

        [DataMember]
        public IEnumerable<PatientVitalSigns> VitalSigns { get; set; }
    }
}
