/*
 * Serves appointment data to API callers, gated by the appointments view permission and by license
 * and preference rules that choose how appointments are grouped. GetSettings combines that
 * permission with GetAppointmentParams, which checks the scheduling license first and then
 * practice and user preferences. The summary methods read those settings and call either a
 * resource-based or a provider-based engine query. Each engine or data access service is created
 * per call through CreateService and disposed by a using block when it implements IDisposable.
 * Provider details come from the session's ApiContext or from ListCache.
 */
namespace GalraNo.Manager.Api.Appointments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using iFX.Cache;
    using iFX.PermissionSets;
    using iFX.Server.Core;
    using Contract.Appointments;
    using Contract.Api;
    using Contract.Api.Appointments;
    using Contract.License;
    using DataAccess.Api.Appointments;
    using Engine.Api.Appointments;
    using Engine.License;
    using IAppointmentsManager = Contract.Api.Appointments.IAppointmentsManager;
    using AppointmentsSettings = Contract.Api.Appointments.AppointmentsSettings;

    [IntranetServiceBehavior]
    public class AppointmentsManager : ServiceBase, IAppointmentsManager
    {
        /// <summary>
        /// The Disposed check means repeated Dispose calls reach base.Dispose only once.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            if (!this.Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Returns one day's appointments plus the session provider's name details. The resource
        /// branch reads OnlyForCurrentProvider from the settings, while the provider branch uses
        /// the caller's onlyForCurrentProvider argument.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public AppointmentsSummary GetAppointmentSummary(DateTime appointmentDate, bool onlyForCurrentProvider, IEnumerable<Guid> stafs)
        {
            var parm = this.GetSettings();
            var summary = new AppointmentsSummary
                              {
                                  ViewAllowed = parm.CanViewAppointments
                              };
            // With no session, CurrentProvider is still an empty PracticeProvider rather than
            // null.
            var provider = new PracticeProvider();
            if (this.Session != null)
            {
                var apiContext = this.Session.GetContext<ApiContext>();
                var providerData = apiContext.Provider;
                provider.Degree = providerData.Degree;
                provider.FirstName = providerData.FirstName;
                provider.LastName = providerData.LastName;
                provider.MiddleName = providerData.MiddleName;
            }

            summary.CurrentProvider = provider;
            // Without the view permission, Appointments is never assigned and no engine is
            // created.
            if (summary.ViewAllowed)
            {
                var appointmentsEngine = this.CreateService<IAppointmentsEngine>();
                using (appointmentsEngine as IDisposable)
                {
                    if (parm.ViewByResources)
                    {
                        // Passing appointmentDate as both start and end limits the query to that
                        // single date.
                        summary.Appointments = appointmentsEngine.GetAppointmentsByResource(
                            parm.OnlyForCurrentProvider,
                            appointmentDate,
                            appointmentDate,
                            parm.ShowCancelled,
                            stafs);
                    }
                    else
                    {
                        summary.Appointments = appointmentsEngine.GetAppointmentsByProvider(
                            onlyForCurrentProvider,
                            appointmentDate,
                            parm.ShowCancelled,
                            stafs);
                    }
                }
            }

            return summary;
        }

        /// <summary>
        /// Builds the settings from the ViewAppointments permission token and the three flags from
        /// GetAppointmentParams, which all start false before that call.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public AppointmentsSettings GetSettings()
        {
            bool viewByResources = false;
            bool showCancelled = false;
            bool onlyForCurrentProvider = false;
            // In this call onlyForCurrentProvider becomes true only when the license check forces
            // resource view; the preference path leaves it false.
            this.GetAppointmentParams(ref viewByResources, ref onlyForCurrentProvider, ref showCancelled);
            var settings =
                new AppointmentsSettings
                    {
                        CanViewAppointments =
                            this.Session.User.HasPermission(
                                PermissionType.Appointments,
                                PermissionTokenType.Token,
                                PermPos.ViewAppointments),
                        ViewByResources = viewByResources,
                        OnlyForCurrentProvider = onlyForCurrentProvider,
                        ShowCancelled = showCancelled
                    };
            return settings;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public AppointmentsSummary GetPersonNextAndLastAppointments(Guid personId, bool onlyForCurrentProvider, IEnumerable<Guid> stafs)
        {
            // Permission is checked first, so a caller without it causes no license or preference
            // lookups.
            var summary = new AppointmentsSummary
                              {
                                  ViewAllowed =
                                      this.Session.User.HasPermission(
                                          PermissionType.Appointments,
                                          PermissionTokenType.Token,
                                          PermPos.
                                              ViewAppointments)
                              };

            if (summary.ViewAllowed)
            {
                var viewByResources = false;
                var showCancelled = false;
                // The caller's onlyForCurrentProvider is passed by ref, so it keeps the caller's
                // value unless the license check forces it to true.
                this.GetAppointmentParams(
                    ref viewByResources,
                    ref onlyForCurrentProvider,
                    ref showCancelled);

                var appointmentsEngine = this.CreateService<IAppointmentsEngine>();
                using (appointmentsEngine as IDisposable)
                {
                    if (viewByResources)
                    {
                        // Only the resource query receives stafs; the provider query is called
                        // without it.
                        summary.Appointments = appointmentsEngine.GetNextAndLastAppointmentsByResource(
                            onlyForCurrentProvider,
                            personId,
                            showCancelled: showCancelled,
                            stafs: stafs);
                    }
                    else
                    {
                        summary.Appointments = appointmentsEngine.GetNextAndLastAppointmentsByProvider(
                            onlyForCurrentProvider,
                            personId,
                            showCancelled: showCancelled);
                    }
                }
            }

            return summary;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PracticeProvider> GetPracticeProviders()
        {
            // The result is captured inside the using block and returned after the data access
            // service is disposed.
            IEnumerable<PracticeProvider> providers;
            var dataAccess = this.CreateService<IAppointmentsDataAccessMobile>();
            using (dataAccess as IDisposable)
            {
                providers = dataAccess.GetPracticeProviders();
            }

            return providers;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PracticeProvider> GetPracticeResources()
        {
            // Same pattern as GetPracticeProviders, but for resources.
            IEnumerable<PracticeProvider> resource;
            var dataAccess = this.CreateService<IAppointmentsDataAccessMobile>();
            using (dataAccess as IDisposable)
            {
                resource = dataAccess.GetPracticeResources();
            }

            return resource;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Provider GetCurrentProviderDetails()
        {
            // Returns the session's ApiContext provider object as is, or null when there is no
            // session.
            Provider provider = null;
            if (this.Session != null)
            {
                var apiContext = this.Session.GetContext<ApiContext>();
                var providerData = apiContext.Provider;
                provider = providerData;
            }

            return provider;
        }

        /// <summary>
        /// Decides grouping and filtering for appointment queries. An invalid scheduling license
        /// forces resource view and only the current provider. A valid license has the same effect
        /// when the session has a user whose id is not in the Users license details and whose
        /// provider id is in none of the Providers, IntranetStaffMembers or Resources details.
        /// Otherwise resource view needs both the practice ENABLEV2 preference and the user's "View
        /// Appts By Resource" preference, which defaults to false. For example, a listed user at a
        /// practice with ENABLEV2 on and no user preference set gets viewByResources false.
        /// </summary>
        private void GetAppointmentParams(
            ref bool viewByResources,
            ref bool onlyForCurrentProvider,
            ref bool showCancelled)
        {
            // Resetting here makes the caller's incoming viewByResources irrelevant;
            // onlyForCurrentProvider is not reset and is only ever set to true below.
            viewByResources = false;

            var licenseEngine = this.CreateService<ILicenseEngine>();
            using (licenseEngine as IDisposable)
            {
                var licValidn = licenseEngine.ValidateProduct(eProduct.Scheduling);
                // A failed product validation takes precedence, and the license detail lookups are
                // skipped.
                if (!licValidn.Valid)
                {
                    viewByResources = true;
                    onlyForCurrentProvider = true;
                }
                else if (
                    this.Session != null && this.Session.User != null
                    && !licenseEngine.ValidateLicenseDetailExists(eProduct.Scheduling, eLimit.Users, Convert.ToString(this.Session.User.UserId))
                    && !licenseEngine.ValidateLicenseDetailExists(eProduct.Scheduling, eLimit.Providers, Convert.ToString(this.Session.GetContext<ApiContext>().ProviderId))
                    && !licenseEngine.ValidateLicenseDetailExists(eProduct.Scheduling, eLimit.IntranetStaffMembers, Convert.ToString(this.Session.GetContext<ApiContext>().ProviderId))
                    && !licenseEngine.ValidateLicenseDetailExists(eProduct.Scheduling, eLimit.Resources, Convert.ToString(this.Session.GetContext<ApiContext>().ProviderId)))
                {
                    viewByResources = true;
                    onlyForCurrentProvider = true;
                }
            }

            // If we have already decided to view by resources, don't bother looking for the preference
            if (viewByResources == false)
            {
                // View By resources is decided by the preference
                var appointmentParametersPreference =
                    PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == this.Session.User.PracticeId);

                // With no preference entry for the practice, viewByResources stays false;
                // SingleOrDefault throws if the cache holds more than one entry for the same
                // practice.
                if (appointmentParametersPreference != null)
                {
                    viewByResources = appointmentParametersPreference.Preference<bool>(
                        PracticePreferenceKey.AppointmentScheduling_v2_ENABLEV2);
                }

                // The user preference is read only when the practice flag is on, so it can turn
                // resource view off but never on by itself.
                if (viewByResources)
                {
                    viewByResources = PreferenceHelper.GetUserPreference(
                        false,
                        "View Appts By Resource",
                        this.Session.User.EnterpriseId,
                        this.Session.User.PracticeId,
                        this.Session.User.UserId);
                }
            }

            // showCancelled is always taken from the user preference, defaulting to true, whatever
            // the license outcome.
            showCancelled = PreferenceHelper.GetUserPreference(true, "Show Cancelled Appts", this.Session.User.UserId);
        }

        /// <summary>
        /// Date-range summary for a given provider. CurrentProvider is looked up in ListCache
        /// rather than taken from the session.
        /// </summary>
        public AppointmentsSummary AppointmentSummary(
            DateTime startDate,
            DateTime endDate,
            bool onlyForCurrentProvider,
            IEnumerable<Guid> stafs,
            Guid providerId)
        {
            var parm = this.GetSettings();
            var summary = new AppointmentsSummary
                              {
                                  ViewAllowed = parm.CanViewAppointments
                              };
            // Joins provider-practice rows to providers and keeps only rows for providerId that
            // are attending and not deleted on either side. If several practice rows qualify, the
            // name ordering picks the first; if none qualify, CurrentProvider is null.
            var provider =
                ListCache.Lists.ProviderPractices
                    .Join(
                        ListCache.Lists.Providers,
                        ppm => ppm.ProviderId,
                        p => p.ProviderId,
                        (ppm, p) => new { ppm, p })
                    .Where(
                        p =>
                        p.p.ProviderId == providerId && p.ppm.AttendingIndicator
                        && p.ppm.DeleteIndicator == false && p.p.DeleteInd == false)
                    .OrderBy(p => p.p.LastName)
                    .ThenBy(p => p.p.FirstName)
                    .ThenBy(p => p.p.MiddleName)
                    .ThenBy(p => p.p.Degree)
                    .Select(p => new PracticeProvider
                                     {
                                         ProviderId = p.p.ProviderId,
                                         Degree = p.p.Degree,
                                         Description = p.p.Description,
                                         FirstName = p.p.FirstName,
                                         LastName = p.p.LastName,
                                         MiddleName = p.p.MiddleName
                                     })
                    .FirstOrDefault();
            summary.CurrentProvider = provider;
            if (summary.ViewAllowed)
            {
                var appointmentsEngine = this.CreateService<IAppointmentsEngine>();
                using (appointmentsEngine as IDisposable)
                {
                    if (parm.ViewByResources)
                    {
                        // Both branches receive providerId and stafs and use the settings'
                        // OnlyForCurrentProvider and ShowCancelled; argument order differs between
                        // the two engine methods.
                        summary.Appointments =
                            appointmentsEngine.AppointmentsByResource(
                                parm.OnlyForCurrentProvider,
                                startDate,
                                endDate,
                                parm.ShowCancelled,
                                providerId,
                                stafs);
                    }
                    else
                    {
                        summary.Appointments = appointmentsEngine.AppointmentsByProvider(
                            startDate,
                            endDate,
                            parm.OnlyForCurrentProvider,
                            parm.ShowCancelled,
                            providerId,
                            stafs);
                    }
                }
            }

            return summary;
        }

        public IList<Appointment> GetAppointmentsByPatient(DateTime startDate, DateTime endDate, Guid personId)
        {
            // Only ShowCancelled is used from the settings; permission is not checked here.
            var preference = this.GetSettings();
            var engine = this.CreateService<IAppointmentsEngine>();
            using (engine as IDisposable) {
                // ToList materializes the results before the engine is disposed.
                return engine.GetAppointmentsByPatient(startDate, endDate, personId, preference.ShowCancelled)
                        .ToList();
            }
        }

        public IEnumerable<AppointmentStatusHistory> GetStatusHistories(IEnumerable<Guid> appointmentIds) {
            // Direct pass-through of the ids to the data access layer, with no permission check.
            var dataAccess = this.CreateService<IAppointmentsDataAccessMobile>();
            using (dataAccess as IDisposable) {
                return dataAccess.GetStatusHistories(appointmentIds);
            }
        }

        public IList<Appointment> GetPatientAppointments(DateTime startDate, DateTime endDate, Guid personId) {
            // Uses the IAppointmentsEngine from Engine.Appointments, not the Api one used above,
            // and always excludes cancelled appointments.
            var engine = this.CreateService<Engine.Appointments.IAppointmentsEngine>();
            using (engine as IDisposable) {
                return engine.GetPatientAppointments(startDate, endDate, showCancelled: false, personId: personId);
            }
        }

        public IList<Appointment> GetProviderAppointments(DateTime startDate, DateTime endDate, Guid providerId)
        {
            var engine = this.CreateService<Engine.Appointments.IAppointmentsEngine>();
            using (engine as IDisposable) {
                // Passes false positionally between the date range and providerId; the settings
                // are not consulted.
                return engine.GetProviderAppointments(startDate, endDate,false, providerId);
            }
        }

        public Appointment GetPatientLastAppointment(Guid personId) {
            // Direct pass-through to the Engine.Appointments engine for the person's last
            // appointment.
            var engine = this.CreateService<Engine.Appointments.IAppointmentsEngine>();
            using (engine as IDisposable) {
                return engine.GetPatientLastAppointment( personId);
            }
        }
    }
}
