/*
 * Data contract returned when an allergy is added: a success flag, a message and any drug
 * interaction problems. Members are serialized under their property names, so renaming a property
 * changes the wire format.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [DataContract(Name = "PatientAllergyAddResultMobile", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientAllergyAddResultMobile
    {
        [DataMember]
        public bool SuccessFlag { get; set; }

        [DataMember]
        public string ResponseMessage { get; set; }

        [DataMember]
        public IEnumerable<DrugInteractionProblem> DrugInteractionProblems { get; set; }
    }
}
