using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Appointments;

namespace GalraNo.DataAccess.Appointments
{
    /// <summary>
    /// Reads and writes the appointments of the session practice.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IAppointmentsDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        Appointment GetAppointment(Guid apptId, bool ehrDetailOverride);

        [OperationContract]
        IEnumerable<Appointment> GetAppointments(IEnumerable<Guid> resources, DateTime apptDate, bool ehrDetailOverride, bool showCancelled);

        [OperationContract]
        IEnumerable<Appointment> GetAppointmentsInRange(IEnumerable<Guid> resources, DateTime startDate, DateTime endDate, bool ehrDetailOverride, bool showCancelled);

        [OperationContract]
        IEnumerable<Appointment> GetNextAndLastAppointments(IEnumerable<Guid> resources, Guid personId, bool ehrDetailOverride, bool showCancelled);

        [OperationContract]
        void AddAppointment(Appointment appt, IEnumerable<Guid> resourceIds);

        [OperationContract]
        void UpdateAppointment(Appointment appt);

        [OperationContract]
        void DeleteAppointment(Guid apptId);

        [OperationContract]
        int GetAppointmentCount(Guid resourceId);

        [OperationContract]
        IEnumerable<Guid> GetApptResources(Guid apptId);

        [OperationContract]
        int GetAssociatedTasksCount(Guid apptId, Guid personId);

        [OperationContract]
        int GetLinkedEncountersCount(Guid apptId);

        [OperationContract]
        int GetAssociatedNotesCount(Guid apptId);

        [OperationContract]
        void UpdateSlotFromAppt(Guid apptId, string action);

        [OperationContract]
        IEnumerable<Appointment> GetPatientAppointments(DateTime startDate, DateTime endDate, bool ehrDetailOverride, bool showCancelled, Guid personId);

        [OperationContract]
        IEnumerable<Appointment> GetProviderAppointments(DateTime startDate, DateTime endDate, bool showCancelled, Guid providerId);

        [OperationContract]
        Appointment GetLastAppointment(Guid personId);
    }
}
