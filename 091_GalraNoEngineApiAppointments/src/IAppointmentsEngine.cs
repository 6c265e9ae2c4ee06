namespace GalraNo.Engine.Api.Appointments
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    using GalraNo.Contract.Appointments;
    using GalraNo.iFX.Contract;

    /// <summary>
    /// This is an Engine that implements the iFX <see cref="IService">IService</see>.
    /// </summary>
    [ServiceContract(Namespace = "http://www.healthservices.example")]
    public interface IAppointmentsEngine : IService
    {
        /// <summary>
        /// If called with onlyForCurrentProvider = true, then this method uses the passed in end-user credentials to
        /// retrieve a Staf record, and use it to query the Appointments.
        /// 
        /// If onlyForCurrentProvider = false, the appointment is bound by a datetime.
        /// </summary>
        /// <param name="onlyForCurrentProvider">
        /// True = only return appoints for current provider.
        /// </param>
        /// <param name="startDate">
        /// This field takes a whole DateTime (should have hours, minutes, seconds)
        /// </param>
        /// <param name="stopDate">
        /// End of the date range filter for querying the appoints.
        /// </param>
        /// <param name="showCancelled">
        /// True = only show cancelled.
        /// </param>
        /// <param name="stafs">
        /// The stafs.
        /// </param>
        /// <returns>
        /// Return a list of appointments by Resource.
        /// </returns>
        [OperationContract]
        IEnumerable<Appointment> GetAppointmentsByResource(
            bool onlyForCurrentProvider,
            DateTime startDate,
            DateTime stopDate,
            bool showCancelled, 
            IEnumerable<Guid> stafs = null);

        /// <summary>
        /// This method returns a list of appointments.
        /// </summary>
        /// <param name="onlyForCurrentProvider">
        /// True = only appoints for current provider.
        /// </param>
        /// <param name="appointmentDate">
        /// Desire Appointment Date for query.
        /// </param>
        /// <param name="showCancelled">
        /// True = only show cancelled appointments.
        /// </param>
        /// <param name="stafs">
        /// The stafs.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        [OperationContract]
        IEnumerable<Appointment> GetAppointmentsByProvider(
            bool onlyForCurrentProvider,
            DateTime appointmentDate,
            bool showCancelled, 
            IEnumerable<Guid> stafs = null);

        /// <summary>
        /// Check if patient have restricted privacy level.
        /// </summary>
        /// <param name="privacyLevel">The privacy level.</param>
        /// <param name="includeInd">The include ind.</param>
        /// <param name="excludeInd">The exclude ind.</param>
        /// <returns>
        /// If patient have restricted privacy
        /// </returns>
        [OperationContract]
        bool IsPatientRestricted(int privacyLevel, string includeInd, string excludeInd);

        /// <summary>
        /// Get color for Status.
        /// </summary>
        /// <returns>The <see cref="IEnumerable"/>.</returns>
        [OperationContract]
        IEnumerable<StatusColor> GetStatusColors();

        /// <summary>
        /// Gets next and last appointments by resource.
        /// </summary>
        /// <param name="onlyForCurrentProvider">
        /// True = only appoints for current provider.
        /// </param>
        /// <param name="personId">
        /// The person id.
        /// </param>
        /// <param name="showCancelled">
        /// True = only show cancelled appointments.
        /// </param>
        /// <param name="stafs">
        /// The stafs.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        [OperationContract]
        IEnumerable<Appointment> GetNextAndLastAppointmentsByResource(bool onlyForCurrentProvider, Guid personId, bool showCancelled, IEnumerable<Guid> stafs);

        /// <summary>
        /// Gets next and last appointments by provider.
        /// </summary>
        /// <param name="onlyForCurrentProvider">
        /// True = only appoints for current provider.
        /// </param>
        /// <param name="personId">
        /// The person id.
        /// </param>
        /// <param name="showCancelled">
        /// True = only show cancelled appointments.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        [OperationContract]
        IEnumerable<Appointment> GetNextAndLastAppointmentsByProvider(bool onlyForCurrentProvider, Guid personId, bool showCancelled);

        /// <summary>
        /// This method returns a list of appointments based on Provider.
        /// </summary>
        /// <param name="startDate">
        /// The start date.
        /// </param>
        /// <param name="endDate">
        /// The end date.
        /// </param>
        /// <param name="onlyForCurrentProvider">
        /// True = only appointments for current provider.
        /// </param>
        /// <param name="showCancelled">
        /// True = only show cancelled appointments.
        /// </param>
        /// <param name="providerId">
        /// Desire provider Id for query.
        /// </param>
        /// <param name="stafs">
        /// The stafs.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        [OperationContract]
        IEnumerable<Appointment> AppointmentsByProvider(DateTime startDate, DateTime endDate, bool onlyForCurrentProvider, bool showCancelled, Guid providerId, IEnumerable<Guid> stafs = null);

        /// <summary>
        /// This method returns a list of appointments based on Resource.
        /// </summary>
        /// <param name="onlyForCurrentProvider">
        /// The only for current provider.
        /// </param>
        /// <param name="startDate">
        /// The start date.
        /// </param>
        /// <param name="stopDate">
        /// The stop date.
        /// </param>
        /// <param name="showCancelled">
        /// True = only retrieve cancelled Appointments.
        /// </param>
        /// <param name="providerId">
        /// Desire provider Id for query.
        /// </param>
        /// <param name="stafs">
        /// The stafs.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        [OperationContract]
        IEnumerable<Appointment> AppointmentsByResource(
            bool onlyForCurrentProvider,
            DateTime startDate,
            DateTime stopDate,
            bool showCancelled, 
            Guid providerId,
            IEnumerable<Guid> stafs);

        /// <summary>
        /// Get list of Appointment by Patient
        /// </summary>
        /// <param name="startDate">
        /// Start date of appointment search.
        /// </param>
        /// <param name="endDate">
        /// End date of appointment search.
        /// </param>
        /// <param name="personId">
        /// Person Id to be search.
        /// </param>
        /// <param name="showCancelled">
        /// Show cancelled appointments.
        /// </param>
        /// <returns>
        /// List of appointments based on criteria.
        /// </returns>
        [OperationContract]
        IEnumerable<Appointment> GetAppointmentsByPatient(DateTime startDate, DateTime endDate, Guid personId, bool showCancelled);
    }
}
