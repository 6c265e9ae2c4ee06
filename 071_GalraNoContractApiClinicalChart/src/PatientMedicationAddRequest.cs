/*
 * Wraps a new patient medication with the encounter location it is recorded at.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ClinicalChart;

    [DataContract(Name = "PatientMedicationAddRequest", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientMedicationAddRequest : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Uses the NewPatientMedication type rather than a mobile variant, unlike the allergy and
        /// diagnosis add requests.
        /// </summary>
        [DataMember]
        public NewPatientMedication PatientMedication { get; set; }

        [DataMember]
        public Guid EncounterLocationId { get; set; }
    }
}
