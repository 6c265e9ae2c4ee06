/*
 * Returns the chart result of adding a procedure together with the patient procedure that was
 * created.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Runtime.Serialization;

    using GalraNo.Contract.ClinicalChart;

    [DataContract(Name = "PatientProcedureNewResult", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientProcedureNewResult : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Typed as the base ClinicalChartResult, so it carries no confirmation messages.
        /// </summary>
        [DataMember]
        public ClinicalChartResult ClinicalChartResult { get; set; }
        [DataMember]
        public PatientProcedure PatientProcedure { get; set; }
    }
}
