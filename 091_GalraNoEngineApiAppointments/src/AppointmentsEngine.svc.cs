/*
 * Returns appointment lists for the current session: it chooses which resource or provider ids to
 * search, fetches rows from a data-access service, and then normalizes each row by setting its
 * privacy restriction, display color and, on the resource path, its parsed date. Resource-based
 * methods use IAppointmentsDataAccess and the practice preference for ignoring privacy, then
 * NormalizeAppointments with colors taken from user preferences. Provider-based methods use
 * IAppointmentsDataAccessMobile and NormalizeProviderAppointments, which converts rows and reads
 * colors through that same service, so they call it inside the using block. Both paths share
 * IsPatientRestricted, which reads the session user and its patient-sharing filter.
 */
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.Appointments;
using GalraNo.Contract.Appointments;
using GalraNo.DataAccess.Api.Appointments;
using GalraNo.DataAccess.Appointments;
using GalraNo.DataAccess.UserPreferences;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Server.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraNo.Engine.Api.Appointments
{
  [InProcServiceBehavior]
  public class AppointmentsEngine : InProcServiceBase, IAppointmentsEngine
  {
    /// <summary>
    /// Preference key read by GetStatusColors; each stored value is expected as "Status|Color".
    /// </summary>
    internal static string AppointmentStatusColorMapPref = "ApptColorMap";

    /// <summary>
    /// Gets the list of appointments of selected resource by filters.
    /// </summary>
    public IEnumerable<Appointment> GetAppointmentsByResource(bool onlyForCurrentProvider, DateTime startDate, DateTime stopDate, bool showCancelled, IEnumerable<Guid> stafs)
    {
      // With onlyForCurrentProvider the caller's stafs list is ignored and the resources of the
      // session's provider are used instead.
      IEnumerable<Guid> resourceIds = onlyForCurrentProvider ? GetResources() : stafs;

      var apptList = new List<Appointment>();
      using (var dao = CreateService<IAppointmentsDataAccess>())
      {
        {
          // SingleOrDefault throws if more than one practice group matches the session practice;
          // when none matches, privacy is not ignored.
          var preference = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.PracticeId);
          bool preferenceIgnoreApptPrivacy = preference != null && preference.Preference<bool>(PracticePreferenceKey.ApptIgnorePatientPrivacyLevel);
          // When both dates format to the same short date, the single-day query runs and gets only
          // startDate, so start 09:00 and stop 17:00 on one day use GetAppointments.
          var apptComparison = ApptsDAConverter.ToShortDateString(startDate) == ApptsDAConverter.ToShortDateString(stopDate)
                               ? dao.GetAppointments(resourceIds, startDate, preferenceIgnoreApptPrivacy, showCancelled)
                               : dao.GetAppointmentsInRange(resourceIds, startDate, stopDate, preferenceIgnoreApptPrivacy, showCancelled);
          apptList = apptComparison.ToList();
        }
      }

      // Normalization changes the listed appointments in place.
      NormalizeAppointments(apptList);
      return apptList;
    }

    public IEnumerable<Appointment> AppointmentsByResource(bool onlyForCurrentProvider, DateTime startDate, DateTime stopDate, bool showCancelled, Guid providerId, IEnumerable<Guid> stafs)
    {
      // onlyForCurrentProvider is not read here; the search always starts from providerId's
      // resources.
      IEnumerable<Guid> resourceIds = GetResources(providerId);

      // Each stafs id is treated as a provider id and its resources are merged with Union, which
      // drops duplicates: {A,B} plus {B,C} gives {A,B,C}.
      if (stafs != null)
        resourceIds = stafs.Aggregate(resourceIds, (current, otherProviderId) => current.Union(GetResources(otherProviderId)));

      var apptList = new List<Appointment>();
      using (var dao = CreateService<IAppointmentsDataAccess>())
      {

        {
          var preference = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.PracticeId);
          bool preferenceIgnoreApptPrivacy = preference != null && preference.Preference<bool>(PracticePreferenceKey.ApptIgnorePatientPrivacyLevel);
          var apptComparison = ApptsDAConverter.ToShortDateString(startDate) == ApptsDAConverter.ToShortDateString(stopDate)
            ? dao.GetAppointments(resourceIds, startDate, preferenceIgnoreApptPrivacy, showCancelled)
            : dao.GetAppointmentsInRange(resourceIds, startDate, stopDate, preferenceIgnoreApptPrivacy, showCancelled);
          apptList = apptComparison.ToList();
        }
      }

      NormalizeAppointments(apptList);
      return apptList;
    }

    #region Provider Appointments
    public IEnumerable<Appointment> AppointmentsByProvider(DateTime startDate, DateTime endDate, bool onlyForCurrentProvider,bool showCancelled, Guid providerId, IEnumerable<Guid> stafs = null)
    {
      List<Appointment> normalizedAppointments;
      using (var dao = CreateService<IAppointmentsDataAccessMobile>())
      {
        var resourceIds = stafs;
        // stafs is passed through unchanged; onlyForCurrentProvider goes to the data layer along
        // with providerId.
        var providerAppts = dao.GetProviderAppointmentsByRange(resourceIds, providerId, startDate, endDate,showCancelled,onlyForCurrentProvider).ToList();
        // Called inside the using block because conversion and the color map both need the open
        // dao.
        normalizedAppointments = NormalizeProviderAppointments(providerAppts, dao);
      }
      return normalizedAppointments;
    }

    public IEnumerable<Appointment> GetAppointmentsByPatient(DateTime startDate, DateTime endDate, Guid personId, bool showCancelled)
    {
      List<Appointment> normalizedAppointments;
      using (var dao = CreateService<IAppointmentsDataAccessMobile>())
      {
        // Filters by patient only, with no resource or provider list.
        var providerAppts = dao.GetProviderAppointmentsByPatient(personId, startDate, endDate, showCancelled).ToList();
        normalizedAppointments = NormalizeProviderAppointments(providerAppts, dao);
      }
      return normalizedAppointments;
    }

    #endregion

    #region Next/Last Appointments

    /// <summary>
    /// Gets the list of next and last appointment
    /// </summary>
    /// <param name="personId">Person id</param>
    /// <param name="showCancelled">Indicates if the appointments cancelled should be included in the search</param>
    /// <returns>Returns a list of <see cref="Appointment"/> object</returns>
    public IEnumerable<Appointment> GetNextAndLastAppointmentsByResource(bool onlyForCurrentProvider,Guid personId, bool showCancelled, IEnumerable<Guid> stafs)
    {
      var resourceIds = onlyForCurrentProvider ? GetResources() : stafs;
      List<Appointment> apptList;
      using (var dao = CreateService<IAppointmentsDataAccess>())
      {
        var preference = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.PracticeId);
        bool preferenceIgnoreApptPrivacy = preference != null && preference.Preference<bool>(PracticePreferenceKey.ApptIgnorePatientPrivacyLevel);
        apptList = dao.GetNextAndLastAppointments(resourceIds, personId, preferenceIgnoreApptPrivacy, showCancelled).ToList();
      }

      // The same appointment can come back once per resource; when the list came from stafs, each
      // UniqueId shared by several rows is reduced to one row.
      if (!onlyForCurrentProvider && apptList.Count > 1)
      {
        // GroupBy reads the whole list when the loop starts, so the removals and additions inside
        // the loop do not change the groups being iterated.
        var groupedEvents = apptList.GroupBy(a => a.UniqueId).Where(grp => grp.Count() > 1);

        var providerResource = GetResources();

        foreach (var group in groupedEvents)
        {
          // Prefers the copy whose resource belongs to the session's provider: rows U1/R1 and
          // U1/R2 with R2 among the provider's resources keep U1/R2; otherwise the first copy is
          // kept.
          var providerAppointment = apptList.FirstOrDefault(a => a.UniqueId == group.Key && providerResource.Contains(a.ResourceId)) ??
                                    apptList.FirstOrDefault(a => a.UniqueId == group.Key);
          apptList.RemoveAll(a => a.UniqueId == group.Key);
          // The kept row is appended, so deduplicated appointments move to the end of the list.
          apptList.Add(providerAppointment);
        }
      }

      NormalizeAppointments(apptList);

      return apptList;
    }
    #endregion Next/Last Appointments

    #region Private functions
    /// <summary>
    /// Colors are loaded only when there are rows, so an empty list costs no preference lookup.
    /// </summary>
    private void NormalizeAppointments(List<Appointment> apptList)
    {
      List<StatusColor> statusColor = null;
      if (apptList.Count > 0)
        statusColor = GetStatusColors().ToList();

      foreach (Appointment appt in apptList)
      {
        appt.Restricted = IsPatientRestricted(appt.PrivacyLevel, appt.IncludeInd, appt.ExcludeInd);
        // Status is overwritten before the color lookup, so cancelled rows take the color mapped
        // to "Cancelled", if any.
        if (appt.Cancelled)
          appt.Status = "Cancelled";

        if (appt.Status != null && statusColor != null)
        {  
          // Matching ignores case through ToUpper; with duplicate statuses the first entry wins.
          StatusColor color = statusColor.FirstOrDefault(sc => sc.Status.ToUpper() == appt.Status.ToUpper());
          if (color != null)
            appt.DisplayColorString = color.Color;
        }

        // ApptDateShort is read as four digits of year, two of month and two of day, and BeginTime
        // as two digits of hour and two of minute, so "0930" gives 09:30 with zero seconds;
        // non-numeric parts make int.Parse throw.
        if (appt.ApptDateShort != null && appt.ApptDateShort.Trim().Length == 8 &&
            appt.BeginTime != null && appt.BeginTime.Trim().Length == 4)
        {
          appt.ApptDate = new DateTime(int.Parse(appt.ApptDateShort.Substring(0, 4)),
                                       int.Parse(appt.ApptDateShort.Substring(4, 2)),
                                       int.Parse(appt.ApptDateShort.Substring(6, 2)),
                                       int.Parse(appt.BeginTime.Substring(0, 2)),
                                       int.Parse(appt.BeginTime.Substring(2, 2)), 0);
        }

      }
    }

    /// <summary>
    /// Unlike NormalizeAppointments, this neither sets a "Cancelled" status nor fills ApptDate;
    /// colors come from the dao's map keyed by upper-case status.
    /// </summary>
    private List<Appointment> NormalizeProviderAppointments(IEnumerable<ProviderAppointment> providerAppts,
                                               IAppointmentsDataAccessMobile appointmentsDataAccessMobile)
    {
      Dictionary<string, string> statusColor = null;

      if (providerAppts.Any())
        statusColor = appointmentsDataAccessMobile.GetStatusColorMap();

      // Each ProviderAppointment is converted through the dao's own ConvertProviderAppointment.
      var apptList = providerAppts.Select(appointmentsDataAccessMobile.ConvertProviderAppointment).ToList();
      foreach (Appointment appt in apptList)
      {
        appt.Restricted = IsPatientRestricted(appt.PrivacyLevel, appt.IncludeInd, appt.ExcludeInd);
        if (appt.Status != null && statusColor != null && statusColor.ContainsKey(appt.Status.ToUpper()))
        {     
          appt.DisplayColorString = statusColor[appt.Status.ToUpper()];
        }

      }

      return apptList;
    }
    #endregion Private functions

    #region IsPatientRestricted
    /// <summary>
    /// Indicates if patient is restricted
    /// </summary>
    public bool IsPatientRestricted(int privacyLevel, string includeInd, string excludeInd)
    {
      // If the session user is not in the cache, the privacy-level check is skipped; otherwise an
      // appointment level above the user's, such as 3 against 2, is restricted at once.
      var user = ListCache.Lists.Users.SingleOrDefault(u => u.UserId == Session.UserId);
      if (user != null && privacyLevel > user.PrivacyLevel)
      {
        return true;
      }
      bool excludeIndicatorSetToYes = excludeInd == "Y";
      // AllPatients and ResponsibleProvider restrict unless includeInd is "Y" and excludeInd is
      // not; PatientsWithPatientRelationship restricts only on excludeInd "Y"; NoLimits and any
      // other type do not restrict. The "Y" checks are exact and case-sensitive.
      PatientShareType filterType = UserFilterHelper.GetPatientShareType(Session.EnterpriseId, Session.PracticeId, Session.UserId);

      if (filterType != PatientShareType.NoLimits)
      {
        switch (filterType)
        {
          case PatientShareType.AllPatients:
          case PatientShareType.ResponsibleProvider:
            {
              return excludeIndicatorSetToYes || includeInd != "Y";
            }
          case PatientShareType.PatientsWithPatientRelationship:
            {
              return excludeIndicatorSetToYes;
            }
        }
      }
      return false;
    }
    #endregion IsPatientRestricted

    #region GetStatusColors
    /// <summary>
    /// Gets the appointment Status vs Color Information
    /// </summary>
    /// <returns>List of appointment statuses and their corresponding colors</returns>
    public IEnumerable<StatusColor> GetStatusColors()
    {
      IEnumerable<string> apptColorMap;
      using (var dao = CreateService<IUserPreferencesDataAccess>())
      {
        apptColorMap = dao.GetValues(AppointmentStatusColorMapPref, -1, true);
      }

      // Values are split on '|' and need non-empty first and second parts; extra parts are ignored
      // and both sides are trimmed, so "Arrived | Green" gives Status "Arrived" and Color "Green",
      // while a value without '|' is dropped.
      List<StatusColor> statusColorMap = apptColorMap.Where(value=>!string.IsNullOrEmpty(value))
        .Select(value => value.Split('|')).Where(keyValue => keyValue.Length > 1 && !string.IsNullOrEmpty(keyValue[0]) && !string.IsNullOrEmpty(keyValue[1]))
        .Select(keyValue => new StatusColor { Status = keyValue[0].Trim(), Color = keyValue[1].Trim() }).ToList();

      return statusColorMap;
    }
    #endregion


    /// <summary>
    /// Picks attending, non-deleted providers of the given enterprise and practice, ordered by
    /// name, degree and then id so equal names still sort the same way; ToArray copies the result
    /// out of the cache query.
    /// </summary>
    private static IEnumerable<Guid> GetProvidersByEnterprise(string enterpriseId, string practiceId)
    {
        var resourceIds = ListCache.Lists.ProviderPractices.Join(ListCache.Lists.Providers, ppm => ppm.ProviderId, p => p.ProviderId, (ppm, p) => new { ppm, p })
            .Where(a => a.ppm.EnterpriseId == enterpriseId && a.ppm.PracticeId == practiceId && a.ppm.AttendingIndicator && !a.ppm.DeleteIndicator && !a.p.DeleteInd)
            .OrderBy(a => a.p.LastName).ThenBy(a => a.p.FirstName).ThenBy(a => a.p.MiddleName).ThenBy(a => a.p.Degree).ThenBy(a => a.p.ProviderId)
            .Select(a => a.p.ProviderId);
        return resourceIds.ToArray();
    }

    /// <summary>
    /// Resources of the provider stored in the session's ApiContext.
    /// </summary>
    private IEnumerable<Guid> GetResources()
    {
      using(var dao = CreateService<IAppointmentsDataAccessMobile>())
      {
        return dao.GetUserResourceForCurrentProvider(Session.GetContext<ApiContext>().ProviderId);
      }
    }

    private IEnumerable<Guid> GetResources(Guid providerId)
    {
      using (var dao = CreateService<IAppointmentsDataAccessMobile>())
      {
        return dao.GetUserResourceForCurrentProvider(providerId);
      }
    }

    #region Provider Logic Appointments
    public IEnumerable<Appointment> GetAppointmentsByProvider(bool onlyForCurrentProvider, DateTime appointmentDate, bool showCancelled, IEnumerable<Guid> stafs)
    {
      // The provider always comes from the session; stafs is passed to the data layer as the
      // resource list.
      var providerId = Session.GetContext<ApiContext>().ProviderId;
      List<Appointment> normalizedAppointments;
      using (var dao = CreateService<IAppointmentsDataAccessMobile>())
      {
        var resourceIds = stafs;
        var providerAppts = dao.GetProviderAppointments(resourceIds, providerId, appointmentDate, showCancelled, onlyForCurrentProvider).ToList();
        normalizedAppointments = NormalizeProviderAppointments(providerAppts, dao);
      }
      return normalizedAppointments;
    }

    public IEnumerable<Appointment> GetNextAndLastAppointmentsByProvider(bool onlyForCurrentProvider, Guid personId, bool showCancelled)
    {
      var providerId = Session.GetContext<ApiContext>().ProviderId;
      List<Appointment> normalizedAppointments;
      using (var dao = CreateService<IAppointmentsDataAccessMobile>())
      {
        // The resource list is built from the cached providers of the session's enterprise and
        // practice, not supplied by the caller.
        var resourceIds = GetProvidersByEnterprise(Session.EnterpriseId, Session.PracticeId);
        var providerAppts = dao.GetNextAndLastProviderAppointments(resourceIds, providerId, personId, showCancelled, onlyForCurrentProvider).ToList();
        normalizedAppointments = NormalizeProviderAppointments(providerAppts, dao);
      }
      return normalizedAppointments;
    }
    #endregion

    #region IDisposable

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
    }

    #endregion
  }
}
