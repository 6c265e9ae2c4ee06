/*
 * Declares a WCF service contract for reading appointments by provider, by resource or by patient,
 * together with the current user's provider and resource ids, status colors, practice providers
 * and resources, and status histories.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using GalraNo.Contract.Api.Appointments;
using GalraNo.Contract.Appointments;

namespace GalraNo.DataAccess.Api.Appointments
{
	/// <summary>
	/// The namespace is part of the contract's XML, so changing it breaks clients built against the
	/// current value.
	/// </summary>
	[ServiceContract(Namespace = "http://www.galrano.example")]
	public interface IAppointmentsDataAccessMobile : GalraNo.iFX.Contract.IService
	{
		#region Provider
		[OperationContract]
		IEnumerable<ProviderAppointment> GetProviderAppointments(IEnumerable<Guid> providers, Guid providerId, DateTime apptDate, bool showCancelled, bool onlyForCurrentProvider);

		/// <summary>
		/// Same parameters as the single-day call, except a start and stop date replace one
		/// appointment date.
		/// </summary>
		[OperationContract]
		IEnumerable<ProviderAppointment> GetProviderAppointmentsByRange(IEnumerable<Guid> providers, Guid providerId, DateTime startDate, DateTime stopDate, bool showCancelled, bool onlyForCurrentProvider);

		[OperationContract]
		IEnumerable<Guid> GetUserProviders();

		[OperationContract]
		IEnumerable<Guid> GetUserResources();

		[OperationContract]
		IEnumerable<Guid> GetUserResourceForCurrentProvider(Guid providerId);
		#endregion

		#region Schedule

		[OperationContract]
		Dictionary<string, string> GetStatusColorMap();

		/// <summary>
		/// Exposed as an operation, so a client can turn a provider appointment into a full
		/// appointment.
		/// </summary>
		[OperationContract]
		Appointment ConvertProviderAppointment(ProviderAppointment appt);

		[OperationContract]
		IEnumerable<ProviderAppointment> GetNextAndLastProviderAppointments(IEnumerable<Guid> providers, Guid providerId, Guid personId, bool showCancelled, bool onlyForCurrentProvider);

		[OperationContract]
		IEnumerable<PracticeProvider> GetPracticeProviders();

		[OperationContract]
		IEnumerable<PracticeProvider> GetPracticeResources();

		[OperationContract]
		IEnumerable<AppointmentStatusHistory> GetStatusHistories(IEnumerable<Guid> appointmentIds);

        /// <summary>
        /// Filters by patient, without the provider list or current-provider flag.
        /// </summary>
        [OperationContract]
        IEnumerable<ProviderAppointment> GetProviderAppointmentsByPatient(Guid personId, DateTime startDate, DateTime stopDate, bool showCancelled);
        #endregion

    }
}
