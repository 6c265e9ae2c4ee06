using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.PatientCharge;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.ClinicalData.Tests
{
    public class ChargeTests
    {
        public ChargeTests()
        {
            ClinicalHost.NewDatabase();
        }

        [Fact]
        public void ModifiersListTheActiveOnes()
        {
            TestDatabase.Insert("modifier_mstr (modifier_id, description, delete_ind)", "59", "Distinct procedural service", "N");
            TestDatabase.Insert("modifier_mstr (modifier_id, description, delete_ind)", "25", "Significant, separate E/M service", "N");
            TestDatabase.Insert("modifier_mstr (modifier_id, description, delete_ind)", "AA", "Retired", "Y");

            ClinicalHost.Hosted<IPatientChargeManager>(ClinicalHost.Base + "3/GalraNo/PatientChargeManager", manager =>
                Assert.Equal(new[] { "25", "59" }, manager.GetModifiers().Select(m => m.ModifierId)));
        }
    
        [Fact]
        public void AddedGroupChargeIsChargedAsItsMembers()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            TestDatabase.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, price, place_of_service, delete_ind)", "80048", "Basic metabolic panel", "80048", 1, 12.5m, "11", "N");
            TestDatabase.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, price, place_of_service, delete_ind)", "85025", "Blood count", "85025", 1, 0, "11", "N");
            TestDatabase.Insert("service_item_group_members (service_item_id, member_service_item_id)", "LABS", "80048");
            TestDatabase.Insert("service_item_group_members (service_item_id, member_service_item_id)", "LABS", "85025");

            var manager = ClinicalHost.SignedIn(new PatientChargeManager(), new Permission(PermissionType.Create, PermissionTokenType.Unknown, 26));

            var result = manager.Add(new List<PatientProcedure> { new PatientProcedure { PersonId = personId, EncounterId = encounterId, ServiceItemLibId = Guid.NewGuid(), ServiceItemId = "LABS", Units = 1 } });

            Assert.True(result.Succeeded);
            Assert.Equal(new[] { "Basic metabolic panel", "Blood count" }, manager.GetPatientProcedures(personId).Select(p => p.ServiceItemDesc).OrderBy(d => d));
        }

        [Fact]
        public void EveryAddedChargeIsConfirmed()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            TestDatabase.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, price, place_of_service, delete_ind)", "80048", "Basic metabolic panel", "80048", 1, 12.5m, "11", "N");
            TestDatabase.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, price, place_of_service, delete_ind)", "85025", "Blood count", "85025", 1, 0, "11", "N");
            var manager = ClinicalHost.SignedIn(new PatientChargeManager(), new Permission(PermissionType.Create, PermissionTokenType.Unknown, 26));

            var result = manager.Add(new List<PatientProcedure>
            {
                new PatientProcedure { PersonId = personId, EncounterId = encounterId, ServiceItemLibId = Guid.NewGuid(), ServiceItemId = "80048", ServiceItemDesc = "Basic metabolic panel", Units = 1 },
                new PatientProcedure { PersonId = personId, EncounterId = encounterId, ServiceItemLibId = Guid.NewGuid(), ServiceItemId = "85025", ServiceItemDesc = "Blood count", Units = 1 }
            });

            Assert.Equal(new[] { "Basic metabolic panel", "Blood count" }, result.ConfirmationMessages.Select(m => m.ItemDescription));
        }
    }
}
