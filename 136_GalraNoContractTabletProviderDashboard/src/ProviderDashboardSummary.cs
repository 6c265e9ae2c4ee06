namespace GalraNo.Contract.Tablet.ProviderDashboard
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.Appointments;

    [DataContract(Namespace = "GalraNo.Contract.Tablet.ProviderDashboard")]
    public class ProviderDashboardSummary
    {
        [DataMember]
        public IEnumerable<ActionItem> ActionItems { get; set; }

        [DataMember]
        public IEnumerable<Appointment> Appointments { get; set; }
    }
}
