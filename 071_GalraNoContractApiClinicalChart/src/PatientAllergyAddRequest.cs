/*
 * Wraps a new patient allergy with the encounter location it is recorded at.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientAllergyAddRequest", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientAllergyAddRequest : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public PatientAllergyMobile PatientAllergy { get; set; }

        [DataMember]
        public Guid EncounterLocationId { get; set; }

        /// <summary>
        /// Defaults to false when the client leaves it out of the message, as with any bool member
        /// here.
        /// </summary>
        [DataMember]
        public bool AcceptDuplicate { get; set; }
    }
}
