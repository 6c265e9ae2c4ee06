using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.DataAccess.ClinicalTasking;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.Orders.Ordering;
using GalraNo.Manager.Api.Orders.Resulting;
using GalraNo.Manager.Api.TelephoneCall;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.Orders.Tests
{
    public class OrdersTests
    {
        public OrdersTests()
        {
            OrdersHost.NewDatabase();
        }

        [Fact]
        public void PatientsOrdersAreListedAndTheirResultsTrendedByTest()
        {
            Guid personId = Guid.NewGuid();
            string order = Guid.NewGuid().ToString(), panel = Guid.NewGuid().ToString();
            TestDatabase.Insert("lab_nor (person_id, enc_id, enterprise_id, practice_id, order_num, ufo_num, order_type, created_by, modified_by, signoff_comments_ind, documents_ind, delete_ind, create_timestamp)",
                personId, Guid.NewGuid(), "00001", "0001", new Guid(order), "1", "L", 7, 7, "N", "N", "N", DateTime.Today);
            TestDatabase.Insert("lab_results_obr_p (ngn_order_num, unique_obr_num, obs_batt_id, test_desc, create_timestamp)", order, panel, "LIPID", "Lipid panel", DateTime.Today);
            TestDatabase.Insert("lab_results_obx (unique_obr_num, obs_id, result_desc, observ_value, obx_seq_num, result_seq_num, create_timestamp)", panel, "13457-7", "LDL", "130", "1", "1", DateTime.Today);
            TestDatabase.Insert("lab_results_obx (unique_obr_num, obs_id, result_desc, observ_value, obx_seq_num, result_seq_num, create_timestamp)", panel, "2085-9", "HDL", "50", "2", "2", DateTime.Today);
            var labs = new Permission(PermissionType.Action, PermissionTokenType.Default, 60);

            var orders = OrdersHost.SignedIn(new PatientOrderManager(), labs).GetSummary(personId);
            var trends = OrdersHost.SignedIn(new PatientResultManager(), labs).GetTrendResults(personId).ToList();

            Assert.Equal(new Guid(order), orders.LabOrderListings.Single().OrderNumber);
            Assert.Equal(new[] { "HDL", "LDL" }, trends.Select(t => t.ResultName).OrderBy(n => n));
            Assert.Equal("130", trends.Single(t => t.ResultName == "LDL").Results.Single().Value);
        }

        [Fact]
        public void HighPriorityMedicalQuestionAssignedToAUserPutsATaskOnHisToDoList()
        {
            Guid personId = Guid.NewGuid(), encounterId = Guid.NewGuid();
            TestDatabase.Insert("person (person_id, last_name)", personId, "Doe");
            TestDatabase.Insert("telephone_call_ (enc_id)", encounterId);
            TestDatabase.Insert("telephone_med_quest_ (enc_id)", encounterId);
            var manager = OrdersHost.SignedIn(new TelephoneCallManager(), new Permission(PermissionType.Action, PermissionTokenType.Default, 60));

            manager.UpdateMedicalQuestion(new MedicalQuestion { EncounterId = encounterId, PersonId = personId, AssignedUsers = new List<int> { 7 }, TaskPriority = "High",
                ChkSchedAppt = "N", ChkReferral = "N", ChkNewMed = "N", ChkAdjustMed = "N", ChkSendResults = "N", ChkCounselPt = "N", ChkOtherAction = "N",
                ChkComAppt = "N", ChkComReferral = "N", ChkComNewMed = "N", ChkComAdjust = "N", ChkComSendRes = "N", ChkComCounsel = "N", ChkComOther = "N" });

            using (var tasks = manager.CreateService<IClinicalTaskingDataAccess>())
            {
                var task = tasks.GetTasks(null, null, false, false, true, null).Single();
                Assert.Equal("Medical Question", task.Description);
                Assert.Equal(personId, task.AttachedPersonId);
            }
        }

        [Fact]
        public void AddedCallCreatesAnEncounterAndIsListed()
        {
            Guid personId = Guid.NewGuid(), locationId = Guid.NewGuid();
            TestDatabase.Insert("person (person_id, person_nbr, last_name, first_name)", personId, 501, "Doe", "Jane");
            TestDatabase.Insert("patient (person_id, practice_id, med_rec_nbr)", personId, "0001", 42);
            TestDatabase.Insert("location_mstr (location_id, location_name)", locationId, "Main Street Clinic");
            TestDatabase.Insert("local_site_info (site_id)", "001");
            TestDatabase.Insert("user_mstr (user_id, last_name, first_name)", 7, "Lane", "Ada");
            TestDatabase.Insert("view_cat_assign_mstr (cat_id, object_name)", Guid.NewGuid(), "telephone_call");
            TestDatabase.Insert("preference_groups (pref_group, enterprise_id, practice_id, pref_key, pref_value)", "PracticeDefaults", "00001", "0001", "DefaultClinicalEncounters", "true");
            var manager = OrdersHost.SignedIn(new TelephoneCallManager(), new Permission(PermissionType.Execute, PermissionTokenType.BusinesRuler, 891));

            var result = manager.Add(new TelephoneCall { PersonId = personId, LocationId = locationId, EncounterTimestamp = DateTime.Now, CallDate = DateTime.Today, CallTime = "10:00", Reason = TemplateType.TelephoneMedQuest });

            manager.UpdateMedicalQuestion(new MedicalQuestion { EncounterId = result.EncounterId, PersonId = personId, Comments = "Asks about a rash",
                ChkSchedAppt = "N", ChkReferral = "N", ChkNewMed = "N", ChkAdjustMed = "N", ChkSendResults = "N", ChkCounselPt = "N", ChkOtherAction = "N",
                ChkComAppt = "N", ChkComReferral = "N", ChkComNewMed = "N", ChkComAdjust = "N", ChkComSendRes = "N", ChkComCounsel = "N", ChkComOther = "N" });

            Assert.True(result.SuccessFlag);
            var call = manager.GetSummary(personId).TelephoneCallListings.Single();
            Assert.Equal(result.EncounterId, call.EncounterId);
            Assert.Equal(new[] { TemplateType.TelephoneMedQuest }, call.Reason);
        }

        [Fact]
        public void HostedTelephoneCallServiceReadsTheContactTypes()
        {
            TestDatabase.Insert("mstr_lists (mstr_list_type, mstr_list_item_desc, list_order, delete_ind, show_in_emr_ind)", "telephone_type", "Incoming", "1", "N", "Y");

            OrdersHost.Hosted<ITelephoneCallManager>("net.tcp://localhost:8821/GalraNo/TelephoneCallManager",
                calls => Assert.Equal(new[] { "Incoming" }, calls.GetTelephoneCallSettings().ContactTypes));
        }
    }
}
