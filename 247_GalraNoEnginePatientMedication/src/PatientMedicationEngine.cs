using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.MedicationMaster;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.PatientMedication
{
    [InProcServiceBehavior]
    public class PatientMedicationEngine : InProcServiceBase, IPatientMedicationEngine
    {
        /// <summary>
        /// The most refills a controlled substance of DEA class 3 to 5 may have; class 2 has none.
        /// </summary>
        private const int DeaRefillLimit = 5;

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Contract.ClinicalChart.PatientMedication> Get(Guid personId)
        {
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                return dataAccess.Get(personId).ToList();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Add(NewPatientMedication patientMedication, bool canCreateEncounter, Guid smartTransactionId)
        {
            AddCustomSig(patientMedication, smartTransactionId);
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                bool added = dataAccess.Add(patientMedication, canCreateEncounter, UserId(), smartTransactionId);
                if (added && patientMedication.Note != null)
                {
                    patientMedication.Note.MedicationId = patientMedication.UniqueId;
                    dataAccess.AddNote(patientMedication.Note, smartTransactionId);
                }
                return new ClinicalChartResult { Succeeded = added, Errors = new List<string>() };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Update(Contract.ClinicalChart.PatientMedication patientMedication, Guid smartTransactionId)
        {
            AddCustomSig(patientMedication, smartTransactionId);
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                bool updated = dataAccess.Update(patientMedication, smartTransactionId);
                if (updated && patientMedication.Note != null)
                {
                    patientMedication.Note.MedicationId = patientMedication.UniqueId;
                    dataAccess.AddNote(patientMedication.Note, smartTransactionId);
                }
                return new ClinicalChartResult { Succeeded = updated, Errors = new List<string>() };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void MarkAsIneffective(Contract.ClinicalChart.PatientMedication patientMedication, Guid smartTransactionId)
        {
            patientMedication.MarkedAsIneffective = true;
            if (patientMedication.StopDate == DateTime.MinValue)
                patientMedication.StopDate = DateTime.Today;
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                dataAccess.Update(patientMedication, smartTransactionId);
                dataAccess.MarkAsIneffective(patientMedication.UniqueId, smartTransactionId);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult StopMedication(Contract.ClinicalChart.PatientMedication patientMedication, bool markAsIneffective, Guid smartTransactionId)
        {
            if (patientMedication.StopDate == DateTime.MinValue)
                patientMedication.StopDate = DateTime.Today;
            if (markAsIneffective)
                MarkAsIneffective(patientMedication, smartTransactionId);
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                return new ClinicalChartResult { Succeeded = dataAccess.Update(patientMedication, smartTransactionId), Errors = new List<string>() };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Contract.ClinicalChart.PatientMedication GetMedicationToRenew(Contract.ClinicalChart.PatientMedication patientMedication)
        {
            var renewal = patientMedication.Copy();
            renewal.RenewParentId = patientMedication.UniqueId;
            renewal.StartDate = DateTime.Today;
            renewal.StopDate = patientMedication.Duration > 0 ? DateTime.Today.AddDays(patientMedication.Duration - 1) : DateTime.MinValue;
            renewal.MarkedAsIneffective = false;
            return renewal;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Renew(Guid providerId, Guid locationId, Contract.ClinicalChart.PatientMedication patientMedication,
            out Contract.ClinicalChart.PatientMedication renewedMedication, bool canCreateEncounter, Guid smartTransactionId)
        {
            patientMedication.ProviderId = providerId;
            patientMedication.LocationId = locationId;
            AddCustomSig(patientMedication, smartTransactionId);
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                Guid renewedId = dataAccess.Renew(patientMedication, canCreateEncounter, UserId(), smartTransactionId);
                renewedMedication = dataAccess.GetByUniqueId(renewedId, smartTransactionId);
                return new ClinicalChartResult { Succeeded = renewedMedication != null, Errors = new List<string>() };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool IsDuplicateMedication(NewPatientMedication patientMedication, Guid personId)
        {
            return Get(personId).Any(m => m.UniqueId != patientMedication.UniqueId && m.GCN_SeqNo == patientMedication.GCN_SeqNo
                                          && (m.StopDate == DateTime.MinValue || m.StopDate >= DateTime.Today));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<RxNoteType> GetRxNoteTypes()
        {
            return new[] { new RxNoteType(RxNoteTypeId.Other, RxNoteTypeId.Other.ToString()) };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddNote(RxNote note, Guid smartTransactionId)
        {
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                dataAccess.AddNote(note, smartTransactionId);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public RxNoteType GetLastNote(Guid uniqueId, Guid personId)
        {
            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                return dataAccess.GetLastNote(uniqueId, personId);
            }
        }

        /// <summary>
        /// The fields the preferences require, a numeric quantity unless other quantities are
        /// allowed, a stop date not before the start, and the refill limit of a controlled substance.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ValidationErrorMessage> ValidatePrescription(NewPatientMedication patientMedication, ValidationPreferences preferences)
        {
            var errors = new List<ValidationErrorMessage>();
            if (preferences.SigRequired && string.IsNullOrWhiteSpace(patientMedication.SigDescription) && patientMedication.CustomSig == null && patientMedication.POEOStrId <= 0)
                errors.Add(Error(ValidationErrorFieldType.Sig, "A sig is required."));
            if (preferences.StopDateRequired && patientMedication.StopDate == DateTime.MinValue)
                errors.Add(Error(ValidationErrorFieldType.StopDate, "A stop date is required."));
            if (patientMedication.StopDate != DateTime.MinValue && patientMedication.StopDate < patientMedication.StartDate)
                errors.Add(Error(ValidationErrorFieldType.StopDate, "The stop date is before the start date."));
            if (preferences.DiagnosisRequired && string.IsNullOrWhiteSpace(patientMedication.DiagnosisCode))
                errors.Add(Error(ValidationErrorFieldType.Diagnosis, "A diagnosis is required."));
            double quantity;
            if (!preferences.AllowNonNumericQuantity && !string.IsNullOrWhiteSpace(patientMedication.RXQuantity)
                && !double.TryParse(patientMedication.RXQuantity, NumberStyles.Float, CultureInfo.InvariantCulture, out quantity))
                errors.Add(Error(ValidationErrorFieldType.Quantity, "The quantity must be a number."));

            int deaClass, refills;
            if (preferences.CheckDeaRefillLimit && !preferences.DeaRefillLimitUserOverride && int.TryParse(preferences.DeaId, out deaClass) && deaClass > 0
                && int.TryParse(patientMedication.RXRefills, out refills))
            {
                int limit = deaClass == 2 ? 0 : DeaRefillLimit;
                if (refills > limit)
                    errors.Add(Error(ValidationErrorFieldType.Refills, string.Format(CultureInfo.CurrentCulture, "A DEA class {0} medication may have at most {1} refills.", deaClass, limit)));
            }
            return errors;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ValidationErrorMessage> ValidatePrescriptionForRenew(Contract.ClinicalChart.PatientMedication patientMedication, ValidationPreferences preferences)
        {
            var errors = new List<ValidationErrorMessage>();
            if (patientMedication.MarkedAsIneffective)
                errors.Add(Error(ValidationErrorFieldType.Medication, "A medication marked as ineffective cannot be renewed."));
            return errors;
        }

        private static ValidationErrorMessage Error(ValidationErrorFieldType fieldType, string message)
        {
            return new ValidationErrorMessage { FieldType = fieldType, Message = message };
        }

        /// <summary>
        /// Saves the medication's new custom sig, whose id the manager has just set.
        /// </summary>
        private void AddCustomSig(Contract.ClinicalChart.PatientMedication patientMedication, Guid smartTransactionId)
        {
            if (patientMedication.CustomSig == null)
                return;
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                if (dataAccess.GetCustomDosageOrderForId(patientMedication.CustomSig.UniqueId, smartTransactionId) == null)
                    dataAccess.AddCustomDosageOrder(patientMedication.CustomSig, smartTransactionId);
            }
        }

        private string UserId()
        {
            return Session.UserId.ToString(CultureInfo.InvariantCulture);
        }

        public new void Dispose()
        {
        }
    }
}
