using System;
using System.Linq;
using GalraNo.Contract.AllergyMaster;
using GalraNo.Contract.DiagnosisMaster;
using GalraNo.Contract.ProcedureMaster;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.ClinicalData.Tests
{
    public class MasterDataTests
    {
        public MasterDataTests()
        {
            ClinicalHost.NewDatabase();
        }

        [Fact]
        public void AllergySearchMatchesTheStartOrAnywhere()
        {
            TestDatabase.Insert("allergy_mstr (allergy_id, allergy_type_id, description)", "101", 1, "Penicillin");
            TestDatabase.Insert("allergy_mstr (allergy_id, allergy_type_id, description)", "102", 1, "Amoxicillin");
            TestDatabase.Insert("allergy_mstr (allergy_id, allergy_type_id, description)", "103", 2, "Augmentin");
            TestDatabase.Insert("allergy_base_ingredient (allergy_id, allergy_type_id, base_allergy_id, base_allergy_type_id)", "103", 2, "102", 1);

            ClinicalHost.Hosted<IAllergyMasterManager>(ClinicalHost.Base + "0/GalraNo/AllergyMasterManager", manager =>
            {
                Assert.Equal(new[] { "Penicillin" }, manager.Search("Pen", true).Select(a => a.Description));
                Assert.Equal(new[] { "Amoxicillin", "Penicillin" }, manager.Search("cillin", false).Select(a => a.Description));
                Assert.Empty(manager.Search("cillin", true));

                var ingredients = manager.GetBaseIngredients(new AllergyMaster { AllergyId = "103", AllergyTypeId = (AllergyTypeId)2 }).ToList();
                Assert.Equal("102", ingredients.Single().AllergyId);
            });
        }

        [Fact]
        public void DiagnosisSearchFindsCodeOrDescription()
        {
            TestDatabase.Insert("diagnosis_code_mstr (delete_ind, description, diagnosis_code_id, icd9cm_code_id)", "N", "Essential hypertension", "401.9", "401.9");
            TestDatabase.Insert("diagnosis_code_mstr (delete_ind, description, diagnosis_code_id, icd9cm_code_id)", "N", "Asthma", "493.90", "493.90");
            TestDatabase.Insert("diagnosis_code_mstr (delete_ind, description, diagnosis_code_id, icd9cm_code_id)", "Y", "Old hypertension", "401.0", "401.0");

            ClinicalHost.Hosted<IDiagnosisMasterManager>(ClinicalHost.Base + "1/GalraNo/DiagnosisMasterManager", manager =>
            {
                Assert.Equal(new[] { "401.9" }, manager.Search("hypertension", false).Select(d => d.DiagnosisCodeId));
                Assert.Empty(manager.Search("hypertension", true));
                Assert.Equal("Asthma", manager.Search("493", true).Single().Description);
            });
        }

        [Fact]
        public void ProcedureSearchAndTheProvidersCategories()
        {
            TestDatabase.Insert("service_item_mstr (service_item_lib_id, service_item_id, description, cpt4_code_id, delete_ind)", Guid.NewGuid(), "99213", "Office visit, established", "99213", "N");
            TestDatabase.Insert("service_item_mstr (service_item_lib_id, service_item_id, description, cpt4_code_id, delete_ind)", Guid.NewGuid(), "90658", "Flu vaccine", "90658", "N");
            TestDatabase.Insert("service_category_mstr (category_id, provider_id, description, delete_ind)", Guid.NewGuid(), Guid.NewGuid(), "Another provider's", "N");

            ClinicalHost.Hosted<IProcedureMasterManager>(ClinicalHost.Base + "2/GalraNo/ProcedureMasterManager", manager =>
            {
                Assert.Equal(new[] { "90658" }, manager.Search(new SearchCriteria { SearchPhrase = "vaccine" }).Select(p => p.CPT4CodeId));
                Assert.Equal("Office visit, established", manager.Search(new SearchCriteria { SearchPhrase = "992", StartWith = true }).Single().ServiceItemDescription);
                // The session has no provider yet, so no category is the provider's.
                Assert.Empty(manager.Load());
            });
        }
    }
}
