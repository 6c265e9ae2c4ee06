using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Appointments;
using GalraNo.iFX.Contract;

namespace GalraNo.Engine.Appointments
{
    /// <summary>
    /// The scheduling operations on the practice's appointments.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IAppointmentsEngine : IService
    {
        [OperationContract]
        IEnumerable<Appointment> Get(IEnumerable<Guid> resources, DateTime startDate, DateTime stopDate, bool showCancelled);

        [OperationContract]
        Appointment Add(Appointment appt, IEnumerable<Guid> resourceIds);

        [OperationContract]
        void Update(Appointment appt);

        [OperationContract]
        Result Delete(Guid apptId);

        [OperationContract]
        bool IsPatientRestricted(int privacyLevel, string includeInd, string excludeInd);

        [OperationContract]
        IList<Appointment> GetPatientAppointments(DateTime startDate, DateTime stopDate, bool showCancelled, Guid personId);

        [OperationContract]
        IList<Appointment> GetProviderAppointments(DateTime startDate, DateTime stopDate, bool showCancelled, Guid providerId);

        [OperationContract]
        Appointment GetPatientLastAppointment(Guid personId);
    }
}
