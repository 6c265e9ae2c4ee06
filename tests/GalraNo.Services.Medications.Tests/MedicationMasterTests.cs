using System;
using System.Linq;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.MedicationMaster;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.Medications.Tests
{
    /// <summary>
    /// The medication master manager (092) through the host.
    /// </summary>
    public class MedicationMasterTests
    {
        private const string Address = "net.tcp://localhost:8760/GalraNo/MedicationMasterManager";

        public MedicationMasterTests()
        {
            MedicationsHost.NewDatabase();
            TestDatabase.Insert("fdb_medication (ndc_id, medid, medid_desc, brand_name, generic_name, gcn_seqno, dea_class_code)", "00001", "101", "Amoxicillin 500 mg capsule", "Amoxil", "amoxicillin", 200, "0");
        }

        [Fact]
        public void SearchHitBecomesTheMasterMedicationAndFavoritesCarryTheirOrder()
        {
            Guid providerId = Guid.NewGuid(), groupId = Guid.NewGuid(), orderId = Guid.NewGuid();
            TestDatabase.Insert("provider_order_group (order_group_id, provider_id, private_group_ind, group_name, seq_num, default_ind)", groupId, providerId, "Y", "Antibiotics", 1, "Y");
            TestDatabase.Insert("provider_order_favorite (order_group_id, provider_order_id, ndc_id, sig_desc, units)", groupId, orderId, "00001", "1 cap tid", "cap");
            TestDatabase.Insert("provider_order (provider_order_id, dosage_low, dosage_unit_low)", orderId, "500", "mg");

            MedicationsHost.Hosted<IMedicationMasterManager>(Address, manager =>
            {
                var medication = manager.GetMedicationFromSearchResult(new SearchResultMobile { NdcId = "00001", MedIdDesc = "Amoxicillin 500 mg capsule" });
                Assert.Equal("Amoxil", medication.BrandName);
                Assert.Equal(200, medication.GcnSeqno);
                Assert.Equal("Amoxicillin 500 mg capsule", medication.MedicationName);

                var favorite = manager.GetProviderFavoriteMedications(providerId).Single();
                Assert.Equal("500", favorite.MedicationOrder.DosageLow);
            });
        }

        [Fact]
        public void CustomDosageOptionsListTheSigUnits()
        {
            TestDatabase.Insert("code_tables (code, code_type, delete_ind, description)", "TAB", "SigUnit", "N", "tablet");
            TestDatabase.Insert("code_tables (code, code_type, delete_ind, description)", "CAP", "SigUnit", "Y", "capsule");

            MedicationsHost.Hosted<IMedicationMasterManager>(Address, manager =>
            {
                var options = manager.GetCustomDosageOrderOptions();
                Assert.Equal("tablet", options.QuantityOptions.Single().Description);
                Assert.Contains(CustomDosageOrderIntervalUnit.Hour, options.IntervalUnits);
            });
        }
    }
}
