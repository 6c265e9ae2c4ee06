/*
 * Returns a patient's allergy listings together with confirmation messages for the caller; neither
 * this class nor PatientAllergyListing implements IExtensibleDataObject, so unknown members are
 * dropped.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Collections.Generic; 
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientAllergySummaryMobile", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientAllergySummaryMobile
    {
        [DataMember]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }

        [DataMember]
        public IEnumerable<PatientAllergyListing> Allergies { get; set; }
    }
}
