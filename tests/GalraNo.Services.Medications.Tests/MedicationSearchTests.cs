using System;
using System.Linq;
using GalraNo.Contract.Api.StandardMedicationSearch;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.Engine.Api.FavoriteMedicationSearch;
using GalraNo.Engine.Api.StandardMedicationSearch;
using GalraNo.iFX.Core;
using Xunit;
using GalraNo.Tests.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Services.Medications.Tests
{
    /// <summary>
    /// The engines as the managers create them, on a new database of the SQL Server stand-in.
    /// </summary>
    public class MedicationSearchTests
    {
        public MedicationSearchTests()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            Medication("00001", "Amoxicillin 500 mg capsule", "Y", "0", "W1A");
            Medication("00002", "Amoxil 500 mg capsule", "N", "0", "W1A");
            Medication("00003", "Oxycodone 5 mg tablet", "Y", "2", "H3A");
        }

        private static void Medication(string ndcId, string name, string generic, string deaClass, string hic3)
        {
            TestDatabase.Insert("fdb_medication (ndc_id, medid_desc, generic_indicator, dea_class_code, hic3, hic3_desc)", ndcId, name, generic, deaClass, hic3, hic3 + " class");
        }

        [Fact]
        public void StandardSearchFiltersGenericBrandAndClass()
        {
            var engine = new StandardMedicationSearchEngine();
            Assert.Equal(new[] { "00001" }, engine.Search(new FilterCriteria { MedicationName = "Amox", GenericOnly = true }).Select(m => m.NdcId));
            Assert.Equal(new[] { "00002" }, engine.Search(new FilterCriteria { MedicationName = "Amox", BrandOnly = true }).Select(m => m.NdcId));

            var controlled = engine.Search(new FilterCriteria { MedicationName = "", ClassType = "H3A" }).Single();
            Assert.True(controlled.IsControlledSubstance);
            Assert.Equal(new[] { "H3A", "W1A" }, engine.GetMedicationClassTypes().Select(c => c.MedClassTypeId).OrderBy(c => c));
        }

        [Fact]
        public void FavoriteSearchFindsAProvidersOrdersByGroup()
        {
            Guid providerId = Guid.NewGuid(), groupId = Guid.NewGuid(), orderId = Guid.NewGuid();
            TestDatabase.Insert("provider_order_group (order_group_id, provider_id, private_group_ind, group_name, seq_num, default_ind)", groupId, providerId, "Y", "Antibiotics", 1, "Y");
            TestDatabase.Insert("provider_order_favorite (order_group_id, provider_order_id, ndc_id, sig_desc, units)", groupId, orderId, "00001", "1 cap tid", "cap");

            var engine = new FavoriteMedicationSearchEngine();
            var favorite = engine.SearchAllFavorites(string.Empty, providerId).Single();
            Assert.Equal(orderId, favorite.ProviderOrderId);
            Assert.Equal("Antibiotics", favorite.GroupName);
            Assert.Empty(engine.SearchByFavoritesGroup("Oxy", groupId));
            Assert.True(engine.GetFavoriteGroups(providerId).Single().IsPrivateGroup);
        }
    }
}
