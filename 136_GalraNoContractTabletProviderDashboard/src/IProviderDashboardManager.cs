namespace GalraNo.Contract.Tablet.ProviderDashboard
{
    using System;
    using System.ServiceModel;

    using GalraNo.iFX.Contract;

    /// <summary>
    /// The tablet's start page for a provider: the approval queue items and to-do tasks waiting,
    /// and the day's appointments.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IProviderDashboardManager : IService
    {
        [OperationContract]
        ProviderDashboardSummary GetSummary(DateTime appointmentsDate, bool onlyAppointmentsForCurrentProvider);
    }
}
