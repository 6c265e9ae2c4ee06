/*
 * Wraps a new patient diagnosis with the encounter location it is recorded at, following the shape
 * of the allergy and medication add requests.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System; 
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientDiagnosisAddRequest", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientDiagnosisAddRequest : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public PatientDiagnosisMobile PatientDiagnosis { get; set; }

        [DataMember]
        public Guid EncounterLocationId { get; set; }
    }
}
