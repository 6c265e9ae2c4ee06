/*
 * Returns the result of renewing a patient medication and whether that medication is read-only.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Runtime.Serialization;

    using GalraNo.Contract.ClinicalChart;

    [DataContract(Name = "PatientMedicationRenewResult", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientMedicationRenewResult : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Typed as ClinicalChartResultMobile, so confirmation messages travel with the result,
        /// unlike in PatientProcedureNewResult.
        /// </summary>
        [DataMember]
        public ClinicalChartResultMobile ClinicalChartResult { get; set; }

        [DataMember]
        public bool IsMedicationReadOnly { get; set; }
    }
}
