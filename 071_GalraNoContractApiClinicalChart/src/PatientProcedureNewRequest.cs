/*
 * Asks to add one master procedure for a person at a given location and encounter.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ProcedureMaster;

    [DataContract(Name = "PatientProcedureNewRequest", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientProcedureNewRequest : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The single-procedure counterpart of the Procedures list in PatientChargeNewRequest; the
        /// other members match that request.
        /// </summary>
        [DataMember]
        public ProcedureMaster ProcedureMaster { get; set; }
        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        /// <summary>
        /// EncounterId and EncTimestamp default to Guid.Empty and DateTime.MinValue when omitted.
        /// </summary>
        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public DateTime EncTimestamp { get; set; }
    }
}
