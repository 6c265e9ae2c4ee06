/*
 * Copies master records into patient chart records: a medication master becomes a new patient
 * medication, and allergies are converted in both directions between the master and chart shapes.
 * The methods are static, keep no shared state and can be called in any order. Field names differ
 * between the two shapes, so each method pairs them by hand.
 */
using System;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Contract.AllergyMaster;

namespace GalraNo.Contract.Factory.ClinicalChart
{
    public static class ClinicalChartFactory
    {
        #region Medication
        public static PatientMedication ConvertPatientMedication(MedicationMaster.MedicationMaster med)
        {
            PatientMedication patientMedication = new PatientMedication();
            // A fresh Guid is made on each call, so converting the same master twice gives two
            // records with different ids.
            patientMedication.UniqueId = Guid.NewGuid();
            // When a guarded source field is null, the target keeps whatever value a new
            // PatientMedication starts with rather than being set to null.
            if (med.BrandName != null)
            {
                patientMedication.BrandName = med.BrandName;
            }
            // Fields without a null guard are copied unconditionally.
            patientMedication.GCN_SeqNo = med.GcnSeqno;
            patientMedication.GenericIndicator = med.GenericIndicator;
            if (med.GenericName != null)
            {
                patientMedication.GenericName = med.GenericName;
            }
            patientMedication.HICLSeqNo = med.HICLSeqno;
            patientMedication.IsGenericAllowed = med.GenericOkInd;
            patientMedication.MedIdFromPatientMedication = med.MedId;
            if (med.NdcId != null)
            {
                patientMedication.NDC_ID = med.NdcId;
            }
            patientMedication.RefillLimitDate = med.LimitRefillsDate;
            patientMedication.RefillLimitIndicator = med.LimitRefillsInd;
            // RefillsLeft is taken from the refill limit count, not from Refills, which goes to
            // RXRefills below.
            patientMedication.RefillsLeft = med.LimitRefillsCount;
            if (med.Quantity != null)
            {
                patientMedication.RXQuantity = med.Quantity;
            }
            if (med.Refills != null)
            {
                patientMedication.RXRefills = med.Refills;
            }
            if (med.RxUnitCode != null)
            {
                patientMedication.RxUnitCode = med.RxUnitCode;
            }
            if (med.Units != null)
            {
                patientMedication.RxUnits = med.Units;
            }
            if (med.SigDesc != null)
            {
                patientMedication.SigDescription = med.SigDesc;
            }
            patientMedication.StartDate = med.StartDate;
            patientMedication.StopDate = med.DateStopped;
            return patientMedication;
        }
        #endregion

        #region Allergy

        public static PatientAllergy ConvertPatientAllergy(AllergyMaster.AllergyMaster b)
        {
            // The enum AllergyTypeId is stored as its underlying integer.
            return new PatientAllergy
            {
                AllergyId = b.AllergyId,
                AllergyType = b.AllergyType,
                AllergyTypeId = (int)b.AllergyTypeId,
                Description = b.Description,
                LegacyType = b.LegacyAllergyType,
                LegacyTypeId = b.LegacyAllergyTypeId
            };
        }

        /// <summary>
        /// Inverse of ConvertPatientAllergy; the integer is cast back to the AllergyTypeId enum,
        /// and C# accepts values with no named member without error.
        /// </summary>
        public static AllergyMaster.AllergyMaster ConvertAllergyMaster(PatientAllergy b)
        {
            AllergyMaster.AllergyMaster allergyMaster = new AllergyMaster.AllergyMaster
            {
                AllergyId = b.AllergyId,
                AllergyType = b.AllergyType,
                AllergyTypeId = (AllergyTypeId)b.AllergyTypeId,
                Description = b.Description,
                LegacyAllergyType = b.LegacyType,
                LegacyAllergyTypeId = b.LegacyTypeId
            };
            return allergyMaster;

        }
     #endregion

    }
}
