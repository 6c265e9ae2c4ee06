/*
 * Carries four boolean switches for viewing appointments as a data contract; a switch that is not
 * sent stays false, and ExtensionData keeps unknown members across a round trip.
 */
using System.Runtime.Serialization;
using GalraNo.iFX.Data;

namespace GalraNo.Contract.Api.Appointments
{
    [DataContract(Namespace = "GalraNo.Contract.Api.Appointments", Name = "AppointmentsSettings")]
    public class AppointmentsSettings: IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool CanViewAppointments { get; set; }

        [DataMember]
        public bool ViewByResources { get; set; }

        [DataMember]
        public bool OnlyForCurrentProvider { get; set; }

        [DataMember]
        public bool ShowCancelled { get; set; }

    }
}
