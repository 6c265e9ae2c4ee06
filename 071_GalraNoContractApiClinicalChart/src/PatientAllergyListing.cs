/*
 * Describes one allergy of a patient for listing, with its encounter, review and resolution
 * details.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Runtime.Serialization; 

    [DataContract(Name = "PatientAllergyListing", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientAllergyListing
    {
        /// <summary>
        /// Does nothing, so every member starts at its type default: Guid.Empty, DateTime.MinValue,
        /// false, 0 or null.
        /// </summary>
        public PatientAllergyListing()
        {
        }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string RxnDesc { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public DateTime EncounterDate { get; set; }

        [DataMember]
        public bool IsReadOnly { get; set; }

        [DataMember]
        public DateTime WhenReviewed { get; set; }

        [DataMember]
        public string WhoReviewed { get; set; }

        /// <summary>
        /// AllergyId is a string while UniqueId is a Guid; the two are separate identifiers.
        /// </summary>
        [DataMember]
        public string AllergyId { get; set; }
        /// <summary>
        /// Specifies the allergenType
        /// </summary>
        [DataMember]
        public int AllergyTypeId { get; set; }
        /// <summary>
        /// Specifies that the resolution date for allergy
        /// </summary>
        [DataMember]
        public DateTime DateResolved { get; set; }
    }
}
