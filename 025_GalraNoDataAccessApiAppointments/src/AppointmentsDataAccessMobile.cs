/*
 * Answers the mobile appointment lookups for the session's enterprise, practice and user:
 * appointments by provider, date range or patient, the next and last visit, user preferences,
 * provider and resource lists, and status histories. Each provider-appointment query is built the
 * same way. A provider filter is chosen, either the caller's list or one provider id, and the SQL
 * text is composed with extra columns and a user_person_filter join added only when the practice
 * shares patients. Session values are bound as named parameters, and the rows are handed to
 * EntityHelper as ProviderAppointment entities. Preference-backed methods parse strings from
 * PreferenceHelper into Guids or a status-to-color dictionary. Two private helpers build
 * resource-appointment query fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Appointments;
using GalraNo.Contract.Appointments;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Api.Appointments
{
    /// <summary>
    /// An implementation of the interface for retrieving appointment data.
    /// </summary>
    [InProcServiceBehavior]
    public class AppointmentsDataAccessMobile : InProcServiceBase, IAppointmentsDataAccessMobile
    {
        /// <summary>
        /// Gets all the appointments from pat_apt_hist for the given provider and date.
        /// </summary>
        /// <param name="providers">The list of provider unique IDs. Cannot be null.</param>
        /// <param name="providerId">The unique ID of the provider. Cannot be null.</param>
        /// <param name="apptDate">The appointment date.</param>
        /// <param name="showCancelled">Indicates whether the results should include cancelled appointments.</param>
        /// <param name="onlyForCurrentProvider">Indicates whether only appointments for the unique user's provider or user should be retrieved.</param>
        /// <returns>Appointment data stored in ProviderAppointment objects.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ProviderAppointment> GetProviderAppointments(IEnumerable<Guid> providers, Guid providerId, DateTime apptDate, bool showCancelled, bool onlyForCurrentProvider)
        {
            // A null provider list yields an empty result before any database work, so callers get
            // an empty sequence rather than an exception.
            if (providers == null)
            {
                return new List<ProviderAppointment>();
            }

            // providerIds ends up holding a complete SQL predicate, not only the ids, and is
            // appended as-is at the end of the WHERE clause.
            string providerIds = string.Empty;
            int i = 0;
            // Builds a quoted, comma-separated list from the caller's providers, with the counter
            // i deciding whether a leading comma is needed. For two providers g1 and g2, the
            // result is "a.provider_id IN ('g1','g2') ".
            if (onlyForCurrentProvider == false)
            {
                foreach (Guid pId in providers)
                {
                    if (i == 0)
                    {
                        providerIds = "'" + pId + "'";
                    }
                    else
                    {
                        providerIds += ",'" + pId + "'";
                    }
                    i++;
                }
                // The trailing space lets the ORDER BY text appended later follow directly without
                // a separator.
                providerIds = "a.provider_id IN (" + providerIds + ") ";
            }

            // When onlyForCurrentProvider is set, or the list had no items, the IN predicate is
            // replaced by equality on providerId. Guid.Empty in that case ends the call with an
            // empty list, so no query runs without a provider condition.
            if (onlyForCurrentProvider || !providers.Any())
            {
                if (providerId == Guid.Empty)
                {
                    return new List<ProviderAppointment>();
                }

                // The Guid is written as a quoted string literal into the SQL text rather than
                // bound as a parameter.
                providerIds = "a.provider_id = '" + providerId.ToString() + "' ";
            }

            // The window covers the whole calendar day of apptDate whatever its time part. An
            // apptDate of 3:15 PM gives midnight through 23:59:59 of that same day.
            DateTime startDate = apptDate.Date;
            DateTime stopDate = apptDate.Date.Add(new TimeSpan(23, 59, 59));

            // The connection comes from the main database settings for this process instance and
            // is disposed when the using block ends, after the result is built.
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The column aliases such as person_last_name are the names the rows carry into
                // EntityHelper<ProviderAppointment>. Renaming one changes what the entity can pick
                // up.
                string query = @"SELECT a.pat_apt_hist_id, a.appointment_date, a.date_cancelled, a.reason, a.appt_subject, a.room, a.status, a.location_id, p.last_name person_last_name, p.first_name person_first_name, p.middle_name person_middle_name, p.date_of_birth person_date_of_birth, p.person_id, pt.privacy_level, p.date_of_birth, pv.description as provider_description, l.location_name ";
                // The sharing mode is looked up on every call from the session's enterprise,
                // practice and user. Any value other than NoSharing adds the filter columns, the
                // join and the @user_id parameter.
                bool sharePatients = (UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing);
                if (sharePatients)
                {
                    // incl_ind and excl_ind come from the current user's user_person_filter row.
                    // Because that join is a LEFT OUTER JOIN, both are NULL for patients with no
                    // filter row.
                    query += ", x.incl_ind, x.excl_ind ";
                }

                // provider_mstr is listed with a comma, so its join condition sits in the WHERE
                // clause as a.provider_id = pv.provider_id. The two opening parentheses here are
                // closed by the ") WHERE" text, so the optional sharing join must be appended
                // before that point.
                query += @"FROM provider_mstr pv WITH(NOLOCK), ((pat_apt_hist a WITH(NOLOCK) INNER JOIN person p WITH(NOLOCK) ON (a.person_id = p.person_id)) INNER JOIN location_mstr l WITH(NOLOCK) ON (a.location_id = l.location_id)  LEFT OUTER JOIN patient pt WITH(NOLOCK) ON (pt.enterprise_id = a.enterprise_id) AND (pt.practice_id = a.practice_id) AND (pt.person_id = a.person_id) ";
                if (sharePatients)
                {
                    query += "LEFT OUTER JOIN user_person_filter x WITH(NOLOCK) ON (x.enterprise_id = a.enterprise_id) AND (x.practice_id = a.practice_id) AND (x.person_id = a.person_id) AND (x.user_id = @user_id) ";
                }

                // Every row is restricted to the session's enterprise and practice through bound
                // parameters.
                query += @") WHERE (a.enterprise_id = @enterprise_id) AND (a.practice_id = @practice_id) AND (a.provider_id = pv.provider_id) ";
                if (showCancelled == false)
                {
                    // Without showCancelled, a row is kept when it was never cancelled or was
                    // cancelled within the same day window used for the appointment date.
                    query += "AND (a.date_cancelled IS NULL OR a.date_cancelled BETWEEN @cancel_date_start AND @cancel_date_stop) ";
                }

                // Deleted history rows (delete_ind other than 'N') are excluded. The provider
                // predicate built above closes the WHERE clause.
                query += @"AND (a.appointment_date BETWEEN @start_date AND @stop_date) AND (a.delete_ind = 'N') AND " + providerIds;
                query += @"ORDER BY a.appointment_date";

                // The parameter list has to match the placeholders in the final text: @user_id
                // only when sharing adds the join, and the cancel window only when that condition
                // was added.
                var paramList = new List<SmartParam>();
                if (sharePatients)
                {
                    paramList.Add(new SmartParam("@user_id", Session.UserId));
                }

                paramList.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                paramList.Add(new SmartParam("@practice_id", Session.PracticeId));
                paramList.Add(new SmartParam("@start_date", startDate));
                paramList.Add(new SmartParam("@stop_date", stopDate));
                if (!providers.Any())
                {
                    paramList.Add(new SmartParam("@provider_id", providerId));
                }

                if (showCancelled == false)
                {
                    paramList.Add(new SmartParam("@cancel_date_start", startDate));
                    paramList.Add(new SmartParam("@cancel_date_stop", stopDate));
                }

                // SmartDataTable runs the composed query with the bound parameters, and the rows
                // are returned wrapped in EntityHelper<ProviderAppointment>. An empty table gives
                // an empty sequence.
                using (var data = new SmartDataTable(query, db, paramList.ToArray()))
                {
                    return new EntityHelper<ProviderAppointment>(data);
                }
            }
        }

        /// <summary>
        /// Gets all the appointments from pat_apt_hist for the given provider and date range.
        /// </summary>
        /// <param name="providers">The list of provider unique IDs. Cannot be null.</param>
        /// <param name="providerId">The unique ID of the provider. Cannot be null.</param>
        /// <param name="startDate">The beginning of the date range.</param>
        /// <param name="stopDate">The end of the date range.</param>
        /// <param name="showCancelled">Indicates whether the results should include cancelled appointments.</param>
        /// <param name="onlyForCurrentProvider">Indicates whether only appointments for the unique user's provider or user should be retrieved.</param>
        /// <returns>Appintment data stored in ProviderAppointment objects.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ProviderAppointment> GetProviderAppointmentsByRange(IEnumerable<Guid> providers, Guid providerId, DateTime startDate, DateTime stopDate, bool showCancelled, bool onlyForCurrentProvider)
        {
            // Same provider-selection rules as GetProviderAppointments: null providers, or a
            // single-provider case with Guid.Empty, return an empty list.
            if (providers == null)
            {
                return new List<ProviderAppointment>();
            }

            string providerIds = string.Empty;
            int i = 0;
            // Joins the caller's providers into "a.provider_id IN ('g1','g2') " unless only the
            // current provider is wanted.
            if (onlyForCurrentProvider == false)
            {
                foreach (Guid pId in providers)
                {
                    if (i == 0)
                    {
                        providerIds = "'" + pId + "'";
                    }
                    else
                    {
                        providerIds += ",'" + pId + "'";
                    }
                    i++;
                }
                providerIds = "a.provider_id IN (" + providerIds + ") ";
            }

            // An empty list or onlyForCurrentProvider falls back to equality on providerId.
            if (onlyForCurrentProvider || !providers.Any())
            {
                if (providerId == Guid.Empty)
                {
                    return new List<ProviderAppointment>();
                }

                providerIds = "a.provider_id = '" + providerId.ToString() + "' ";
            }

            // Both ends are widened to whole days. A startDate at 10:00 and a stopDate at 09:00
            // three days later give midnight of the first day through 23:59:59 of the last. If
            // stopDate's day is earlier than startDate's, BETWEEN matches no rows.
            startDate = startDate.Date;
            stopDate = stopDate.Date.Add(new TimeSpan(23, 59, 59));

            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Unlike the single-day query, this select also returns p.sex aliased as
                // person_gender.
                string query = @"SELECT a.pat_apt_hist_id, a.appointment_date, a.date_cancelled, a.reason, a.appt_subject, a.room, a.status, a.location_id, p.last_name person_last_name, p.first_name person_first_name, p.middle_name person_middle_name, p.date_of_birth person_date_of_birth, p.person_id, p.sex person_gender, pt.privacy_level, p.date_of_birth, pv.description as provider_description, l.location_name ";
                // Sharing mode decides whether incl_ind/excl_ind and the user_person_filter join
                // are added, as in the single-day query.
                bool sharePatients = (UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing);
                if (sharePatients)
                {
                    query += ", x.incl_ind, x.excl_ind ";
                }

                // The parentheses opened here are closed by the ") WHERE" text below, so the
                // sharing join has to be appended in between.
                query += @"FROM provider_mstr pv WITH(NOLOCK), ((pat_apt_hist a WITH(NOLOCK) INNER JOIN person p WITH(NOLOCK) ON (a.person_id = p.person_id)) INNER JOIN location_mstr l WITH(NOLOCK) ON (a.location_id = l.location_id)  LEFT OUTER JOIN patient pt WITH(NOLOCK) ON (pt.enterprise_id = a.enterprise_id) AND (pt.practice_id = a.practice_id) AND (pt.person_id = a.person_id) ";
                if (sharePatients)
                {
                    query += "LEFT OUTER JOIN user_person_filter x WITH(NOLOCK) ON (x.enterprise_id = a.enterprise_id) AND (x.practice_id = a.practice_id) AND (x.person_id = a.person_id) AND (x.user_id = @user_id) ";
                }

                query += @") WHERE (a.enterprise_id = @enterprise_id) AND (a.practice_id = @practice_id) AND (a.provider_id = pv.provider_id) ";
                if (showCancelled == false)
                {
                    // The cancel window reuses the widened range, so an appointment cancelled on
                    // any day inside the range is still listed.
                    query += "AND (a.date_cancelled IS NULL OR a.date_cancelled BETWEEN @cancel_date_start AND @cancel_date_stop) ";
                }

                // providerIds ends in a space, so the ORDER BY text can follow directly.
                query += @"AND (a.appointment_date BETWEEN @start_date AND @stop_date) AND (a.delete_ind = 'N') AND " + providerIds;
                query += @"ORDER BY a.appointment_date";

                // @user_id is bound only when sharing is on, because only then does the query text
                // reference it.
                var paramList = new List<SmartParam>();
                if (sharePatients)
                {
                    paramList.Add(new SmartParam("@user_id", Session.UserId));
                }

                paramList.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                paramList.Add(new SmartParam("@practice_id", Session.PracticeId));
                paramList.Add(new SmartParam("@start_date", startDate));
                paramList.Add(new SmartParam("@stop_date", stopDate));
                if (!providers.Any())
                {
                    paramList.Add(new SmartParam("@provider_id", providerId));
                }

                // The cancel window parameters use the already-widened dates, the same values as
                // @start_date and @stop_date.
                if (showCancelled == false)
                {
                    paramList.Add(new SmartParam("@cancel_date_start", startDate));
                    paramList.Add(new SmartParam("@cancel_date_stop", stopDate));
                }

                // Rows come back ordered by appointment_date and are wrapped as
                // ProviderAppointment entities.
                using (var data = new SmartDataTable(query, db, paramList.ToArray()))
                {
                    return new EntityHelper<ProviderAppointment>(data);
                }
            }
        }

        /// <summary>
        /// Gets all appointments from pat_apt_hist for the given patient and date range.
        /// </summary>
        /// <param name="personId">The unique ID of the patient.</param>
        /// <param name="startDate">The beginning of the date range.</param>
        /// <param name="stopDate">The end of the date range.</param>
        /// <param name="showCancelled">Indicates whether the results should include cancelled appointments.</param>
        /// <returns>Appointment data stored in ProviderAppointment classes.</returns>
        public IEnumerable<ProviderAppointment> GetProviderAppointmentsByPatient(Guid personId, DateTime startDate, DateTime stopDate, bool showCancelled)
        {
            // The appointments are chosen by patient rather than by provider list, so no provider
            // predicate is built. The dates are bound exactly as passed, without widening to whole
            // days, so the window is as precise as the caller's times.
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Same column list as the range query, including person_gender, so the entities
                // carry the same fields.
                string query = @"SELECT a.pat_apt_hist_id, a.appointment_date, a.date_cancelled, a.reason, a.appt_subject, a.room, a.status, a.location_id, p.last_name person_last_name, p.first_name person_first_name, p.middle_name person_middle_name, p.date_of_birth person_date_of_birth, p.person_id, p.sex person_gender, pt.privacy_level, p.date_of_birth, pv.description as provider_description, l.location_name ";
                bool sharePatients = (UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing);
                if (sharePatients)
                {
                    query += ", x.incl_ind, x.excl_ind ";
                }

                // Unlike the provider queries, the joins here are written without grouping
                // parentheses, so the WHERE text that follows starts with a space instead of ")".
                query += @"FROM provider_mstr pv WITH(NOLOCK), pat_apt_hist a WITH(NOLOCK) INNER JOIN person p WITH(NOLOCK) ON a.person_id = p.person_id INNER JOIN location_mstr l WITH(NOLOCK) ON a.location_id = l.location_id  LEFT OUTER JOIN patient pt WITH(NOLOCK) ON pt.enterprise_id = a.enterprise_id AND pt.practice_id = a.practice_id AND pt.person_id = a.person_id ";
                if (sharePatients)
                {
                    query += "LEFT OUTER JOIN user_person_filter x WITH(NOLOCK) ON (x.enterprise_id = a.enterprise_id) AND (x.practice_id = a.practice_id) AND (x.person_id = a.person_id) AND (x.user_id = @user_id) ";
                }

                // The provider link to provider_mstr is still made in the WHERE clause, which
                // supplies provider_description.
                query += @" WHERE (a.enterprise_id = @enterprise_id) AND (a.practice_id = @practice_id) AND (a.provider_id = pv.provider_id) ";
                if (showCancelled == false)
                {
                    query += "AND (a.date_cancelled IS NULL OR a.date_cancelled BETWEEN @cancel_date_start AND @cancel_date_stop) ";
                }

                // No trailing space after @person_id, which is why the ORDER BY string starts with
                // one.
                query += @"AND (a.appointment_date BETWEEN @start_date AND @stop_date) AND (a.delete_ind = 'N') AND p.person_id=@person_id";
                query += @" ORDER BY a.appointment_date";

                var paramList = new List<SmartParam>();
                if (sharePatients)
                {
                    paramList.Add(new SmartParam("@user_id", Session.UserId));
                }

                paramList.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                paramList.Add(new SmartParam("@practice_id", Session.PracticeId));
                paramList.Add(new SmartParam("@start_date", startDate));
                paramList.Add(new SmartParam("@stop_date", stopDate));
                // personId is always bound because the WHERE clause always references @person_id.
                paramList.Add(new SmartParam("@person_id", personId));
                if (showCancelled == false)
                {
                    // The cancel window uses the same unwidened start and stop values as the
                    // appointment window.
                    paramList.Add(new SmartParam("@cancel_date_start", startDate));
                    paramList.Add(new SmartParam("@cancel_date_stop", stopDate));
                }

                using (var data = new SmartDataTable(query, db, paramList.ToArray()))
                {
                    return new EntityHelper<ProviderAppointment>(data);
                }
            }
        }

        /// <summary>
        /// Gets all the appointments from pat_apt_hist for the given provider.
        /// </summary>
        /// <param name="providers">The list of provider unique IDs. Cannot be null.</param>
        /// <param name="providerId">The unique ID of the provider. Cannot be null.</param>
        /// <param name="personId">The unique ID of the patientr. Cannot be null.</param>
        /// <param name="showCancelled">Indicates whether the results should include cancelled appointments.</param>
        /// <param name="onlyForCurrentProvider">Indicates whether only appointments for the unique user's provider or user should be retrieved.</param>
        /// <returns>Appointment data stored in ProviderAppointment objects.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ProviderAppointment> GetNextAndLastProviderAppointments(IEnumerable<Guid> providers, Guid providerId, Guid personId, bool showCancelled, bool onlyForCurrentProvider)
        {
            // Provider selection follows the same rules as the other provider queries, including
            // the empty result when a fallback to Guid.Empty would be needed.
            if (providers == null)
            {
                return new List<ProviderAppointment>();
            }
         
            string providerIds = string.Empty;
            int i = 0;
            // Builds "a.provider_id IN (...) " from the caller's list when not restricted to the
            // current provider.
            if (onlyForCurrentProvider == false)
            {
                foreach (Guid pId in providers)
                {
                    if (i == 0)
                    {
                        providerIds = "'" + pId + "'";
                    }
                    else
                    {
                        providerIds += ",'" + pId + "'";
                    }
                    i++;
                }
                providerIds = "a.provider_id IN (" + providerIds + ") ";
            }

            // An empty list or onlyForCurrentProvider narrows to equality on providerId.
            if (onlyForCurrentProvider || !providers.Any())
            {
                if (providerId == Guid.Empty)
                {
                    return new List<ProviderAppointment>();
                }
                providerIds = "a.provider_id = '" + providerId.ToString() + "' ";
            }

            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // This base query carries no date range and no ORDER BY. It becomes the body of a
                // CTE, and SQL Server does not allow ORDER BY there without TOP.
                string query = @"SELECT a.pat_apt_hist_id, a.appointment_date, a.date_cancelled, a.reason, a.appt_subject, a.room, a.status, a.location_id, p.last_name person_last_name, p.first_name person_first_name, p.middle_name person_middle_name, p.date_of_birth person_date_of_birth, p.person_id, pt.privacy_level, p.date_of_birth, pv.description as provider_description, l.location_name ";
                bool sharePatients = (UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId) != PatientShareType.NoSharing);
                if (sharePatients)
                {
                    query += ", x.incl_ind, x.excl_ind ";
                }

                query += @"FROM provider_mstr pv WITH(NOLOCK), ((pat_apt_hist a WITH(NOLOCK) INNER JOIN person p WITH(NOLOCK) ON (a.person_id = p.person_id)) INNER JOIN location_mstr l WITH(NOLOCK) ON (a.location_id = l.location_id)  LEFT OUTER JOIN patient pt WITH(NOLOCK) ON (pt.enterprise_id = a.enterprise_id) AND (pt.practice_id = a.practice_id) AND (pt.person_id = a.person_id) ";
                if (sharePatients)
                {
                    query += "LEFT OUTER JOIN user_person_filter x WITH(NOLOCK) ON (x.enterprise_id = a.enterprise_id) AND (x.practice_id = a.practice_id) AND (x.person_id = a.person_id) AND (x.user_id = @user_id) ";
                }

                // Cancelled appointments are excluded by date_cancelled IS NULL in the text
                // itself, and the patient is fixed through @person_id.
                query += @") WHERE (a.enterprise_id = @enterprise_id) AND (a.practice_id = @practice_id) AND (a.provider_id = pv.provider_id) AND (a.person_id = @person_id) AND (a.date_cancelled IS NULL) AND (a.delete_ind = 'N') AND " + providerIds;

                // Wraps the base query as all_appointments. last_date is the latest appointment
                // before the database server's GETDATE(), and next_date is the earliest at or
                // after it. Every row whose date equals either one is returned, so several
                // appointments sharing that timestamp all come back. If one side is empty, MIN or
                // MAX yields NULL, which IN never matches. Example: with appointments yesterday at
                // 9:00 and 14:00 and tomorrow at 10:00, run at noon today, the 14:00 and 10:00
                // rows are returned, in no guaranteed order.
                query = "WITH all_appointments as (" + query + "),last_date AS (SELECT MAX(appointment_date) AS date FROM all_appointments WHERE (appointment_date < GETDATE())), next_date AS (SELECT MIN(appointment_date) AS date FROM all_appointments WHERE (appointment_date >= GETDATE())) SELECT * FROM all_appointments WHERE (appointment_date IN (SELECT date FROM next_date UNION ALL SELECT date FROM last_date))";

                // Only the parameters the text uses are bound: @user_id when sharing, plus
                // enterprise, practice and person.
                var paramList = new List<SmartParam>();
                if (sharePatients)
                {
                    paramList.Add(new SmartParam("@user_id", Session.UserId));
                }

                paramList.Add(new SmartParam("@enterprise_id", Session.EnterpriseId));
                paramList.Add(new SmartParam("@practice_id", Session.PracticeId));
                paramList.Add(new SmartParam("@person_id", personId));

                if (!providers.Any())
                {
                    paramList.Add(new SmartParam("@provider_id", providerId));
                }

                // The result holds at most the rows at the two boundary timestamps, wrapped as
                // ProviderAppointment entities.
                using (var data = new SmartDataTable(query, db, paramList.ToArray()))
                {
                    return new EntityHelper<ProviderAppointment>(data);
                }
            }
        }

        /// <summary>
        /// Builds the SELECT and FROM clauses of the query for retrieving resource appointments.
        /// </summary>
        /// <param name="ehrDetailOverride">Indicates whether to use details or description for the appointment details.</param>
        /// <param name="share">Indicates whether the appointments should include shared appointments or not.</param>
        /// <param name="nolock">Indicates whether the NOLOCK option should be used on the query or not.</param>
        /// <returns>Query for retreiving venue appointments.</returns>
        private static string GetResourceAppointmentsSelectFrom(bool ehrDetailOverride, bool share, bool nolock)
        {
            // The hint text is substituted after every table alias through the {0} placeholders
            // below, so nolock applies to all joined tables or to none.
            string blockText = nolock ? " WITH(NOLOCK)" : string.Empty;

            string query = "SELECT a.appt_id, e.event_id, a.appt_date, a.begintime, a.endtime, a.duration, a.cancel_ind, ";
            // Both branches produce columns named details and event, but from swapped sources.
            // With ehrDetailOverride true they are a.details and e.event; otherwise e.event is
            // read as details and a.description as event.
            if (ehrDetailOverride)
            {
                query += "a.details, e.event, ";
            }
            else
            {
                query += "e.event details, a.description event, ";
            }

            // Besides appointment fields, this selects patient contact and address columns, the
            // resource, and the location name.
            query += "a.workflow_room, a.workflow_status, p.last_name, p.first_name, p.date_of_birth, p.middle_name, p.person_id, p.address_line_1, p.address_line_2, p.city, p.sex person_gender, p.state, p.zip, p.home_phone, p.day_phone, p.image_id, r.resource_id, r.description, a.rendering_provider_id, a.location_id, pt.privacy_level, l.location_name ";
            if (share)
            {
                // The sharing columns come from the user_person_filter join added at the end, NULL
                // where the user has no filter row.
                query += ", x.incl_ind, x.excl_ind ";
            }

            // Joins appointments to members, resources, events, location and person on
            // practice-scoped keys. The patient row is matched on practice and person, without an
            // enterprise condition.
            query += string.Format("FROM appointments a{0} INNER JOIN appointment_members am{0} ON (a.appt_id = am.appt_id) AND (a.appt_date = am.appt_date) AND (a.practice_id = am.practice_id) INNER JOIN resources r{0} ON (am.resource_id = r.resource_id) AND (am.practice_id = r.practice_id) INNER JOIN events e{0} ON (a.event_id = e.event_id) AND (a.practice_id = e.practice_id) INNER JOIN location_mstr l{0} ON (a.location_id = l.location_id)  INNER JOIN person p{0} ON (a.person_id = p.person_id) LEFT OUTER JOIN patient pt{0} ON (a.practice_id = pt.practice_id) AND (a.person_id = pt.person_id) ", blockText);
            if (share)
            {
                // This join references @enterprise_id and @user_id, so any query using share must
                // bind both. The returned text stops after FROM, leaving the WHERE clause to the
                // caller.
                query += string.Format("LEFT OUTER JOIN user_person_filter x{0} ON (x.enterprise_id = @enterprise_id) AND (x.practice_id = a.practice_id) AND (x.person_id = a.person_id) AND (x.user_id = @user_id) ", blockText);
            }

            return query;
        }

        /// <summary>
        /// Gets some line the following for the query for a single or multiple resources:
        /// 
        /// For a resource collection of one item:
        /// "(am.resource_id = 'bfe481ed-ba42-46fb-a329-23abb0e58188' )"
        /// 
        /// For a resource collection greater than one:
        /// "am.resource_id IN ('bfe481ed-ba42-46fb-a329-23abb0e58188','20511e1c-5a96-4f1d-83f0-f19f1a79bf45','762537d2-ed91-4ff7-b561-7fe1e3291b29') "
        /// </summary>
        /// <param name="resources">The resources in the collection.</param>
        /// <returns>Returns the line of query text.</returns>
        private static string GetResourceInClause(IEnumerable<Guid> resources)
        {
            // Count() and First() each enumerate the sequence, so a lazily evaluated source is
            // walked more than once. A single resource gets the equality form, with its closing
            // parenthesis after a space.
            if (resources.Count() == 1)
            {
                return string.Format("(am.resource_id = '{0}' )", resources.First());
            }

            // For more than one resource, the ids are quoted and comma-joined, with the counter i
            // choosing whether a comma comes first.
            string resourceIds = string.Empty;
            int i = 0;
            foreach (Guid resourceId in resources)
            {
                if (i == 0)
                {
                    resourceIds = "'" + resourceId + "'";
                }
                else
                {
                    resourceIds += ",'" + resourceId + "'";
                }
                i++;
            }

            // The IN predicate ends with a space so that further clause text can follow directly.
            resourceIds = "am.resource_id IN (" + resourceIds + ") ";
            return resourceIds;
        }

        /// <summary>
        /// Converts the DateTime to the string required for passing the date.
        /// </summary>
        /// <param name="date">The DateTime value to be converted.</param>
        /// <returns>The converted date.</returns>
        public static string ToShortDateString(DateTime date)
        {
            // Produces a four-digit year followed by a two-digit month and a two-digit day,
            // zero-padded with no separators, so the strings sort in date order.
            return date.ToString("yyyyMMdd");
        }

        /// <summary>
        /// Gets the provider unique ids for the user.
        /// </summary>
        /// <returns>The provider unique IDs.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Guid> GetUserProviders()
        {
            // Each "ApptProviders" preference value for the session's enterprise, practice and
            // user may hold several ids separated by spaces.
            IEnumerable<string> providers = PreferenceHelper.GetUserPreferences<string>("ApptProviders", Session.EnterpriseId, Session.PracticeId, Session.UserId);
            var result = new List<Guid>();

            foreach (var providerSet in providers)
            {
                // Splitting on single spaces yields empty tokens for repeated spaces. Those and
                // one-character tokens are dropped, and any other token must parse as a Guid or
                // the constructor throws FormatException. Duplicates and their order are kept.
                result.AddRange(providerSet.Split(' ').Where(line => !string.IsNullOrEmpty(line) && line.Length > 1).Select(line => new Guid(line)));
            }

            return result;
        }

        /// <summary>
        /// Gets the resource unique ids for the user.
        /// </summary>
        /// <returns>The resource unique IDs.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Guid> GetUserResources()
        {
            // Reads the "ApptResources" preference for the session user in the same
            // space-separated form as the provider preference.
            IEnumerable<string> providers = PreferenceHelper.GetUserPreferences<string>("ApptResources", Session.EnterpriseId, Session.PracticeId, Session.UserId);
            var result = new List<Guid>();

            foreach (var providerSet in providers)
            {
                // Same token rules as GetUserProviders: empty and one-character tokens are
                // skipped, and other tokens must be valid Guids.
                result.AddRange(providerSet.Split(' ').Where(line => !string.IsNullOrEmpty(line) && line.Length > 1).Select(line => new Guid(line)));
            }

            return result;
        }

        /// <summary>
        /// Gets the resource unique ids for the provider.
        /// </summary>
        /// <param name="providerId">The provider unique ids.</param>
        /// <returns>The resource unique IDs.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Guid> GetUserResourceForCurrentProvider(Guid providerId)
        {
            // The returned list holds zero or one resource id.
            List<Guid> result = new List<Guid>();

            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Finds resources whose phys_id equals the given provider, binding the id as a
                // parameter.
                using (var data = new SmartDataTable("SELECT resource_id FROM resources WHERE phys_id = @providerId", db, new SmartParam("@providerId", providerId)))
                {
                    // Only the first row is taken. With no ORDER BY, which resource that is when
                    // several match is not fixed.
                    if (data.Count > 0)
                    {
                        result.Add(data[0]["resource_id"].GetSysGuidSafe());
                    }
                }
            }

            return result;
        }       

        /// <summary>
        /// Gets the color mapping for the various appointment statuses.
        /// </summary>
        /// <returns>The map of appointment status codes and DisplayColor values.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Dictionary<string, string> GetStatusColorMap()
        {
            var result = new Dictionary<string, string>();
            // Reads "ApptColorMap" for the session's enterprise and practice, passing -1 in place
            // of the session user id.
            IEnumerable<string> statusColorMap = PreferenceHelper.GetUserPreferences<string>("ApptColorMap", Session.EnterpriseId, Session.PracticeId, -1);
            foreach (string statusColor in statusColorMap)
            {
                // Each entry is expected as status|color. Entries without a '|' are skipped, and
                // any parts after the second are ignored.
                string[] values = statusColor.Split('|');
                if (values.Length > 1)
                {
                    // Keys are trimmed and upper-cased and values trimmed, so " arrived | Green "
                    // maps "ARRIVED" to "Green". A later entry for the same status overwrites an
                    // earlier one.
                    result[values[0].Trim().ToUpper()] = values[1].Trim();
                }
            }

            return result;
        }

        /// <summary>
        /// Converts a ProviderAppointment instance to an Appointment instance.
        /// </summary>
        /// <param name="appt">An instance of an ProviderAppointment.</param>
        /// <returns>An instance of an Appointment.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Appointment ConvertProviderAppointment(ProviderAppointment appt)
        {
            // Copies the shared fields and sets Duration to 0, DisplayColorString to empty and
            // Restricted to false. Cancelled is true whenever DateCancelled differs from
            // DateTime.MinValue, and the provider description becomes ResourceDescription. A null
            // appt throws NullReferenceException on the first property read.
            return new Appointment()
            {
                UniqueId = appt.UniqueId,
                PersonId = appt.PersonId,
                ApptDate = appt.ApptDate,
                Duration = 0,
                PersonLastName = appt.PersonLastName,
                PersonFirstName = appt.PersonFirstName,
                PersonMiddleName = appt.PersonMiddleName,
                PersonDateOfBirth = appt.PersonDateOfBirth,
                Reason = appt.Reason,
                Subject = appt.Subject,
                Room = appt.Room,
                Status = appt.Status,
                DisplayColorString = string.Empty,
                PrivacyLevel = appt.PrivacyLevel,
                IncludeInd = appt.IncludeInd,
                ExcludeInd = appt.ExcludeInd,
                Cancelled = appt.DateCancelled != DateTime.MinValue,
                Restricted = false,
                ResourceDescription = appt.ProviderDescription,
                LocationId = appt.LocationId,
                Location = appt.Location
            };
        }

        /// <summary>
        /// Get all of the practices providers.
        /// </summary>
        /// <returns>A list of practice providers.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PracticeProvider> GetPracticeProviders()
        {
            // Lists attending, non-deleted providers of the session's practice, sorted by last,
            // first and middle name. DISTINCT collapses repeated practice rows for the same
            // provider.
            var providers = new List<PracticeProvider>();
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var queryParams = new List<SmartParam>();
                queryParams.Add(new SmartParam("@x_practiceId", this.Session.PracticeId));

                using (var data = new SmartDataReader(@" SELECT DISTINCT pp.provider_id, pm.last_name, pm.first_name, pm.middle_name, pm.degree " +
                            " FROM provider_practice_mstr pp " +
                            " INNER JOIN provider_mstr pm ON pp.provider_id = pm.provider_id " +
                            " WHERE pp.practice_id = @x_practiceId AND pp.attending_ind = 'Y' AND pp.delete_ind = 'N' AND pm.delete_ind = 'N' " +
                            " ORDER BY pm.last_name, pm.first_name, pm.middle_name ", db, queryParams.ToArray()))
                {
                    while (data.Read())
                    {
                        // Each NULL column becomes Guid.Empty or an empty string. Description
                        // joins degree, last name, first name and middle name, dropping each NULL
                        // part together with its separator. Degree "MD", last "L", first "F" and a
                        // NULL middle name give "MD L, F " with a trailing space.
                        var provider = new PracticeProvider()
                        {
                            ProviderId = !data["provider_id"].IsDBNull ? data["provider_id"].GetSysGuidSafe() : Guid.Empty,
                            Description = (!data["degree"].IsDBNull ? data["degree"].GetString() + " " : string.Empty) + (!data["last_name"].IsDBNull ? data["last_name"].GetString() + ", " : string.Empty) + (!data["first_name"].IsDBNull ? data["first_name"].GetString() + " " : string.Empty) + (!data["middle_name"].IsDBNull ? data["middle_name"].GetString() : string.Empty),
                            FirstName = !data["first_name"].IsDBNull ? data["first_name"].GetString() : string.Empty,
                            LastName = !data["last_name"].IsDBNull ? data["last_name"].GetString() : string.Empty,
                            MiddleName = !data["middle_name"].IsDBNull ? data["middle_name"].GetString() : string.Empty,
                            Degree = !data["degree"].IsDBNull ? data["degree"].GetString() : string.Empty
                        };

                        providers.Add(provider);
                    }
                }
            }

            return providers;
        }

        /// <summary>
        /// Get all of the practice's resources.
        /// </summary>
        /// <returns>A list of practice resources.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PracticeProvider> GetPracticeResources()
        {
            // Resources are returned as PracticeProvider objects whose ProviderId holds the
            // resource_id. Only ProviderId and Description are filled.
            var resources = new List<PracticeProvider>();
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var queryParams = new List<SmartParam>();
                queryParams.Add(new SmartParam("@x_practiceId", this.Session.PracticeId));

                // Only non-deleted resources of the session's practice are listed, ordered by
                // description.
                using (var data = new SmartDataReader(@" SELECT r.phys_id, r.description, r.resource_id " +
                            " FROM resources r " +
                            " WHERE r.practice_id = @x_practiceId AND r.delete_ind = 'N' " +
                            " ORDER BY r.description ", db, queryParams.ToArray()))
                {
                    while (data.Read())
                    {
                        // A NULL resource_id becomes Guid.Empty and a NULL description an empty
                        // string.
                        var provider = new PracticeProvider()
                        {
                            ProviderId = !data["resource_id"].IsDBNull ? data["resource_id"].GetSysGuidSafe() : Guid.Empty,
                            Description = !data["description"].IsDBNull ? data["description"].GetString() : string.Empty
                        };

                        resources.Add(provider);
                    }
                }
            }

            return resources;
        }

        /// <summary>
        /// Gets all the appointment status histories for the specified list of appointment ids.
        /// </summary>
        /// <param name="appointmentIds">A list of appointment ids to retrieve status histories for.</param>
        /// <returns>A collection of appointment status history.</returns>
        public IEnumerable<AppointmentStatusHistory> GetStatusHistories(IEnumerable<Guid> appointmentIds)
        {
            // Status history rows are LEFT JOINed to appointments on enc_id so that each row can
            // carry its appt_id for filtering.
            var query = @"SELECT s.*, a.appt_id FROM pat_apt_status_hx_ s LEFT JOIN appointments a ON a.enc_id = s.enc_id";

            // An empty id list skips the database entirely and falls through to an empty result. A
            // null appointmentIds makes Count() throw ArgumentNullException.
            if (appointmentIds.Count() > 0)
            {
                string ids = "";
                int i = 0;

                // Ids are quoted and joined with " , ". For ids g1 and g2, the clause becomes "
                // WHERE appt_id IN ('g1' , 'g2')".
                foreach (Guid id in appointmentIds)
                {
                    if (i == 0)
                    {
                        ids += "'" + id + "'";
                    }
                    else
                    {
                        ids += " , '" + id + "'";
                    }

                    i++;
                }

                // Filtering on appt_id drops history rows with no matching appointment, since
                // their NULL appt_id never satisfies IN.
                ids = " WHERE appt_id IN (" + ids + ")";
                query += ids;

                using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    using (var data = new SmartDataTable(query, db, false))
                    {
                        // The rows are returned wrapped as AppointmentStatusHistory entities,
                        // matched by the selected column names.
                        return new EntityHelper<AppointmentStatusHistory>(data);
                    }
                }
            }

            return new List<AppointmentStatusHistory>();
        }   
    }
}
