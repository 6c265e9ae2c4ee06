using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Audit.Client;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.iFX.Core;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Security;
using GalraNo.Manager.Api.PatientCharge;
using Xunit;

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
            ClinicalHost.Insert("modifier_mstr (modifier_id, description, delete_ind)", "59", "Distinct procedural service", "N");
            ClinicalHost.Insert("modifier_mstr (modifier_id, description, delete_ind)", "25", "Significant, separate E/M service", "N");
            ClinicalHost.Insert("modifier_mstr (modifier_id, description, delete_ind)", "AA", "Retired", "Y");

            ClinicalHost.Hosted<IPatientChargeManager>(ClinicalHost.Base + "3/GalraNo/PatientChargeManager", manager =>
                Assert.Equal(new[] { "25", "59" }, manager.GetModifiers().Select(m => m.ModifierId)));
        }
    
        [Fact]
        public void AddedGroupChargeIsChargedAsItsMembers()
        {
            Guid personId = Guid.NewGuid(), encounterId = Guid.NewGuid();
            ClinicalHost.Insert("patient_encounter (enc_id, person_id, enterprise_id, practice_id, billable_ind, clinical_ind, enc_timestamp, case_id, casemgt_case_id, parent_enc_id, group_enc_id, rendering_provider_id, location_id, guar_id, cob1_payer_id, cob1_insured_person_id, cob1_person_payer_id, refer_provider_id)",
                encounterId, personId, "00001", "0001", "Y", "Y", DateTime.Today, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.NewGuid(), Guid.NewGuid(), personId, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            // No price: PatientSafetyCheck compares the unit fee, which patient_procedure does not keep.
            ClinicalHost.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, price, place_of_service, delete_ind)", "80048", "Basic metabolic panel", "80048", 1, 0, "11", "N");
            ClinicalHost.Insert("service_item_mstr (service_item_id, description, cpt4_code_id, def_quantity, price, place_of_service, delete_ind)", "85025", "Blood count", "85025", 1, 0, "11", "N");
            ClinicalHost.Insert("service_item_group_members (service_item_id, member_service_item_id)", "LABS", "80048");
            ClinicalHost.Insert("service_item_group_members (service_item_id, member_service_item_id)", "LABS", "85025");

            // A signed-in user allowed to create charges, as the log-in leaves the session.
            var manager = new PatientChargeManager();
            manager.Session.User = new User(7, "00001", "0001") { Permissions = new PermissionSet(new[] { new Permission(PermissionType.Create, PermissionTokenType.Unknown, 26) }) };
            AuditLog.LoadAuditSettings(manager.Session.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);

            var result = manager.Add(new List<PatientProcedure> { new PatientProcedure { PersonId = personId, EncounterId = encounterId, ServiceItemLibId = Guid.NewGuid(), ServiceItemId = "LABS", Units = 1 } });

            Assert.True(result.Succeeded);
            Assert.Equal(new[] { "Basic metabolic panel", "Blood count" }, manager.GetPatientProcedures(personId).Select(p => p.ServiceItemDesc).OrderBy(d => d));
        }
    }
}
