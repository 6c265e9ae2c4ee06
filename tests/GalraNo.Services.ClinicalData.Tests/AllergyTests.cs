using System;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.PatientAllergy;
using Xunit;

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
            ClinicalHost.Insert("allergy_mstr (allergy_id, allergy_type_id, description)", "PCN", 1, "Penicillin");
            var manager = ClinicalHost.SignedIn(new PatientAllergyManager(), new Permission(PermissionType.Add, PermissionTokenType.UiToken, (long)Perms.PatientAllergy));
            Func<PatientAllergyAddRequest> request = () => new PatientAllergyAddRequest { PatientAllergy = new PatientAllergyMobile { PersonId = personId, EncounterId = encounterId, AllergyId = "PCN", AllergyTypeId = 1, LegacyTypeId = 1, Description = "Penicillin" } };

            Assert.True(manager.Add(request()).SuccessFlag);
            Assert.False(manager.Add(request()).SuccessFlag);
            manager.Session.User.Permissions = new PermissionSet(new[] { new Permission(PermissionType.View, PermissionTokenType.UiToken, (long)Perms.PatientAllergy) });
            Assert.Equal("Penicillin", manager.GetAllergies(personId).Single().Description);
        }
    }
}
