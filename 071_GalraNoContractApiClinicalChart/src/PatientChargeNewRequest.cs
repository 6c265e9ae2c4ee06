/*
 * Asks to create charges from a list of master procedures for one person at a given location and
 * encounter.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ProcedureMaster;

    [DataContract(Name = "PatientChargeNewRequest", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientChargeNewRequest : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Holds several procedures where PatientProcedureNewRequest holds one; the remaining
        /// members match that request.
        /// </summary>
        [DataMember]
        public List<ProcedureMaster> Procedures { get; set; }
        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        /// <summary>
        /// Guid and DateTime members default to Guid.Empty and DateTime.MinValue when a client
        /// omits them.
        /// </summary>
        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public DateTime EncTimestamp { get; set; }
    }
}
