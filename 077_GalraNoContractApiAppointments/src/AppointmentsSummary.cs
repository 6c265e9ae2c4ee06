/*
 * Bundles a view flag, the appointments and the current provider into one serializable result,
 * which several appointment service calls return.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraNo.Contract.Appointments;

namespace GalraNo.Contract.Api.Appointments
{
    [DataContract]
    public class AppointmentsSummary
    {
        [DataMember]
        public bool ViewAllowed { get; set; }

        [DataMember]
        public IEnumerable<Appointment> Appointments { get; set; }

        [DataMember]
        public PracticeProvider CurrentProvider { get; set; }
    }

}
