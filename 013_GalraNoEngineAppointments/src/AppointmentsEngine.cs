/*
 * Runs the appointment operations for the current session: reading schedules, adding, updating and
 * deleting appointments, and deciding whether an appointment's patient is restricted for the
 * current user. Each operation opens its data-access or preferences service in a using block for
 * just that call, so the class keeps no state between calls beyond its constants and the session.
 * The three read paths share one pipeline: fetch rows, load status colors once if any rows came
 * back, then set the restriction flag, display color and ApptDate on each row. Delete frees the
 * appointment's slot and removes the record only after checks for linked tasks, encounters and
 * notes find none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalraNo.Contract.Appointments;
using GalraNo.DataAccess.Appointments;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Server.Core;

/*
 * Validation Rules for the Appointments Engine
 *   Add 
 *      Appointment is required
 *      Appointment properties ApptDate, Duration, EventId, PersonId, LocationId are required
 *      Appointment.Room and Appointment.Status must be less than or equal to respective max lengths
 *      ResourceIds is required and at least 1
 *      ResourceIds must refer to valid resource(s)
 *      EventId must refer to a valid event
 *   Update 
 *      Appointment is required
 *      Appointment UniqueId is required
 *      Appointment.Room and Appointment.Status must be less than or equal to respective max lengths
 *   Delete
 *      Appointment UniqueId is required
 */

namespace GalraNo.Engine.Appointments
{
    [InProcServiceBehavior]
    public class AppointmentsEngine : InProcServiceBase, IAppointmentsEngine
    {
        /// <summary>
        /// Slot status written by Delete when it releases the slot held by the deleted appointment.
        /// </summary>
        private const string SlotFree = "FREE";
        /// <summary>
        /// Room and Status longer than these limits are rejected by Add and Update; a 33-character
        /// Room fails, 32 passes.
        /// </summary>
        public const int ApptRoomMaxLength = 32;
        public const int ApptStatusMaxLength = 32;

