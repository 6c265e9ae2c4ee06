/*
 * Declares the WCF service contract for appointments: reading settings, appointments, resources,
 * events and status colors, creating, changing and deleting appointments, and saving per-user
 * preferences such as the cancelled filter, refresh interval, status colors and chosen resources.
 */
#region Using Directives

using GalraNo.iFX.Contract;

using System;
using System.Collections.Generic;
using System.ServiceModel;

#endregion //Using Directives

namespace GalraNo.Contract.Appointments
{

    #region IAppointmentsManager
    [ServiceContract(Namespace = "http://www.scheduling-vendor.example")]
    public interface IAppointmentsManager : IService
    {
        #region Service Contract Methods

        [OperationContract]
        AppointmentsSettings GetSettings();

        /// <summary>
        /// Get filters by a set of resource ids, a start and stop date and whether cancelled
        /// appointments are wanted, matching the ShowCancelled option in AppointmentsSettings.
        /// </summary>
        [OperationContract]
        IEnumerable<Appointment> Get(IEnumerable<Guid> resources, DateTime startDate, DateTime stopDate, Boolean showCancelled);

        /// <summary>
        /// Add takes resource ids beside the Appointment, which itself holds a single ResourceId,
        /// so one appointment can be tied to several resources; GetApptResources returns such a
        /// list by appointment id.
        /// </summary>
        [OperationContract]
        Appointment Add(Appointment appt, IEnumerable<Guid> resourceIds);

        /// <summary>
        /// Void operations like Update are not marked IsOneWay, so callers still wait for the reply
        /// and receive any fault, whereas Delete also reports failure through Result.
        /// </summary>
        [OperationContract]
        void Update(Appointment appt);

        [OperationContract]
        Result Delete(Guid apptId);

        [OperationContract]
        int GetAppointmentCount(Guid resourceId);

        [OperationContract]
        IEnumerable<Guid> GetApptResources(Guid apptId);

        [OperationContract]
        IEnumerable<Resource> GetResources();
        
        [OperationContract]
        IEnumerable<Event> GetEvents();

        [OperationContract]
        IEnumerable<StatusColor> GetStatusColors();

        [OperationContract]
        void UpdateShowCancelled(Boolean showCancelled);

        [OperationContract]
        void UpdateRefreshInterval(int interval);

        [OperationContract]
        void UpdateStatusColors(IEnumerable<StatusColor> statusColors);

        [OperationContract]
        void UpdateUserResources(IEnumerable<Guid> resources);

        [OperationContract]
        void UpdateOpenTemplate(Boolean openTemplate);

        #endregion //Service Contract Methods
    }
    #endregion //IAppointmentsManager
}
