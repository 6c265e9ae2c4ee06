using System;
using System.Collections.Generic;
using System.Linq;

using GalraNo.Contract.Appointments;
using GalraNo.DataAccess.Appointments;
using GalraNo.DataAccess.UserPreferences;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.Appointments
{
    [InProcServiceBehavior]
    public class AppointmentsPreferencesEngine : InProcServiceBase, IAppointmentsPreferencesEngine
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// These names are preference keys in the store, so changing them orphans values already
        /// saved.
        /// </summary>
        internal static string ShowCancelledAppointmentsPref = "Show Cancelled Appts";
        internal static string AppointmentsAutoRefreshPref = "Appts Auto Refresh";
        internal static string OpenTemplatePref = "WorkFlow Appts: Open Template";
        internal static string AppointmentStatusColorMapPref = "ApptColorMap";
        internal static string AppointmentResourcesPref = "ApptResources";

        public bool GetShowCancelled()
        {
            bool result;
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                // The first argument is the default used when the user has no stored value: show
                // cancelled defaults to true, the refresh interval to 0 and the open template to
                // false.
                result = ds.GetBool(true, ShowCancelledAppointmentsPref, Session.UserId, false);
            }
            return result;
        }

        public void UpdateShowCancelled(bool showCancelled)
        {
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                // Booleans are stored as "1" and "0".
                ds.Update(ShowCancelledAppointmentsPref, showCancelled ? "1" : "0", Session.UserId, false);
            }
        }

        public int GetRefreshInterval()
        {
            int result;
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                result = ds.GetInt(0, AppointmentsAutoRefreshPref, Session.UserId, false);
            }
            return result;
        }

        public void UpdateRefreshInterval(int interval)
        {
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                ds.Update(AppointmentsAutoRefreshPref, interval.ToString(), Session.UserId, false);
            }
        }

        public bool GetOpenTemplate()
        {
            bool result;
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                result = ds.GetBool(false, OpenTemplatePref, Session.UserId, true);
            }
            return result;
        }

        public void UpdateOpenTemplate(bool openTemplate)
        {
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                ds.Update(OpenTemplatePref, openTemplate ? "1" : "0", Session.UserId, true);
            }
        }

        public IEnumerable<StatusColor> GetStatusColors()
        {
            IEnumerable<string> apptColors = null;
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                // The colour map is read for user -1, so every user shares one practice-wide map.
                apptColors = ds.GetValues(AppointmentStatusColorMapPref, -1, true);
            }
            List<StatusColor> results = new List<StatusColor>();
            foreach (string value in apptColors)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var elements = value.Split('|');
                    // Entries are "Status|Color"; malformed ones with a missing part are skipped
                    // rather than failing the whole read, and the padding added on save is trimmed
                    // off here.
                    if (elements.Length > 1 && !string.IsNullOrEmpty(elements[0]) && !string.IsNullOrEmpty(elements[1]))
                    {
                        results.Add(new StatusColor { Status = elements[0].Trim(), Color = elements[1].Trim() });
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Update the preferences to match the incoming status colors.
        /// Preference need to be named ApptColorMapXXX where XXX is a zero-padded integer (start w/ 001)
        /// Preference needs to be stored in value column as Status|Color
        /// Status max length is per column width (32)
        /// </summary>
        /// <param name="statusColors"></param>
        public void UpdateStatusColors(IEnumerable<StatusColor> statusColors)
        {
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                // The trailing % matches every numbered ApptColorMap entry, so the whole map is
                // replaced and not merged.
                ds.Delete(AppointmentStatusColorMapPref + "%", -1, true);
                int i = 0;
                foreach (var item in statusColors)
                {
                    //valid only colors which have 3 items 
                    var colors = item.Color.Split(',');
                    // Colours with fewer than three comma-separated parts are dropped, and
                    // numbering counts only kept entries, so keys stay consecutive from 001.
                    if (colors.Length >= 3)
                    {
                        ++i;
                        var key = string.Format("{0}{1}", AppointmentStatusColorMapPref, i.ToString("D3"));
                        //status name is 32 char long with additional '|' for color 
                        var value = string.Format("{0}|{1}", item.Status.PadRight(32), item.Color);
                        ds.Add(key, value, -1, true);
                    }
                }
            }
        }

        /// <summary>
        /// Return the stored user appointment resources
        /// Preference elements will be stored with respect to the length of the prefList table. The max value field length
        /// can be 255 chars long, thus avoid storing (and reading) resource name/id past the 255 length.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Guid> GetUserResources()
        {
            IEnumerable<string> lines = null;
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                lines = ds.GetValues(AppointmentResourcesPref, Session.UserId, true);
            }
            var results = new List<Guid>();
            foreach (var value in lines)
            {
                // Resource ids are stored space-separated over several rows; blank and
                // one-character pieces are ignored, and any other piece that is not a Guid makes
                // the read throw.
                results.AddRange(value.Split(' ').Where(line => (!string.IsNullOrEmpty(line) && (line.Length > 1))).Select(line => new Guid(line)));
            }
            return results;
        }

        /// <summary>
        /// Update the user's stored appointment resources to match.
        /// Preference elements will be stored with respect to the length of the prefList table. The max value field length
        /// can be 255 chars long, thus avoid storing (and reading) resource name/id past the 255 length.
        /// </summary>
        /// <param name="resources"></param>
        public void UpdateUserResources(IEnumerable<Guid> resources)
        {
            using (var ds = CreateService<IUserPreferencesDataAccess>())
            {
                // Existing ApptResources rows for the user are removed first, so the saved list
                // replaces the old one.
                ds.Delete(AppointmentResourcesPref + "%", Session.UserId, true);

                string key = string.Empty;
                var line = string.Empty;
                int limit = 255;
                int i = 0;
                foreach (var item in resources)
                {
                    var itemLength = item + " ";
                    // A row is written once adding the next id would pass 255 characters; each id
                    // takes 37 characters with its space, so six ids (222 characters) fit in one
                    // row and the seventh starts the next.
                    if ((line.Length + itemLength.Length) > limit)
                    {
                        ++i;
                        key = string.Format("{0}{1}", AppointmentResourcesPref, i.ToString("D3"));
                        ds.Add(key, line.TrimEnd(), Session.UserId, true);
                        line = string.Empty;
                    }
                    line += itemLength;
                }
                //add the rest of appt resources for a user
                ++i;
                key = string.Format("{0}{1}", AppointmentResourcesPref, i.ToString("D3"));
                ds.Add(key, line.TrimEnd(), Session.UserId, true);
            }
        }
    }
}
