using System;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.Engine.PatientHistory;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using Xunit;

namespace GalraNo.Services.Patient.Tests
{
    [Collection("host")]
    public class PatientEncounterTests
    {
        [Fact]
        public void EncounterCreatedByTheHistoryEngineIsListedReadAndReviewed()
        {
            var security = PatientHost.LogIn();
            PatientEncounter created;
            using (var transaction = SmartTransactionManager.Begin())
            {
                var encounter = new PatientEncounter { PersonId = PatientHost.PersonId, RenderingProviderId = PatientHost.ProviderId, LocationId = PatientHost.LocationId, ClinicalIndicator = true };
                created = security.CreateService<IPatientHistoryEngine>().Add(PatientHost.PersonId, encounter, false, transaction.Id);
                transaction.Commit();
            }
            var encounters = security.CreateService<IPatientEncounterManager>();

            Assert.Contains(encounters.GetEncounters(PatientHost.PersonId, true, false), e => e.EncounterId == created.EncounterId);
            Assert.Equal(PatientHost.PersonId, encounters.GetEncounter(created.EncounterId, false).PersonId);

            encounters.ReviewAllergy(PatientHost.PersonId, created.EncounterId, true);
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                Assert.Equal("1", db.ExecuteSmartValue("SELECT chk_noallergies FROM master_im_ WHERE enc_id = @enc", new SmartParam("@enc", created.EncounterId)).GetString());
            }
        }
    }
}
