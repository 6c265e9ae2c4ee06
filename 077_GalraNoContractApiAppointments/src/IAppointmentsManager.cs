using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Contract;
using GalraNo.Contract.Appointments;

namespace GalraNo.Contract.Api.Appointments
{
    /// <summary>
    /// Operations are addressed under this namespace; changing it breaks existing clients.
    /// </summary>
    [ServiceContract(Namespace = "http://www.services.example")]
	public interface IAppointmentsManager: GalraNo.iFX.Contract.IService
    {
		/// <summary>
		/// Get the appointment summary for appointmentDate based on  the passed-in staf list
		/// </summary>
		[OperationContract]
        AppointmentsSummary GetAppointmentSummary(DateTime appointmentDate, bool onlyForCurrentProvider, IEnumerable<Guid> stafs);

		/// <summary>
		/// Range form of GetAppointmentSummary, with an added provider filter.
		/// </summary>
		[OperationContract]
	    AppointmentsSummary AppointmentSummary(DateTime startDate, DateTime endDate, bool onlyForCurrentProvider, IEnumerable<Guid> stafs, Guid provider);

		/// <summary>
		/// Get appointments settings
		/// </summary>
		[OperationContract]
        AppointmentsSettings GetSettings();

		/// <summary>
		/// Get next and last appointments summary for the patient
		/// </summary>
		[OperationContract]
        AppointmentsSummary GetPersonNextAndLastAppointments(Guid personId, bool onlyForCurrentProvider, IEnumerable<Guid> stafs);

		/// <summary>
		/// Get all the enterprise/practice providers (from practice_provider_details)
		/// </summary>
		[OperationContract]
        IEnumerable<PracticeProvider> GetPracticeProviders();

		/// <summary>
		/// all the enterprise/practice location
		/// </summary>
		[OperationContract]
        IEnumerable<PracticeProvider> GetPracticeResources();

		/// <summary>
		/// Get all the appointment status histories for the passed-in ids
		/// </summary>
		[OperationContract]
	    IEnumerable<AppointmentStatusHistory> GetStatusHistories(IEnumerable<Guid> appointmentIds);

	    /// <summary>
	    /// Two patient range queries share one signature; keep their names distinct, as WCF
	    /// operation names come from method names.
	    /// </summary>
	    [OperationContract]
	    IList<Appointment> GetAppointmentsByPatient(DateTime startDate, DateTime endDate, Guid personId);

	    /// <summary>
	    /// Same parameters as GetAppointmentsByPatient.
	    /// </summary>
	    [OperationContract]
	    IList<Appointment> GetPatientAppointments (DateTime startDate, DateTime endDate, Guid personId);


	    /// <summary>
	    /// Keyed by provider instead of person; otherwise the same range shape as the patient
	    /// queries.
	    /// </summary>
	    [OperationContract]
	    IList<Appointment> GetProviderAppointments (DateTime startDate, DateTime endDate, Guid providerId);


	    /// <summary>
	    /// Returns a single Appointment, so callers must handle a patient with no appointments.
	    /// </summary>
	    [OperationContract]
	    Appointment GetPatientLastAppointment(Guid personId);
    }
}
