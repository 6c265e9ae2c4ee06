namespace GalraNo.Contract.Tablet.ProviderDashboard
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.Appointments;

    [DataContract(Name = "ProviderDashboardSummary", Namespace = "GalraNo.Contract.Tablet.ProviderDashboard")]
    public class ProviderDashboardSummary : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<ActionItem> ActionItems { get; set; }

        [DataMember]
        public IEnumerable<Appointment> Appointments { get; set; }
    }
}
