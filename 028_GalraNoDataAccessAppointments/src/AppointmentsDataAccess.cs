/*
 * Reads and writes scheduling appointments in the main database for the practice, enterprise and
 * user held in Session, and returns Appointment entities, resource ids or counts. Each public
 * method that reaches the database opens its own DatabaseClient from Settings and disposes it
 * before returning, so no connection or state is kept between calls. The list readers follow one
 * pattern: GetAppointmentsSelectFrom builds the SELECT and joins, the method appends its WHERE and
 * ORDER BY text, GetResourceInClause adds the resource filter where one is needed, and
 * EntityHelper<Appointment> maps the rows. Each call asks UserFilterHelper for the share type to
 * decide whether the user_person_filter join and its @enterprise_id and @user_id parameters are
 * present, and the SQL text and parameter list must agree on that choice. Writes go through the
 * ng_add_appointment and ng_update_slot_from_appt procedures or through direct UPDATE statements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GalraNo.Contract.Appointments;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Core.Log;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;
using System.ServiceModel;

namespace GalraNo.DataAccess.Appointments
{
    /// <summary>
    /// The service is hosted in process through InProcServiceBase. Queries are scoped to
    /// Session.PracticeId, except GetLinkedEncountersCount, which filters on the appointment id
    /// alone.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "iFx FW Constraint")]
    [InProcServiceBehavior]
    public class AppointmentsDataAccess : InProcServiceBase, IAppointmentsDataAccess
    {
        /// <summary>
        /// Returns the appointment with this id in the current practice, or the default value when
        /// no row matches. The select joins every appointment_members row, so one appointment can
        /// yield several rows, one per member resource. FirstOrDefault keeps only the first row, so
        /// the resource fields come from whichever member row the database returns first.
        /// </summary>
        public Appointment GetAppointment(Guid apptId, bool ehrDetailOverride)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Sharing decides whether the per-user patient filter is joined; only then does
                // the SQL reference @enterprise_id and @user_id. Rows are always read without the
                // NOLOCK hint.
                bool share = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing;
                string command = GetAppointmentsSelectFrom(ehrDetailOverride, share, false);
                // Only delete_ind is checked here, not cancel_ind or appt_type, so a cancelled
                // appointment is still returned when it is looked up by id.
                command = command + "WHERE a.practice_id = @practice_id AND a.appt_id = @appt_id AND (a.delete_ind = 'N') ";

                var smartParameters = new List<SmartParam> { new SmartParam("@practice_id", Session.PracticeId), new SmartParam("@appt_id", apptId) };
                if (share)
                {
                    smartParameters.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                    smartParameters.Add(new SmartParam("@user_id", Session.UserId));
                }

                using (var dataTable = new SmartDataTable(
                    command,
                    dbClient,
                    smartParameters.ToArray()))
                {
                    return new EntityHelper<Appointment>(dataTable).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Lists one day's appointments for the given resources, ordered by begin time. A null or
        /// empty resource list returns an empty list without opening a connection, which also keeps
        /// GetResourceInClause from building an IN list with nothing in it.
        /// </summary>
        public IEnumerable<Appointment> GetAppointments(IEnumerable<Guid> resources, DateTime apptDate, bool ehrDetailOverride, bool showCancelled)
        {
            IEnumerable<Appointment> appointmentList;

            if (resources == null || !resources.Any())
            {
                appointmentList = new List<Appointment>();
                return appointmentList;
            }

            string resourceInText = GetResourceInClause(resources);

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                bool share = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing;
                string command = GetAppointmentsSelectFrom(ehrDetailOverride, share, true);
                // Rows whose appt_type is NULL or anything other than 'D' are kept, so
                // appointments typed 'D' never appear in this list.
                command = command + "WHERE (a.practice_id = @practice_id) AND (a.appt_type IS NULL OR a.appt_type <> 'D') ";

                if (!showCancelled)
                {
                    command = command + "AND (a.cancel_ind = 'N') ";
                }

                // The date is placed in the command text as a quoted literal, using the string
                // form that ApptsDAConverter produces, and must match appt_date exactly.
                string shortDate = ApptsDAConverter.ToShortDateString(apptDate);

                // The resource clause closes the WHERE text, and the ORDER BY is appended directly
                // after it.
                command = command
                    + "AND (a.appt_date = '" + shortDate + "') "
                    + "AND (a.person_id IS NOT NULL) "
                    + "AND (a.delete_ind = 'N') AND " + resourceInText;

                command = command + "ORDER BY a.begintime";

                // The resource ids and the date are already in the text, so @practice_id and the
                // share parameters are the only bound values.
                var smartParameters = new List<SmartParam>();
                if (share)
                {
                    smartParameters.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                    smartParameters.Add(new SmartParam("@user_id", Session.UserId));
                }

                smartParameters.Add(new SmartParam("@practice_id", Session.PracticeId));

                using (var dataTable = new SmartDataTable(
                    command,
                    dbClient,
                    smartParameters.ToArray()))
                {
                    // An appointment booked on two of the requested resources produces two
                    // entries, one for each matching member row.
                    appointmentList = new EntityHelper<Appointment>(dataTable);
                }
            }

            return appointmentList;
        }

        /// <summary>
        /// Applies the same filters as GetAppointments, but over an inclusive date range. Results
        /// come newest date first and earliest time first within each date. Example: rows on dates
        /// D1 before D2, each at 0800 and 1000, come back as D2 0800, D2 1000, D1 0800, D1 1000.
        /// </summary>
        public IEnumerable<Appointment> GetAppointmentsInRange(IEnumerable<Guid> resources, DateTime startDate, DateTime endDate, bool ehrDetailOverride, bool showCancelled)
        {
            IEnumerable<Appointment> appointmentList;

            if (resources == null || !resources.Any())
            {
                appointmentList = new List<Appointment>();
                return appointmentList;
            }

            string resourceInText = GetResourceInClause(resources);

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                bool share = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing;
                string command = GetAppointmentsSelectFrom(ehrDetailOverride, share, true);
                command = command + "WHERE (a.practice_id = @practice_id) AND (a.appt_type IS NULL OR a.appt_type <> 'D') ";

                if (!showCancelled)
                {
                    command = command + "AND (a.cancel_ind = 'N') ";
                }

                // Both bounds go through the same conversion, so they compare with appt_date in
                // the same form. A start date later than the end date satisfies neither condition,
                // and no rows are returned.
                string shortStartDate = ApptsDAConverter.ToShortDateString(startDate);
                string shortEndDate = ApptsDAConverter.ToShortDateString(endDate);

                command = command
                    + "AND (a.appt_date >= '" + shortStartDate + "') "
                    + "AND (a.appt_date <= '" + shortEndDate + "') "
                    + "AND (a.person_id IS NOT NULL) "
                    + "AND (a.delete_ind = 'N') AND " + resourceInText;

                command = command + "ORDER BY a.appt_date DESC, a.begintime";

                var smartParameters = new List<SmartParam>();
                if (share)
                {
                    smartParameters.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                    smartParameters.Add(new SmartParam("@user_id", Session.UserId));
                }

                smartParameters.Add(new SmartParam("@practice_id", Session.PracticeId));

                using (var dataTable = new SmartDataTable(
                    command,
                    dbClient,
                    smartParameters.ToArray()))
                {
                    appointmentList = new EntityHelper<Appointment>(dataTable);
                }
            }

            return appointmentList;
        }

        /// <summary>
        /// Returns the person's appointments on the given resources at the last slot before now and
        /// the first slot from now on. The result holds rows from zero, one or two slots, depending
        /// on which sides have appointments. A null or empty resource list returns an empty list
        /// without running a query.
        /// </summary>
        public IEnumerable<Appointment> GetNextAndLastAppointments(IEnumerable<Guid> resources, Guid personId, bool ehrDetailOverride, bool showCancelled)
        {
            if (resources == null || !resources.Any())
            {
                return new List<Appointment>();
            }

            string resourceInText = GetResourceInClause(resources);

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Reference user filters if we're not viewing all patients
                bool share = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing;
                string baseCommand = GetAppointmentsSelectFrom(ehrDetailOverride, share, true);
                baseCommand = baseCommand + "WHERE (a.practice_id = @practice_id) AND (a.appt_type IS NULL OR a.appt_type <> 'D') ";

                if (!showCancelled)
                {
                    baseCommand = baseCommand + "AND (a.cancel_ind = 'N') ";
                }

                // @person_id narrows the CTE to one patient before the next and last picks, so the
                // chosen slots belong to that person and not to the resource's whole schedule.
                baseCommand += "AND (a.person_id = @person_id) " +
                        "AND (a.delete_ind = 'N') AND " + resourceInText;

                // Two one-row picks: the latest slot strictly before GETDATE() and the earliest on
                // or after it, so at most two distinct date and time pairs come back. Matching
                // back on date and begintime returns every row at those slots, so two bookings or
                // several resources at the same time all appear. A slot is its yyyyMMdd date and
                // HHmm begin time as text, compared with GETDATE() in the same form, so a slot later
                // today is the next one.
                string command = "WITH all_appointments as (" + baseCommand + ")," +
                        "dates AS (SELECT * FROM (SELECT TOP 1 appt_date AS date, begintime AS time FROM all_appointments WHERE appt_date + ' ' + begintime < CONVERT(char(8), GETDATE(), 112) + ' ' + REPLACE(CONVERT(char(5), GETDATE(), 108), ':', '') ORDER BY date DESC, time DESC) l UNION ALL SELECT * FROM (SELECT TOP 1 appt_date AS date, begintime AS time FROM all_appointments WHERE appt_date + ' ' + begintime >= CONVERT(char(8), GETDATE(), 112) + ' ' + REPLACE(CONVERT(char(5), GETDATE(), 108), ':', '') ORDER BY date, time) n) " +
                        "SELECT * FROM all_appointments a WHERE EXISTS (SELECT * FROM dates d WHERE a.appt_date = d.date AND a.begintime = d.time)";

                // The CTE embeds baseCommand unchanged, so it needs the same share-dependent
                // parameters plus @person_id. The final select has no ORDER BY, so the database
                // decides the order of the returned rows.
                var smartParameters = new List<SmartParam>();
                if (share)
                {
                    smartParameters.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                    smartParameters.Add(new SmartParam("@user_id", Session.UserId));
                }

                smartParameters.Add(new SmartParam("@practice_id", Session.PracticeId));
                smartParameters.Add(new SmartParam("@person_id", personId));

                using (var dataTable = new SmartDataTable(
                    command,
                    dbClient,
                    smartParameters.ToArray()))
                {
                    return new EntityHelper<Appointment>(dataTable);
                }
            }
        }

        /// <summary>
        /// Inserts an appointment through ng_add_appointment using the appointment's date, times,
        /// event, duration, location, status and reason, plus the resources to attach. Example:
        /// resource ids A and B are joined into the text "A,B" and sent with
        /// pi_insert_resources_ind 'Y'. A null or empty list sends an empty string and 'N'.
        /// </summary>
        public void AddAppointment(Appointment appt, IEnumerable<Guid> resourceIds)
        {
            string resourcesId = string.Empty;
            if ((resourceIds != null) && resourceIds.Any())
            {
                resourcesId = string.Join(",", resourceIds);
            }

            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                string outputResultMessage = string.Empty;
                // po_result_code, po_result_message and pio_appt_id are declared as output
                // parameters, but none of them is read after the call, so appt is left exactly as
                // it was passed in.
                List<SmartParam> smartParam = new List<SmartParam>
                {
                    new SmartParam("po_result_code", DBCommand.DbDataTypes.Int16, ParameterDirection.Output),
                    new SmartParam("po_result_message", outputResultMessage, ParameterDirection.Output),
                    new SmartParam("pi_user_id", Session.UserId),
                    new SmartParam("pi_insert_resources_ind", string.IsNullOrEmpty(resourcesId) ? "N" : "Y"),
                    new SmartParam("pi_resources_id", resourcesId, DBCommand.DbDataTypes.NVarChar, ParameterDirection.Input),
                    new SmartParam("pi_practice_id", Session.PracticeId),
                    new SmartParam("pi_appt_date", appt.ApptDateShort),
                    new SmartParam("pi_begintime", appt.BeginTime),
                    new SmartParam("pi_endtime", appt.EndTime),
                    new SmartParam("pi_event_id", appt.EventId),
                    new SmartParam("pi_duration", appt.Duration),
                    new SmartParam("pi_appt_type", "U"),
                    new SmartParam("pio_appt_id", appt.UniqueId, DBCommand.DbDataTypes.UniqueIdentifierString, ParameterDirection.Output),
                    new SmartParam("pi_location_id", appt.LocationId, DBCommand.DbDataTypes.UniqueIdentifierString, ParameterDirection.Input),
                    new SmartParam("pi_call_ng_update_slot_from_appt", 1), // Always set this param to 1 when insert methodology is through ASPX webforms and AppointmentsDataAccess
                };

                // The rendering provider and the person are sent only when they are set.
                // Guid.Empty leaves that parameter off the call.
                var providerId = appt.ProviderId;
                if (providerId != Guid.Empty)
                {
                    smartParam.Add(new SmartParam("pi_rendering_provider_id", providerId, DBCommand.DbDataTypes.UniqueIdentifierString, ParameterDirection.Input));
                }

                smartParam.Add(new SmartParam("pi_workflow_status", appt.Status));
                smartParam.Add(new SmartParam("pi_details", appt.Reason));

                var personId = appt.PersonId;
                if (personId != Guid.Empty)
                {
                    smartParam.Add(new SmartParam("pi_person_id", personId, DBCommand.DbDataTypes.UniqueIdentifierString, ParameterDirection.Input));
                }

                dbClient.ExecuteStoredProcedure(
                    "ng_add_appointment",
                    smartParam.ToArray());

            }
        }

        /// <summary>
        /// Writes back only workflow_room and workflow_status from appt. It sets modified_by to the
        /// session user and modify_timestamp to the database server's clock; dates, times,
        /// resources and other columns are not changed. An id outside the current practice matches
        /// no rows.
        /// </summary>
        public void UpdateAppointment(Appointment appt)
        {
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                dbClient.ExecuteNonQuery(
                     "UPDATE appointments " +
                     "SET workflow_room = @room, workflow_status = @status, modified_by = @modified_by, modify_timestamp = getdate() " +
                     "WHERE practice_id = @practice_id " +
                     "AND appt_id = @appt_id ",
                     new SmartParam("@room", appt.Room),
                     new SmartParam("@status", appt.Status),
                     new SmartParam("@modified_by", Session.UserId),
                     new SmartParam("@practice_id", Session.PracticeId),
                     new SmartParam("@appt_id", appt.UniqueId));
            }
        }

        /// <summary>
        /// Marks the appointment as deleted by setting delete_ind to 'Y', first on the appointment
        /// and then on its appointment_members rows, both scoped to the current practice. Every
        /// reader here that returns Appointment entities, and GetAppointmentCount too, requires
        /// a.delete_ind = 'N', so the appointment drops out of all of them once the first update
        /// runs.
        /// </summary>
        public void DeleteAppointment(Guid apptId)
        {
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                string command = "UPDATE appointments SET delete_ind = 'Y' WHERE practice_id = @practice_id AND appt_id = @appt_id ";
                dbClient.ExecuteNonQuery(
                    command,
                    new SmartParam("@practice_id", Session.PracticeId),
                    new SmartParam("@appt_id", apptId));

                // The member rows get the same flag, matched on the same practice and appointment
                // id as the appointment row.
                command = "UPDATE appointment_members SET delete_ind = 'Y' WHERE practice_id = @practice_id AND appt_id = @appt_id ";
                dbClient.ExecuteNonQuery(
                    command,
                    new SmartParam("@practice_id", Session.PracticeId),
                    new SmartParam("@appt_id", apptId));
            }
        }

        /// <summary>
        /// Counts today's appointments on one resource that are not cancelled, not deleted and not
        /// typed 'D'. Today is taken from DateTime.Now on the application server and embedded as
        /// yyyyMMdd. Near midnight, this date can differ from the database server's getdate(),
        /// which the other methods use for timestamps.
        /// </summary>
        public int GetAppointmentCount(Guid resourceId)
        {
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                DateTime dt = DateTime.Now;
                // The inner joins to person and events leave out any appointment that has no
                // matching person or event row. Joining appointment_members on @resource_id counts
                // each appointment once per member row for that resource.
                string command =
                   @"SELECT COUNT(*)
                   FROM appointments a
                   INNER JOIN appointment_members am
                      ON (a.appt_id = am.appt_id)
                      AND (a.appt_date = am.appt_date)
                      AND (a.practice_id = am.practice_id)
                    INNER JOIN resources r
                      ON (am.resource_id = r.resource_id)
                      AND (am.practice_id = r.practice_id)
                    INNER JOIN person p
                      ON (a.person_id = p.person_id)
                    INNER JOIN events e
                      ON (a.event_id = e.event_id)
                      AND (a.practice_id = e.practice_id)
                   WHERE (a.practice_id = @practice_id)
                      AND (am.resource_id = @resource_id)
                      AND (a.appt_type IS NULL OR a.appt_type <> 'D')
                      AND (a.cancel_ind = 'N')
                      AND (a.delete_ind = 'N')
                      AND (a.appt_date = '" + dt.Date.ToString("yyyyMMdd") + "')";
                List<SmartParam> smartParam = new List<SmartParam>
                {
                    new SmartParam("@practice_id", Session.PracticeId),
                    new SmartParam("@resource_id", resourceId),
                };
                SmartValue appointmentcount = dbClient.ExecuteSmartValue(command, smartParam.ToArray());
                return appointmentcount.GetInt32();

            }
        }

        /// <summary>
        /// Lists the resource ids from the appointment's appointment_members rows in the current
        /// practice, in the order the database returns them. No delete_ind condition is applied,
        /// and an unknown id gives an empty list.
        /// </summary>
        public IEnumerable<Guid> GetApptResources(Guid apptId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (SmartDataTable dataTable = new SmartDataTable(
                        "SELECT resource_id FROM appointment_members WHERE practice_id = @practice_id AND appt_id = @appt_id ",
                        dbClient,
                        new SmartParam("@practice_id", Session.PracticeId),
                        new SmartParam("@appt_id", apptId)))
                {
                    List<Guid> resources = new List<Guid>();
                    foreach (SmartRow row in dataTable)
                    {
                        Guid resource_id = row["resource_id"].GetSysGuid();
                        resources.Add(resource_id);
                    }

                    return resources;
                }
            }
        }

        /// <summary>
        /// Counts tasks linked to this appointment through task_appointment_xref, joined on task
        /// id, enterprise and practice, and limited to task_source_type 'CC'. The xref row must
        /// match both the appointment and the person, so a task tied to the appointment under
        /// another person_id is not counted.
        /// </summary>
        public int GetAssociatedTasksCount(Guid apptId, Guid personId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                List<SmartParam> smartParam = new List<SmartParam>
                {
                    new SmartParam("@enterprise_id", Session.EnterpriseId),
                    new SmartParam("@practice_id", Session.PracticeId),
                    new SmartParam("@person_id", personId),
                    new SmartParam("@appt_id", apptId),
                };
                var values = dbClient.ExecuteSmartValue(
                        "SELECT COUNT(*) " +
                        "FROM task_mstr tm " +
                        "INNER JOIN task_appointment_xref ta " +
                        "ON tm.task_id = ta.task_id AND tm.enterprise_id = ta.enterprise_id AND tm.practice_id = ta.practice_id " +
                        "WHERE tm.enterprise_id = @enterprise_id AND tm.practice_id = @practice_id AND ta.person_id = @person_id AND ta.appointment_id = @appt_id AND tm.task_source_type = 'CC' ",
                        smartParam.ToArray());

                return values.GetInt32();
            }
        }

        /// <summary>
        /// Returns how many appointments rows with this id carry an enc_id, which is zero when no
        /// encounter is linked. Unlike the other queries here, it applies neither the practice nor
        /// the delete_ind condition.
        /// </summary>
        public int GetLinkedEncountersCount(Guid apptId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var values = dbClient.ExecuteSmartValue(
                        "SELECT COUNT(*) FROM appointments WHERE enc_id IS NOT NULL AND appt_id = @appt_id ",
                        new SmartParam("@appt_id", apptId));

                return values.GetInt32();
            }
        }

        /// <summary>
        /// Counts the notes in the current practice that reference this appointment and have
        /// delete_ind 'N'.
        /// </summary>
        public int GetAssociatedNotesCount(Guid apptId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var values = dbClient.ExecuteSmartValue(
                        "SELECT COUNT(*) FROM notes WHERE appt_id IS NOT NULL AND appt_id = @appt_id AND practice_id = @practice_id AND delete_ind = 'N' ",
                        new SmartParam("@appt_id", apptId),
                        new SmartParam("@practice_id", Session.PracticeId));

                return values.GetInt32();
            }
        }

        /// <summary>
        /// Passes the current practice, the appointment id and the caller's action text unchanged
        /// to ng_update_slot_from_appt. The values that action may take are set by that procedure;
        /// nothing is returned or checked here.
        /// </summary>
        public void UpdateSlotFromAppt(Guid apptId, string action)
        {
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                List<SmartParam> smartParam = new List<SmartParam>
                {
                    new SmartParam("pi_practice_id", Session.PracticeId),
                    new SmartParam("pi_appt_id", apptId, DBCommand.DbDataTypes.UniqueIdentifierString, ParameterDirection.Input),
                    new SmartParam("pi_action", action)
                };

                dbClient.ExecuteStoredProcedure(
                    "ng_update_slot_from_appt",
                    smartParam.ToArray());
            }
        }

        /// <summary>
        /// Lists one person's appointments over an inclusive date range, newest date first. No
        /// resource clause is added, so appointments on all resources are included, and no resource
        /// list or empty-input shortcut is needed. An appointment with several members still
        /// returns one row per member.
        /// </summary>
        public IEnumerable<Appointment> GetPatientAppointments(DateTime startDate, DateTime endDate, bool ehrDetailOverride, bool showCancelled, Guid personId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                bool share = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing;
                string command = GetAppointmentsSelectFrom(ehrDetailOverride, share, true);
                command = command + "WHERE (a.practice_id = @practice_id) AND (a.appt_type IS NULL OR a.appt_type <> 'D') ";

                if (!showCancelled)
                {
                    command = command + "AND (a.cancel_ind = 'N') ";
                }

                string shortStartDate = ApptsDAConverter.ToShortDateString(startDate);
                string shortEndDate = ApptsDAConverter.ToShortDateString(endDate);
                // The @person_id condition takes the place of the person_id IS NOT NULL check used
                // by the resource-based readers.
                command = command
                    + "AND (a.appt_date >= '" + shortStartDate + "') "
                    + "AND (a.appt_date <= '" + shortEndDate + "') "
                    + "AND (a.person_id=@person_id) "
                    + "AND (a.delete_ind = 'N') ";

                command = command + "ORDER BY a.appt_date DESC, a.begintime";

                var smartParameters = new List<SmartParam>();
                if (share)
                {
                    smartParameters.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                    smartParameters.Add(new SmartParam("@user_id", Session.UserId));
                }

                smartParameters.Add(new SmartParam("@practice_id", Session.PracticeId));
                smartParameters.Add(new SmartParam("@person_id", personId));

                using (var dataTable = new SmartDataTable(
                    command,
                    dbClient,
                    smartParameters.ToArray()))
                {
                    return new EntityHelper<Appointment>(dataTable);
                }
            }
        }

        /// <summary>
        /// Lists appointments in an inclusive date range whose rendering provider is providerId, or
        /// the provider that the session user is linked to as 'Assistant' through
        /// user_provider_xref and user_provider_relationship. ehrDetailOverride is fixed to true,
        /// so details and event come straight from a.details and e.event.
        /// </summary>
        public IEnumerable<Appointment> GetProviderAppointments(DateTime startDate, DateTime endDate, bool showCancelled, Guid providerId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                bool share = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing;
                string command = GetAppointmentsSelectFrom(true, share, true);
                command = command + "WHERE (a.practice_id = @practice_id) AND (a.appt_type IS NULL OR a.appt_type <> 'D') ";

                if (!showCancelled)
                {
                    command = command + "AND (a.cancel_ind = 'N') ";
                }

                string shortStartDate = ApptsDAConverter.ToShortDateString(startDate);
                string shortEndDate = ApptsDAConverter.ToShortDateString(endDate);
                command = command
                    + "AND (a.appt_date >= '" + shortStartDate + "') "
                    + "AND (a.appt_date <= '" + shortEndDate + "') "
                    + "AND (a.person_id IS NOT NULL) "
                    + "AND (a.rendering_provider_id =@provider_id OR a.rendering_provider_id = (" +
                    "SELECT provider_id FROM user_provider_xref x INNER JOIN user_provider_relationship r ON x.relationship_id = r.relationship_id WHERE x.user_id = @user_id AND r.relationship_desc = 'Assistant')) " +
                    "AND (a.delete_ind = 'N') ";

                command = command + "ORDER BY a.appt_date DESC, a.begintime";

                var smartParameters = new List<SmartParam>();
                if (share)
                {
                    smartParameters.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                }

                // @user_id is added whatever the share type is, because the Assistant subquery
                // always references it. When share is true, the user_person_filter join uses this
                // same parameter, so it is added only once.
                smartParameters.Add(new SmartParam("@user_id", Session.UserId));
                smartParameters.Add(new SmartParam("@practice_id", Session.PracticeId));
                smartParameters.Add(new SmartParam("@provider_id", providerId));

                using (var dataTable = new SmartDataTable(
                    command,
                    dbClient,
                    smartParameters.ToArray()))
                {
                    return new EntityHelper<Appointment>(dataTable);
                }
            }
        }

        /// <summary>
        /// Returns one appointment for the person that is not cancelled and not deleted, or the
        /// default value when there is none. GetLastAppointmentSelectFrom supplies TOP 1, so only
        /// the first row of the ordering below is kept. Future dates are not excluded, so a booked
        /// future appointment wins over past ones.
        /// </summary>
        public Appointment GetLastAppointment(Guid personId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Reference user filters if we're not viewing all patients
                bool share = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing;
                string command = GetLastAppointmentSelectFrom(share);
                command = command + "WHERE (a.practice_id = @practice_id) AND (a.appt_type IS NULL OR a.appt_type <> 'D') ";

                command += "AND (a.cancel_ind = 'N') " +
                        "AND (a.person_id =@person_id) " +
                        "AND (a.delete_ind = 'N') ";

                // The date sorts descending but the time sorts ascending, so TOP 1 picks the
                // earliest begin time on the person's latest date. Example: times 0900 and 1400 on
                // the latest date give the 0900 row.
                command += "ORDER BY a.appt_date DESC, a.begintime";

                var smartParameters = new List<SmartParam>();
                if (share)
                {
                    smartParameters.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                    smartParameters.Add(new SmartParam("@user_id", Session.UserId));
                }

                smartParameters.Add(new SmartParam("@practice_id", Session.PracticeId));
                smartParameters.Add(new SmartParam("@person_id", personId));

                using (var dataTable = new SmartDataTable(
                    command,
                    dbClient,
                    smartParameters.ToArray()))
                {
                    return new EntityHelper<Appointment>(dataTable).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Builds the shared SELECT and FROM text, ending with a space so that callers can append
        /// WHERE directly. ehrDetailOverride chooses what fills the details and event result
        /// columns. True gives a.details and e.event; false gives e.event under the name details
        /// and a.description under the name event. Either way the mapped Appointment sees the same
        /// column names.
        /// </summary>
        private static string GetAppointmentsSelectFrom(bool ehrDetailOverride, bool share, bool nolock)
        {
            // When nolock is true, the {0} placeholder puts " WITH(NOLOCK)" after every table
            // alias below; when it is false, the placeholder stays empty.
            string sWith = nolock ? @" WITH(NOLOCK)" : string.Empty;
            string command = "SELECT a.appt_id, e.event_id, a.enc_id, a.appt_date, a.begintime, a.endtime, a.duration, a.cancel_ind, ";

            if (ehrDetailOverride)
            {
                command += "a.details, e.event, ";
            }
            else
            {
                command += "e.event details, a.description event, ";
            }

            // patient_person_id is null when the person has no patient row in this practice,
            // because patient is joined with a left outer join.
            command += "a.workflow_room, a.workflow_status, p.last_name, p.first_name, p.date_of_birth, p.middle_name, p.person_id, pt.person_id as patient_person_id, p.address_line_1, p.address_line_2, p.city, p.state, p.zip, p.home_phone, p.day_phone, p.sex, p.image_id, r.resource_id, r.description, a.rendering_provider_id, a.location_id, pt.privacy_level, l.location_name ";

            if (share)
            {
                command += ", x.incl_ind, x.excl_ind ";
            }

            // The inner joins drop any appointment that lacks a member, resource, event, location
            // or person row, and each member row yields a result row of its own. patient and
            // provider_mstr are left joins, so the appointment is kept even when those rows are
            // missing.
            command += string.Format("FROM appointments a{0} "
                                + "INNER JOIN appointment_members am{0} "
                                + "ON (a.appt_id = am.appt_id) AND (a.appt_date = am.appt_date) AND (a.practice_id = am.practice_id) "
                                + "INNER JOIN resources r{0} "
                                + "ON (am.resource_id = r.resource_id) AND (am.practice_id = r.practice_id) "
                                + "INNER JOIN events e{0} "
                                + "ON (a.event_id = e.event_id) AND (a.practice_id = e.practice_id) "
                                + "INNER JOIN location_mstr l{0} "
                                + "ON (a.location_id = l.location_id)  "
                                + "INNER JOIN person p{0} "
                                + "ON (a.person_id = p.person_id) "
                                + "LEFT OUTER JOIN patient pt{0} "
                                + "ON (a.practice_id = pt.practice_id) AND (a.person_id = pt.person_id) LEFT JOIN provider_mstr pr{0} "
                                + "ON (a.rendering_provider_id = pr.provider_id) "
                        , sWith);

            // None of the WHERE text built in this class puts a condition on x, so rows come back
            // whether or not the user has a filter entry. incl_ind and excl_ind are null when
            // there is no entry.
            if (share)
            {
                command += string.Format(""
                            + "LEFT OUTER JOIN user_person_filter x{0} "
                            + "ON (x.enterprise_id = @enterprise_id) AND (x.practice_id = a.practice_id) "
                            + "AND (x.person_id = a.person_id) AND (x.user_id = @user_id) " 
                            , sWith);
            }

            return command;
        }

        /// <summary>
        /// Builds the select for GetLastAppointment. It always applies WITH(NOLOCK), adds TOP 1 and
        /// uses the non-override column mapping. It also leaves out patient_person_id and the
        /// provider_mstr join. Any change to the shared column list or joins has to be made in both
        /// builders.
        /// </summary>
        private static string GetLastAppointmentSelectFrom(bool share)
        {
            string sWith = " WITH(NOLOCK)";
            string command = "SELECT TOP 1 a.appt_id, e.event_id, a.enc_id, a.appt_date, a.begintime, a.endtime, a.duration, a.cancel_ind, ";

            command += "e.event details, a.description event, ";

            command += "a.workflow_room, a.workflow_status, p.last_name, p.first_name, p.date_of_birth, p.middle_name, p.person_id, p.address_line_1, p.address_line_2, p.city, p.state, p.zip, p.home_phone, p.day_phone, p.sex, p.image_id, r.resource_id, r.description, a.rendering_provider_id, a.location_id, pt.privacy_level, l.location_name ";

            if (share)
            {
                command += ", x.incl_ind, x.excl_ind ";
            }

            command += string.Format("FROM appointments a{0} "
                                + "INNER JOIN appointment_members am{0} "
                                + "ON (a.appt_id = am.appt_id) AND (a.appt_date = am.appt_date) AND (a.practice_id = am.practice_id) "
                                + "INNER JOIN resources r{0} "
                                + "ON (am.resource_id = r.resource_id) AND (am.practice_id = r.practice_id) "
                                + "INNER JOIN events e{0} "
                                + "ON (a.event_id = e.event_id) AND (a.practice_id = e.practice_id) "
                                + "INNER JOIN location_mstr l{0} "
                                + "ON (a.location_id = l.location_id)  "
                                + "INNER JOIN person p{0} "
                                + "ON (a.person_id = p.person_id) "
                                + "LEFT OUTER JOIN patient pt{0} "
                                + "ON (a.practice_id = pt.practice_id) AND (a.person_id = pt.person_id) "
                        , sWith);

            if (share)
            {
                command += string.Format(""
                            + "LEFT OUTER JOIN user_person_filter x{0} "
                            + "ON (x.enterprise_id = @enterprise_id) AND (x.practice_id = a.practice_id) "
                            + "AND (x.person_id = a.person_id) AND (x.user_id = @user_id) "
                            , sWith);
            }

            return command;
        }

        /// <summary>
        /// Builds the condition on am.resource_id, quoting each Guid in its default string form.
        /// Example: a single id gives (am.resource_id = 'id' ), and ids A and B give am.resource_id
        /// IN ('A','B'). Callers check for null or empty input first, because an empty sequence
        /// would produce IN () with nothing inside.
        /// </summary>
        private static string GetResourceInClause(IEnumerable<Guid> resources)
        {
            if (resources.Count() == 1)
            {
                return string.Format("(am.resource_id = '{0}' )", resources.First());
            }

            string resourceInText = string.Empty;
            // i marks the first id, so commas are placed only between items and never before the
            // first.
            int i = 0;
            foreach (var id in resources)
            {
                if (i == 0)
                {
                    resourceInText = "'" + id + "'";
                }
                else
                {
                    resourceInText += ",'" + id + "'";
                }

                i++;
            }

            resourceInText = "am.resource_id IN (" + resourceInText + ") ";

            return resourceInText;
        }
    }
}
