using System;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.PatientDiagnosis;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.ClinicalData.Tests
{
    public class DiagnosisTests
    {
        public DiagnosisTests()
        {
            ClinicalHost.NewDatabase();
        }

        [Fact]
        public void DiagnosisContraindicatingATakenDrugIsReported()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            TestDatabase.Insert("patient_medication (person_id, gcn_seqno, generic_name, brand_name)", personId, 100, "propranolol", "Inderal");
            TestDatabase.Insert("preference_groups (pref_group, practice_id, pref_key, pref_value)", "Practice", "0001", "InternalCodeLibraryId", Guid.NewGuid().ToString());
            GalraNo.iFX.Cache.PreferenceCache.Refresh();
            TestDatabase.Insert("icd9cm_code_mstr (icd9cm_code_id, description)", "J45", "Asthma");
            TestDatabase.Insert("fdb_drug_disease (gcn_seqno, ddxcn, dxid, ddxcn_sl, dxid_desc56, search_icd)", 100, 1, 2, 1, "Asthma", "J45");
            var manager = ClinicalHost.SignedIn(new PatientDiagnosisManager(), new Permission(PermissionType.Add, PermissionTokenType.Normal, (long)PermPos.Diagnoses));

            var problems = manager.Add(new PatientDiagnosisAddRequest { PatientDiagnosis = new PatientDiagnosisMobile { PersonId = personId, EncounterId = encounterId, IcdCodeId = "J45", DiagnosisCodeId = "J45", Description = "Asthma", UserDescription = "Asthma" } });

            Assert.Single(problems);
        }

        [Fact]
        public void DiagnosisInTheUsersOwnWordsIsAddedBesideTheCodesText()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId), diagnosisId = Guid.NewGuid();
            TestDatabase.Insert("preference_groups (pref_group, practice_id, pref_key, pref_value)", "Practice", "0001", "InternalCodeLibraryId", Guid.NewGuid().ToString());
            GalraNo.iFX.Cache.PreferenceCache.Refresh();
            TestDatabase.Insert("icd9cm_code_mstr (icd9cm_code_id, description)", "E11.9", "Type 2 diabetes");

            ClinicalHost.SignedIn(new PatientDiagnosisManager(), new Permission(PermissionType.Add, PermissionTokenType.Normal, (long)PermPos.Diagnoses))
                .Add(new PatientDiagnosisAddRequest { PatientDiagnosis = new PatientDiagnosisMobile { UniqueId = diagnosisId, PersonId = personId, EncounterId = encounterId, IcdCodeId = "E11.9", DiagnosisCodeId = "E11.9", Description = "Type 2 diabetes", UserDescription = "Diabetes type 2, diet controlled" } });

            var saved = ClinicalHost.SignedIn(new PatientDiagnosisManager(), new Permission(PermissionType.View, PermissionTokenType.Normal, (long)PermPos.Diagnoses)).GetDetail(personId, diagnosisId).PatientDiagnosisMobile;
            Assert.Equal("Type 2 diabetes", saved.Description);
            Assert.Equal("Diabetes type 2, diet controlled", saved.UserDescription);
        }

        [Fact]
        public void FavoriteDiagnosesArePickedFromTheirCategory()
        {
            Guid favoriteId = Guid.NewGuid();
            TestDatabase.Insert("diagnosis_code_mstr (diagnosis_code_id, icd9cm_code_id, description)", "J45", "J45", "Asthma");
            TestDatabase.Insert("diagnosis_category_mstr (category_id, description)", favoriteId, "Lungs");
            TestDatabase.Insert("diagnosis_category_members (category_id, diagnosis_code_id)", favoriteId, "J45");
            var manager = ClinicalHost.SignedIn(new PatientDiagnosisManager(), new Permission(PermissionType.View, PermissionTokenType.Normal, (long)PermPos.Diagnoses));

            var groups = manager.GetGroups(Guid.NewGuid());

            Assert.Equal("Lungs", groups.Favorites.Single().Description);
            Assert.Equal("Asthma", groups.FavoriteDiagnoses.Single().Description);
        }
    }
}