        /// <summary>
        /// Nothing to release, because every service this class opens is disposed inside the method
        /// that created it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Get Appointments
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="startDate"></param>
        /// <param name="stopDate"></param>
        /// <param name="showCancelled"></param>
        /// <returns>Appointments</returns>
        public IEnumerable<Appointment> Get(IEnumerable<Guid> resources, DateTime startDate, DateTime stopDate, bool showCancelled)
        {
            // SingleOrDefault throws if the cache holds more than one entry with the session's
            // practice id.
            var showEventsForAllShareTypesOnSchedule = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.PracticeId).Preference<bool>(PracticePreferenceKey.ShowEventsForAllShareTypesOnSchedule);
            IList<Appointment> appts = new List<Appointment>();
            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                // Both bounds are reduced to short-date strings only to decide whether the range
                // covers a single calendar day.
                var sd = ApptsDAConverter.ToShortDateString(startDate);
                var ed = ApptsDAConverter.ToShortDateString(stopDate);
                if (sd == ed)
                {
                    // On a single day only startDate is passed, so the time part of stopDate plays
                    // no part in this query.
                    appts = ds.GetAppointments(resources, startDate, showEventsForAllShareTypesOnSchedule, showCancelled).ToList();
                }
                else
                {
                    appts = ds.GetAppointmentsInRange(resources, startDate, stopDate, showEventsForAllShareTypesOnSchedule, showCancelled).ToList();
                }
            }
            IEnumerable<StatusColor> statusColors = null;
            // Colors are fetched only when there are rows to color, saving a preferences read for
            // empty schedules.
            if (appts.Count > 0)
            {
                using (var pe = CreateService<IAppointmentsPreferencesEngine>())
                {
                    statusColors = pe.GetStatusColors();
                }
            }
            foreach (var appt in appts)
            {
                // Each row is checked against the session user's privacy level and patient share
                // type.
                appt.Restricted = IsPatientRestricted(appt.PrivacyLevel, appt.IncludeInd, appt.ExcludeInd);

                if (appt.Status != null && statusColors != null)
                {
                    // The match ignores case through ToUpper, and when several entries match, the
                    // first one wins.
                    var sc = statusColors.FirstOrDefault(c => c.Status.ToUpper() == appt.Status.ToUpper());
                    if (sc != null)
                    {
                        appt.DisplayColorString = sc.Color;
                    }
                }
                // The stored short date and begin time are rebuilt into ApptDate: characters 0–3
                // give the year, 4–5 the month and 6–7 the day, and BeginTime "0930" gives hour 9,
                // minute 30. Rows failing the length checks keep the ApptDate returned by data
                // access.
                if (appt.ApptDateShort != null && appt.ApptDateShort.Trim().Length == 8 && appt.BeginTime != null && appt.BeginTime.Trim().Length == 4)
                    appt.ApptDate = new DateTime(int.Parse(appt.ApptDateShort.Substring(0, 4)),
                        int.Parse(appt.ApptDateShort.Substring(4, 2)),
                        int.Parse(appt.ApptDateShort.Substring(6, 2)),
                        int.Parse(appt.BeginTime.Substring(0, 2)),
                        int.Parse(appt.BeginTime.Substring(2, 2)), 0);
            }
            return appts;
        }

        /// <summary>
        /// Add an appointment
        /// </summary>
        /// <param name="appt"></param>
        /// <param name="resourceIds"></param>
        /// <returns></returns>
        public Appointment Add(Appointment appt, IEnumerable<Guid> resourceIds)
        {
            // Every validation message ends with this suffix, so the caller can see which
            // operation failed.
            var addApptError = Resources.AddingApptError;
            // A null appointment is reported as a NullReferenceException carrying a message, not
            // as an ArgumentNullException.
            if (appt == null)
                throw new NullReferenceException(Resources.ApptIsNull + addApptError);
            // An ApptDate left at DateTime's default or maximum counts as not supplied.
            if (appt.ApptDate == DateTime.MinValue || appt.ApptDate == DateTime.MaxValue) 
                throw new ArgumentException(Resources.ApptDateRequired + addApptError );
            if (appt.Duration <= 0)
                throw new ArgumentException(Resources.ApptDurationRequired + addApptError );
            if (appt.EventId == Guid.Empty)
                throw new ArgumentException(Resources.ApptEventIdRequired + addApptError );
            if (appt.PersonId == Guid.Empty)
                throw new ArgumentException(Resources.ApptPersonIdRequired + addApptError );
            if (appt.LocationId == Guid.Empty)
                throw new ArgumentException(Resources.ApptLocationIdRequired + addApptError );
            // A null or empty Room is allowed; only a length over the limit is rejected.
            if (!string.IsNullOrEmpty(appt.Room) && appt.Room.Length > ApptRoomMaxLength)
                throw new ArgumentException(Resources.ApptRoomTooLong + addApptError );
            if (!string.IsNullOrEmpty(appt.Status) && appt.Status.Length > ApptStatusMaxLength)
                throw new ArgumentException(Resources.ApptStatusTooLong + addApptError );
            // resourceIds is walked again below and handed to data access, so it should be a
            // collection that can be enumerated more than once.
            if (resourceIds == null || !resourceIds.Any())
                throw new ArgumentException(Resources.ApptResourcesRequired + addApptError );

            IEnumerable<Resource> resources;
            using (var dr = CreateService<IResourcesDataAccess>())
            {
                // The full resource list is loaded once, and each requested id is then searched
                // for in memory.
                resources = dr.GetResources(false);
            }
            foreach (var resourceId in resourceIds)
            {
                // The first unknown id stops the add, and the exception message names that id.
                if (!resources.Any(r => r.ResourceId == resourceId))
                    throw new ArgumentException(string.Format(Resources.ValidResourcesRequired, resourceId, addApptError ));
            }

            using (var de = CreateService<IEventsDataAccess>())
            {
                // The event lookup exists only to confirm that the event exists; its result is
                // otherwise unused.
                var a = de.Get(appt.EventId);
                if (a == null)
                    throw new ArgumentException(string.Format(Resources.ValidEventIdRequired, appt.EventId, addApptError ));
            }

            // Any UniqueId already on the incoming object is replaced, so the caller must use the
            // returned appointment's id.
            appt.UniqueId = Guid.NewGuid();
            appt.ApptDateShort = appt.ApptDate.ToString("yyyyMMdd");
            appt.BeginTime = appt.ApptDate.ToString("HHmm");
            // EndTime is only a clock time: a 23:30 start with a 60-minute duration yields "0030",
            // while ApptDateShort keeps the start day.
            appt.EndTime = appt.ApptDate.AddMinutes(appt.Duration).ToString("HHmm");
            appt.Cancelled = false;

            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                ds.AddAppointment(appt, resourceIds);
            }
            // The same instance is returned, now carrying the generated id and derived fields that
            // were just persisted.
            return appt;
        }

        /// <summary>
        /// Update an appointment
        /// </summary>
        /// <param name="appt"></param>
        public void Update(Appointment appt)
        {
            var updateApptError = Resources.UpdatingApptError;
            if (appt == null)
                throw new NullReferenceException(Resources.ApptIsNull + updateApptError);
            // Update validates only the id and the text lengths; ApptDateShort, BeginTime and
            // EndTime are not rebuilt from ApptDate here.
            if (appt.UniqueId == Guid.Empty)
                throw new ArgumentException(Resources.ApptUniqueIdRequired + updateApptError );
            if (!string.IsNullOrEmpty(appt.Room) && appt.Room.Length > ApptRoomMaxLength)
                throw new ArgumentException(Resources.ApptRoomTooLong + updateApptError );
            if (!string.IsNullOrEmpty(appt.Status) && appt.Status.Length > ApptStatusMaxLength)
                throw new ArgumentException(Resources.ApptStatusTooLong + updateApptError );

            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                ds.UpdateAppointment(appt);
            }
        }

        /// <summary>
        /// Invalid input throws, but a blocked delete returns a Result with Succeeded false and the
        /// explanation in ErrorMessage.
        /// </summary>
        public Result Delete(Guid apptId)
        {
            var deleteApptError = Resources.DeletingApptError;
            if (apptId == Guid.Empty)
                throw new ArgumentException(Resources.ApptUniqueIdRequired + deleteApptError );

            var includeEventsSharedToAll = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.PracticeId).Preference<bool>(PracticePreferenceKey.ShowEventsForAllShareTypesOnSchedule);
            var result = new Result { Succeeded = true, ErrorMessage = string.Empty };
            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                // The appointment is read first so its PersonId is available for the task check
                // and so an unknown id fails before anything is changed.
                var a = ds.GetAppointment(apptId, includeEventsSharedToAll);
                if (a == null)
                    throw new ArgumentException(string.Format(Resources.ValidApptIdRequired, apptId, deleteApptError ));

                // A non-empty message means at least one linked record blocks the delete, and
                // nothing has been modified yet.
                var errmsg = AllowUnlinkDeleteAppt(apptId, a.PersonId, true);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    result.Succeeded = false;
                    result.ErrorMessage = errmsg;
                    return result;
                }

                // The slot is released by appointment id before the record is deleted, while that
                // id still refers to an existing appointment.
                ds.UpdateSlotFromAppt(apptId, SlotFree);
                ds.DeleteAppointment(apptId);
            }
            return result;
        }

        /// <summary>
        /// Returns true when the current user may not see the patient behind an appointment.
        /// Privacy level is checked first, then the user's patient share type against the include
        /// and exclude flags.
        /// </summary>
        public bool IsPatientRestricted(int privacyLevel, string includeInd, string excludeInd)
        {
            // A privacy level above the session user's level restricts the appointment whatever
            // the share flags say.
            if (privacyLevel > ListCache.Lists.Users.SingleOrDefault(u => u.UserId == Session.UserId).PrivacyLevel)
            {
                return true;
            }
            else
            {
                // An exclude flag of "Y" marks a patient shared to all share types.
                bool allShareType = excludeInd == "Y";
                var ps = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId);
                switch (ps)
                {
                    // With no share type set, the share flags never restrict.
                    case PatientShareType.PSHARE_NONE:
                        break;
                    // Active and balance sharing restrict unless the patient is included and not
                    // excluded; for example includeInd "N" with excludeInd "N" returns true.
                    case PatientShareType.PSHARE_ACTIVE:
                    case PatientShareType.PSHARE_BALANCE:
                        if (allShareType || includeInd != "Y")
                            return true;
                        break;
                    // Strict sharing restricts only when the exclude flag is "Y".
                    case PatientShareType.PSHARE_STRICT:
                        if (allShareType)
                            return true;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Use the dataaccess to get the appts.
        /// Flag any appts w/ be restriced.
        /// Assign the indicated color to each appt based upon the appt.Status and the Status/Color map defined via preferences.
        /// Create the DateTime portion of the appts.ApptDate property by taking the full ApptDateShort and combining w/ BeginTime (hours and minutes)
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="stopDate"></param>
        /// <param name="showCancelled"></param>
        /// <param name="personId"></param>
        /// <returns></returns>
        public IList<Appointment> GetPatientAppointments(DateTime startDate, DateTime stopDate, bool showCancelled, Guid personId)
        {
            var showEventsForAllShareTypesOnSchedule = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.PracticeId).Preference<bool>(PracticePreferenceKey.ShowEventsForAllShareTypesOnSchedule);
            IList<Appointment> appts;
            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                // These conversions discard their results; the data-access call below receives the
                // original DateTime values.
                ApptsDAConverter.ToShortDateString(startDate);
                ApptsDAConverter.ToShortDateString(stopDate);
                // Unlike Get, there is no single-day branch: the range query is always used,
                // filtered to one person.
                appts = ds.GetPatientAppointments(startDate, stopDate, showEventsForAllShareTypesOnSchedule, showCancelled, personId).ToList();
            }

            IEnumerable<StatusColor> statusColors = null;
            if (appts.Count > 0)
            {
                using (var pe = CreateService<IAppointmentsPreferencesEngine>())
                {
                    statusColors = pe.GetStatusColors();
                }
            }

            foreach (var appt in appts)
            {
                // Same per-row pipeline as Get: restriction flag, then status color, then ApptDate
                // rebuilt from the stored strings.
                appt.Restricted = IsPatientRestricted(appt.PrivacyLevel, appt.IncludeInd, appt.ExcludeInd);

                if (appt.Status != null && statusColors != null)
                {
                    var sc = statusColors.FirstOrDefault(c => c.Status.ToUpper() == appt.Status.ToUpper());
                    if (sc != null)
                    {
                        appt.DisplayColorString = sc.Color;
                    }
                }
                if (appt.ApptDateShort != null && appt.ApptDateShort.Trim().Length == 8 && appt.BeginTime != null && appt.BeginTime.Trim().Length == 4)
                    appt.ApptDate = new DateTime(int.Parse(appt.ApptDateShort.Substring(0, 4)),
                        int.Parse(appt.ApptDateShort.Substring(4, 2)),
                        int.Parse(appt.ApptDateShort.Substring(6, 2)),
                        int.Parse(appt.BeginTime.Substring(0, 2)),
                        int.Parse(appt.BeginTime.Substring(2, 2)), 0);
            }
            return appts;
        }

        /// <summary>
        /// Use the dataaccess to get the appts.
        /// Flag any appts w/ be restriced.
        /// Assign the indicated color to each appt based upon the appt.Status and the Status/Color map defined via preferences.
        /// Create the DateTime portion of the appts.ApptDate property by taking the full ApptDateShort and combining w/ BeginTime (hours and minutes)
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="stopDate"></param>
        /// <param name="showCancelled"></param>
        /// <param name="providerId"></param>
        /// <returns></returns>
        public IList<Appointment> GetProviderAppointments(DateTime startDate, DateTime stopDate, bool showCancelled, Guid providerId)
        {
            IList<Appointment> appts;
            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                ApptsDAConverter.ToShortDateString(startDate);
                ApptsDAConverter.ToShortDateString(stopDate);
                // This call takes no practice share-type preference, unlike the patient and
                // schedule queries.
                appts = ds.GetProviderAppointments(startDate, stopDate, showCancelled, providerId).ToList();
            }

            IEnumerable<StatusColor> statusColors = null;
            if (appts.Count > 0)
            {
                using (var pe = CreateService<IAppointmentsPreferencesEngine>())
                {
                    statusColors = pe.GetStatusColors();
                }
            }
            // The steps match Get and GetPatientAppointments, so a change to one copy must be
            // repeated in the others.
            foreach (var appt in appts)
            {
                appt.Restricted = IsPatientRestricted(appt.PrivacyLevel, appt.IncludeInd, appt.ExcludeInd);

                if (appt.Status != null && statusColors != null)
                {
                    var sc = statusColors.FirstOrDefault(c => c.Status.ToUpper() == appt.Status.ToUpper());
                    if (sc != null)
                    {
                        appt.DisplayColorString = sc.Color;
                    }
                }
                if (appt.ApptDateShort != null && appt.ApptDateShort.Trim().Length == 8 && appt.BeginTime != null && appt.BeginTime.Trim().Length == 4)
                    appt.ApptDate = new DateTime(int.Parse(appt.ApptDateShort.Substring(0, 4)),
                        int.Parse(appt.ApptDateShort.Substring(4, 2)),
                        int.Parse(appt.ApptDateShort.Substring(6, 2)),
                        int.Parse(appt.BeginTime.Substring(0, 2)),
                        int.Parse(appt.BeginTime.Substring(2, 2)), 0);
            }
            return appts;
        }

        /// <summary>
        /// The result from data access is returned without setting the restriction flag, color or
        /// ApptDate.
        /// </summary>
        public Appointment GetPatientLastAppointment(Guid personId)
        {
            Appointment result;
            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                result = ds.GetLastAppointment(personId);
            }
            return result;
        }

        /// <summary>
        /// Builds a message explaining why an appointment cannot be deleted or unlinked, and
        /// returns an empty string when nothing blocks it. The delete flag only chooses the header;
        /// Delete always passes true.
        /// </summary>
        private string AllowUnlinkDeleteAppt(Guid apptId, Guid personId, bool delete)
        {
            string result = string.Empty;
            // Without a person, no linked-record checks run and the action is allowed.
            if (personId == Guid.Empty) return result;

            using (var ds = CreateService<IAppointmentsDataAccess>())
            {
                // Each linked-record count adds its own indented line, so a single message can
                // list several blockers.
                var count = ds.GetAssociatedTasksCount(apptId, personId);
                if (count > 0)
                {
                    result += "   - It has associated tasks.  Delete the associated tasks first." + Environment.NewLine;
                }
                var encounters = ds.GetLinkedEncountersCount(apptId);
                if (encounters > 0)
                {
                    result += "   - It has an attached encounter.  Delete the attached encounter first." + Environment.NewLine;
                }
                var notes = ds.GetAssociatedNotesCount(apptId);
                if (notes > 0)
                {
                    result += "   - It has associated notes.  Delete the associated notes first." + Environment.NewLine;
                }
            }

            if (!string.IsNullOrEmpty(result))
            {
                var header = delete ? Resources.CannotDeleteAppt : Resources.CannotUnlinkAppt;
                // The header is followed by a blank line and then the accumulated reasons.
                return header + Environment.NewLine + Environment.NewLine + result; ;
            }
            return result;
        }
    }
}
