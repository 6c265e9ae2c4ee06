/*
 * Reads and writes telephone call records for a patient encounter. It covers four call kinds:
 * medical question, medication management, outgoing and other. Each kind has its own table next to
 * one shared telephone_call_ row per encounter. Add creates the shared row and the kind row; when
 * the shared row is new it also writes view_history and template_audit rows. The Get...Detail
 * methods load one kind row, then attach contact information, the earlier contact notes and the
 * pick-list settings. The Update... methods re-read the row, run a dynamically built UPDATE and
 * flag the shared row, then compare old and new values to turn the changes into note rows in
 * telephone_contact_. Enterprise and practice ids are kept in fields that most public reads
 * refresh from the session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Formatter;
using GalraNo.iFX.Server.Core;
using StructureMap;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// This is the TelephoneCallDataAccess Class. It contains all of the data access logic for Telephone calls.
    /// </summary>
    [InProcServiceBehavior]
    public class TelephoneCallDataAccess : InProcServiceBase, ITelephoneCallDataAccess
    {
        /// <summary>
        /// Enterprise filter used by GetSummary and GetContactInfo. It is set by a constructor and
        /// overwritten from Session by several public methods whenever a session exists. Add and
        /// AddTelephoneContact ignore it and read Session.EnterpriseId directly.
        /// </summary>
        private string m_enterpriseId = string.Empty;
        /// <summary>
        /// Practice filter that goes with m_enterpriseId. It follows the same refresh rules, so a
        /// value given to the two-argument constructor survives only while Session is null.
        /// </summary>
        private string m_practiceId = string.Empty;

        /// <summary>
        /// Reads every medical question column for one encounter. The left join to telephone_call_
        /// supplies opt_medquest_status, which is null when no shared row exists.
        /// GetMedicalQuestionDetail uses this query to show the call, and UpdateMedicalQuestion
        /// uses it to capture the values before the update. Adding or removing a column changes
        /// both what the screen receives and what the change comparison can see.
        /// </summary>
        private const string SqlMedQuest = "SELECT tc.enc_id, tc.txt_contact_type, tc.txt_call_time, tc.chk_patient, tc.txt_name, tc.txt_relationship, tc.txt_urgency, tc.txt_concern, tc.txt_duration, tc.txt_comment, tc.chk_sched_appt, tc.txt_appt_when, tc.chk_referral, tc.txt_send_ref, tc.chk_new_med, tc.txt_new_med, tc.chk_adjust_med, tc.txt_adjust_med, tc.chk_send_results, tc.txt_test_resul, tc.chk_counsel_pt, tc.txt_counsel_pt, tc.chk_other_action, tc.txt_other, tc.opt_preferred_contact, tc.txt_task_priority, tc.chk_com_appt, tc.chk_com_referral, tc.chk_com_new_med, tc.chk_com_adjust, tc.chk_com_send_res, tc.chk_com_counsel, tc.chk_com_other, tc.txt_call_date, tc.txt_phone_other, tc.txt_phone_other_ext,tc.chk_already_saved, tc.txt_call_takenby, tc.txt_tasked_to, tc.txt_call_takenby_uid, tc.txt_tasked_to_uid,  tc.txt_call_type, telephone_call_.opt_medquest_status FROM telephone_med_quest_ tc LEFT OUTER JOIN telephone_call_ ON telephone_call_.enc_id = tc.enc_id WHERE tc.enc_id = @encId";
        /// <summary>
        /// Reads one medication management row plus three left-joined sources.
        /// telephone_med_prescribe_ gives the sig descriptions, telephone_call_ gives the status
        /// and renewal flag, and patient_ (matched on person_id) gives two pharmacies with phone
        /// and fax. The sig columns read are 1, 2, 3, 5, 6 and 7, the same columns
        /// UpdateMedicationManagement writes for medications one to six. UpdateMedicationManagement
        /// also uses this query for its before-update snapshot.
        /// </summary>
        private const string SqlMedMngt = "SELECT tc.txt_contact_type,tc.txt_call_time,tc.chk_patient,tc.txt_name,tc.txt_relationship,tc.txt_urgency,tc.txt_concern,tc.txt_duration,tc.txt_comment,tc.opt_preferred_contact,tc.txt_task_priority,tc.txt_call_date,tc.txt_phone_other,tc.txt_phone_other_ext,tc.txt_call_takenby,tc.txt_tasked_to,tc.txt_call_takenby_uid,tc.txt_tasked_to_uid,tc.txt_call_type,tc.txt_contact_type_hld,tc.txt_relationship_hld,tc.txt_initial_user_name,tc.pre_pharmacy,tc.RxRefill_PharSelect,tc.chk_req_notification,tc.txt_notification,tc.txt_return_call,tc.txt_ext,tc.txt_email,tc.txt_med,tc.txt_med2,tc.txt_med3,tc.txt_med4,tc.txt_med5,tc.txt_med6,tc.opt_med_pop,tc.opt_med_pop1,tc.opt_med_pop2,tc.opt_med_pop3,tc.opt_med_pop4,tc.opt_med_pop5,tc.opt_med_pop6,tc.txt_strength1,tc.txt_strength2,tc.txt_strength3,tc.txt_strength4,tc.txt_strength5,tc.txt_strength6,tc.txt_com_qu_ref1,tc.txt_com_qu_ref2,tc.txt_com_qu_ref3,tc.txt_com_qu_ref4,tc.txt_com_qu_ref5,tc.txt_com_qu_ref6,tc.chk_not_approved,tc.chk_not_approved2,tc.chk_not_approved3,tc.chk_not_approved4,tc.chk_not_approved5,tc.chk_not_approved6,tc.chk_e_rx,tc.chk_e_rx2,tc.chk_e_rx3,tc.chk_e_rx4,tc.chk_e_rx5,tc.chk_e_rx6,tc.chk_printed,tc.chk_printed2,tc.chk_printed3,tc.chk_printed4,tc.chk_printed5,tc.chk_printed6,tc.chk_approved,tc.chk_approved2,tc.chk_approved3,tc.chk_approved4,tc.chk_approved5,tc.chk_approved6,tc.chk_appt_sched,tc.chk_appt_sched2,tc.chk_appt_sched3,tc.chk_appt_sched4,tc.chk_appt_sched5,tc.chk_appt_sched6,tc.chk_call,tc.chk_call2,tc.chk_call3,tc.chk_call4,tc.chk_call5,tc.chk_call6,tc.chk_fax,tc.chk_fax2,tc.chk_fax3,tc.chk_fax4,tc.chk_fax5,tc.chk_fax6, mp.txt_sig_desc1, mp.txt_sig_desc2, mp.txt_sig_desc3, mp.txt_sig_desc5, mp.txt_sig_desc6, mp.txt_sig_desc7,telephone_call_.opt_medmngt_status, telephone_call_.chk_rx_renewal_dp,patient_.pharm_1,patient_.pharm_phone1,patient_.pharm1Fax,patient_.pharm_2,patient_.pharm_phone2,patient_.pharm2Fax  FROM Telephone_med_mngt_ tc LEFT OUTER JOIN telephone_med_prescribe_ mp ON mp.enc_id = tc.enc_id LEFT OUTER JOIN telephone_call_ ON telephone_call_.enc_id = tc.enc_id LEFT OUTER JOIN patient_ ON patient_.person_id = tc.person_id WHERE tc.enc_id = @encId";
        /// <summary>
        /// Reads one outgoing call row with its six numbered action checkbox and text pairs. The
        /// left join to telephone_call_ supplies the outgoing call status. It is shared by the
        /// detail read and the update's before-snapshot.
        /// </summary>
        private const string SqlOutgoingCall = "SELECT tc.enc_id,tc.txt_contact_type, tc.txt_call_time, tc.chk_patient, tc.txt_name, tc.txt_relationship, tc.txt_urgency, tc.txt_comment, tc.chk_action_1, tc.txt_actions_1, tc.chk_action_2, tc.txt_actions_2, tc.chk_action_3, tc.txt_actions_3, tc.chk_action_4, tc.txt_actions_4, tc.chk_action_5, tc.txt_actions_5, tc.chk_action_6, tc.txt_actions_6, tc.opt_preferred_contact, tc.txt_task_priority, tc.txt_call_date, tc.txt_phone_other, tc.txt_phone_other_ext, tc.chk_already_saved, tc.txt_call_takenby, tc.txt_tasked_to, tc.txt_call_takenby_uid, tc.txt_tasked_to_uid, tc.txt_call_type, telephone_call_.opt_outgoingcall_status  FROM telephone_outgoing_ tc LEFT OUTER JOIN telephone_call_ ON telephone_call_.enc_id = tc.enc_id WHERE tc.enc_id = @encId";
        /// <summary>
        /// Reads one other-call row with seven numbered action pairs and seven chk_com_act
        /// completion flags, plus opt_other_status from the shared row. UpdateOtherCall writes
        /// these numbered columns from properties with the same names as the medical question ones.
        /// </summary>
        private const string SqlOtherCall = "SELECT tc.enc_id, tc.txt_contact_type, tc.txt_call_time, tc.chk_patient, tc.txt_name, tc.txt_relationship, tc.txt_urgency, tc.txt_comment, tc.chk_action_1, tc.txt_actions_1, tc.chk_action_2, tc.txt_actions_2, tc.chk_action_3, tc.txt_actions_3, tc.chk_action_4, tc.txt_actions_4, tc.chk_action_5, tc.txt_actions_5, tc.chk_action_6, tc.txt_actions_6, tc.chk_action_7, tc.txt_actions_7, tc.opt_preferred_contact, tc.txt_task_priority, tc.chk_com_act1, tc.chk_com_act2, tc.chk_com_act3, tc.chk_com_act4, tc.chk_com_act5, tc.chk_com_act6, tc.chk_com_act7, tc.txt_call_date, tc.txt_phone_other, tc.txt_phone_other_ext, tc.chk_already_saved, tc.txt_call_takenby, tc.txt_tasked_to, tc.txt_call_takenby_uid, tc.txt_tasked_to_uid, tc.txt_call_type, telephone_call_.opt_other_status  FROM telephoneother_ tc LEFT OUTER JOIN telephone_call_ ON telephone_call_.enc_id = tc.enc_id WHERE tc.enc_id = @encId";

        /// <summary>
        /// Default constructor required for initializing InProcService class
        /// </summary>
        [DefaultConstructor]
        public TelephoneCallDataAccess()
        {
            // Session can be null when this instance is built, for example outside a request. In
            // that case both ids stay string.Empty until a later method finds a session.
            if (Session != null)
            {
                // Only a snapshot: GetSummary and the detail reads copy these values again before
                // they query, so a session change between calls is picked up there.
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="enterpriseId">Identifies the enterprise.</param>
        /// <param name="practiceId">Identifies the practice.</param>
        public TelephoneCallDataAccess(string enterpriseId, string practiceId)
        {
            // The given ids are used only until a public read finds a non-null Session, which
            // replaces them.
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }

        /// <summary>
        /// Gets the telephone call settings.
        /// </summary>
        /// <returns>Returns contact types, relationships, priorities, urgency list, appointment schedule, and referral specialties.</returns>
        public TelephoneCallSettings GetTelephoneCallSettings()
        {
            // Filled list by list below. Any list type with no matching rows gives an empty list,
            // never null, because GetMstrList always returns a new list.
            var telephoneCallSettings = new TelephoneCallSettings();
            // One connection serves all seven list queries and is disposed when the using block
            // ends, after the finally has disposed the first table.
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver,
                Settings.MainDbConnectionString))
            {
                // The same query runs for every list; only @mstrListType changes. Rows must not be
                // deleted and must be flagged for display in the EMR. They are sorted by
                // list_order and then by description, and GetMstrList keeps that order.
                const string sqlQuery =
                    "SELECT mstr_list_item_desc,list_order FROM mstr_lists WHERE delete_ind ='N' AND show_in_emr_ind ='Y' AND mstr_list_type=@mstrListType ORDER BY list_order,mstr_list_item_desc";

                // The first list type; the parameter list is cleared and reused for each later
                // type.
                var parameters = new List<SmartParam> {new SmartParam("@mstrListType", "telephone_type")};
                // This first table is created outside the try, so if creating it throws there is
                // nothing to dispose yet. After that, the finally below disposes it whatever
                // happens to the later queries.
                var smartDataTable = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray());

                // The try exists so the first table is disposed even if one of the later list
                // queries throws. The later tables have their own using blocks.
                try
                {
                    // Get the contact types.
                    telephoneCallSettings.ContactTypes = GetMstrList(smartDataTable);

                    // Get the relationships.
                    parameters.Clear();
                    // Clearing and re-adding keeps exactly one @mstrListType parameter. ToArray
                    // hands each SmartDataTable its own array, so clearing the list afterwards
                    // does not change what was already passed.
                    parameters.Add(new SmartParam("@mstrListType", "relationship"));

                    using (var smartDataTable1 = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // Relationship values are the same ones UpdateMedicalQuestion and the
                        // others copy into ContactDetail.ContactBy.
                        telephoneCallSettings.Relationships = GetMstrList(smartDataTable1);
                    }

                    // Get the priorities.
                    parameters.Clear();
                    // The list type strings must match the stored mstr_list_type values as
                    // written, including spaces and letter case such as "Call urgency" and
                    // "Telephone appt".
                    parameters.Add(new SmartParam("@mstrListType", "priority"));

                    using (var smartDataTable3 = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // Fills Priorities, which the update methods write back as
                        // txt_task_priority.
                        telephoneCallSettings.Priorities = GetMstrList(smartDataTable3);
                    }

                    // Get the urgency list.
                    parameters.Clear();
                    // Fills UrgencyList; the list type name contains a space.
                    parameters.Add(new SmartParam("@mstrListType", "Call urgency"));

                    using (var smartDataTable4 = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // Stored into UrgencyList of the shared settings object.
                        telephoneCallSettings.UrgencyList = GetMstrList(smartDataTable4);
                    }

                    // Get the appointment schedule list.
                    parameters.Clear();
                    // The appointment schedule list is fetched only here;
                    // GetMedicationManagementSettings does not load it.
                    parameters.Add(new SmartParam("@mstrListType", "Telephone appt"));

                    using (var smartDataTable5 = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // Stored as AppointmentScheduleList.
                        telephoneCallSettings.AppointmentScheduleList = GetMstrList(smartDataTable5);
                    }

                    // Get the specialty list.
                    parameters.Clear();
                    // The "specialty" master list is exposed to callers as ReferralList.
                    parameters.Add(new SmartParam("@mstrListType", "specialty"));

                    using (var smartDataTable6 = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // Referral choices come from the specialty list.
                        telephoneCallSettings.ReferralList = GetMstrList(smartDataTable6);
                    }

                    // Get the call reason.
                    parameters.Clear();
                    // "Call Reason" is the last list loaded for telephone call settings.
                    parameters.Add(new SmartParam("@mstrListType", "Call Reason"));

                    using (var smartDataTable7 = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // Stored as CallReason; this list exists only on the general settings, not
                        // on the medication management settings.
                        telephoneCallSettings.CallReason = GetMstrList(smartDataTable7);
                    }
                }
                finally
                {
                    // Runs after all the other tables have already been disposed by their using
                    // blocks.
                    smartDataTable.Dispose();
                }
            }
            // Returned after the connection is closed; every list property is already filled.
            return telephoneCallSettings;
        }

        /// <summary>
        /// Walks every row of an already-built table and keeps only the mstr_list_item_desc text,
        /// in the row order the query produced. list_order is selected only for sorting and is
        /// dropped here. An empty table gives an empty list.
        /// </summary>
        private IEnumerable<string> GetMstrList(SmartDataTable smartDataTable)
        {
            var mstrList = new List<string>();

            foreach (SmartRow row in smartDataTable)
            {
                // ToString is applied to the row value, so each entry is whatever text the column
                // value renders as.
                mstrList.Add(row["mstr_list_item_desc"].ToString());
            }

            return mstrList;
        }

        /// <summary>
        /// Gets the Telephone call summary.
        /// </summary>
        /// <param name="personId">Identifies the person.</param>
        /// <returns>List of telephone call summary.</returns>
        public IEnumerable<TelephoneCallListing> GetSummary(Guid personId)
        {
            // Filled from the main query and then pruned in place, so the returned list can be
            // shorter than the query result.
            List<TelephoneCallListing> summary=null;

            // Refreshes the filters from the session so the summary is limited to the current
            // enterprise and practice.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            // Enterprise, practice and person together limit the summary to one patient's calls in
            // the current practice.
            var parameters = new List<SmartParam>
            {
                new SmartParam("@enterpriseId", m_enterpriseId),
                new SmartParam("@practiceId", m_practiceId),
                new SmartParam("@personId", personId)
            };

            // Lists telephone_call_ rows joined to their encounter, newest encounter first, with
            // ties ordered by enc_id descending. The join is a left join, but the WHERE tests
            // columns of p. A call with no encounter row has null p columns, fails those tests and
            // is left out.
            const string sqlSummary =
                "SELECT p.enc_timestamp, p.enc_id, p.enc_timestamp_tz, telephone_call_.msg_date, telephone_call_.taken_by, telephone_call_.call_details " +
                " FROM telephone_call_ LEFT OUTER JOIN patient_encounter p ON telephone_call_.enc_id = p.enc_id " +
                " WHERE p.enterprise_id = @enterpriseId AND " +
                " p.practice_id = @practiceId AND p.person_id = @personId ORDER BY p.enc_timestamp DESC, p.enc_id DESC ";
                
            // One connection serves the summary query and every per-call reason query in the loop
            // below.
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var smartDataTable = new SmartDataTable(sqlSummary, dbClient, parameters.ToArray()))
                {
                    // The listing is fully read into a List before the table is disposed, so the
                    // loop below can remove entries from it by index.
                    summary = new EntityHelper<TelephoneCallListing>(smartDataTable).ToList();
                }
                // A fresh list for the reason lookups; each loop pass clears it and adds its own
                // two parameters.
                parameters = new List<SmartParam>();

                // An index loop is used because entries are removed while iterating. For example,
                // with three calls where the second has no reasons: at index 1 it is removed,
                // index drops to 0, the loop moves to 1, and the former third call is checked
                // next.
                for (var index = 0; index < summary.Count; index++)
                {
                    // Reset for each call so only this call's encounter and person ids are bound.
                    parameters.Clear();
                    parameters.Add(new SmartParam("@personId", personId));
                    // EncounterId comes from the enc_id column mapped into the listing.
                    parameters.Add(new SmartParam("@encId", summary[index].EncounterId));

                    // One query per listed call. DISTINCT collapses repeated reasons from several
                    // notes on the same encounter into one entry.
                    const string sqlQuery = "SELECT DISTINCT ex.txt_reason FROM telephone_contact_ ex WHERE ex.enc_id = @encId AND ex.person_id = @personId";

                    using (SmartDataTable smartDataTable = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // If there are no reasons, ignore the telephone call.
                        if (smartDataTable.Count == 0)
                        {
                            // Calls without any telephone_contact_ reason rows are dropped from
                            // the summary.
                            summary.RemoveAt(index);
                            // Steps back so the loop increment lands on the entry that has just
                            // moved into this index.
                            index--;
                        }
                        else
                        {
                            // Create a list of reasons.
                            var reasonList = new List<string>();

                            // Keeps the reasons in the order the query returns them; no ORDER BY
                            // is given.
                            foreach (SmartRow row in smartDataTable)
                            {
                                reasonList.Add(row["txt_reason"].ToString());
                            }

                            // Replaces the listing's Reason with the distinct reason texts for
                            // this encounter.
                            summary[index].Reason = reasonList;
                        }
                    }
                }
            }
            // Only calls with at least one reason remain, still in newest-first order.
            return summary;
        }

        /// <summary>
        /// Verifies that the tables exist before initial access to any telephone call page.
        /// This check will make sure the code will work standalone without the application 
        /// being updated via cc writer.
        /// Returns true if the tables exist, in disksafe returns false if the tables are missing.
        /// </summary>
        /// <returns>True if tables exist, false if the tables are missing.</returns>
        public bool ViewTelephoneCallsAllowed()
        {
            // The existence test covers only telephone_med_quest_; the other telephone tables are
            // not checked.
            var parameters = new List<SmartParam>();
            // The table name is sent as a parameter, not concatenated into the SQL text.
            parameters.Add(new SmartParam("@tableName", "telephone_med_quest_", ParameterDirection.Input));

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver,
                    Settings.MainDbConnectionString))
            {
                // Counts user tables (xtype 'U') in the SQL Server sysobjects catalog with exactly
                // this name. The result is a single row holding the count.
                const string sqlCheckExistence = "SELECT COUNT(*) FROM sysobjects WHERE xtype = 'U' AND name = @tableName";

                using (var smartDataTable = new SmartDataTable(sqlCheckExistence, dbClient, parameters.ToArray()))
                {
                    // Guards the read of the first cell in case the table has no rows at all.
                    if (smartDataTable.Count > 0)
                    {
                        // The count is read as a 16-bit integer through NGValue.
                        var columnCount = ((NGValue)smartDataTable[0][0]).GetInt16();

                        // Only a count of exactly 1 means the table exists. Zero, or any other
                        // count, falls through to false.
                        if (columnCount == 1)
                        {
                            return true;
                        }
                    }
                }
            }

            // Reached when the table is missing or when the count query returned no rows.
            return false;
        }

        /// <summary>
        /// Gets a Medical Question Call and populates its values from database.
        /// </summary>
        /// <param name="encounterId">The unique encounter Id.</param>
        /// <param name="personId">The unique person Id.</param>
        /// <returns>Returns a Medical Question Call.</returns>
        public MedicalQuestion GetMedicalQuestionDetail(Guid encounterId, Guid personId)
        {
            // Refreshed here because GetContactInfo below filters on these two fields.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            // The placeholder is replaced by the query result below. Add must have created the
            // telephone_med_quest_ row first, because the mapped result is used straight away.
            var medQuest = new MedicalQuestion { EncounterId = encounterId };
            // The connection is shared by the row read, the contact information and the contact
            // notes, and is disposed in the finally.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                parameters.Add(new SmartParam("@encId", encounterId));

                // Binds only @encId; personId is not used to find the call row.
                using (var smartDataTable = new SmartDataTable(SqlMedQuest, dbClient, parameters.ToArray()))
                {
                    // EntityHelper maps the result into a MedicalQuestion, and FirstOrDefault
                    // keeps the first mapped row.
                    medQuest = new EntityHelper<MedicalQuestion>(smartDataTable).FirstOrDefault();
                }

                // Phone and email details come from person and patient_ for the current enterprise
                // and practice.
                medQuest.ContactInfo = GetContactInfo(dbClient, personId);
                // The reason text "Medical Question" selects only notes written by
                // UpdateMedicalQuestion, which stores the same text in txt_reason.
                medQuest.ContactDetails = GetContactDetails(encounterId, "Medical Question", dbClient, personId);
            }
            finally
            {
                // Closes the shared connection before the settings are loaded;
                // GetTelephoneCallSettings opens its own.
                dbClient.Dispose();
            }

            // The pick lists are reloaded on every detail read.
            medQuest.Settings = GetTelephoneCallSettings();

            return medQuest;
        }

        /// <summary>
        /// Gets the medication management settings for Telephone Medication Management (Refill Renewal).
        /// </summary>
        /// <returns>Telephone Medication Management settings (contact types, relationships, urgencies).</returns>
        public MedicationManagementSettings GetMedicationManagementSettings()
        {
            // Holds five lists; unlike the telephone call settings it has a notification list and
            // no appointment, specialty or call reason lists.
            var medMngtSettings = new MedicationManagementSettings();

            // One connection for all five list queries, disposed after the outer finally has run.
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver,
                Settings.MainDbConnectionString))
            {
                // Same master-list query as GetTelephoneCallSettings: only visible, undeleted
                // items, sorted by list_order and then description.
                const string sql = "SELECT mstr_list_item_desc,list_order FROM mstr_lists WHERE delete_ind ='N' AND show_in_emr_ind ='Y' AND mstr_list_type=@mstrListType ORDER BY list_order,mstr_list_item_desc";

                // Starts with the contact type list; each later type clears the list and adds a
                // new parameter.
                var parameters = new List<SmartParam>
                                 {
                                     new SmartParam("@mstrListType", "telephone_type")
                                 };

                // Created before the try, so the outer finally disposes it only once it exists.
                var smartDataTable = new SmartDataTable(sql, dbClient, parameters.ToArray());

                // Each later table has its own try/finally, so a failure in one list still
                // disposes the tables created before it.
                try
                {
                    // Get the contact types.
                    medMngtSettings.ContactTypes = GetMstrList(smartDataTable);

                    // Get the relationships.
                    parameters.Clear();
                    // Relationships; the update methods copy the chosen value into each note's
                    // ContactBy.
                    parameters.Add(new SmartParam("@mstrListType", "relationship"));
                    // Disposed by the finally directly after its list is read.
                    var smartDataTable1 = new SmartDataTable(sql, dbClient, parameters.ToArray());

                    try
                    {
                        // Reads the relationship list into the settings.
                        medMngtSettings.Relationships = GetMstrList(smartDataTable1);
                    }
                    finally
                    {
                        // Disposed even if reading the relationship list throws.
                        smartDataTable1.Dispose();
                    }

                    // Get the urgency list.
                    parameters.Clear();
                    // The urgency list type is written with a space, as in
                    // GetTelephoneCallSettings.
                    parameters.Add(new SmartParam("@mstrListType", "Call urgency"));
                    // Second inner table; disposed in its own finally.
                    var smartDataTable2 = new SmartDataTable(sql, dbClient, parameters.ToArray());

                    try
                    {
                        // Reads the urgency list.
                        medMngtSettings.UrgencyList = GetMstrList(smartDataTable2);
                    }
                    finally
                    {
                        // Disposed whether or not the read succeeded.
                        smartDataTable2.Dispose();
                    }

                    // Get the notification list.
                    parameters.Clear();
                    // Notification choices; the selected value is saved by
                    // UpdateMedicationManagement as txt_notification.
                    parameters.Add(new SmartParam("@mstrListType", "Patient_notification"));
                    // Third inner table.
                    var smartDataTable3 = new SmartDataTable(sql, dbClient, parameters.ToArray());

                    try
                    {
                        // Reads the notification list.
                        medMngtSettings.NotificationList = GetMstrList(smartDataTable3);
                    }
                    finally
                    {
                        // Disposed in its own finally.
                        smartDataTable3.Dispose();
                    }

                    // Get the priorities.
                    parameters.Clear();
                    // Priorities are loaded last here, while GetTelephoneCallSettings loads them
                    // third.
                    parameters.Add(new SmartParam("@mstrListType", "priority"));

                    // Fourth inner table.
                    var smartDataTable4 = new SmartDataTable(sql, dbClient, parameters.ToArray());

                    try
                    {
                        // Reads the priority list.
                        medMngtSettings.Priorities = GetMstrList(smartDataTable4);
                    }
                    finally
                    {
                        // Disposed in its own finally.
                        smartDataTable4.Dispose();
                    }
                }
                finally
                {
                    // The first table is disposed last, after all the inner tables.
                    smartDataTable.Dispose();
                }

                // Returned from inside the using, so the connection is disposed as the method
                // exits.
                return medMngtSettings;
            }
        }


        /// <summary>
        /// Gets Telephone Medication Management (Refill Renewal) details for the specified encounter.
        /// </summary>
        /// <param name="encounterId">The encounter ID of the desired call details.</param>
        /// <param name="personId">Identifies the person.</param>
        /// <returns>Medication management details for the specified encounter ID.</returns>
        public MedicationManagement GetMedicationManagementDetail(Guid encounterId, Guid personId)
        {
            // Refreshes the enterprise and practice filters that GetContactInfo uses.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            // Replaced by the mapped row below, so the Telephone_med_mngt_ row must already exist
            // from Add.
            var medMngt = new MedicationManagement { EncounterId = encounterId };
            // Shared by the call read, contact information and contact notes; disposed in the
            // finally.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                parameters.Add(new SmartParam("@encId", encounterId));

                // SqlMedMngt also brings in the sig descriptions, status and patient pharmacy
                // columns for this encounter.
                using (var smartDataTable = new SmartDataTable(SqlMedMngt, dbClient, parameters.ToArray()))
                {
                    // EntityHelper maps the joined columns into a MedicationManagement and the
                    // first mapped row is kept.
                    medMngt = new EntityHelper<MedicationManagement>(smartDataTable).FirstOrDefault();
                }

                // Contact information for the person in the current enterprise and practice.
                medMngt.ContactInfo = GetContactInfo(dbClient, personId);
                // Only notes whose txt_reason is exactly "Medication Management", the text
                // UpdateMedicationManagement writes.
                medMngt.ContactDetails = GetContactDetails(encounterId, "Medication Management", dbClient, personId);
            }
            finally
            {
                // Closed before the settings query opens a separate connection.
                dbClient.Dispose();
            }

            // Uses the medication management lists, not the general telephone call settings.
            medMngt.Settings = GetMedicationManagementSettings();

            return medMngt;
        }

        /// <summary>
        /// Gets an Outgoing Call and populates its values from the database.
        /// </summary>
        /// <param name="encounterId">The unique encounter ID</param>
        /// <param name="personId">The patient's ID</param>
        /// <returns>An Outgoing Call with its fields filled in.</returns>
        public OutgoingCall GetOutgoingCallDetail(Guid encounterId, Guid personId)
        {
            // Refreshes the enterprise and practice filters for the contact information lookup
            // below.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            // Replaced by the query result below; Add must already have created the
            // telephone_outgoing_ row.
            var outgoingCall = new OutgoingCall { EncounterId = encounterId };
            // One connection for the call row, contact information and notes.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                parameters.Add(new SmartParam("@encId", encounterId));

                // Only @encId is bound; personId is used by the contact lookups alone.
                using (var smartDataTable = new SmartDataTable(SqlOutgoingCall, dbClient, parameters.ToArray()))
                {
                    // Maps the first returned row into an OutgoingCall.
                    outgoingCall = new EntityHelper<OutgoingCall>(smartDataTable).FirstOrDefault();
                }

                // Fills ContactInfo for the person in the current enterprise and practice.
                outgoingCall.ContactInfo = GetContactInfo(dbClient, personId);
                // The reason text "Outgoing" must match what UpdateOutgoingCall stores on its
                // notes.
                outgoingCall.ContactDetails = GetContactDetails(encounterId, "Outgoing", dbClient, personId);
            }
            finally
            {
                // Disposes the shared connection before the settings are loaded.
                dbClient.Dispose();
            }

            // Outgoing calls reuse the general telephone call lists.
            outgoingCall.Settings = GetTelephoneCallSettings();

            return outgoingCall;
        }

        /// <summary>
        /// Gets Other Call details for the specified encounter.
        /// </summary>
        /// <param name="encounterId">The encounter ID of the desired call details.</param>
        /// <param name="personId">Identifies the person.</param>
        /// <returns>Other call details for the specified encounter ID.</returns>
        public OtherCall GetOtherCallDetail(Guid encounterId, Guid personId)
        {
            // Refreshes the ids used as contact information filters.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            // Overwritten by the mapped row; the telephoneother_ row must already exist.
            var otherCall = new OtherCall { EncounterId = encounterId };
            // Shared connection for the three reads below.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                parameters.Add(new SmartParam("@encId", encounterId));
                // Runs SqlOtherCall for the encounter.
                using (var smartDataTable = new SmartDataTable(SqlOtherCall, dbClient, parameters.ToArray()))
                {
                    // Maps the first returned row into an OtherCall.
                    otherCall = new EntityHelper<OtherCall>(smartDataTable).FirstOrDefault();
                }
                // Contact information for the person.
                otherCall.ContactInfo = GetContactInfo(dbClient, personId);
                // Reads only notes tagged "Other", the reason UpdateOtherCall writes.
                otherCall.ContactDetails = GetContactDetails(encounterId, "Other", dbClient, personId);
            }
            finally
            {
                // Disposes the shared connection.
                dbClient.Dispose();
            }

            // Other calls use the general telephone call settings.
            otherCall.Settings = GetTelephoneCallSettings();

            return otherCall;
        }

        /// <summary>
        /// Gets contact details by encounter id.
        /// </summary>
        /// <param name="encounterId">Identifies the encounter.</param>
        /// <param name="strReason">The reason.</param>
        /// <param name="personId">Identifies the person.</param>
        /// <returns>List of ContactDetail.</returns>
        public IEnumerable<ContactDetail> GetContactDetails(Guid encounterId, string strReason, Guid personId)
        {
            // Public entry that opens its own connection for the private overload.
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver,
                            Settings.MainDbConnectionString))
            {
                // The overload returns an array that is already filled, so the result stays usable
                // after the connection is disposed.
                return GetContactDetails(encounterId, strReason, dbClient, personId);
            }
        }

        /// <summary>
        /// Updates medical question.
        /// </summary>
        /// <param name="medQuest">Identifies the Contract.MedicalQuestion.</param>
        /// <returns>TelephoneCallResult</returns>
        public TelephoneCallResult UpdateMedicalQuestion(MedicalQuestion medQuest)
        {
            // Stays false, with no template id, when the UPDATE does not change exactly one row in
            // each of the two tables.
            var telephoneCallResult = new TelephoneCallResult { SuccessFlag = false };
            // A single connection carries the snapshot read, the update, the note inserts and the
            // template lookup.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                // The encounter id both finds the snapshot row and is the key the update uses.
                parameters.Add(new SmartParam("@encId", medQuest.EncounterId));

                // The snapshot must be read before the update runs. Read afterwards it would equal
                // the new values, and the comparison would report no changes.
                MedicalQuestion oldMedQuest = null;

                using (var smartDataTable = new SmartDataTable(SqlMedQuest, dbClient, parameters.ToArray()))
                {
                    // The comparison below dereferences this snapshot, so the row must exist
                    // before this method is called.
                    oldMedQuest = new EntityHelper<MedicalQuestion>(smartDataTable).FirstOrDefault();
                }

                // Writes the call row, flags the shared telephone_call_ row and updates edited
                // notes. It returns true only when both UPDATEs hit exactly one row.
                var updatedResult = UpdateMedicalQuestion(medQuest, dbClient);

                if (updatedResult)
                {
                    // Collects up to two notes: the free-text comment and one summary of changed
                    // actions.
                    var contactDetails = new List<ContactDetail>();
                    ContactDetail contactDetail = null;

                    // A non-blank comment is saved as its own note, untrimmed.
                    if (!string.IsNullOrWhiteSpace(medQuest.Comments))
                    {
                        // The new Guid becomes the note's seq_no in telephone_contact_, the key
                        // that UpdateTelephoneContact later matches on.
                        contactDetail = new ContactDetail();
                        contactDetail.UniqueId = Guid.NewGuid();
                        contactDetail.Comments = medQuest.Comments;
                        // ContactBy takes the relationship and Type takes the contact type;
                        // AddTelephoneContact stores them as txt_contact_by and txt_type.
                        contactDetail.ContactBy = medQuest.Relationship;
                        // The reason text is what GetContactDetails filters on when the call is
                        // shown again.
                        contactDetail.Reason = "Medical Question";
                        contactDetail.Type = medQuest.ContactType;
                        // TaskedTo is cut to 50 characters when the note is inserted.
                        contactDetail.TaskedTo = medQuest.TaskedTo;
                        contactDetails.Add(contactDetail);
                    }

                    // The first argument is the new values and the second is the snapshot.
                    // Swapping them would describe the change in reverse.
                    var medQuestionComments = GetMedQuestionComments(medQuest, oldMedQuest);

                    // An empty summary means no action was newly checked, newly completed or had
                    // its text changed, so no second note is written.
                    if (!string.IsNullOrWhiteSpace(medQuestionComments))
                    {
                        contactDetail = new ContactDetail();
                        contactDetail.UniqueId = Guid.NewGuid();
                        // Trimmed before storing, although GetMedQuestionComments already trims
                        // its result.
                        contactDetail.Comments = medQuestionComments.Trim();
                        contactDetail.ContactBy = medQuest.Relationship;
                        contactDetail.Reason = "Medical Question";
                        contactDetail.Type = medQuest.ContactType;
                        contactDetail.TaskedTo = medQuest.TaskedTo;
                        contactDetails.Add(contactDetail);
                    }

                    // Success now depends only on the note inserts. An empty note list counts as
                    // success.
                    telephoneCallResult.SuccessFlag = AddTelephoneContact(medQuest.EncounterId, contactDetails, dbClient, medQuest.PersonId);
                    // Looks up the template id by name; it is an empty string when no template has
                    // that name.
                    telephoneCallResult.TemplateId = GetTemplateId("telephone_med_quest", dbClient);
                    // Returning inside the try still runs the finally, so the connection is
                    // disposed.
                    return telephoneCallResult;
                }
            }
            finally
            {
                dbClient.Dispose();
            }

            // Reached only when the update failed; SuccessFlag is still false.
            return telephoneCallResult;
        }

        /// <summary>
        /// Updates the Medication Management (refill / renewal) details.
        /// </summary>
        /// <param name="medMngt">Identifies the Contract.MedicationManagement.</param>
        /// <returns>Telephone call result.</returns>
        public TelephoneCallResult UpdateMedicationManagement(MedicationManagement medMngt)
        {
            // Remains unsuccessful unless the call row and the shared row are each updated exactly
            // once.
            var telephoneCallResult = new TelephoneCallResult { SuccessFlag = false };
            // Shared by the snapshot, the update, the note inserts and the template lookup, and
            // disposed in the finally.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                // The encounter id is the key for both the snapshot and the update.
                parameters.Add(new SmartParam("@encId", medMngt.EncounterId));

                // Holds the values before the update, used to decide which medication lines
                // changed.
                MedicationManagement oldMedMngt = null;

                // Read before the update so the comparison sees the old values.
                using (var smartDataTable = new SmartDataTable(SqlMedMngt, dbClient, parameters.ToArray()))
                {
                    // The comparison dereferences this snapshot, so the row must already exist.
                    oldMedMngt = new EntityHelper<MedicationManagement>(smartDataTable).FirstOrDefault();
                }

                // Updates the call row and the sig descriptions, sets the renewal flag and status
                // on the shared row, then updates edited notes.
                var updatedResult = UpdateMedicationManagement(medMngt, dbClient);

                if (updatedResult)
                {
                    // Collects the free-text note plus one note per changed medication.
                    var contactDetails = new List<ContactDetail>();
                    ContactDetail contactDetail = null;

                    // A non-blank comment becomes its own note; unlike the medical question and
                    // other-call updates, no TaskedTo is set.
                    if (!string.IsNullOrWhiteSpace(medMngt.Comments))
                    {
                        // Its UniqueId becomes seq_no in telephone_contact_.
                        contactDetail = new ContactDetail();
                        contactDetail.UniqueId = Guid.NewGuid();
                        contactDetail.Comments = medMngt.Comments;
                        contactDetail.ContactBy = medMngt.Relationship;
                        // The reason must stay identical to the text GetMedicationManagementDetail
                        // reads.
                        contactDetail.Reason = "Medication Management";
                        contactDetail.Type = medMngt.ContactType;
                        contactDetails.Add(contactDetail);
                    }

                    // Returns up to six strings, one per medication slot that has something new to
                    // report.
                    var medMngtComments = GetMedMngtComments(medMngt, oldMedMngt);

                    // Each medication line becomes a separate note row rather than being joined
                    // into one comment.
                    foreach (var comment in medMngtComments)
                    {
                        // Blank strings are skipped, although GetMedMngtComments only adds
                        // non-blank ones.
                        if (!string.IsNullOrWhiteSpace(comment))
                        {
                            contactDetail = new ContactDetail();
                            contactDetail.UniqueId = Guid.NewGuid();
                            // Each line is trimmed before storing.
                            contactDetail.Comments = comment.Trim();
                            contactDetail.ContactBy = medMngt.Relationship;
                            contactDetail.Reason = "Medication Management";
                            contactDetail.Type = medMngt.ContactType;
                            contactDetails.Add(contactDetail);
                        }
                    }

                    // The result reflects the note inserts; an empty note list still counts as
                    // success.
                    telephoneCallResult.SuccessFlag = AddTelephoneContact(medMngt.EncounterId, contactDetails, dbClient, medMngt.PersonId);
                    // The template name here starts with a capital T, matching the table name used
                    // elsewhere for this call kind.
                    telephoneCallResult.TemplateId = GetTemplateId("Telephone_med_mngt", dbClient);

                    // Returning inside the try still disposes the connection in the finally.
                    return telephoneCallResult;
                }
            }
            finally
            {
                dbClient.Dispose();
            }
            
            // Only reached when the update did not succeed.
            return telephoneCallResult;
        }

        /// <summary>
        /// Updates an Outgoing Call with the new values in the specified Outgoing Call.
        /// </summary>
        /// <param name="outgoingCall">The contains the new information about the Outgoing Call.</param>
        /// <returns>An object containing information about whether the update was successful, 
        /// and the template ID.</returns>
        public TelephoneCallResult UpdateOutgoingCall(OutgoingCall outgoingCall)
        {
            // Unsuccessful unless both the outgoing row and the shared row are updated exactly
            // once.
            var telephoneCallResult = new TelephoneCallResult { SuccessFlag = false };
            // Shared connection for the snapshot, update, notes and template lookup.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                // Binds the encounter for the snapshot read.
                parameters.Add(new SmartParam("@encId", outgoingCall.EncounterId));

                // Get the current information about this call, so we know which fields have changed.
                OutgoingCall oldOutgoingCall = null;

                // Must run before the update below, or the snapshot would already hold the new
                // values.
                using (var smartDataTable = new SmartDataTable(SqlOutgoingCall, dbClient, parameters.ToArray()))
                {
                    // GetOutgoingCallComments dereferences this snapshot, so the row must exist.
                    oldOutgoingCall = new EntityHelper<OutgoingCall>(smartDataTable).FirstOrDefault();
                }

                // Writes the outgoing row, flags the shared row with status and updates edited
                // notes.
                var updatedResult = UpdateOutgoingCall(outgoingCall, dbClient);

                if (updatedResult)
                {
                    // Holds up to two notes: the comment and the newly checked actions.
                    var contactDetails = new List<ContactDetail>();
                    ContactDetail contactDetail = null;

                    // A non-blank comment is stored as a note of its own; outgoing notes carry no
                    // TaskedTo.
                    if (!string.IsNullOrWhiteSpace(outgoingCall.Comments))
                    {
                        contactDetail = new ContactDetail();
                        // The Guid becomes the note's seq_no.
                        contactDetail.UniqueId = Guid.NewGuid();
                        contactDetail.Comments = outgoingCall.Comments;
                        contactDetail.ContactBy = outgoingCall.Relationship;
                        // Tagged "Outgoing" so GetOutgoingCallDetail finds the note.
                        contactDetail.Reason = "Outgoing";
                        contactDetail.Type = outgoingCall.ContactType;
                        contactDetails.Add(contactDetail);
                    }

                    // Argument order is new values first, then the snapshot.
                    var outgoingCallComments = GetOutgoingCallComments(outgoingCall, oldOutgoingCall);

                    // Empty when no action checkbox went from unchecked to checked.
                    if (!string.IsNullOrWhiteSpace(outgoingCallComments))
                    {
                        contactDetail = new ContactDetail();
                        contactDetail.UniqueId = Guid.NewGuid();
                        // Trimmed and stored as a second note.
                        contactDetail.Comments = outgoingCallComments.Trim();
                        contactDetail.ContactBy = outgoingCall.Relationship;
                        contactDetail.Reason = "Outgoing";
                        contactDetail.Type = outgoingCall.ContactType;
                        contactDetails.Add(contactDetail);
                    }

                    // Success reflects the note inserts; an empty list counts as success.
                    telephoneCallResult.SuccessFlag = AddTelephoneContact(outgoingCall.EncounterId, contactDetails, dbClient, outgoingCall.PersonId);
                    // Template lookup by the name "telephone_outgoing"; empty when not found.
                    telephoneCallResult.TemplateId = GetTemplateId("telephone_outgoing", dbClient);

                    // The finally still disposes the connection on this early return.
                    return telephoneCallResult;
                }
            }
            finally
            {
                dbClient.Dispose();
            }

            // Reached only when the update failed.
            return telephoneCallResult;
        }

        /// <summary>
        /// Updates the Other Call details for the specified encounter.
        /// </summary>
        /// <param name="otherCall">Identifies the Contract.OtherCall.</param>
        /// <returns>Telephone call result.</returns>
        public TelephoneCallResult UpdateOtherCall(OtherCall otherCall)
        {
            // Stays false unless the other-call row and the shared row each change exactly once.
            var telephoneCallResult = new TelephoneCallResult { SuccessFlag = false };
            // One connection for snapshot, update, notes and template lookup.
            var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            try
            {
                var parameters = new List<SmartParam>();
                // Encounter key for the snapshot.
                parameters.Add(new SmartParam("@encId", otherCall.EncounterId));

                // Holds pre-update values for GetOtherCallComments.
                OtherCall oldOtherCall = null;

                // Read before the update so the comparison sees old values.
                using (var smartDataTable = new SmartDataTable(SqlOtherCall, dbClient, parameters.ToArray()))
                {
                    // Must exist, since the comparison reads its flags.
                    oldOtherCall = new EntityHelper<OtherCall>(smartDataTable).FirstOrDefault();
                }

                // Writes the numbered action columns, flags the shared row and updates edited
                // notes.
                var updatedResult = UpdateOtherCall(otherCall, dbClient);

                if (updatedResult)
                {
                    // Up to two notes: the comment and the action summary.
                    var contactDetails = new List<ContactDetail>();
                    ContactDetail contactDetail = null;

                    // A non-blank comment becomes a note, including who the call is tasked to.
                    if (!string.IsNullOrWhiteSpace(otherCall.Comments))
                    {
                        // New seq_no for the inserted note.
                        contactDetail = new ContactDetail();
                        contactDetail.UniqueId = Guid.NewGuid();
                        contactDetail.Comments = otherCall.Comments;
                        contactDetail.ContactBy = otherCall.Relationship;
                        // The reason text must match what GetOtherCallDetail filters on.
                        contactDetail.Reason = "Other";
                        contactDetail.Type = otherCall.ContactType;
                        // TaskedTo is truncated to 50 characters on insert.
                        contactDetail.TaskedTo = otherCall.TaskedTo;
                        contactDetails.Add(contactDetail);
                    }

                    // New values first, then the snapshot.
                    var otherCallComments = GetOtherCallComments(otherCall, oldOtherCall);

                    // Empty when no action or completion was newly checked and no checked action's
                    // text changed.
                    if (!string.IsNullOrWhiteSpace(otherCallComments))
                    {
                        contactDetail = new ContactDetail();
                        contactDetail.UniqueId = Guid.NewGuid();
                        // Trimmed summary stored as a second note.
                        contactDetail.Comments = otherCallComments.Trim();
                        contactDetail.ContactBy = otherCall.Relationship;
                        contactDetail.Reason = "Other";
                        contactDetail.Type = otherCall.ContactType;
                        contactDetail.TaskedTo = otherCall.TaskedTo;
                        contactDetails.Add(contactDetail);
                    }

                    // Success reflects the note inserts; no notes still counts as success.
                    telephoneCallResult.SuccessFlag = AddTelephoneContact(otherCall.EncounterId, contactDetails, dbClient, otherCall.PersonId);
                    // Template lookup by the name "telephoneother".
                    telephoneCallResult.TemplateId = GetTemplateId("telephoneother", dbClient);

                    // Early return; the connection is still disposed by the finally.
                    return telephoneCallResult;
                }
            }
            finally
            {
                dbClient.Dispose();
            }
            
            // Reached only when the update failed.
            return telephoneCallResult;
        }

        /// <summary>
        /// Add the telephone call.
        /// </summary>
        /// <param name="telephoneCall">Identifies the Contract.TelephoneCall.</param>
        /// <param name="smartTransactionId">The caller's transaction, or Guid.Empty for none.</param>
        /// <returns>Returns encounter id.</returns>
        public TelephoneCallResult Add(TelephoneCall telephoneCall, Guid smartTransactionId)
        {
            // SuccessFlag becomes true only when a known call kind is chosen and either its row
            // already exists or it is inserted here.
            var telephoneCallResult = new TelephoneCallResult { SuccessFlag = false };
            // With a transaction id, the caller's transactional client is used so these inserts
            // join that transaction. Otherwise a private connection is opened and disposed in the
            // finally.
            var dbClient = smartTransactionId != Guid.Empty ? SmartTransactionManager.GetDatabaseClient(smartTransactionId) : new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver,
                Settings.MainDbConnectionString);

            try
            {
                // Supplies the time-zone reference id stored with the created and modified
                // timestamps. Session must be set, because its time zone, ids and user id are read
                // directly here.
                var serverDateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow,
                    Session.TimeZone);

                // True only when this call inserts the shared telephone_call_ row. It gates the
                // view_history and template_audit inserts, so they are written once per encounter.
                var addedTelephoneCall = false;

                var parameters = new List<SmartParam>();
                // Checks for an existing shared row for this encounter.
                parameters.Add(new SmartParam("@encId", telephoneCall.EncounterId, ParameterDirection.Input));

                // Assigned again further down when checking the call-kind table.
                string sqlQuery = "SELECT enc_id FROM telephone_call_ WHERE enc_id = @encId";

                using (var smartDataTable = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                {
                    // The shared row is inserted only when missing, so the four call kinds on one
                    // encounter share a single telephone_call_ row.
                    if (smartDataTable.Count == 0)
                    {
                        // Rebuilt with the full set of values for the insert.
                        parameters.Clear();
                        parameters.Add(new SmartParam("@enterpriseId", Session.EnterpriseId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@practiceId", Session.PracticeId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@personId", telephoneCall.PersonId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@encId", telephoneCall.EncounterId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@createdBy", Session.UserId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@createTimeZone", serverDateTime.ReferenceId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@modifyTimeZone", serverDateTime.ReferenceId, ParameterDirection.Input));
                        // msg_date, mas_time and taken_by come from the call as given; only the
                        // audit timestamps use the database clock.
                        parameters.Add(new SmartParam("@msgDate", telephoneCall.CallDate, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@masTime", telephoneCall.CallTime, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@takenBy", telephoneCall.TakenBy, ParameterDirection.Input));

                        // { fn NOW() } is the ODBC escape for the database's current time and
                        // fills both create_timestamp and modify_timestamp.
                        dbClient.ExecuteNonQuery("INSERT INTO telephone_call_(enterprise_id, practice_id, person_id, enc_id, msg_date, mas_time, taken_by, created_by, " +
                                                 "create_timestamp, modified_by, modify_timestamp, create_timestamp_tz, modify_timestamp_tz ) VALUES" +
                                                 "(@enterpriseId, @practiceId, @personId, @encId, @msgDate, @masTime, @takenBy, @createdBy, " +
                                                 "{ fn NOW() }, @modifiedBy, { fn NOW() }, @createTimeZone, @modifyTimeZone)", parameters.ToArray());

                        // Marks the shared row as new for the audit inserts below.
                        addedTelephoneCall = true;
                    }
                }

                // Stays empty for a Reason that is none of the four kinds. The rest is then
                // skipped and the result stays unsuccessful, even if the shared row was just
                // inserted.
                var strTableName = string.Empty;

                // Each TemplateType maps to the table its Get and Update methods use, including
                // the capital T on the medication management table.
                if (telephoneCall.Reason == TemplateType.TelephoneMedQuest)
                {
                    strTableName = "telephone_med_quest_";
                }
                else if (telephoneCall.Reason == TemplateType.TelephoneMedMngt)
                {
                    strTableName = "Telephone_med_mngt_";
                }
                else if (telephoneCall.Reason == TemplateType.TelephoneOutgoing)
                {
                    strTableName = "telephone_outgoing_";
                }
                else if (telephoneCall.Reason == TemplateType.TelephoneOther)
                {
                    strTableName = "telephoneother_";
                }
                
                // Everything below runs only for one of the four known kinds.
                if (!string.IsNullOrWhiteSpace(strTableName))
                {
                    // Check whether there is existing call for the encounter.

                    parameters.Clear();
                    // Looks up the kind row for this encounter.
                    parameters.Add(new SmartParam("@encId", telephoneCall.EncounterId, ParameterDirection.Input));

                    // The table name is concatenated into the SQL, but it can only be one of the
                    // four fixed names chosen above.
                    sqlQuery = "SELECT enc_id FROM " + strTableName + " WHERE enc_id = @encId";

                    using (var smartDataTable = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
                    {
                        // An existing kind row counts as success. The method returns at once,
                        // skipping the inserts and the audit records even if the shared row was
                        // just added.
                        if (smartDataTable.Count > 0)
                        {
                            // Echoes the encounter id back to the caller.
                            telephoneCallResult.EncounterId = telephoneCall.EncounterId;
                            telephoneCallResult.SuccessFlag = true;
                            // The finally still runs and disposes a private connection.
                            return telephoneCallResult;
                        }
                    }

                    // The kind row is created holding only ownership and audit columns; the call's
                    // own fields are left for the Update methods.
                    parameters.Clear();
                    parameters.Add(new SmartParam("@enterpriseId", Session.EnterpriseId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@practiceId", Session.PracticeId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@personId", telephoneCall.PersonId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@encId", telephoneCall.EncounterId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@createdBy", Session.UserId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@createTimeZone", serverDateTime.ReferenceId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@modifyTimeZone", serverDateTime.ReferenceId, ParameterDirection.Input));

                    // Same shape of insert for all four kind tables, so each must have these ten
                    // columns.
                    dbClient.ExecuteNonQuery("INSERT INTO " + strTableName + " (enterprise_id, practice_id, person_id, enc_id, created_by, " +
                                            "create_timestamp, modified_by, modify_timestamp, create_timestamp_tz, modify_timestamp_tz ) VALUES (" +
                                            "@enterpriseId, @practiceId, @personId, @encId, @createdBy, " +
                                            "{ fn NOW() }, @modifiedBy, { fn NOW() }, @createTimeZone, @modifyTimeZone)", parameters.ToArray());

                    // Medication management also needs a telephone_med_prescribe_ row, because
                    // UpdateMedicationManagement updates its sig descriptions and SqlMedMngt joins
                    // to it.
                    if (telephoneCall.Reason == TemplateType.TelephoneMedMngt)
                    {
                        parameters.Clear();
                        parameters.Add(new SmartParam("@enterpriseId", Session.EnterpriseId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@practiceId", Session.PracticeId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@personId", telephoneCall.PersonId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@encId", telephoneCall.EncounterId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@createdBy", Session.UserId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@createTimeZone", serverDateTime.ReferenceId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@modifyTimeZone", serverDateTime.ReferenceId, ParameterDirection.Input));

                        // Inserted with audit columns only; the sig descriptions are filled in
                        // later by an update.
                        dbClient.ExecuteNonQuery("INSERT INTO telephone_med_prescribe_ (enterprise_id, practice_id, person_id, enc_id, created_by, " +
                                                "create_timestamp, modified_by, modify_timestamp, create_timestamp_tz, modify_timestamp_tz ) VALUES (" +
                                                "@enterpriseId, @practiceId, @personId, @encId, @createdBy, " +
                                                "{ fn NOW() }, @modifiedBy, { fn NOW() }, @createTimeZone, @modifyTimeZone)", parameters.ToArray());
                    }

                    // Create a template audit record only if the main row was newly added for this encounter,
                    // otherwise we don't want to create a duplicate row.

                    if (addedTelephoneCall)
                    {
                        // Template id for "telephone_call", as a string, or empty when no such
                        // template exists.
                        var templateId = GetTemplateId("telephone_call", dbClient);
                        // Replaced by the first category found below.
                        var categoryId = Guid.Empty;

                        // Find the cat ID.

                        parameters.Clear();
                        // The template id is bound as text for the object_name comparison.
                        parameters.Add(new SmartParam("@templateId", templateId, ParameterDirection.Input));

                        // Matches category assignments by template id or by the literal name,
                        // newest first, so the most recently created assignment wins.
                        using (var smartDataTable = new SmartDataTable("SELECT cat_id FROM view_cat_assign_mstr WHERE object_name = @templateId OR object_name = 'telephone_call' ORDER BY create_timestamp DESC", dbClient, parameters.ToArray()))
                        {
                            // Takes the first row's cat_id and parses it as a Guid; at least one
                            // assignment row must exist.
                            categoryId = new Guid(smartDataTable[0]["cat_id"].ToString());
                        }
                        
                        // Create the view_history row.

                        parameters.Clear();
                        // Each history row gets a new Guid key.
                        parameters.Add(new SmartParam("@historyId", Guid.NewGuid(), ParameterDirection.Input));
                        parameters.Add(new SmartParam("@personId", telephoneCall.PersonId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@encId", telephoneCall.EncounterId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@catId", categoryId, ParameterDirection.Input));
                        // Object type "T" is stored with the template id as the object id.
                        parameters.Add(new SmartParam("@objectType", "T", ParameterDirection.Input));
                        parameters.Add(new SmartParam("@objectId", templateId, ParameterDirection.Input));
                        // The encounter timestamp comes from the caller's TelephoneCall, not from
                        // the database clock.
                        parameters.Add(new SmartParam("@encTimestamp", telephoneCall.EncounterTimestamp, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@enterpriseId", Session.EnterpriseId, ParameterDirection.Input));
                        parameters.Add(new SmartParam("@practiceId", Session.PracticeId, ParameterDirection.Input));
                        // The same time-zone reference id used for the audit columns is stored as
                        // the encounter's time zone.
                        parameters.Add(new SmartParam("@encounterTimeZone", serverDateTime.ReferenceId, ParameterDirection.Input));

                        // Adds one view_history row linking the encounter to the template and its
                        // category.
                        dbClient.ExecuteNonQuery("INSERT INTO view_history (view_history_id, person_id, enc_id, cat_id," +
                                            "object_type,object_id,enc_timestamp,enterprise_id,practice_id,enc_timestamp_tz ) VALUES" +
                                            "(@historyId, @personId, @encId, @catId, @objectType, @objectId, @encTimestamp, @enterpriseId, @practiceId, @encounterTimeZone)", parameters.ToArray());

                        // Fill the template_audit record.

                        var procParameters = new List<SmartParam> {
                            new SmartParam("@enterprise_id", Session.EnterpriseId, DBCommand.DbDataTypes.SqlTypeChar, ParameterDirection.Input),
                            new SmartParam("@practice_id", Session.PracticeId, DBCommand.DbDataTypes.SqlTypeChar, ParameterDirection.Input),
                            new SmartParam("@person_id", telephoneCall.PersonId, DBCommand.DbDataTypes.SqlTypeUniqueIdentifier, ParameterDirection.Input),
                            new SmartParam("@enc_id", telephoneCall.EncounterId, DBCommand.DbDataTypes.SqlTypeUniqueIdentifier, ParameterDirection.Input),
                            new SmartParam("@created_by", Session.UserId, DBCommand.DbDataTypes.SqlTypeInt, ParameterDirection.Input),
                            new SmartParam("@create_timestamp", DateTime.Now, DBCommand.DbDataTypes.SqlTypeDateTime, ParameterDirection.Input),
                            new SmartParam("@modified_by", Session.UserId, DBCommand.DbDataTypes.SqlTypeInt, ParameterDirection.Input),
                            new SmartParam("@modify_timestamp", DateTime.Now, DBCommand.DbDataTypes.SqlTypeDateTime, ParameterDirection.Input),
                            new SmartParam("@template_id", templateId, DBCommand.DbDataTypes.SqlTypeInt, ParameterDirection.Input),
                            new SmartParam("@parent_template_id", 0, DBCommand.DbDataTypes.SqlTypeInt, ParameterDirection.Input),
                            new SmartParam("@template_type", "medical_records", DBCommand.DbDataTypes.SqlTypeVarChar, ParameterDirection.Input)
                        };

                        // Unlike the other inserts, these timestamps come from DateTime.Now on
                        // this process rather than from the database clock. The string template id
                        // is sent as an integer parameter, the parent template is 0 and the type
                        // is "medical_records".
                        dbClient.ExecuteNonQuery("INSERT INTO template_audit " +
                                                "(enterprise_id, practice_id, person_id, enc_id, created_by, " +
                                                "create_timestamp, modified_by, modify_timestamp, " +
                                                "template_id, parent_template_id, template_type) " +
                                                "VALUES " +
                                                "(@enterprise_id, @practice_id, @person_id, @enc_id, @created_by, " +
                                                "@create_timestamp, @modified_by, @modify_timestamp, " +
                                                "@template_id, @parent_template_id, @template_type)", procParameters.ToArray());
                    }

                    // Reached after inserting the kind row, with or without the audit records.
                    telephoneCallResult.EncounterId = telephoneCall.EncounterId;
                    // Marks success; every earlier insert has already been executed.
                    telephoneCallResult.SuccessFlag = true;
                }
            }
            finally
            {
                // A transaction's client is closed by its commit or rollback.
                if (smartTransactionId == Guid.Empty)
                    dbClient.Dispose();
            }

            // Still unsuccessful here only when the Reason matched none of the four kinds.
            return telephoneCallResult;
        }


        #region private methods

        // Add the contact details to the telephone_contact_ table
        // for the specified encounter.
        private bool AddTelephoneContact(Guid encounterId, List<ContactDetail> contactDetails, DatabaseClient dbClient, Guid personId)
        {
            // Null or empty input returns true without touching the database, so an update with
            // nothing to note still succeeds.
            if (contactDetails == null || contactDetails.Count == 0)
            {
                return true;
            }

            // Gives the time-zone reference id for both the create and the modify timestamp
            // columns.
            var serverDateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow,
                Session.TimeZone);

            // One insert per note. seq_no receives the ContactDetail's UniqueId, which is the key
            // UpdateTelephoneContact matches on. Both timestamps come from { fn NOW() } on the
            // database.
            const string insertStatement =
                "INSERT INTO telephone_contact_ (enterprise_id, practice_id, person_id, enc_id, seq_no, created_by, create_timestamp, modified_by, modify_timestamp, " +
                "create_timestamp_tz, modify_timestamp_tz, comments, contactDate,contactTime,employee,mt,txt_contact_by,txt_reason,txt_type, txt_tasked_to) " +
                "VALUES(@enterpriseId, @practiceId, @personId, @encId, @seqNo, @createdBy, { fn NOW() }," +
                "@modifiedBy, { fn NOW() },@createTimestampTz,@modifyTimestampTz, @comments,@contactDate,@contactTime,@employee,@mt,@contactBy,@txtReason,@type, @tasked_to)";

            // Rebuilt for each note, since each note has its own seq_no and text.
            List<SmartParam> parameters = null;

            // Notes are inserted in list order. The method returns false at the first insert that
            // reports no rows and does not try the notes after it.
            for (var index = 0; index < contactDetails.Count; index++)
            {
                parameters = new List<SmartParam>();
                // Enterprise, practice and user come from Session, not from the m_ fields.
                parameters.Add(new SmartParam("@enterpriseId", Session.EnterpriseId, ParameterDirection.Input));
                parameters.Add(new SmartParam("@practiceId", Session.PracticeId, ParameterDirection.Input));
                parameters.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
                parameters.Add(new SmartParam("@encId", encounterId, ParameterDirection.Input));
                parameters.Add(new SmartParam("@createdBy", Session.UserId, ParameterDirection.Input));
                parameters.Add(new SmartParam("@createTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                parameters.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                parameters.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                // The contact date is stored as eight digits, year then month then day, from this
                // process's local clock.
                parameters.Add(new SmartParam("@contactDate", DateTime.Now.ToString("yyyyMMdd"), ParameterDirection.Input));
                // ToShortTimeString follows the current culture, so the stored text depends on the
                // server's culture settings.
                parameters.Add(new SmartParam("@contactTime", DateTime.Now.ToShortTimeString(), ParameterDirection.Input));

                // The current user must be in the cached user list, because its name parts are
                // read directly. The lookup is repeated for every note.
                var user = ListCache.Lists.Users.FirstOrDefault(usr => usr.UserId == Session.UserId);
                // Builds the employee name stored with the note from last name, first name and
                // middle initial.
                var employee = Formatter.ToFullName(user.LastName, user.FirstName, user.MiddleInitial);
                
                parameters.Add(new SmartParam("@employee", employee, ParameterDirection.Input));
                // mt is the 24-hour time. DateTime.Now is read separately for the date, the short
                // time and mt, so the three can straddle a second or day boundary.
                parameters.Add(new SmartParam("@mt", DateTime.Now.ToString("HH:mm:ss"), ParameterDirection.Input));
                // Binds the UniqueId as the note's sequence key.
                parameters.Add(new SmartParam("@seqNo", contactDetails[index].UniqueId, ParameterDirection.Input));
                // Comments are sent exactly as given, with no null substitution.
                parameters.Add(new SmartParam("@comments", contactDetails[index].Comments, ParameterDirection.Input));
                // Null text fields are sent as empty strings.
                parameters.Add(new SmartParam("@contactBy", contactDetails[index].ContactBy ?? "", ParameterDirection.Input));
                parameters.Add(new SmartParam("@txtReason", contactDetails[index].Reason ?? "", ParameterDirection.Input));
                parameters.Add(new SmartParam("@type", contactDetails[index].Type ?? "", ParameterDirection.Input));
                // TaskedTo is cut to its first 50 characters. TruncateToSize returns null for
                // null, which then becomes an empty string.
                parameters.Add(new SmartParam("@tasked_to", TruncateToSize(contactDetails[index].TaskedTo, 50) ?? "", ParameterDirection.Input));

                // Each note is a separate statement on the shared connection.
                var recordsInserted = dbClient.ExecuteNonQuery(insertStatement, parameters.ToArray());

                // Zero rows (or a negative count) is treated as failure.
                if (recordsInserted <= 0)
                {
                    return false;
                }
            }

            // Every note was inserted.
            return true;
        }

        // Get contact informaton by person id.
        // The person table and patient table are being queried.
        // Returns ContactInformation.
        private ContactInformation GetContactInfo(DatabaseClient dbClient, Guid personId)
        {
            // Reads phone numbers and email from person with the NOLOCK hint, plus the cell phone
            // from patient_. The WHERE tests patient_ columns, so only a person with a patient_
            // row in the current enterprise and practice gives a result.
            const string sqlQuery = "SELECT person.home_phone, person.day_phone, person.day_phone_ext, person.alt_phone, person.alt_phone_ext, person.email_address, " +
                                    "patient_.cell_phone FROM person (NOLOCK) LEFT OUTER JOIN patient_ on patient_.person_id = person.person_id " +
                                    "WHERE person.person_id = @personId AND patient_.enterprise_id = @enterpriseId AND patient_.practice_id = @practiceId";

            var parameters = new List<SmartParam>();
            // These fields must already hold the current ids; the public detail methods refresh
            // them from Session before calling here.
            parameters.Add(new SmartParam("@enterpriseId", m_enterpriseId));
            parameters.Add(new SmartParam("@practiceId", m_practiceId));
            // personId selects the person row.
            parameters.Add(new SmartParam("@personId", personId));

            ContactInformation telephoneContactInfo = null;

            using (var smartDataTable = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
            {
                // The first mapped row, or the type's default when the person has no row in this
                // practice.
                telephoneContactInfo = new EntityHelper<ContactInformation>(smartDataTable).FirstOrDefault();
            }

            // Returned as-is to the detail methods, which assign it to ContactInfo.
            return telephoneContactInfo;
        }

        // Get contact details.
        private IEnumerable<ContactDetail> GetContactDetails(Guid encounterId, string strReason, DatabaseClient dbClient, Guid personId)
        {
            // Notes for one encounter and person whose txt_reason equals the given text exactly,
            // most recently modified first.
            const string sqlQuery = "SELECT ex.seq_no, ex.contactDate, ex.contactTime, ex.txt_reason, ex.txt_type, ex.txt_contact_by, ex.employee, ex.comments, ex.txt_tasked_to FROM telephone_contact_ ex WHERE ex.enc_id = @encId AND ex.person_id = @personId AND (ex.txt_reason=@txtReason) ORDER BY ex.modify_timestamp DESC";

            var parameters = new List<SmartParam>();
            parameters.Add(new SmartParam("@encId", encounterId));
            parameters.Add(new SmartParam("@personId", personId));
            // The reason text is bound as a parameter, for example "Outgoing" for outgoing calls.
            parameters.Add(new SmartParam("@txtReason", strReason));

            ContactDetail[] telephoneCallResult = null;

            using (var smartDataTable = new SmartDataTable(sqlQuery, dbClient, parameters.ToArray()))
            {
                // Copied into an array before the table is disposed, so callers can enumerate it
                // after the connection closes.
                telephoneCallResult = new EntityHelper<ContactDetail>(smartDataTable).ToArray();
            }

            // Notes in most-recently-modified order.
            return telephoneCallResult;
        }

        // Gets the template ID for the specified template name.
        private string GetTemplateId(string templateName, DatabaseClient dbClient)
        {
            // Looks up a template by exact name.
            var parameters = new List<SmartParam>();
            parameters.Add(new SmartParam("@templateName", templateName, ParameterDirection.Input));

            // Returned unchanged when no template has this name.
            var templateId = string.Empty;

            // When several templates share the name, the first row returned is used; there is no
            // ORDER BY.
            using (SmartDataTable smartDataTable = new SmartDataTable("SELECT template_id FROM templates where " +
                "template_name = @templateName", dbClient, parameters.ToArray()))
            {
                // Guards the read when no template matches.
                if (smartDataTable.Count > 0)
                {
                    // The id is returned as text; callers store it on the result or bind it as a
                    // parameter.
                    templateId = smartDataTable[0]["template_id"].ToString();
                }
            }

            // Either the id text or an empty string.
            return templateId;
        }

        // Update the contact information.
        private bool UpdateTelephoneContact(IEnumerable<ContactDetail> contactDetails, DatabaseClient dbClient)
        {
            // Null means there are no edited notes to save; it counts as success.
            if (contactDetails == null)
            {
                return true;
            }

            // Once a note update fails this stays false, but the loop keeps updating the rest. The
            // Update... methods in this class do not read this result.
            var returnValue = true;

            // Supplies the time-zone reference for modify_timestamp_tz.
            var serverDateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);

            // Rewrites a note's text, date, times, type and contact-by, keyed by seq_no. Reason
            // and TaskedTo are not changed.
            const string updateStatement =
                "UPDATE telephone_contact_ SET comments = @comments, contactDate = @contactDate, contactTime = @contactTime, mt = @militaryTime, txt_type = @type, txt_contact_by = @contactBy, " +
                "modified_by = @modifiedBy, modify_timestamp = { fn NOW() }, modify_timestamp_tz = @modifyTimestampTz WHERE seq_no = @seqNo ";

            // Reused for each note; cleared before each update.
            var parameters = new List<SmartParam>();

            foreach (var contactDetail in contactDetails)
            {
                // Only notes with a non-blank MilitaryTime are updated; the others are left
                // untouched.
                if (!string.IsNullOrWhiteSpace(contactDetail.MilitaryTime))
                {
                    parameters.Clear();
                    parameters.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                    // The UniqueId the note was inserted with finds the row.
                    parameters.Add(new SmartParam("@seqNo", contactDetail.UniqueId, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@comments", contactDetail.Comments, ParameterDirection.Input));
                    // ContactDate and ContactTime are written as the caller supplies them, not
                    // regenerated from the clock.
                    parameters.Add(new SmartParam("@contactDate", contactDetail.ContactDate, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@contactTime", contactDetail.ContactTime, ParameterDirection.Input));
                    parameters.Add(new SmartParam("@militaryTime", contactDetail.MilitaryTime, ParameterDirection.Input));
                    // Null type and contact-by become empty strings.
                    parameters.Add(new SmartParam("@type", contactDetail.Type ?? "", ParameterDirection.Input));
                    parameters.Add(new SmartParam("@contactBy", contactDetail.ContactBy ?? "", ParameterDirection.Input));

                    // One UPDATE per edited note.
                    var recordsUpdated = dbClient.ExecuteNonQuery(updateStatement, parameters.ToArray());

                    // Zero rows means no note had this seq_no.
                    if (recordsUpdated == 0)
                    {
                        returnValue = false;
                    }
                }
            }

            // True only if every edited note matched a row.
            return returnValue;
        }

        // Update the Medical Question.
        private bool UpdateMedicalQuestion(MedicalQuestion medQuest, DatabaseClient dbClient)
        {
            // Provides the time-zone reference for both the call row and the shared row.
            var serverDateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow,
                Session.TimeZone);

            // These columns are written on every update: the audit columns, the preferred contact,
            // the seven action checkboxes and their seven completion checkboxes.
            var queryString = " modified_by=@modifiedBy , modify_timestamp={ fn NOW() }, modify_timestamp_tz=@modifyTimestampTz, opt_preferred_contact=@optPreferredContact, " +
                             " chk_sched_appt=@chkSchedAppt , chk_referral=@chkReferral, chk_new_med=@chkNewMed, " +
                             " chk_adjust_med=@chkAdjustMed, chk_send_results=@chkSendResults, chk_counsel_pt=@chkCounselPt, " +
                             " chk_other_action=@chkOtherAction, chk_com_appt=@chkComAppt, chk_com_referral=@chkComReferral, chk_com_new_med=@chkComNewMed, " +
                             " chk_com_adjust=@chkComAdjust, chk_com_send_res=@chkComSendRes, chk_com_counsel=@chkComCounsel," +
                             " chk_com_other=@chkComOther ";

            // Parameters are added alongside the SET clauses so each placeholder in queryString
            // has a value.
            var param = new List<SmartParam>();
            param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
            param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
            // Sent as given, even when null.
            param.Add(new SmartParam("@optPreferredContact", medQuest.OptPreferredContact, ParameterDirection.Input));

            // The optional columns below are written only when the property is non-null. Null
            // leaves the stored value alone; an empty string overwrites it.
            if (medQuest.ContactType != null)
            {
                queryString += ", txt_contact_type=@contactType ";
                param.Add(new SmartParam("@contactType", medQuest.ContactType, ParameterDirection.Input));
            }

            if (medQuest.CallDate != null)
            {
                // Column names are not case sensitive here, so txt_call_Date updates the same
                // column SqlMedQuest reads as txt_call_date.
                queryString += ", txt_call_Date=@callDate ";
                param.Add(new SmartParam("@callDate", medQuest.CallDate, ParameterDirection.Input));
            }

            if (medQuest.CallTime != null)
            {
                queryString += ", txt_call_time=@callTime ";
                // Call time follows the same null-means-unchanged rule.
                param.Add(new SmartParam("@callTime", medQuest.CallTime, ParameterDirection.Input));
            }

            if (medQuest.ChkPatient != null)
            {
                queryString += ", chk_patient=@chkPatient ";
                // The caller checkbox follows the same rule.
                param.Add(new SmartParam("@chkPatient", medQuest.ChkPatient, ParameterDirection.Input));
            }

            if (medQuest.Name != null)
            {
                queryString += ", txt_name=@name ";
                // Name follows the same rule.
                param.Add(new SmartParam("@name", medQuest.Name, ParameterDirection.Input));
            }

            if (medQuest.Relationship != null)
            {
                queryString += ", txt_relationship=@relationship ";
                // Relationship follows the same rule.
                param.Add(new SmartParam("@relationship", medQuest.Relationship, ParameterDirection.Input));
            }

            if (medQuest.Urgency != null)
            {
                queryString += ", txt_urgency=@urgency ";
                // Urgency follows the same rule.
                param.Add(new SmartParam("@urgency", medQuest.Urgency, ParameterDirection.Input));
            }

            if (medQuest.PhoneOther != null)
            {
                queryString += ", txt_phone_other=@phoneOther ";
                // Other phone follows the same rule.
                param.Add(new SmartParam("@phoneOther", medQuest.PhoneOther, ParameterDirection.Input));
            }

            if (medQuest.PhoneOtherExt != null)
            {
                queryString += ", txt_phone_other_ext=@extPhoneOther ";
                // Other phone extension follows the same rule.
                param.Add(new SmartParam("@extPhoneOther", medQuest.PhoneOtherExt, ParameterDirection.Input));
            }

            if (medQuest.TaskPriority != null)
            {
                queryString += ", txt_task_priority=@taskPriority ";
                // Task priority follows the same rule.
                param.Add(new SmartParam("@taskPriority", medQuest.TaskPriority, ParameterDirection.Input));
            }

            if (medQuest.TaskedTo != null)
            {
                queryString += ", txt_tasked_to=@taskedTo ";
                // Non-null TaskedTo is cut to 50 characters before it is stored.
                param.Add(new SmartParam("@taskedTo", TruncateToSize(medQuest.TaskedTo, 50), ParameterDirection.Input));
            }

            // Checkbox values are sent as given, matching the fixed SET clauses above.
            param.Add(new SmartParam("@chkSchedAppt", medQuest.ChkSchedAppt, ParameterDirection.Input));
            param.Add(new SmartParam("@chkReferral", medQuest.ChkReferral, ParameterDirection.Input));
            param.Add(new SmartParam("@chkNewMed", medQuest.ChkNewMed, ParameterDirection.Input));
            param.Add(new SmartParam("@chkAdjustMed", medQuest.ChkAdjustMed, ParameterDirection.Input));
            param.Add(new SmartParam("@chkSendResults", medQuest.ChkSendResults, ParameterDirection.Input));
            param.Add(new SmartParam("@chkCounselPt", medQuest.ChkCounselPt, ParameterDirection.Input));
            param.Add(new SmartParam("@chkOtherAction", medQuest.ChkOtherAction, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComAppt", medQuest.ChkComAppt, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComReferral", medQuest.ChkComReferral, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComNewMed", medQuest.ChkComNewMed, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComAdjust", medQuest.ChkComAdjust, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComSendRes", medQuest.ChkComSendRes, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComCounsel", medQuest.ChkComCounsel, ParameterDirection.Input));
            // All fourteen checkbox parameters are bound on every update.
            param.Add(new SmartParam("@chkComOther", medQuest.ChkComOther, ParameterDirection.Input));

            // Each action's text column is written only while its checkbox is "y" in any letter
            // case; an unchecked action keeps its old text. The seven action flags must be
            // non-null here because ToLower is called on them.
            if (medQuest.ChkSchedAppt.ToLower() == "y")
            {
                queryString += ", txt_appt_when=@txtApptWhen ";
                // A null text is stored as an empty string.
                param.Add(new SmartParam("@txtApptWhen", medQuest.ApptWhen ?? "", ParameterDirection.Input));
            }
            // With ChkReferral "N", txt_send_ref is left as it was.
            if (medQuest.ChkReferral.ToLower() == "y")
            {
                queryString += ", txt_send_ref=@txtSendRef ";
                param.Add(new SmartParam("@txtSendRef", medQuest.SendRef ?? "", ParameterDirection.Input));
            }
            // The new medication text is written only while that action is checked.
            if (medQuest.ChkNewMed.ToLower() == "y")
            {
                queryString += ", txt_new_med=@txtNewMed ";
                param.Add(new SmartParam("@txtNewMed", medQuest.NewMed ?? "", ParameterDirection.Input));
            }
            // The medication adjustment text is written only while that action is checked.
            if (medQuest.ChkAdjustMed.ToLower() == "y")
            {
                queryString += ", txt_adjust_med=@txtAdjustMed ";
                param.Add(new SmartParam("@txtAdjustMed", medQuest.AdjustMed ?? "", ParameterDirection.Input));
            }
            // Test results text goes to txt_test_resul.
            if (medQuest.ChkSendResults.ToLower() == "y")
            {
                queryString += ", txt_test_resul=@txtTestResul ";
                param.Add(new SmartParam("@txtTestResul", medQuest.TestResul ?? "", ParameterDirection.Input));
            }
            // Patient counselling text is written only while that action is checked.
            if (medQuest.ChkCounselPt.ToLower() == "y")
            {
                queryString += ", txt_counsel_pt=@txtCounselPt ";
                param.Add(new SmartParam("@txtCounselPt", medQuest.CounselPt ?? "", ParameterDirection.Input));
            }
            // The other action's text is stored in txt_other.
            if (medQuest.ChkOtherAction.ToLower() == "y")
            {
                queryString += ", txt_other=@txtOther ";
                param.Add(new SmartParam("@txtOther", medQuest.OtherAction ?? "", ParameterDirection.Input));
            }

            // queryString always starts with the fixed columns, so the SET list is never empty.
            var sqlQuery = "UPDATE telephone_med_quest_ SET " + queryString + " WHERE enc_id=@encId";
            // Added last, as the key of the WHERE clause.
            param.Add(new SmartParam("@encId", medQuest.EncounterId, ParameterDirection.Input));

            // All parameters are sent together.
            var recordsUpdated = dbClient.ExecuteNonQuery(sqlQuery, param.ToArray());

            // Exactly one row must change; zero (no row for the encounter) or more than one fails
            // the update.
            if (recordsUpdated == 1)
            {
                // Marks the shared row with chk_med_quest_dp 'y' and stores the medical question
                // status.
                const string query = "UPDATE telephone_call_ SET chk_med_quest_dp = 'y', opt_medquest_status = @medquestStatus, modified_by = @modifiedBy, modify_timestamp = { fn NOW() }, " +
                                    "modify_timestamp_tz = @modifyTimestampTz  WHERE enc_id = @encId";

                // Reused for the shared-row update with only its four values.
                param.Clear();
                param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                param.Add(new SmartParam("@encId", medQuest.EncounterId, ParameterDirection.Input));
                // The status is taken from ChkMedQuestStatus.
                param.Add(new SmartParam("@medquestStatus", medQuest.ChkMedQuestStatus, ParameterDirection.Input));

                var countRecords = dbClient.ExecuteNonQuery(query, param.ToArray());

                // The shared row must also change exactly once before success is reported.
                if (countRecords == 1)
                {
                    // Saves notes the user edited; its result is not checked.
                    UpdateTelephoneContact(medQuest.ContactDetails, dbClient);
                    return true;
                }
            }

            // Either UPDATE missed its row.
            return false;
        }

        // Get the comments for the Medical Question Call.
        private string GetMedQuestionComments(MedicalQuestion updatedMedQuest, MedicalQuestion medQuest)
        {
            // Up to seven sentences are added, in a fixed order, each ending with ". ".
            var comments = string.Empty;

            // An action is reported when its box is newly checked, when its completion box is
            // newly checked, or when it is checked and its text changed. A null old flag counts as
            // unchecked. Text is compared exactly, but flags ignore letter case. The new flags
            // must be non-null.
            if ((updatedMedQuest.ChkSchedAppt.ToLower() == "y" && (medQuest.ChkSchedAppt == null ||
                (medQuest.ChkSchedAppt != null && medQuest.ChkSchedAppt.ToLower() != "y"))) ||
                (updatedMedQuest.ChkComAppt.ToLower() == "y" && (medQuest.ChkComAppt == null ||
                (medQuest.ChkComAppt != null && medQuest.ChkComAppt.ToLower() != "y")) ||
                updatedMedQuest.ChkSchedAppt.ToLower() == "y" && updatedMedQuest.ApptWhen != medQuest.ApptWhen))
            {
                // For example, old ChkSchedAppt "N", new "Y", ApptWhen "2 weeks" and ChkComAppt
                // "N" give "Schedule appointment: 2 weeks. ".
                comments = "Schedule appointment: " + updatedMedQuest.ApptWhen;
                // If the completion box is checked, " - completed" is added, whether or not it
                // just changed.
                if (updatedMedQuest.ChkComAppt.ToLower() == "y")
                {
                    // Gives "Schedule appointment: 2 weeks - completed. " for the example above.
                    comments += " - completed";
                }
                // Each sentence ends with ". "; the final trim removes the last space.
                comments += ". ";
            }
            // The referral uses the same three-way rule with ChkReferral, ChkComReferral and
            // SendRef.
            if ((updatedMedQuest.ChkReferral.ToLower() == "y" && (medQuest.ChkReferral == null ||
                (medQuest.ChkReferral != null && medQuest.ChkReferral.ToLower() != "y"))) ||
                (updatedMedQuest.ChkComReferral.ToLower() == "y" && (medQuest.ChkComReferral == null ||
                (medQuest.ChkComReferral != null && medQuest.ChkComReferral.ToLower() != "y")) ||
                updatedMedQuest.ChkReferral.ToLower() == "y" && updatedMedQuest.SendRef != medQuest.SendRef))
            {
                // Appended with +=, after any appointment sentence.
                comments += "Send referral: " + updatedMedQuest.SendRef;
                if (updatedMedQuest.ChkComReferral.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // The new medication order follows the same rule with ChkNewMed, ChkComNewMed and
            // NewMed.
            if ((updatedMedQuest.ChkNewMed.ToLower() == "y" && (medQuest.ChkNewMed == null ||
                (medQuest.ChkNewMed != null && medQuest.ChkNewMed.ToLower() != "y"))) ||
                (updatedMedQuest.ChkComNewMed.ToLower() == "y" && (medQuest.ChkComNewMed == null ||
                (medQuest.ChkComNewMed != null && medQuest.ChkComNewMed.ToLower() != "y")) ||
                updatedMedQuest.ChkNewMed.ToLower() == "y" && updatedMedQuest.NewMed != medQuest.NewMed))
            {
                // Reports the new medication order text.
                comments += "Place new medication order: " + updatedMedQuest.NewMed;
                if (updatedMedQuest.ChkComNewMed.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // The medication adjustment follows the same rule with ChkAdjustMed and ChkComAdjust.
            if ((updatedMedQuest.ChkAdjustMed.ToLower() == "y" && (medQuest.ChkAdjustMed == null ||
                (medQuest.ChkAdjustMed != null && medQuest.ChkAdjustMed.ToLower() != "y"))) ||
                (updatedMedQuest.ChkComAdjust.ToLower() == "y" && (medQuest.ChkComAdjust == null ||
                (medQuest.ChkComAdjust != null && medQuest.ChkComAdjust.ToLower() != "y")) ||
                updatedMedQuest.ChkAdjustMed.ToLower() == "y" && updatedMedQuest.AdjustMed != medQuest.AdjustMed))
            {
                // Reports the medication adjustment text.
                comments += "Adjust medication: " + updatedMedQuest.AdjustMed;
                if (updatedMedQuest.ChkComAdjust.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // Test results use ChkSendResults, ChkComSendRes and TestResul.
            if ((updatedMedQuest.ChkSendResults.ToLower() == "y" && (medQuest.ChkSendResults == null ||
                (medQuest.ChkSendResults != null && medQuest.ChkSendResults.ToLower() != "y"))) ||
                (updatedMedQuest.ChkComSendRes.ToLower() == "y" && (medQuest.ChkComSendRes == null ||
                (medQuest.ChkComSendRes != null && medQuest.ChkComSendRes.ToLower() != "y")) ||
                updatedMedQuest.ChkSendResults.ToLower() == "y" && updatedMedQuest.TestResul != medQuest.TestResul))
            {
                // Reports the test result text.
                comments += "Send test result(s): " + updatedMedQuest.TestResul;
                if (updatedMedQuest.ChkComSendRes.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // Patient counselling uses ChkCounselPt, ChkComCounsel and CounselPt.
            if ((updatedMedQuest.ChkCounselPt.ToLower() == "y" && (medQuest.ChkCounselPt == null ||
                (medQuest.ChkCounselPt != null && medQuest.ChkCounselPt.ToLower() != "y"))) ||
                (updatedMedQuest.ChkComCounsel.ToLower() == "y" && (medQuest.ChkComCounsel == null ||
                (medQuest.ChkComCounsel != null && medQuest.ChkComCounsel.ToLower() != "y")) ||
                updatedMedQuest.ChkCounselPt.ToLower() == "y" && updatedMedQuest.CounselPt != medQuest.CounselPt))
            {
                // Reports the counselling text.
                comments += "Counsel patient: " + updatedMedQuest.CounselPt;
                if (updatedMedQuest.ChkComCounsel.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // The other action uses ChkOtherAction, ChkComOther and OtherAction.
            if ((updatedMedQuest.ChkOtherAction.ToLower() == "y" && (medQuest.ChkOtherAction == null ||
                (medQuest.ChkOtherAction != null && medQuest.ChkOtherAction.ToLower() != "y"))) ||
                (updatedMedQuest.ChkComOther.ToLower() == "y" && (medQuest.ChkComOther == null ||
                (medQuest.ChkComOther != null && medQuest.ChkComOther.ToLower() != "y")) ||
                updatedMedQuest.ChkOtherAction.ToLower() == "y" && updatedMedQuest.OtherAction != medQuest.OtherAction))
            {
                // Reports the other action text.
                comments += "Other: " + updatedMedQuest.OtherAction;
                if (updatedMedQuest.ChkComOther.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }

            // Trimmed, so the caller gets an empty string when nothing qualified.
            return comments.Trim();
        }

        // Update the Medication Management.
        private bool UpdateMedicationManagement(MedicationManagement medMngt, DatabaseClient dbClient)
        {
            // Time-zone reference for the call row, the prescribe row and the shared row.
            var serverDateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow,
                            Session.TimeZone);

            // Starts with the audit columns only; medication management has no preferred-contact
            // or action-checkbox columns in this clause.
            var queryString = " modified_by=@modifiedBy , modify_timestamp={ fn NOW() }, modify_timestamp_tz=@modifyTimestampTz ";

            // Parameters are kept in step with the SET clauses added to queryString.
            var param = new List<SmartParam>();
            param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
            param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));

            // As in the other updates, a null optional property leaves its column unchanged and an
            // empty string overwrites it.
            if (medMngt.ContactType != null)
            {
                queryString += ", txt_contact_type=@contactType ";
                param.Add(new SmartParam("@contactType", medMngt.ContactType, ParameterDirection.Input));
            }
            if (medMngt.CallDate != null)
            {
                // Column name case does not matter here, so this writes the txt_call_date column
                // that SqlMedMngt reads.
                queryString += ", txt_call_Date=@callDate ";
                param.Add(new SmartParam("@callDate", medMngt.CallDate, ParameterDirection.Input));
            }
            if (medMngt.CallTime != null)
            {
                queryString += ", txt_call_time=@callTime ";
                // Call time follows the null-means-unchanged rule.
                param.Add(new SmartParam("@callTime", medMngt.CallTime, ParameterDirection.Input));
            }

            if (medMngt.ChkPatient != null)
            {
                queryString += ", chk_patient=@chkPatient ";
                // The caller checkbox follows the same rule.
                param.Add(new SmartParam("@chkPatient", medMngt.ChkPatient, ParameterDirection.Input));
            }

            if (medMngt.Name != null)
            {
                queryString += ", txt_name=@name ";
                // Name follows the same rule.
                param.Add(new SmartParam("@name", medMngt.Name, ParameterDirection.Input));
            }

            if (medMngt.Relationship != null)
            {
                queryString += ", txt_relationship=@relationship ";
                // Relationship follows the same rule.
                param.Add(new SmartParam("@relationship", medMngt.Relationship, ParameterDirection.Input));
            }

            if (medMngt.Urgency != null)
            {
                queryString += ", txt_urgency=@urgency ";
                // Urgency follows the same rule.
                param.Add(new SmartParam("@urgency", medMngt.Urgency, ParameterDirection.Input));
            }

            if (medMngt.TaskPriority != null)
            {
                queryString += ", txt_task_priority=@taskPriority ";
                // Task priority follows the same rule.
                param.Add(new SmartParam("@taskPriority", medMngt.TaskPriority, ParameterDirection.Input));
            }

            if (medMngt.TaskedTo != null)
            {
                queryString += ", txt_tasked_to=@taskedTo ";
                // TaskedTo is cut to 50 characters.
                param.Add(new SmartParam("@taskedTo", TruncateToSize(medMngt.TaskedTo, 50), ParameterDirection.Input));
            }

            // The pharmacy and notification columns are written on every update, so a null
            // property clears the stored text to empty.
            queryString += ", RxRefill_PharSelect=@selectedPharmacy, chk_req_notification=@chkRequestNotification, " +
                "txt_notification=@notification, txt_return_call=@returnCall, txt_ext=@extReturnCall, txt_email=@email ";

            // The selected pharmacy and notification checkbox are sent as given.
            param.Add(new SmartParam("@selectedPharmacy", medMngt.SelectedPharmacy, ParameterDirection.Input));
            param.Add(new SmartParam("@chkRequestNotification", medMngt.ChkRequestNotification, ParameterDirection.Input));
            // Null text fields are stored as empty strings.
            param.Add(new SmartParam("@notification", medMngt.Notification ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@returnCall", medMngt.ReturnCall ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@extReturnCall", medMngt.ReturnCallExt ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@email", medMngt.Email ?? "", ParameterDirection.Input));

            // Add the first medication and its parameters.
            queryString += ", txt_med=@medication1, txt_strength1=@med1Strength, txt_com_qu_ref1=@med1Comments," +
                "chk_approved=@chkMed1Approved,chk_not_approved=@chkMed1NotApproved, chk_appt_sched=@chkMed1ApptSched, chk_call=@chkMed1Called, " +
                "chk_e_rx=@chkMed1eRx, chk_fax=@chkMed1Faxed, chk_printed=@chkMed1Printed ";

            // Truncate the medication to the database column size limit to prevent insert errors.
            param.Add(new SmartParam("@medication1", TruncateToSize(medMngt.Medication1, 80) ?? "", ParameterDirection.Input));
            // Strength is cut to 10 characters and the medication name, just above, to 80.
            // Comments are not truncated.
            param.Add(new SmartParam("@med1Strength", TruncateToSize(medMngt.Med1Strength, 10) ?? "", ParameterDirection.Input));
            // Comments are stored in txt_com_qu_ref1, an empty string when null.
            param.Add(new SmartParam("@med1Comments", medMngt.Med1Comments ?? "", ParameterDirection.Input));
            // The action checkboxes are sent as given; GetMedMngtComments treats the value 1 as
            // checked.
            param.Add(new SmartParam("@chkMed1Approved", medMngt.ChkMed1Approved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed1NotApproved", medMngt.ChkMed1NotApproved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed1ApptSched", medMngt.ChkMed1ApptSched, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed1Called", medMngt.ChkMed1Called, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed1eRx", medMngt.ChkMed1eRx, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed1Faxed", medMngt.ChkMed1Faxed, ParameterDirection.Input));
            // Ends the first medication's ten values.
            param.Add(new SmartParam("@chkMed1Printed", medMngt.ChkMed1Printed, ParameterDirection.Input));

            // Add the second medication and its parameters.
            queryString += ", txt_med2=@medication2, txt_strength2=@med2Strength, txt_com_qu_ref2=@med2Comments," +
                "chk_approved2=@chkMed2Approved,chk_not_approved2=@chkMed2NotApproved, chk_appt_sched2=@chkMed2ApptSched, chk_call2=@chkMed2Called, " +
                "chk_e_rx2=@chkMed2eRx, chk_fax2=@chkMed2Faxed, chk_printed2=@chkMed2Printed ";

            // The second medication has the same limits: 80 characters for the name, 10 for the
            // strength.
            param.Add(new SmartParam("@medication2", TruncateToSize(medMngt.Medication2, 80) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med2Strength", TruncateToSize(medMngt.Med2Strength, 10) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med2Comments", medMngt.Med2Comments ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed2Approved", medMngt.ChkMed2Approved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed2NotApproved", medMngt.ChkMed2NotApproved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed2ApptSched", medMngt.ChkMed2ApptSched, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed2Called", medMngt.ChkMed2Called, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed2eRx", medMngt.ChkMed2eRx, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed2Faxed", medMngt.ChkMed2Faxed, ParameterDirection.Input));
            // Its action flags go to the columns with suffix 2.
            param.Add(new SmartParam("@chkMed2Printed", medMngt.ChkMed2Printed, ParameterDirection.Input));

            // Add the third medication and its parameters.
            queryString += ", txt_med3=@medication3, txt_strength3=@med3Strength, txt_com_qu_ref3=@med3Comments," +
                "chk_approved3=@chkMed3Approved,chk_not_approved3=@chkMed3NotApproved, chk_appt_sched3=@chkMed3ApptSched, chk_call3=@chkMed3Called, " +
                "chk_e_rx3=@chkMed3eRx, chk_fax3=@chkMed3Faxed, chk_printed3=@chkMed3Printed ";

            // The third medication has the same limits and suffix 3.
            param.Add(new SmartParam("@medication3", TruncateToSize(medMngt.Medication3, 80) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med3Strength", TruncateToSize(medMngt.Med3Strength, 10) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med3Comments", medMngt.Med3Comments ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed3Approved", medMngt.ChkMed3Approved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed3NotApproved", medMngt.ChkMed3NotApproved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed3ApptSched", medMngt.ChkMed3ApptSched, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed3Called", medMngt.ChkMed3Called, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed3eRx", medMngt.ChkMed3eRx, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed3Faxed", medMngt.ChkMed3Faxed, ParameterDirection.Input));
            // Ends the third medication's values.
            param.Add(new SmartParam("@chkMed3Printed", medMngt.ChkMed3Printed, ParameterDirection.Input));

            // Add the fourth medication and its parameters.
            queryString += ", txt_med4=@medication4, txt_strength4=@med4Strength, txt_com_qu_ref4=@med4Comments," +
                "chk_approved4=@chkMed4Approved,chk_not_approved4=@chkMed4NotApproved, chk_appt_sched4=@chkMed4ApptSched, chk_call4=@chkMed4Called, " +
                "chk_e_rx4=@chkMed4eRx, chk_fax4=@chkMed4Faxed, chk_printed4=@chkMed4Printed ";

            // The fourth medication has the same limits and suffix 4.
            param.Add(new SmartParam("@medication4", TruncateToSize(medMngt.Medication4, 80) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med4Strength", TruncateToSize(medMngt.Med4Strength, 10) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med4Comments", medMngt.Med4Comments ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed4Approved", medMngt.ChkMed4Approved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed4NotApproved", medMngt.ChkMed4NotApproved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed4ApptSched", medMngt.ChkMed4ApptSched, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed4Called", medMngt.ChkMed4Called, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed4eRx", medMngt.ChkMed4eRx, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed4Faxed", medMngt.ChkMed4Faxed, ParameterDirection.Input));
            // Ends the fourth medication's values.
            param.Add(new SmartParam("@chkMed4Printed", medMngt.ChkMed4Printed, ParameterDirection.Input));

            // Add the fifth medication and its parameters.
            queryString += ", txt_med5=@medication5, txt_strength5=@med5Strength, txt_com_qu_ref5=@med5Comments," +
                "chk_approved5=@chkMed5Approved,chk_not_approved5=@chkMed5NotApproved, chk_appt_sched5=@chkMed5ApptSched, chk_call5=@chkMed5Called, " +
                "chk_e_rx5=@chkMed5eRx, chk_fax5=@chkMed5Faxed, chk_printed5=@chkMed5Printed ";

            // The fifth medication has the same limits and suffix 5.
            param.Add(new SmartParam("@medication5", TruncateToSize(medMngt.Medication5, 80) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med5Strength", TruncateToSize(medMngt.Med5Strength, 10) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med5Comments", medMngt.Med5Comments ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed5Approved", medMngt.ChkMed5Approved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed5NotApproved", medMngt.ChkMed5NotApproved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed5ApptSched", medMngt.ChkMed5ApptSched, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed5Called", medMngt.ChkMed5Called, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed5eRx", medMngt.ChkMed5eRx, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed5Faxed", medMngt.ChkMed5Faxed, ParameterDirection.Input));
            // Ends the fifth medication's values.
            param.Add(new SmartParam("@chkMed5Printed", medMngt.ChkMed5Printed, ParameterDirection.Input));

            // Add the sixth medication and its parameters.
            queryString += ", txt_med6=@medication6, txt_strength6=@med6Strength, txt_com_qu_ref6=@med6Comments," +
                "chk_approved6=@chkMed6Approved,chk_not_approved6=@chkMed6NotApproved, chk_appt_sched6=@chkMed6ApptSched, chk_call6=@chkMed6Called, " +
                "chk_e_rx6=@chkMed6eRx, chk_fax6=@chkMed6Faxed, chk_printed6=@chkMed6Printed ";

            // The sixth medication has the same limits and suffix 6.
            param.Add(new SmartParam("@medication6", TruncateToSize(medMngt.Medication6, 80) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med6Strength", TruncateToSize(medMngt.Med6Strength, 10) ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@med6Comments", medMngt.Med6Comments ?? "", ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed6Approved", medMngt.ChkMed6Approved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed6NotApproved", medMngt.ChkMed6NotApproved, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed6ApptSched", medMngt.ChkMed6ApptSched, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed6Called", medMngt.ChkMed6Called, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed6eRx", medMngt.ChkMed6eRx, ParameterDirection.Input));
            param.Add(new SmartParam("@chkMed6Faxed", medMngt.ChkMed6Faxed, ParameterDirection.Input));
            // All six medication slots are always written, so an empty slot clears its stored
            // values.
            param.Add(new SmartParam("@chkMed6Printed", medMngt.ChkMed6Printed, ParameterDirection.Input));
            // One UPDATE covers the call row and all six medication slots.
            var sqlQuery = "UPDATE Telephone_med_mngt_ SET " + queryString + " WHERE enc_id=@encId";

            // The encounter key is added last.
            param.Add(new SmartParam("@encId", medMngt.EncounterId, ParameterDirection.Input));
            
            // Runs the combined update.
            int recordsUpdated = dbClient.ExecuteNonQuery(sqlQuery, param.ToArray());

            // The prescribe row and shared row are touched only after exactly one call row has
            // changed.
            if (recordsUpdated == 1)
            {
                param.Clear();
                param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                param.Add(new SmartParam("@encId", medMngt.EncounterId, ParameterDirection.Input));
                // Null sig descriptions become empty strings.
                param.Add(new SmartParam("@med1SigDesc", medMngt.Med1SigDesc ?? "", ParameterDirection.Input));
                param.Add(new SmartParam("@med2SigDesc", medMngt.Med2SigDesc ?? "", ParameterDirection.Input));
                param.Add(new SmartParam("@med3SigDesc", medMngt.Med3SigDesc ?? "", ParameterDirection.Input));
                param.Add(new SmartParam("@med4SigDesc", medMngt.Med4SigDesc ?? "", ParameterDirection.Input));
                param.Add(new SmartParam("@med5SigDesc", medMngt.Med5SigDesc ?? "", ParameterDirection.Input));
                param.Add(new SmartParam("@med6SigDesc", medMngt.Med6SigDesc ?? "", ParameterDirection.Input));

                // Medications one to three write sig columns 1 to 3, while medications four to six
                // write columns 5 to 7, matching the columns SqlMedMngt reads. The affected row
                // count is not checked.
                dbClient.ExecuteNonQuery("UPDATE telephone_med_prescribe_ SET txt_sig_desc1=@med1SigDesc, txt_sig_desc2=@med2SigDesc, txt_sig_desc3=@med3SigDesc, " +
                                        "txt_sig_desc5=@med4SigDesc, txt_sig_desc6=@med5SigDesc, txt_sig_desc7=@med6SigDesc, modified_by = @modifiedBy, modify_timestamp = { fn NOW() }, " +
                                        "modify_timestamp_tz = @modifyTimestampTz WHERE enc_id=@encId ", param.ToArray());

                // Sets chk_rx_renewal_dp to 'y' and stores the medication management status on the
                // shared row.
                var query = "UPDATE telephone_call_ SET chk_rx_renewal_dp='y', opt_medmngt_status=@medMngtStatus, modified_by = @modifiedBy, modify_timestamp = { fn NOW() }, " +
                            "modify_timestamp_tz = @modifyTimestampTz WHERE enc_id = @encId";

                // Rebuilt with only the shared-row values.
                param.Clear();
                param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                param.Add(new SmartParam("@encId", medMngt.EncounterId, ParameterDirection.Input));
                // The status is taken from ChkMedMngtStatus.
                param.Add(new SmartParam("@medMngtStatus", medMngt.ChkMedMngtStatus, ParameterDirection.Input));
                
                // Updates the shared row.
                int countRecords = dbClient.ExecuteNonQuery(query, param.ToArray());

                // Success requires exactly one shared row to change.
                if (countRecords == 1)
                {
                    // Saves edited notes; its result is not checked.
                    UpdateTelephoneContact(medMngt.ContactDetails, dbClient);
                    return true;
                }
            }

            // The call row or the shared row did not update exactly once.
            return false;
        }

        /// <summary>
        /// Gets the comments to add when the medication management call is updated.
        /// </summary>
        /// <param name="updatedMedMngt">The values of the medication management call after the update.</param>
        /// <param name="medMngt">The values of the medication management call prior to the update.</param>
        /// <returns>A list of strings to use to generate new template notes, which contain the comments.</returns>
        private List<string> GetMedMngtComments(MedicationManagement updatedMedMngt, MedicationManagement medMngt)
        {
            // Holds one string per medication slot that produced a line.
            var listComments = new List<string>();

            // Branch for a non-blank medication whose name differs from the snapshot. Every
            // checked action is listed, and a line is always produced, even with no actions.
            if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication1) && updatedMedMngt.Medication1 != medMngt.Medication1)
            {
                var patientAction = string.Empty;

                // In this branch each checked action is listed whatever its old value was.
                if (updatedMedMngt.ChkMed1Approved == 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed1NotApproved == 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed1ApptSched == 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed1Called == 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed1eRx == 1)
                {
                    // This marker is " - E-RX", with a space after the dash, unlike the other
                    // markers.
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed1Faxed == 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed1Printed == 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med1Comments != medMngt.Med1Comments)
                {
                    // For example, comments "ok" with Approved and Faxed checked give " -comment:
                    // ok -approved -faxed". An unchanged comment is still shown once any action is
                    // listed.
                    patientAction = " -comment: " + updatedMedMngt.Med1Comments + patientAction;
                }

                // Null strength or sig concatenate as empty text. Name "Drug A", strength "10 mg",
                // sig "daily" give "Medication request: Drug A 10 mg daily -comment: ok -approved
                // -faxed".
                patientAction = "Medication request: " + updatedMedMngt.Medication1 + " " + updatedMedMngt.Med1Strength + " " + updatedMedMngt.Med1SigDesc + patientAction;

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    // Trimmed, which also removes the trailing spaces left when strength and sig
                    // are empty.
                    listComments.Add(patientAction.Trim());
                }
            }
            else if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication1))
            {
                // Branch for an unchanged, non-blank medication name: only newly checked actions
                // are listed.
                var patientAction = string.Empty;

                // An action counts only when it is 1 now and was not 1 in the snapshot. For
                // example, Approved already 1 and still 1 is not repeated.
                if (updatedMedMngt.ChkMed1Approved == 1 && medMngt.ChkMed1Approved != 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed1NotApproved == 1 && medMngt.ChkMed1NotApproved != 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed1ApptSched == 1 && medMngt.ChkMed1ApptSched != 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed1Called == 1 && medMngt.ChkMed1Called != 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed1eRx == 1 && medMngt.ChkMed1eRx != 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed1Faxed == 1 && medMngt.ChkMed1Faxed != 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed1Printed == 1 && medMngt.ChkMed1Printed != 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med1Comments != medMngt.Med1Comments)
                {
                    // With no new action but changed comments, the text is " -comment: " followed
                    // by the new comments, which may be empty if they were cleared.
                    patientAction = " -comment: " + updatedMedMngt.Med1Comments + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    // The prefix is added only when there is something to report, so an untouched
                    // slot gives no line.
                    patientAction = "Medication request: " + updatedMedMngt.Medication1 + " " + updatedMedMngt.Med1Strength + " " + updatedMedMngt.Med1SigDesc + patientAction;
                }

                // Adds the trimmed line when it is not blank.
                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            // The second medication follows the same two-branch rules, using Medication2 and its
            // own flags and comments. A blank new name gives no line, even if a medication was
            // removed.
            if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication2) && updatedMedMngt.Medication2 != medMngt.Medication2)
            {
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed2Approved == 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed2NotApproved == 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed2ApptSched == 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed2Called == 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed2eRx == 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed2Faxed == 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed2Printed == 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med2Comments != medMngt.Med2Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med2Comments + patientAction;
                }

                // Always prefixed in the changed-name branch.
                patientAction = "Medication request: " + updatedMedMngt.Medication2 + " " + updatedMedMngt.Med2Strength + " " + updatedMedMngt.Med2SigDesc + patientAction;

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            else if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication2))
            {
                // Unchanged second medication: only newly checked actions are reported.
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed2Approved == 1 && medMngt.ChkMed2Approved != 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed2NotApproved == 1 && medMngt.ChkMed2NotApproved != 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed2ApptSched == 1 && medMngt.ChkMed2ApptSched != 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed2Called == 1 && medMngt.ChkMed2Called != 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed2eRx == 1 && medMngt.ChkMed2eRx != 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed2Faxed == 1 && medMngt.ChkMed2Faxed != 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed2Printed == 1 && medMngt.ChkMed2Printed != 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med2Comments != medMngt.Med2Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med2Comments + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    // Prefixed only when something changed.
                    patientAction = "Medication request: " + updatedMedMngt.Medication2 + " " + updatedMedMngt.Med2Strength + " " + updatedMedMngt.Med2SigDesc + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            // The third medication follows the same rules with its own fields.
            if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication3) && updatedMedMngt.Medication3 != medMngt.Medication3)
            {
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed3Approved == 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed3NotApproved == 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed3ApptSched == 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed3Called == 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed3eRx == 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed3Faxed == 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed3Printed == 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med3Comments != medMngt.Med3Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med3Comments + patientAction;
                }

                // Always prefixed when the name changed.
                patientAction = "Medication request: " + updatedMedMngt.Medication3 + " " + updatedMedMngt.Med3Strength + " " + updatedMedMngt.Med3SigDesc + patientAction;

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            else if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication3))
            {
                // Unchanged third medication: only newly checked actions are reported.
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed3Approved == 1 && medMngt.ChkMed3Approved != 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed3NotApproved == 1 && medMngt.ChkMed3NotApproved != 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed3ApptSched == 1 && medMngt.ChkMed3ApptSched != 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed3Called == 1 && medMngt.ChkMed3Called != 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed3eRx == 1 && medMngt.ChkMed3eRx != 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed3Faxed == 1 && medMngt.ChkMed3Faxed != 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed3Printed == 1 && medMngt.ChkMed3Printed != 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med3Comments != medMngt.Med3Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med3Comments + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    // Prefixed only when non-blank.
                    patientAction = "Medication request: " + updatedMedMngt.Medication3 + " " + updatedMedMngt.Med3Strength + " " + updatedMedMngt.Med3SigDesc + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            // The fourth medication follows the same rules with its own fields.
            if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication4) && updatedMedMngt.Medication4 != medMngt.Medication4)
            {
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed4Approved == 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed4NotApproved == 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed4ApptSched == 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed4Called == 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed4eRx == 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed4Faxed == 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed4Printed == 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med4Comments != medMngt.Med4Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med4Comments + patientAction;
                }

                // Always prefixed when the name changed.
                patientAction = "Medication request: " + updatedMedMngt.Medication4 + " " + updatedMedMngt.Med4Strength + " " + updatedMedMngt.Med4SigDesc + patientAction;

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            else if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication4))
            {
                // Unchanged fourth medication: only newly checked actions are reported.
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed4Approved == 1 && medMngt.ChkMed4Approved != 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed4NotApproved == 1 && medMngt.ChkMed4NotApproved != 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed4ApptSched == 1 && medMngt.ChkMed4ApptSched != 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed4Called == 1 && medMngt.ChkMed4Called != 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed4eRx == 1 && medMngt.ChkMed4eRx != 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed4Faxed == 1 && medMngt.ChkMed4Faxed != 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed4Printed == 1 && medMngt.ChkMed4Printed != 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med4Comments != medMngt.Med4Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med4Comments + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    // Prefixed only when non-blank.
                    patientAction = "Medication request: " + updatedMedMngt.Medication4 + " " + updatedMedMngt.Med4Strength + " " + updatedMedMngt.Med4SigDesc + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            // The fifth medication follows the same rules with its own fields.
            if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication5) && updatedMedMngt.Medication5 != medMngt.Medication5)
            {
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed5Approved == 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed5NotApproved == 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed5ApptSched == 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed5Called == 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed5eRx == 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed5Faxed == 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed5Printed == 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med5Comments != medMngt.Med5Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med5Comments + patientAction;
                }

                // Always prefixed when the name changed.
                patientAction = "Medication request: " + updatedMedMngt.Medication5 + " " + updatedMedMngt.Med5Strength + " " + updatedMedMngt.Med5SigDesc + patientAction;

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            else if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication5))
            {
                // Unchanged fifth medication: only newly checked actions are reported.
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed5Approved == 1 && medMngt.ChkMed5Approved != 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed5NotApproved == 1 && medMngt.ChkMed5NotApproved != 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed5ApptSched == 1 && medMngt.ChkMed5ApptSched != 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed5Called == 1 && medMngt.ChkMed5Called != 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed5eRx == 1 && medMngt.ChkMed5eRx != 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed5Faxed == 1 && medMngt.ChkMed5Faxed != 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed5Printed == 1 && medMngt.ChkMed5Printed != 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med5Comments != medMngt.Med5Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med5Comments + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    // Prefixed only when non-blank.
                    patientAction = "Medication request: " + updatedMedMngt.Medication5 + " " + updatedMedMngt.Med5Strength + " " + updatedMedMngt.Med5SigDesc + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            // The sixth medication follows the same rules with its own fields.
            if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication6) && updatedMedMngt.Medication6 != medMngt.Medication6)
            {
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed6Approved == 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed6NotApproved == 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed6ApptSched == 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed6Called == 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed6eRx == 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed6Faxed == 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed6Printed == 1)
                {
                    patientAction += " -printed";
                }

                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med6Comments != medMngt.Med6Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med6Comments + patientAction;
                }

                // Always prefixed when the name changed.
                patientAction = "Medication request: " + updatedMedMngt.Medication6 + " " + updatedMedMngt.Med6Strength + " " + updatedMedMngt.Med6SigDesc + patientAction;

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }
            else if (!string.IsNullOrWhiteSpace(updatedMedMngt.Medication6))
            {
                // Unchanged sixth medication: only newly checked actions are reported.
                var patientAction = string.Empty;

                if (updatedMedMngt.ChkMed6Approved == 1 && medMngt.ChkMed6Approved != 1)
                {
                    patientAction += " -approved";
                }
                if (updatedMedMngt.ChkMed6NotApproved == 1 && medMngt.ChkMed6NotApproved != 1)
                {
                    patientAction += " -not approved";
                }
                if (updatedMedMngt.ChkMed6ApptSched == 1 && medMngt.ChkMed6ApptSched != 1)
                {
                    patientAction += " -schedule appointment";
                }
                if (updatedMedMngt.ChkMed6Called == 1 && medMngt.ChkMed6Called != 1)
                {
                    patientAction += " -called";
                }
                if (updatedMedMngt.ChkMed6eRx == 1 && medMngt.ChkMed6eRx != 1)
                {
                    patientAction += " - E-RX";
                }
                if (updatedMedMngt.ChkMed6Faxed == 1 && medMngt.ChkMed6Faxed != 1)
                {
                    patientAction += " -faxed";
                }
                if (updatedMedMngt.ChkMed6Printed == 1 && medMngt.ChkMed6Printed != 1)
                {
                    patientAction += " -printed";
                }
                
                // If the patient action was selected or the comment changed, include the comment.
                if (!string.IsNullOrWhiteSpace(patientAction) || updatedMedMngt.Med6Comments != medMngt.Med6Comments)
                {
                    patientAction = " -comment: " + updatedMedMngt.Med6Comments + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    // Prefixed only when non-blank.
                    patientAction = "Medication request: " + updatedMedMngt.Medication6 + " " + updatedMedMngt.Med6Strength + " " + updatedMedMngt.Med6SigDesc + patientAction;
                }

                if (!string.IsNullOrWhiteSpace(patientAction))
                {
                    listComments.Add(patientAction.Trim());
                }
            }

            // Between zero and six lines, in slot order; each becomes a separate note.
            return listComments;
        }

        // Update the Outgoing Call.
        private bool UpdateOutgoingCall(OutgoingCall outgoingCall, DatabaseClient dbClient)
        {
            // Time-zone reference for the outgoing row and the shared row.
            var serverDateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow,
                            Session.TimeZone);

            // Always written: the audit columns, the preferred contact and the six action
            // checkboxes. In order these are patient contacted, appointment scheduled, left
            // message, test results, guardian contacted and other.
            var queryString = " modified_by=@modifiedBy , modify_timestamp={ fn NOW() }, modify_timestamp_tz=@modifyTimestampTz, opt_preferred_contact=@optPreferredContact, " +
                             " chk_action_1=@chkPatContacted, chk_action_2=@chkApptScheduled, chk_action_3=@chkLeftMessage, " +
                             " chk_action_4=@chkTestResults, chk_action_5=@chkGuardianContacted, chk_action_6=@chkOtherAction ";

            // Parameters are kept in step with queryString.
            var param = new List<SmartParam>();
            param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
            param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
            // The preferred contact is sent as given.
            param.Add(new SmartParam("@optPreferredContact", outgoingCall.OptPreferredContact, ParameterDirection.Input));

            // Optional columns follow the same rule as the other updates: null leaves them
            // unchanged.
            if (outgoingCall.ContactType != null)
            {
                queryString += ", txt_contact_type=@contactType ";
                param.Add(new SmartParam("@contactType", outgoingCall.ContactType, ParameterDirection.Input));
            }

            if (outgoingCall.CallDate != null)
            {
                // Writes the call date column that SqlOutgoingCall reads.
                queryString += ", txt_call_Date=@callDate ";
                param.Add(new SmartParam("@callDate", outgoingCall.CallDate, ParameterDirection.Input));
            }

            if (outgoingCall.CallTime != null)
            {
                queryString += ", txt_call_time=@callTime ";
                // Call time follows the null-means-unchanged rule.
                param.Add(new SmartParam("@callTime", outgoingCall.CallTime, ParameterDirection.Input));
            }

            if (outgoingCall.ChkPatient != null)
            {
                queryString += ", chk_patient=@chkPatient ";
                // The caller checkbox follows the same rule.
                param.Add(new SmartParam("@chkPatient", outgoingCall.ChkPatient, ParameterDirection.Input));
            }

            if (outgoingCall.Name != null)
            {
                queryString += ", txt_name=@name ";
                // Name follows the same rule.
                param.Add(new SmartParam("@name", outgoingCall.Name, ParameterDirection.Input));
            }

            if (outgoingCall.Relationship != null)
            {
                queryString += ", txt_relationship=@relationship ";
                // Relationship follows the same rule.
                param.Add(new SmartParam("@relationship", outgoingCall.Relationship, ParameterDirection.Input));
            }

            if (outgoingCall.Urgency != null)
            {
                queryString += ", txt_urgency=@urgency ";
                // Urgency follows the same rule.
                param.Add(new SmartParam("@urgency", outgoingCall.Urgency, ParameterDirection.Input));
            }

            if (outgoingCall.PhoneOther != null)
            {
                queryString += ", txt_phone_other=@phoneOther ";
                // Other phone follows the same rule.
                param.Add(new SmartParam("@phoneOther", outgoingCall.PhoneOther, ParameterDirection.Input));
            }

            if (outgoingCall.PhoneOtherExt != null)
            {
                queryString += ", txt_phone_other_ext=@extPhoneOther ";
                // Other phone extension follows the same rule.
                param.Add(new SmartParam("@extPhoneOther", outgoingCall.PhoneOtherExt, ParameterDirection.Input));
            }

            if (outgoingCall.TaskPriority != null)
            {
                queryString += ", txt_task_priority=@taskPriority ";
                // Task priority follows the same rule.
                param.Add(new SmartParam("@taskPriority", outgoingCall.TaskPriority, ParameterDirection.Input));
            }

            if (outgoingCall.TaskedTo != null)
            {
                queryString += ", txt_tasked_to=@taskedTo ";
                // TaskedTo is cut to 50 characters.
                param.Add(new SmartParam("@taskedTo", TruncateToSize(outgoingCall.TaskedTo, 50), ParameterDirection.Input));
            }

            // The six checkbox values are bound on every update.
            param.Add(new SmartParam("@chkPatContacted", outgoingCall.ChkPatientContacted, ParameterDirection.Input));
            param.Add(new SmartParam("@chkApptScheduled", outgoingCall.ChkApptScheduled, ParameterDirection.Input));
            param.Add(new SmartParam("@chkLeftMessage", outgoingCall.ChkLeftMessage, ParameterDirection.Input));
            param.Add(new SmartParam("@chkTestResults", outgoingCall.ChkTestResults, ParameterDirection.Input));
            param.Add(new SmartParam("@chkGuardianContacted", outgoingCall.ChkGuardianContacted, ParameterDirection.Input));
            param.Add(new SmartParam("@chkOtherAction", outgoingCall.ChkOtherAction, ParameterDirection.Input));

            // Each action's text goes to its numbered txt_actions column only while the box is
            // checked; unchecked actions keep their old text. All six flags must be non-null.
            if (outgoingCall.ChkPatientContacted.ToLower() == "y")
            {
                queryString += ", txt_actions_1=@txtPatContacted ";
                // Null text is stored as empty.
                param.Add(new SmartParam("@txtPatContacted", outgoingCall.PatientContacted ?? "", ParameterDirection.Input));
            }
            if (outgoingCall.ChkApptScheduled.ToLower() == "y")
            {
                queryString += ", txt_actions_2=@txtApptScheduled ";
                // The appointment text goes to txt_actions_2.
                param.Add(new SmartParam("@txtApptScheduled", outgoingCall.ApptScheduled ?? "", ParameterDirection.Input));
            }
            if (outgoingCall.ChkLeftMessage.ToLower() == "y")
            {
                queryString += ", txt_actions_3=@txtLeftMessage ";
                // The left-message text goes to txt_actions_3.
                param.Add(new SmartParam("@txtLeftMessage", outgoingCall.LeftMessage ?? "", ParameterDirection.Input));
            }
            if (outgoingCall.ChkTestResults.ToLower() == "y")
            {
                queryString += ", txt_actions_4=@txtTestResults ";
                // The test results text goes to txt_actions_4.
                param.Add(new SmartParam("@txtTestResults", outgoingCall.TestResults ?? "", ParameterDirection.Input));
            }
            if (outgoingCall.ChkGuardianContacted.ToLower() == "y")
            {
                queryString += ", txt_actions_5=@txtGuardianContacted ";
                // The guardian-contacted text goes to txt_actions_5.
                param.Add(new SmartParam("@txtGuardianContacted", outgoingCall.GuardianContacted ?? "", ParameterDirection.Input));
            }
            if (outgoingCall.ChkOtherAction.ToLower() == "y")
            {
                queryString += ", txt_actions_6=@txtOther ";
                // The other action's text goes to txt_actions_6.
                param.Add(new SmartParam("@txtOther", outgoingCall.OtherAction ?? "", ParameterDirection.Input));
            }

            // The fixed columns are always present, so the SET list is never empty.
            var sqlQuery = "UPDATE telephone_outgoing_ SET " + queryString + " WHERE enc_id=@encId";
            // The encounter key is added last.
            param.Add(new SmartParam("@encId", outgoingCall.EncounterId, ParameterDirection.Input));

            // Runs the outgoing row update.
            var recordsUpdated = dbClient.ExecuteNonQuery(sqlQuery, param.ToArray());

            // Exactly one row must change.
            if (recordsUpdated == 1)
            {
                // Sets chk_outgoing_call_dp to 'y' and stores the outgoing status on the shared
                // row.
                var query = "UPDATE telephone_call_ SET chk_outgoing_call_dp='y', opt_outgoingcall_status=@outgoingCallStatus, modified_by = @modifiedBy, modify_timestamp = { fn NOW() }, " +
                            "modify_timestamp_tz = @modifyTimestampTz  WHERE enc_id = @encId";

                param.Clear();
                param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                param.Add(new SmartParam("@encId", outgoingCall.EncounterId, ParameterDirection.Input));
                // The status comes from ChkOutgoingCallStatus.
                param.Add(new SmartParam("@outgoingCallStatus", outgoingCall.ChkOutgoingCallStatus, ParameterDirection.Input));

                // Updates the shared row.
                int countRecords = dbClient.ExecuteNonQuery(query, param.ToArray());

                // The shared row must change exactly once too.
                if (countRecords == 1)
                {
                    // Saves edited notes; the result is ignored.
                    UpdateTelephoneContact(outgoingCall.ContactDetails, dbClient);
                    return true;
                }
            }

            // One of the two UPDATEs did not hit exactly one row.
            return false;
        }

        /// <summary>
        /// Gets the comments that should be added when the Outgoing Call is updated.
        /// </summary>
        /// <param name="updatedOutgoingCall">The values of the Outgoing Call after the update.</param>
        /// <param name="outgoingCall">The values of the Outgoing Call prior to the update.</param>
        /// <returns>A string to use to generate a new template note, which contains the comments.</returns>
        private string GetOutgoingCallComments(OutgoingCall updatedOutgoingCall, OutgoingCall outgoingCall)
        {
            // Only actions whose box went from unchecked (or null) to checked are reported. There
            // are no completion flags, and a text change on an already checked action adds
            // nothing.
            var comments = string.Empty;

            // The new flags must be non-null here.
            if (updatedOutgoingCall.ChkPatientContacted.ToLower() == "y")
            {
                if (outgoingCall.ChkPatientContacted == null ||
                    (outgoingCall.ChkPatientContacted != null && outgoingCall.ChkPatientContacted.ToLower() != "y"))
                {
                    // Assigned with =, since this is the first possible sentence. For example,
                    // "Patient contacted: spoke with mother. ".
                    comments = "Patient contacted: " + updatedOutgoingCall.PatientContacted + ". ";
                }
            }
            if (updatedOutgoingCall.ChkApptScheduled.ToLower() == "y")
            {
                if (outgoingCall.ChkApptScheduled == null ||
                    (outgoingCall.ChkApptScheduled != null && outgoingCall.ChkApptScheduled.ToLower() != "y"))
                {
                    // Later sentences are appended in a fixed order.
                    comments += "Appointment schedule: " + updatedOutgoingCall.ApptScheduled + ". ";
                }
            }
            if (updatedOutgoingCall.ChkLeftMessage.ToLower() == "y")
            {
                if (outgoingCall.ChkLeftMessage == null ||
                    (outgoingCall.ChkLeftMessage != null && outgoingCall.ChkLeftMessage.ToLower() != "y"))
                {
                    // Reports a newly checked left-message action.
                    comments += "Left message: " + updatedOutgoingCall.LeftMessage + ". ";
                }
            }
            if (updatedOutgoingCall.ChkTestResults.ToLower() == "y")
            {
                if (outgoingCall.ChkTestResults == null ||
                    (outgoingCall.ChkTestResults != null && outgoingCall.ChkTestResults.ToLower() != "y"))
                {
                    // Reports newly checked test results.
                    comments += "Test results discussed: " + updatedOutgoingCall.TestResults + ". ";
                }
            }
            if (updatedOutgoingCall.ChkGuardianContacted.ToLower() == "y")
            {
                if (outgoingCall.ChkGuardianContacted == null ||
                    (outgoingCall.ChkGuardianContacted != null && outgoingCall.ChkGuardianContacted.ToLower() != "y"))
                {
                    // Reports a newly checked guardian contact.
                    comments += "Parent/guardian contacted: " + updatedOutgoingCall.GuardianContacted + ". ";
                }
            }
            if (updatedOutgoingCall.ChkOtherAction.ToLower() == "y")
            {
                if (outgoingCall.ChkOtherAction == null ||
                    (outgoingCall.ChkOtherAction != null && outgoingCall.ChkOtherAction.ToLower() != "y"))
                {
                    // Reports a newly checked other action.
                    comments += "Other: " + updatedOutgoingCall.OtherAction + ". ";
                }
            }

            // Trimmed; empty when no box was newly checked.
            return comments.Trim();

        }

        // Update the Other Call.
        private bool UpdateOtherCall(OtherCall otherCall, DatabaseClient dbClient)
        {
            // Time-zone reference for the other-call row and the shared row.
            var serverDateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow,
                            Session.TimeZone);

            // Properties named like the medical question's map to numbered columns. The seven
            // actions go to chk_action_1 to 7 and their completion flags to chk_com_act1 to 7, all
            // written on every update.
            var queryString = " modified_by=@modifiedBy , modify_timestamp={ fn NOW() }, modify_timestamp_tz=@modifyTimestampTz, opt_preferred_contact=@optPreferredContact, " +
                             " chk_action_1=@chkSchedAppt , chk_action_2=@chkReferral, chk_action_3=@chkNewMed, " +
                             " chk_action_4=@chkAdjustMed, chk_action_5=@chkSendResults, chk_action_6=@chkCounselPt, " +
                             " chk_action_7=@chkOtherAction, chk_com_act1=@chkComAppt, chk_com_act2=@chkComReferral, chk_com_act3=@chkComNewMed, " +
                             " chk_com_act4=@chkComAdjust, chk_com_act5=@chkComSendRes, chk_com_act6=@chkComCounsel, chk_com_act7=@chkComOther ";

            // Parameters are kept in step with queryString.
            var param = new List<SmartParam>();
            param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
            param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
            // The preferred contact is sent as given.
            param.Add(new SmartParam("@optPreferredContact", otherCall.OptPreferredContact, ParameterDirection.Input));

            // Optional columns use the null-means-unchanged rule.
            if (otherCall.ContactType != null)
            {
                queryString += ", txt_contact_type=@contactType ";
                param.Add(new SmartParam("@contactType", otherCall.ContactType, ParameterDirection.Input));
            }

            if (otherCall.CallDate != null)
            {
                queryString += ", txt_call_Date=@callDate ";
                // Writes the call date column that SqlOtherCall reads.
                param.Add(new SmartParam("@callDate", otherCall.CallDate, ParameterDirection.Input));
            }

            if (otherCall.CallTime != null)
            {
                queryString += ", txt_call_time=@callTime ";
                // Call time follows the same rule.
                param.Add(new SmartParam("@callTime", otherCall.CallTime, ParameterDirection.Input));
            }

            if (otherCall.ChkPatient != null)
            {
                queryString += ", chk_patient=@chkPatient ";
                // The caller checkbox follows the same rule.
                param.Add(new SmartParam("@chkPatient", otherCall.ChkPatient, ParameterDirection.Input));
            }

            if (otherCall.Name != null)
            {
                queryString += ", txt_name=@name ";
                // Name follows the same rule.
                param.Add(new SmartParam("@name", otherCall.Name, ParameterDirection.Input));
            }

            if (otherCall.Relationship != null)
            {
                queryString += ", txt_relationship=@relationship ";
                // Relationship follows the same rule.
                param.Add(new SmartParam("@relationship", otherCall.Relationship, ParameterDirection.Input));
            }

            if (otherCall.Urgency != null)
            {
                queryString += ", txt_urgency=@urgency ";
                // Urgency follows the same rule.
                param.Add(new SmartParam("@urgency", otherCall.Urgency, ParameterDirection.Input));
            }

            if (otherCall.PhoneOther != null)
            {
                queryString += ", txt_phone_other=@phoneOther ";
                // Other phone follows the same rule.
                param.Add(new SmartParam("@phoneOther", otherCall.PhoneOther, ParameterDirection.Input));
            }

            if (otherCall.PhoneOtherExt != null)
            {
                queryString += ", txt_phone_other_ext=@extPhoneOther ";
                // Other phone extension follows the same rule.
                param.Add(new SmartParam("@extPhoneOther", otherCall.PhoneOtherExt, ParameterDirection.Input));
            }

            if (otherCall.TaskPriority != null)
            {
                queryString += ", txt_task_priority=@taskPriority ";
                // Task priority follows the same rule.
                param.Add(new SmartParam("@taskPriority", otherCall.TaskPriority, ParameterDirection.Input));
            }

            if (otherCall.TaskedTo != null)
            {
                queryString += ", txt_tasked_to=@taskedTo ";
                // TaskedTo is cut to 50 characters.
                param.Add(new SmartParam("@taskedTo", TruncateToSize(otherCall.TaskedTo, 50), ParameterDirection.Input));
            }

            // All fourteen checkbox parameters are bound on every update.
            param.Add(new SmartParam("@chkSchedAppt", otherCall.ChkSchedAppt, ParameterDirection.Input));
            param.Add(new SmartParam("@chkReferral", otherCall.ChkReferral, ParameterDirection.Input));
            param.Add(new SmartParam("@chkNewMed", otherCall.ChkNewMed, ParameterDirection.Input));
            param.Add(new SmartParam("@chkAdjustMed", otherCall.ChkAdjustMed, ParameterDirection.Input));
            param.Add(new SmartParam("@chkSendResults", otherCall.ChkSendResults, ParameterDirection.Input));
            param.Add(new SmartParam("@chkCounselPt", otherCall.ChkCounselPt, ParameterDirection.Input));
            param.Add(new SmartParam("@chkOtherAction", otherCall.ChkOtherAction, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComAppt", otherCall.ChkComAppt, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComReferral", otherCall.ChkComReferral, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComNewMed", otherCall.ChkComNewMed, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComAdjust", otherCall.ChkComAdjust, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComSendRes", otherCall.ChkComSendRes, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComCounsel", otherCall.ChkComCounsel, ParameterDirection.Input));
            param.Add(new SmartParam("@chkComOther", otherCall.ChkComOther, ParameterDirection.Input));

            // Each action's text goes to txt_actions_1 to 7 only while its box is checked; these
            // seven flags must be non-null.
            if (otherCall.ChkSchedAppt.ToLower() == "y")
            {
                queryString += ", txt_actions_1=@txtApptWhen ";
                // The appointment text goes to txt_actions_1, an empty string when null.
                param.Add(new SmartParam("@txtApptWhen", otherCall.ApptWhen ?? "", ParameterDirection.Input));
            }
            if (otherCall.ChkReferral.ToLower() == "y")
            {
                queryString += ", txt_actions_2=@txtSendRef ";
                // The referral text goes to txt_actions_2.
                param.Add(new SmartParam("@txtSendRef", otherCall.SendRef ?? "", ParameterDirection.Input));
            }
            if (otherCall.ChkNewMed.ToLower() == "y")
            {
                queryString += ", txt_actions_3=@txtNewMed ";
                // The new medication text goes to txt_actions_3.
                param.Add(new SmartParam("@txtNewMed", otherCall.NewMed ?? "", ParameterDirection.Input));
            }
            if (otherCall.ChkAdjustMed.ToLower() == "y")
            {
                queryString += ", txt_actions_4=@txtAdjustMed ";
                // The adjustment text goes to txt_actions_4.
                param.Add(new SmartParam("@txtAdjustMed", otherCall.AdjustMed ?? "", ParameterDirection.Input));
            }
            if (otherCall.ChkSendResults.ToLower() == "y")
            {
                queryString += ", txt_actions_5=@txtTestResul ";
                // The test results text goes to txt_actions_5.
                param.Add(new SmartParam("@txtTestResul", otherCall.TestResul ?? "", ParameterDirection.Input));
            }
            if (otherCall.ChkCounselPt.ToLower() == "y")
            {
                queryString += ", txt_actions_6=@txtCounselPt ";
                // The counselling text goes to txt_actions_6.
                param.Add(new SmartParam("@txtCounselPt", otherCall.CounselPt ?? "", ParameterDirection.Input));
            }
            if (otherCall.ChkOtherAction.ToLower() == "y")
            {
                queryString += ", txt_actions_7=@txtOther ";
                // The other action's text goes to txt_actions_7.
                param.Add(new SmartParam("@txtOther", otherCall.OtherAction ?? "", ParameterDirection.Input));
            }
            // The SET list always holds the fixed columns.
            var sqlQuery = "UPDATE telephoneother_ SET " + queryString + " WHERE enc_id=@encId";
            // The encounter key is added last.
            param.Add(new SmartParam("@encId", otherCall.EncounterId, ParameterDirection.Input));

            // Runs the other-call row update.
            var recordsUpdated = dbClient.ExecuteNonQuery(sqlQuery, param.ToArray());

            // Exactly one row must change.
            if (recordsUpdated == 1)
            {
                // Sets chk_other_dp to 'y' and stores the other-call status on the shared row.
                var query = "UPDATE telephone_call_ SET chk_other_dp='y', opt_other_status = @otherCallStatus, modified_by = @modifiedBy, modify_timestamp = { fn NOW() }, " +
                            "modify_timestamp_tz = @modifyTimestampTz  WHERE enc_id = @encId";

                param.Clear();
                param.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
                param.Add(new SmartParam("@modifyTimestampTz", serverDateTime.ReferenceId, ParameterDirection.Input));
                param.Add(new SmartParam("@encId", otherCall.EncounterId, ParameterDirection.Input));
                // The status comes from ChkOtherCallStatus.
                param.Add(new SmartParam("@otherCallStatus", otherCall.ChkOtherCallStatus, ParameterDirection.Input));

                // Updates the shared row.
                int countRecords = dbClient.ExecuteNonQuery(query, param.ToArray());

                // The shared row must change exactly once.
                if (countRecords == 1)
                {
                    // Saves edited notes; the result is ignored.
                    UpdateTelephoneContact(otherCall.ContactDetails, dbClient);
                    return true;
                }
            }

            // One of the two UPDATEs did not hit exactly one row.
            return false;
        }

        /// <summary>
        /// Gets the comments that should be added when the Other Call is updated.
        /// </summary>
        /// <param name="updatedOtherCall">The values of the Other Call after the update.</param>
        /// <param name="otherCall">The values of the Other Call prior to the update.</param>
        /// <returns>A string to use to generate a new template note, which contains the comments.</returns>
        private string GetOtherCallComments(OtherCall updatedOtherCall, OtherCall otherCall)
        {
            // Uses the same three-way rule as the medical question comparison: newly checked,
            // newly completed, or checked with changed text.
            var comments = string.Empty;

            // A null old flag counts as unchecked; the new appointment flags must be non-null.
            if ((updatedOtherCall.ChkSchedAppt.ToLower() == "y" && (otherCall.ChkSchedAppt == null ||
                (otherCall.ChkSchedAppt != null && otherCall.ChkSchedAppt.ToLower() != "y"))) ||
                (updatedOtherCall.ChkComAppt.ToLower() == "y" && (otherCall.ChkComAppt == null ||
                (otherCall.ChkComAppt != null && otherCall.ChkComAppt.ToLower() != "y")) ||
                updatedOtherCall.ChkSchedAppt.ToLower() == "y" && updatedOtherCall.ApptWhen != otherCall.ApptWhen))
            {
                // Assigned with =, as the first possible sentence.
                comments = "Schedule appointment: " + updatedOtherCall.ApptWhen;
                // " - completed" is added whenever the completion box is checked now.
                if (updatedOtherCall.ChkComAppt.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // The referral uses the same rule.
            if ((updatedOtherCall.ChkReferral.ToLower() == "y" && (otherCall.ChkReferral == null ||
                (otherCall.ChkReferral != null && otherCall.ChkReferral.ToLower() != "y"))) ||
                (updatedOtherCall.ChkComReferral.ToLower() == "y" && (otherCall.ChkComReferral == null ||
                (otherCall.ChkComReferral != null && otherCall.ChkComReferral.ToLower() != "y")) ||
                updatedOtherCall.ChkReferral.ToLower() == "y" && updatedOtherCall.SendRef != otherCall.SendRef))
            {
                // Reports the referral text.
                comments += "Send referral: " + updatedOtherCall.SendRef;
                if (updatedOtherCall.ChkComReferral.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // The new medication order uses the same rule.
            if ((updatedOtherCall.ChkNewMed.ToLower() == "y" && (otherCall.ChkNewMed == null ||
                (otherCall.ChkNewMed != null && otherCall.ChkNewMed.ToLower() != "y"))) ||
                (updatedOtherCall.ChkComNewMed.ToLower() == "y" && (otherCall.ChkComNewMed == null ||
                (otherCall.ChkComNewMed != null && otherCall.ChkComNewMed.ToLower() != "y")) ||
                updatedOtherCall.ChkNewMed.ToLower() == "y" && updatedOtherCall.NewMed != otherCall.NewMed))
            {
                // Reports the new medication order text.
                comments += "Place new medication order: " + updatedOtherCall.NewMed;
                if (updatedOtherCall.ChkComNewMed.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // The medication adjustment uses the same rule.
            if ((updatedOtherCall.ChkAdjustMed.ToLower() == "y" && (otherCall.ChkAdjustMed == null ||
                (otherCall.ChkAdjustMed != null && otherCall.ChkAdjustMed.ToLower() != "y"))) ||
                (updatedOtherCall.ChkComAdjust.ToLower() == "y" && (otherCall.ChkComAdjust == null ||
                (otherCall.ChkComAdjust != null && otherCall.ChkComAdjust.ToLower() != "y")) ||
                updatedOtherCall.ChkAdjustMed.ToLower() == "y" && updatedOtherCall.AdjustMed != otherCall.AdjustMed))
            {
                // Reports the adjustment text.
                comments += "Adjust medication: " + updatedOtherCall.AdjustMed;
                if (updatedOtherCall.ChkComAdjust.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // Test results use the same rule.
            if ((updatedOtherCall.ChkSendResults.ToLower() == "y" && (otherCall.ChkSendResults == null ||
                (otherCall.ChkSendResults != null && otherCall.ChkSendResults.ToLower() != "y"))) ||
                (updatedOtherCall.ChkComSendRes.ToLower() == "y" && (otherCall.ChkComSendRes == null ||
                (otherCall.ChkComSendRes != null && otherCall.ChkComSendRes.ToLower() != "y")) ||
                updatedOtherCall.ChkSendResults.ToLower() == "y" && updatedOtherCall.TestResul != otherCall.TestResul))
            {
                // Reports the test result text.
                comments += "Send test result(s): " + updatedOtherCall.TestResul;
                if (updatedOtherCall.ChkComSendRes.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }
            // Counselling is the only action checked for null new flags here. If either
            // counselling flag is null the sentence is skipped, while the other actions still call
            // ToLower directly.
            if (updatedOtherCall.ChkCounselPt != null && updatedOtherCall.ChkComCounsel != null)
            {
                if ((updatedOtherCall.ChkCounselPt.ToLower() == "y" && (otherCall.ChkCounselPt == null ||
                    (otherCall.ChkCounselPt != null && otherCall.ChkCounselPt.ToLower() != "y"))) ||
                    (updatedOtherCall.ChkComCounsel.ToLower() == "y" && (otherCall.ChkComCounsel == null ||
                    (otherCall.ChkComCounsel != null && otherCall.ChkComCounsel.ToLower() != "y")) ||
                    updatedOtherCall.ChkCounselPt.ToLower() == "y" && updatedOtherCall.CounselPt != otherCall.CounselPt))
                {
                    // Reports the counselling text.
                    comments += "Counsel patient: " + updatedOtherCall.CounselPt;
                    if (updatedOtherCall.ChkComCounsel.ToLower() == "y")
                    {
                        comments += " - completed";
                    }
                    comments += ". ";
                }
            }
            // The other action uses the same rule.
            if ((updatedOtherCall.ChkOtherAction.ToLower() == "y" && (otherCall.ChkOtherAction == null ||
                (otherCall.ChkOtherAction != null && otherCall.ChkOtherAction.ToLower() != "y"))) ||
                (updatedOtherCall.ChkComOther.ToLower() == "y" && (otherCall.ChkComOther == null ||
                (otherCall.ChkComOther != null && otherCall.ChkComOther.ToLower() != "y")) ||
                updatedOtherCall.ChkOtherAction.ToLower() == "y" && updatedOtherCall.OtherAction != otherCall.OtherAction))
            {
                // Reports the other action text.
                comments += "Other: " + updatedOtherCall.OtherAction;
                if (updatedOtherCall.ChkComOther.ToLower() == "y")
                {
                    comments += " - completed";
                }
                comments += ". ";
            }

            // Trimmed; empty when nothing qualified.
            return comments.Trim();
        }

        // Truncate the string to the database column size to prevent errors.
        private string TruncateToSize(string value, int length)
        {
            // Null, empty or whitespace-only values come back as they are, without trimming, so
            // null stays null.
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            else
            {
                // Length counts UTF-16 characters.
                if (value.Length > length)
                {
                    // Keeps the first length characters. For example, a 53-character TaskedTo with
                    // length 50 loses its last 3 characters.
                    return value.Remove(length, value.Length - length);
                }
                else
                {
                    // Values at or under the limit are returned unchanged.
                    return value;
                }
            }
        }

        #endregion
    }
}
