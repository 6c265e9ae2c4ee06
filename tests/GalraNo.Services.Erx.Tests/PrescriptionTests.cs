using System;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Pharmacies;
using GalraNo.Engine.Api.Erx;
using GalraNo.Manager.Api.ErxRefills;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.Erx.Tests
{
    public class PrescriptionTests
    {
        public PrescriptionTests()
        {
            ErxHost.NewDatabase();
        }

        private static PatientMedication Medication()
        {
            return new PatientMedication
            {
                UniqueId = ErxHost.MedicationId, PersonId = ErxHost.PersonId, ProviderId = ErxHost.ProviderId, EnterpriseId = "00001", PracticeId = "0001",
                MedicationName = "Lisinopril 10 mg tablet", BrandName = "Lisinopril", GenericName = "lisinopril", NDC_ID = ErxHost.Ndc, MedIdFromPatientMedication = 1001,
                RXRefills = "2", RXQuantity = "30", SigDescription = "Take one tablet daily", RxSpecialInstruction = string.Empty, CreatedWhen = DateTime.Today, StartDate = DateTime.Today
            };
        }

        private static Pharmacy Pharmacy()
        {
            return new Pharmacy { PharmacyId = ErxHost.PharmacyId, Name = "Main Street Pharmacy", NcpdpId = "1234567", AddressLine1 = "3 Main St", City = "Springfield", State = "IL", Zip = "62701", PhoneNumber = "2175550122" };
        }

        [Fact]
        public void SentPrescriptionIsQueuedAsANewRxAndKeptInTheHistory()
        {
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());
            using (var engine = manager.CreateService<IErxEngine>())
            {
                var result = engine.SendToPharmacy(Medication(), Pharmacy(), ErxHost.ProviderId);
                Assert.True(result.Succeeded, string.Join("; ", result.Errors));
            }

            string message = ErxHost.Scalar("SELECT message_text FROM surescripts_msg_export WHERE message_type = 'NewRx' AND status = 'P'").GetString();
            Assert.Contains("<ProductCode>" + ErxHost.Ndc + "</ProductCode>", message);
            Assert.Contains("<NCPDPID>1234567</NCPDPID>", message);
            Assert.Contains("<From Qualifier=\"Practitioner\">6123456789001</From>", message);
            Assert.Equal(ErxHost.PersonId, ErxHost.Scalar("SELECT person_id FROM erx_message_history WHERE message_type = 'NewRx'").GetSysGuid());
            Assert.Equal("E", ErxHost.Scalar("SELECT last_audit_type FROM patient_medication WHERE uniq_id = @p0", ErxHost.MedicationId).GetString());
        }

        [Fact]
        public void DatabaseVersion81ESendsThePrescriptionIn81ELayout()
        {
            TestDatabase.Insert("version (product_id, version, delete_ind, create_timestamp)", "PKG", "8.1E", "N", DateTime.Now);
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());
            using (var engine = manager.CreateService<IErxEngine>())
            {
                var result = engine.SendToPharmacy(Medication(), Pharmacy(), ErxHost.ProviderId);
                Assert.True(result.Succeeded, string.Join("; ", result.Errors));
            }

            string message = ErxHost.Scalar("SELECT message_text FROM surescripts_msg_export WHERE message_type = 'NewRx'").GetString();
            Assert.Contains("version=\"8.1E\"", message);
            Assert.Contains("<NCPDPID>1234567</NCPDPID>", message);
        }

        [Fact]
        public void PrescriptionOfNoQuantityIsRefusedAndNotQueued()
        {
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());
            var medication = Medication();
            medication.RXQuantity = "0";
            using (var engine = manager.CreateService<IErxEngine>())
            {
                var result = engine.SendToPharmacy(medication, Pharmacy(), ErxHost.ProviderId);
                Assert.False(result.Succeeded);
                Assert.Equal(new[] { "The quantity of Lisinopril must not be zero." }, result.Errors);
            }
            Assert.True(ErxHost.Scalar("SELECT count(*) FROM surescripts_msg_export").GetInt32Safe() == 0);
        }
    }
}
