using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Appointments;
using GalraNo.iFX.Contract;

namespace GalraNo.Engine.Appointments
{
    /// <summary>
    /// The user's and the practice's scheduling preferences.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IAppointmentsPreferencesEngine : IService
    {
        [OperationContract]
        bool GetShowCancelled();

        [OperationContract]
        void UpdateShowCancelled(bool showCancelled);

        [OperationContract]
        int GetRefreshInterval();

        [OperationContract]
        void UpdateRefreshInterval(int interval);

        [OperationContract]
        bool GetOpenTemplate();

        [OperationContract]
        void UpdateOpenTemplate(bool openTemplate);

        [OperationContract]
        IEnumerable<StatusColor> GetStatusColors();

        [OperationContract]
        void UpdateStatusColors(IEnumerable<StatusColor> statusColors);

        [OperationContract]
        IEnumerable<Guid> GetUserResources();

        [OperationContract]
        void UpdateUserResources(IEnumerable<Guid> resources);
    }
}
