namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "NewPatientMedication", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class NewPatientMedication : PatientMedication
    {
        [DataMember]
        public Guid AuditId { get; set; }

        [DataMember]
        public int AuditMask { get; set; }

        [DataMember]
        public int CreatedTimeZone { get; set; }

        [DataMember]
        public string DiagnosisCode { get; set; }

        [DataMember]
        public DateTime EncounterDateTime { get; set; }

        [DataMember]
        public DateTime ExpirationDate { get; set; }

        [DataMember]
        public string FormuStatus { get; set; }

        [DataMember]
        public string FormuarlySummaryData { get; set; }

        [DataMember]
        public string FormulaOverrideCode { get; set; }

        [DataMember]
        public string FormulaOverrideText { get; set; }

        [DataMember]
        public string FormularyDrugSpecificData { get; set; }

        [DataMember]
        public Guid FormularyId { get; set; }

        [DataMember]
        public bool IsAutoCalculated { get; set; }

        [DataMember]
        public bool IsSample { get; set; }

        [DataMember]
        public string LotNumber { get; set; }

        [DataMember]
        public int ModifiedTimeZone { get; set; }

        [DataMember]
        public Guid OldId { get; set; }

        [DataMember]
        public string OriginalRX_NDC { get; set; }

        [DataMember]
        public string PBM_ID { get; set; }

        [DataMember]
        public bool PRNIndicator { get; set; }

        [DataMember]
        public string PRNReason { get; set; }

        [DataMember]
        public string PrescribedElseLocation { get; set; }

        [DataMember]
        public bool PrintSpanish { get; set; }

        [DataMember]
        public DateTime PriorAuthorizationDate { get; set; }

        [DataMember]
        public string PriorAuthorizationId { get; set; }

        [DataMember]
        public bool PriorAuthorizationIndicator { get; set; }

        [DataMember]
        public bool PrivacyIndicator { get; set; }

        [DataMember]
        public string RxComment { get; set; }

        [DataMember]
        public string SecondaryDiagnosisCode { get; set; }

        [DataMember]
        public string SourceProductId { get; set; }

        [DataMember]
        public string TertiaryDiagnosisCode { get; set; }

        [DataMember]
        public bool UnknownStrengthIndicator { get; set; }

        public NewPatientMedication()
        {
        }

        public NewPatientMedication(PatientMedication patientMedication)
        {
            BrandName = patientMedication.BrandName;
            CreatedWhen = patientMedication.CreatedWhen;
            CustomDosageId = patientMedication.CustomDosageId;
            CustomSig = patientMedication.CustomSig;
            DeaId = patientMedication.DeaId;
            DispenseAsWritten = patientMedication.DispenseAsWritten;
            Dosage = patientMedication.Dosage;
            DosageUnits = patientMedication.DosageUnits;
            Duration = patientMedication.Duration;
            EncounterId = patientMedication.EncounterId;
            EnterpriseId = patientMedication.EnterpriseId;
            GCN_SeqNo = patientMedication.GCN_SeqNo;
            GenericIndicator = patientMedication.GenericIndicator;
            GenericName = patientMedication.GenericName;
            HICLSeqNo = patientMedication.HICLSeqNo;
            IsControlledSubstance = patientMedication.IsControlledSubstance;
            IsGenericAllowed = patientMedication.IsGenericAllowed;
            IsGenericSelected = patientMedication.IsGenericSelected;
            IsPrescribedElse = patientMedication.IsPrescribedElse;
            LastFilledDate = patientMedication.LastFilledDate;
            LocationId = patientMedication.LocationId;
            MarkedAsIneffective = patientMedication.MarkedAsIneffective;
            MedIdFromPatientMedication = patientMedication.MedIdFromPatientMedication;
            MedicationName = patientMedication.MedicationName;
            NDC_ID = patientMedication.NDC_ID;
            Note = patientMedication.Note;
            OrgRefills = patientMedication.OrgRefills;
            POEOStrId = patientMedication.POEOStrId;
            PersonId = patientMedication.PersonId;
            PracticeId = patientMedication.PracticeId;
            ProviderId = patientMedication.ProviderId;
            RXQuantity = patientMedication.RXQuantity;
            RXRefills = patientMedication.RXRefills;
            RefillLimitDate = patientMedication.RefillLimitDate;
            RefillLimitIndicator = patientMedication.RefillLimitIndicator;
            RefillsLeft = patientMedication.RefillsLeft;
            RenewParentId = patientMedication.RenewParentId;
            RxSpecialInstruction = patientMedication.RxSpecialInstruction;
            RxUnitCode = patientMedication.RxUnitCode;
            RxUnits = patientMedication.RxUnits;
            SigCodes = patientMedication.SigCodes;
            SigDescription = patientMedication.SigDescription;
            StartDate = patientMedication.StartDate;
            StopDate = patientMedication.StopDate;
            UniqueId = patientMedication.UniqueId;
        }
    }
}
