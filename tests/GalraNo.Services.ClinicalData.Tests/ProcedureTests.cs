using System;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.PatientProcedure;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.ClinicalData.Tests
{
    public class ProcedureTests
    {
        public ProcedureTests()
        {
            ClinicalHost.NewDatabase();
        }

        [Fact]
        public void AddedProcedureBecomesAQuickPickAtItsLocation()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId), locationId = Guid.NewGuid();
            TestDatabase.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, place_of_service, delete_ind)", "99213", "Office visit", "99213", 1, "11", "N");
            var manager = ClinicalHost.SignedIn(new PatientProcedureManager(), new Permission(PermissionType.Add, PermissionTokenType.FEATURE, (long)PermPos.ProceduresDesktop));

            var result = manager.Add(new PatientProcedure { PersonId = personId, EncounterId = encounterId, ServiceItemLibId = Guid.NewGuid(), ServiceItemId = "99213", ServiceItemDesc = "Office visit", Units = 1, LocationId = locationId });

            Assert.True(result.Succeeded);
            Assert.Equal("Office visit", manager.GetQuickPickSummary(locationId).Single().ServiceItemDescription);
            Assert.Empty(manager.GetQuickPickSummary(Guid.NewGuid()));
        }

        [Fact]
        public void NewProcedureOfAUserWithoutAProviderHasNoProviderName()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            TestDatabase.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, place_of_service, delete_ind)", "99213", "Office visit", "99213", 1, "11", "N");
            var manager = ClinicalHost.SignedIn(new PatientProcedureManager(), new Permission(PermissionType.Add, PermissionTokenType.FEATURE, (long)PermPos.ProceduresDesktop));

            var result = manager.GetNewPatientProcedure(new PatientProcedureNewRequest { PersonId = personId, EncounterId = encounterId, ProcedureMaster = new GalraNo.Contract.ProcedureMaster.ProcedureMaster { ServiceItemId = "99213" } });

            Assert.Equal("Office visit", result.PatientProcedure.ServiceItemDesc);
            Assert.Equal(string.Empty, result.PatientProcedure.ProviderName);
        }
    }
}
