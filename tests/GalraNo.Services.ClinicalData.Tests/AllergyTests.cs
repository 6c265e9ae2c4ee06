using System;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.PatientAllergy;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.ClinicalData.Tests
{
    public class AllergyTests
    {
        public AllergyTests()
        {
            ClinicalHost.NewDatabase();
        }

        [Fact]
        public void AddedAllergyIsListedAndADuplicateRefused()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            TestDatabase.Insert("allergy_mstr (allergy_id, allergy_type_id, description)", "PCN", 1, "Penicillin");
            var manager = ClinicalHost.SignedIn(new PatientAllergyManager(), new Permission(PermissionType.Add, PermissionTokenType.UiToken, (long)Perms.PatientAllergy));
            Func<PatientAllergyAddRequest> request = () => new PatientAllergyAddRequest { PatientAllergy = new PatientAllergyMobile { PersonId = personId, EncounterId = encounterId, AllergyId = "PCN", AllergyTypeId = 1, LegacyTypeId = 1, Description = "Penicillin" } };

            Assert.True(manager.Add(request()).SuccessFlag);
            Assert.False(manager.Add(request()).SuccessFlag);
            manager.Session.User.Permissions = new PermissionSet(new[] { new Permission(PermissionType.View, PermissionTokenType.UiToken, (long)Perms.PatientAllergy) });
            Assert.Equal("Penicillin", manager.GetAllergies(personId).Single().Description);
        }

        [Fact]
        public void AllergyIsAddedWithTheAddPermissionAlone()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            var manager = ClinicalHost.SignedIn(new PatientAllergyManager(), new Permission(PermissionType.Add, PermissionTokenType.UiToken, (long)Perms.PatientAllergy));

            manager.AddAllergy(new PatientAllergyAddRequest { PatientAllergy = new PatientAllergyMobile { PersonId = personId, EncounterId = encounterId, AllergyId = "PCN", AllergyTypeId = 1, LegacyTypeId = 1 } });

            manager.Session.User.Permissions = new PermissionSet(new[] { new Permission(PermissionType.View, PermissionTokenType.UiToken, (long)Perms.PatientAllergy) });
            Assert.Single(manager.GetAllergies(personId));
        }

        [Fact]
        public void AllergyIsDeletedWithAKeptReason()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            var manager = ClinicalHost.SignedIn(new PatientAllergyManager(), new Permission(PermissionType.Add, PermissionTokenType.UiToken, (long)Perms.PatientAllergy));
            manager.Add(new PatientAllergyAddRequest { PatientAllergy = new PatientAllergyMobile { PersonId = personId, EncounterId = encounterId, AllergyId = "PCN", AllergyTypeId = 1, LegacyTypeId = 1 } });
            manager.Session.User.Permissions = new PermissionSet(new[] { new Permission(PermissionType.View, PermissionTokenType.UiToken, (long)Perms.PatientAllergy), new Permission(PermissionType.Delete, PermissionTokenType.UiToken, (long)Perms.PatientAllergy) });

            manager.AddAllergyDeletionReason("Entered in error");
            manager.Delete(personId, manager.GetAllergies(personId).Single().UniqueId, "Entered in error");

            Assert.Empty(manager.GetAllergies(personId));
            Assert.Equal("Entered in error", manager.GetReasonsByProviderId().Comments.Single());
        }

        [Fact]
        public void EditedAllergyIsReviewed()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            var manager = ClinicalHost.SignedIn(new PatientAllergyManager(), new Permission(PermissionType.Add, PermissionTokenType.UiToken, (long)Perms.PatientAllergy));
            manager.Add(new PatientAllergyAddRequest { PatientAllergy = new PatientAllergyMobile { PersonId = personId, EncounterId = encounterId, AllergyId = "PCN", AllergyTypeId = 1, LegacyTypeId = 1 } });
            manager.Session.User.Permissions = new PermissionSet(new[] { new Permission(PermissionType.View, PermissionTokenType.UiToken, (long)Perms.PatientAllergy), new Permission(PermissionType.Update, PermissionTokenType.UiToken, (long)Perms.PatientAllergy) });
            var allergy = manager.GetDetail(personId, manager.GetAllergies(personId).Single().UniqueId);

            allergy.RxnDesc = "Hives";
            manager.Update(allergy);
            manager.ReviewAll(new[] { allergy.UniqueId });

            allergy = manager.GetDetail(personId, allergy.UniqueId);
            Assert.Equal("Hives", allergy.RxnDesc);
            Assert.NotEqual(DateTime.MinValue, allergy.WhenReviewed);
        }
    }
}
