using System;
using System.IO;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.Manager.Api.PatientMedication;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.Medications.Tests
{
    /// <summary>
    /// The patient medication manager (039) in-process from a logged-in session, as the host's
    /// services run it.
    /// </summary>
    public class PatientMedicationTests
    {
        private readonly Guid _personId;
        private readonly Guid _encounterId;

        public PatientMedicationTests()
        {
            MedicationsHost.NewDatabase();
            TestDatabase.Insert("fdb_medication (ndc_id, medid, medid_desc, gcn_seqno, dea_class_code)", "00003", "103", "Oxycodone 5 mg tablet", 300, "2");
            _personId = MedicationsHost.NewPatient(out _encounterId);
        }

        private NewPatientMedication Oxycodone()
        {
            return new NewPatientMedication
            {
                PersonId = _personId, EncounterId = _encounterId, NDC_ID = "00003", MedIdFromPatientMedication = 103, GCN_SeqNo = 300,
                MedicationName = "Oxycodone 5 mg tablet", StartDate = DateTime.Today, RXQuantity = "20", RXRefills = "0", ProviderId = MedicationsHost.ProviderId,
                CustomSig = new CustomDosageOrder { Dosage = 5, DosageUnit = "mg", Quantity = "1", Interval = "6", IntervalType = Interval.Every, IntervalUnit = CustomDosageOrderIntervalUnit.Hour, Duration = "5", DurationUnit = "Days" }
            };
        }

        [Fact]
        public void AddedMedicationIsListedWithItsCustomDosage()
        {
            var manager = MedicationsHost.SignedIn(new PatientMedicationManager());

            Assert.True(manager.Add(new PatientMedicationAddRequest { PatientMedication = Oxycodone() }).Succeeded);

            var listed = manager.GetMedicationSummary(_personId).Single();
            Assert.Equal("Oxycodone 5 mg tablet", listed.MedicationName);
            Assert.Equal("5", listed.Dosage);
            Assert.True(listed.IsControlledSubstance);
            Assert.Equal("20", manager.GetDetail(_personId, listed.UniqueId).RXQuantity);
        }

        [Fact]
        public void RenewalIsANewMedicationAndAStoppedIneffectiveOneEndsToday()
        {
            var manager = MedicationsHost.SignedIn(new PatientMedicationManager());
            manager.Add(new PatientMedicationAddRequest { PatientMedication = Oxycodone() });
            var original = manager.GetMedicationSummary(_personId).Single();

            var renewal = manager.GetMedicationToRenew(original);
            renewal.CustomSig = null;
            Assert.True(manager.Renew(renewal).ClinicalChartResult.Succeeded);
            Assert.Equal(original.UniqueId, manager.GetMedicationSummary(_personId).Single(m => m.UniqueId != original.UniqueId).RenewParentId);

            Assert.True(manager.StopMedication(original, true).Succeeded);
            Assert.Equal(DateTime.Today, manager.GetDetail(_personId, original.UniqueId).StopDate);
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                Assert.Equal("Y", db.ExecuteSmartValue("SELECT marked_ineffective FROM patient_medication WHERE uniq_id = @id", new SmartParam("@id", original.UniqueId)).GetString());
            }
        }

        [Fact]
        public void ValidationRequiresASigAndKeepsTheDeaRefillLimit()
        {
            TestDatabase.Insert("preference_groups (enterprise_id, practice_id, pref_group, pref_key, pref_value)", "00001", "0001", "Universal", "CheckDeaRefillLimit", "true");
            var manager = MedicationsHost.SignedIn(new PatientMedicationManager(), 70);
            var medication = Oxycodone();
            medication.CustomSig = null;
            medication.RXRefills = "1";

            var errors = manager.PerformPrescriptionValidation(medication).Select(e => e.FieldType).ToList();
            Assert.Equal(new[] { ValidationErrorFieldType.Sig, ValidationErrorFieldType.Refills }, errors.ToArray());

            medication.RXRefills = "0";
            medication.SigDescription = "1 tab every 6 hours";
            Assert.Empty(manager.PerformPrescriptionValidation(medication));
        }

        [Fact]
        public void DosingAboveTheRangeForTheAgeIsReported()
        {
            TestDatabase.Insert("fdb_dose_range (gcn_seqno, min_age_days, max_age_days, dose_low, dose_high, dose_unit, per_kg_ind)", 300, 0, 6570, 10.0, 15.0, "mg", "N");
            var manager = MedicationsHost.SignedIn(new PatientMedicationManager());
            var medication = Oxycodone();

            Assert.Contains("outside the usual range of 10 to 15 mg", manager.PerformDosingValidation(medication).Message);
            Assert.Equal("Usual daily dose: 10 to 15 mg", manager.RecalculatePediatricDosing(_personId, 300, 30, true));
            medication.CustomSig.Interval = "8";
            Assert.Null(manager.PerformDosingValidation(medication));
        }

        [Fact]
        public void PediatricDosePerKgConvertsAWeightInPounds()
        {
            TestDatabase.Insert("fdb_dose_range (gcn_seqno, min_age_days, max_age_days, dose_low, dose_high, dose_unit, per_kg_ind)", 301, 0, 6570, 10.0, 15.0, "mg", "Y");
            var manager = MedicationsHost.SignedIn(new PatientMedicationManager());

            Assert.StartsWith("Usual daily dose: 199.58", manager.RecalculatePediatricDosing(_personId, 301, 44, false));
        }

        [Fact]
        public void CustomDosageGivesTheSigQuantityAndStopDate()
        {
            var manager = MedicationsHost.SignedIn(new PatientMedicationManager());
            var medication = manager.RecalculateQuantityDurationStopDateFromNewSig(Oxycodone());

            Assert.Equal("20", medication.RXQuantity);
            Assert.Equal(5, medication.Duration);
            Assert.Equal(DateTime.Today.AddDays(4), medication.StopDate);
            Assert.Equal("5 mg every 6 hour(s) for 5 Days", manager.GetSigFromCustomDosageOrder(Oxycodone().CustomSig).SigDescription);
        }

        [Fact]
        public void PrescriptionIsFaxedToThePharmacyButNotWithoutAFaxNumber()
        {
            TestDatabase.Insert("provider_mstr (provider_id, description, national_provider_id, delete_ind)", MedicationsHost.ProviderId, "Dr. Jones", "1234567893", "N");
            string queue = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "faxqueue");
            if (Directory.Exists(queue))
                Directory.Delete(queue, true);
            var manager = MedicationsHost.SignedIn(new PatientMedicationManager());
            var pharmacy = new GalraNo.Contract.Pharmacies.Pharmacy { Name = "Main St Pharmacy", Fax = "5550100", RxByFaxInd = "Y" };

            Assert.True(manager.FaxToPharmacy(Oxycodone(), pharmacy, new GalraNo.Contract.Fax.FaxDetails()).Succeeded);
            pharmacy.Fax = string.Empty;
            Assert.False(manager.FaxToPharmacy(Oxycodone(), pharmacy, new GalraNo.Contract.Fax.FaxDetails()).Succeeded);

            string job = File.ReadAllText(Directory.GetFiles(queue).Single());
            Assert.StartsWith("To: 5550100", job);
            Assert.Contains("Prescriber: Dr. Jones NPI 1234567893", job);
        }
    }
}
