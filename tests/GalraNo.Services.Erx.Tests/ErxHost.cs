using System;
using System.ServiceModel;
using System.Threading;
using GalraNo.Audit.Client;
using GalraNo.Contract.Api;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.Security;
using GalraNo.Tests.Shared;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Services.Erx.Tests
{
    /// <summary>
    /// A new database holding a patient, a prescriber enrolled for e-prescribing in practice 0001,
    /// a pharmacy and a medication; and the hosting the API host starts after its licence check.
    /// </summary>
    internal static class ErxHost
    {
        internal static readonly Guid PersonId = Guid.NewGuid(), ProviderId = Guid.NewGuid(), PharmacyId = Guid.NewGuid(), MedicationId = Guid.NewGuid();

        internal const string Ndc = "00093101201";

        internal static void NewDatabase()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            TestDatabase.Insert("person (person_id, first_name, last_name, date_of_birth, sex, address_line_1, city, state, zip, home_phone, enterprise_id, practice_id)",
                   PersonId, "Jane", "Doe", "19700101", "F", "1 Elm St", "Springfield", "IL", "62701", "2175550100", "00001", "0001");
            TestDatabase.Insert("provider_mstr (provider_id, first_name, last_name, national_provider_id, address_line_1, city, state, zip, phone, delete_ind)",
                   ProviderId, "Marcus", "Welby", "1234567893", "2 Oak St", "Springfield", "IL", "62701", "2175550111", "N");
            TestDatabase.Insert("erx_provider_mstr (provider_id, practice_id, spi_nbr, require_supervisor_ind, surescripts_service_level, phone, fax, address_line_1, city, state, zip, enroll_date, unenroll_date)",
                   ProviderId, "0001", "6123456789001", "N", 1, "2175550111", "2175550112", "2 Oak St", "Springfield", "IL", "62701", DateTime.Today.AddYears(-1), DateTime.Today.AddYears(1));
            TestDatabase.Insert("user_mstr (user_id, last_name, first_name)", 7, "Welby", "Marcus");
            TestDatabase.Insert("provider_practice_mstr (provider_id, enterprise_id, practice_id, dea_nbr, delete_ind)", ProviderId, "00001", "0001", "AW1234563", "N");
            TestDatabase.Insert("pharmacy_mstr (pharmacy_id, name, address_line_1, city, state, zip, phone, fax, ncpdp_id, rx_by_fax_ind, mail_order_ind, delete_ind, surescripts_enroll_date, surescripts_unenroll_date)",
                   PharmacyId, "Main Street Pharmacy", "3 Main St", "Springfield", "IL", "62701", "2175550122", "2175550123", "1234567", "N", "N", "N", DateTime.Today.AddYears(-1), DateTime.Today.AddYears(1));
            TestDatabase.Insert("fdb_medication (ndc_id, medid, med_name, brand_name, generic_name, dose, gcn_seqno, dea_class_code, dosage_form_desc, strength, strength_uom, erx_excluded_ind)",
                   Ndc, "1001", "Lisinopril 10 mg tablet", "Lisinopril", "lisinopril", "10 mg", 1, "0", "tablet", "10", "mg", "N");
            TestDatabase.Insert("patient_medication (uniq_id, person_id, enterprise_id, practice_id, provider_id, medication_name, ndc_id, medid, gcn_seqno, sig_desc, rx_quanity, rx_refills, start_date, create_timestamp, delete_ind)",
                   MedicationId, PersonId, "00001", "0001", ProviderId, "Lisinopril 10 mg tablet", Ndc, 1001, 1, "Take one tablet daily", "30", "2", DateTime.Today.ToString("yyyyMMdd"), DateTime.Now.AddDays(-40), "N");
            TestDatabase.Insert("patient_encounter (enc_id, person_id, enterprise_id, practice_id, billable_ind, clinical_ind, enc_timestamp, case_id, casemgt_case_id, parent_enc_id, group_enc_id, rendering_provider_id, location_id, guar_id, cob1_payer_id, cob1_insured_person_id, cob1_person_payer_id, refer_provider_id, lock_ind)",
                   Guid.NewGuid(), PersonId, "00001", "0001", "Y", "Y", DateTime.Today, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, ProviderId, Guid.NewGuid(), PersonId, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, "N");
            TestDatabase.Insert("preference_groups (pref_group, pref_key, pref_value)", "System", "eRefillEmailAsBlob", "false");
            TestDatabase.Insert("preference_groups (pref_group, pref_key, pref_value)", "Universal", "eDocumentsMessagingPath", System.IO.Path.GetTempPath());
            GalraNo.iFX.Cache.PreferenceCache.Refresh();
            GalraNo.iFX.Cache.ListCache.Refresh();
        }

        internal static SmartValue Scalar(string sql, params object[] values)
        {
            var parms = new SmartParam[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                parms[i] = new SmartParam("@p" + i, values[i]);
            }
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return db.ExecuteSmartValue(sql, parms);
            }
        }

        /// <summary>
        /// An open refill request of the pharmacy for the patient's medication, with its to-do
        /// task and its message as the network delivered it.
        /// </summary>
        internal static Guid NewRefillRequest(bool matched = true)
        {
            Guid requestId = Guid.NewGuid(), taskId = Guid.NewGuid();
            TestDatabase.Insert("user_todo_list (task_id, user_id, pat_item_type, task_completed)", taskId, 7, "R", 0);
            TestDatabase.Insert("rx_refill_request (request_id, workflow_task_id, provider_id, matched_person_id, practice_id, pharmacy_id, ndc_id, request_med, req_refill_qty, requested_amount, days_supply, sig, dea_class, last_fill_date, create_timestamp)",
                   requestId, taskId, ProviderId, matched ? (object)PersonId : DBNull.Value, "0001", PharmacyId, Ndc, "Lisinopril 10 mg tablet", "2", "30", "30", "Take one tablet daily", "0", "20240101", DateTime.Now);
            string message = "<Message xmlns=\"http://www.ncpdp.org/schema/SCRIPT\"><Header><To>6123456789001</To><From>1234567</From><MessageID>" + requestId + "</MessageID></Header>" +
                             "<Body><RefillRequest><Pharmacy><Identification><NCPDPID>1234567</NCPDPID></Identification><StoreName>Main Street Pharmacy</StoreName></Pharmacy>" +
                             "<Prescriber><Identification><SPI>6123456789001</SPI></Identification><Name><LastName>Welby</LastName><FirstName>Marcus</FirstName></Name></Prescriber>" +
                             "<Patient><Name><LastName>Doe</LastName><FirstName>Jane</FirstName></Name><Gender>F</Gender><DateOfBirth><Date>1970-01-01</Date></DateOfBirth></Patient>" +
                             "<MedicationPrescribed><DrugDescription>Lisinopril 10 mg tablet</DrugDescription><DrugCoded><ProductCode>" + Ndc + "</ProductCode><ProductCodeQualifier>ND</ProductCodeQualifier></DrugCoded>" +
                             "<Quantity><Value>30</Value><CodeListQualifier>38</CodeListQualifier></Quantity><Refills><Qualifier>R</Qualifier><Value>2</Value></Refills></MedicationPrescribed>" +
                             "</RefillRequest></Body></Message>";
            TestDatabase.Insert("erx_message_history (message_id, enrollment_type, message_type, message_text, pharmacy_id, provider_id, person_id)", requestId, "SURESCRIPTS", "RefillRequest", message, PharmacyId, ProviderId, PersonId);
            return requestId;
        }

        /// <summary>
        /// Signs the prescriber's user in to the service's session, as the log-in leaves it.
        /// </summary>
        internal static T SignedIn<T>(T service) where T : ServiceBase
        {
            service.Session.User = new User(7, "00001", "0001");
            service.Session.GetContext<ApiContext>().ProviderId = ProviderId;
            AuditLog.LoadAuditSettings(service.Session.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
            GalraNo.SigEvents.SigEventClient.AddContext(service.Session.SessionId);
            return service;
        }

        internal static void Hosted<T>(string address, Action<T> calls)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    HostHelpers.Start(new LaunchHost(null));
                    try
                    {
                        var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
                        // The client carries a session signed in as the log-in leaves it.
                        var session = new GalraNo.iFX.Contract.ClientSessionBehavior();
                        GalraNo.iFX.Server.SessionManagement.SessionManager.GetSession(session.SessionId).User = new User(7, "00001", "0001");
                        factory.Endpoint.Behaviors.Add(session);
                        try
                        {
                            calls(factory.CreateChannel());
                        }
                        finally
                        {
                            factory.Abort();
                        }
                    }
                    finally
                    {
                        HostHelpers.Close();
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new Exception(failure.Message, failure);
            }
        }
    }
}
