/*
 * Returns the outcome of adding charges: the chart result, the patient procedures produced, and
 * the location and encounter they belong to, mirroring the members of PatientChargeNewRequest.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ClinicalChart;

    [DataContract(Name = "NewPatientChargeResult", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class NewPatientChargeResult : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public ClinicalChartResult ClinicalChartResult { get; set; }
        /// <summary>
        /// A concrete List rather than IEnumerable, matching the Procedures list of the request.
        /// </summary>
        [DataMember]
        public List<PatientProcedure> PatientProcedures { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public DateTime EncTimestamp { get; set; }
    }
}
