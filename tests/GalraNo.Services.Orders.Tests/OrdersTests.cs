using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.ClinicalChart;
using GalraNo.DataAccess.ClinicalTasking;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.Orders.Resulting;
using GalraNo.Manager.Api.TelephoneCall;
using Xunit;

namespace GalraNo.Services.Orders.Tests
{
    public class OrdersTests
    {
        public OrdersTests()
        {
            OrdersHost.NewDatabase();
        }

        [Fact]
        public void ResultTrendsGroupAPatientsResultsByTest()
        {
            Guid personId = Guid.NewGuid();
            string order = Guid.NewGuid().ToString(), panel = Guid.NewGuid().ToString();
            OrdersHost.Insert("lab_nor (person_id, enterprise_id, practice_id, order_num, create_timestamp)", personId, "00001", "0001", order, DateTime.Today);
            OrdersHost.Insert("lab_results_obr_p (ngn_order_num, unique_obr_num, obs_batt_id, test_desc, create_timestamp)", order, panel, "LIPID", "Lipid panel", DateTime.Today);
            OrdersHost.Insert("lab_results_obx (unique_obr_num, obs_id, result_desc, observ_value, obx_seq_num, result_seq_num, create_timestamp)", panel, "13457-7", "LDL", "130", "1", "1", DateTime.Today);
            OrdersHost.Insert("lab_results_obx (unique_obr_num, obs_id, result_desc, observ_value, obx_seq_num, result_seq_num, create_timestamp)", panel, "2085-9", "HDL", "50", "2", "2", DateTime.Today);
            var manager = OrdersHost.SignedIn(new PatientResultManager(), new Permission(PermissionType.Action, PermissionTokenType.Default, 60));

            var trends = manager.GetTrendResults(personId).ToList();

            Assert.Equal(new[] { "HDL", "LDL" }, trends.Select(t => t.ResultName).OrderBy(n => n));
            Assert.Equal("130", trends.Single(t => t.ResultName == "LDL").Results.Single().Value);
        }

        [Fact]
        public void MedicalQuestionAssignedToAUserPutsATaskOnHisToDoList()
        {
            Guid personId = Guid.NewGuid(), encounterId = Guid.NewGuid();
            OrdersHost.Insert("person (person_id, last_name)", personId, "Doe");
            OrdersHost.Insert("telephone_call_ (enc_id)", encounterId);
            OrdersHost.Insert("telephone_med_quest_ (enc_id)", encounterId);
            var manager = OrdersHost.SignedIn(new TelephoneCallManager(), new Permission(PermissionType.Action, PermissionTokenType.Default, 60));

            manager.UpdateMedicalQuestion(new MedicalQuestion { EncounterId = encounterId, PersonId = personId, AssignedUsers = new List<int> { 7 },
                ChkSchedAppt = "N", ChkReferral = "N", ChkNewMed = "N", ChkAdjustMed = "N", ChkSendResults = "N", ChkCounselPt = "N", ChkOtherAction = "N",
                ChkComAppt = "N", ChkComReferral = "N", ChkComNewMed = "N", ChkComAdjust = "N", ChkComSendRes = "N", ChkComCounsel = "N", ChkComOther = "N" });

            using (var tasks = manager.CreateService<IClinicalTaskingDataAccess>())
            {
                var task = tasks.GetTasks(null, null, false, false, true, null).Single();
                Assert.Equal("Medical Question", task.Description);
                Assert.Equal(personId, task.AttachedPersonId);
            }
        }
    }
}
