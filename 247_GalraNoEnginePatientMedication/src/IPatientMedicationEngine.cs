using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;

namespace GalraNo.Engine.PatientMedication
{
    /// <summary>
    /// A patient's medications: the list, adding, changing, renewing and stopping one, its notes,
    /// and the checks a prescription passes before it is saved.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientMedicationEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Contract.ClinicalChart.PatientMedication> Get(Guid personId);

        [OperationContract]
        ClinicalChartResult Add(NewPatientMedication patientMedication, bool canCreateEncounter, Guid smartTransactionId);

        [OperationContract]
        ClinicalChartResult Update(Contract.ClinicalChart.PatientMedication patientMedication, Guid smartTransactionId);

        [OperationContract]
        void MarkAsIneffective(Contract.ClinicalChart.PatientMedication patientMedication, Guid smartTransactionId);

        [OperationContract]
        ClinicalChartResult StopMedication(Contract.ClinicalChart.PatientMedication patientMedication, bool markAsIneffective, Guid smartTransactionId);

        /// <summary>
        /// The medication as a renewal of it starts: today, for the same number of days.
        /// </summary>
        [OperationContract]
        Contract.ClinicalChart.PatientMedication GetMedicationToRenew(Contract.ClinicalChart.PatientMedication patientMedication);

        [OperationContract]
        ClinicalChartResult Renew(Guid providerId, Guid locationId, Contract.ClinicalChart.PatientMedication patientMedication,
            out Contract.ClinicalChart.PatientMedication renewedMedication, bool canCreateEncounter, Guid smartTransactionId);

        /// <summary>
        /// Whether the patient already takes this medication (same GCN, not stopped).
        /// </summary>
        [OperationContract]
        bool IsDuplicateMedication(NewPatientMedication patientMedication, Guid personId);

        [OperationContract]
        IEnumerable<RxNoteType> GetRxNoteTypes();

        [OperationContract]
        void AddNote(RxNote note, Guid smartTransactionId);

        [OperationContract]
        RxNoteType GetLastNote(Guid uniqueId, Guid personId);

        [OperationContract]
        IEnumerable<ValidationErrorMessage> ValidatePrescription(NewPatientMedication patientMedication, ValidationPreferences preferences);

        [OperationContract]
        IEnumerable<ValidationErrorMessage> ValidatePrescriptionForRenew(Contract.ClinicalChart.PatientMedication patientMedication, ValidationPreferences preferences);
    }
}
