/*
 * Data contract returned by GetReasonsByProviderId: a success flag, confirmation messages and
 * comment strings. It has no ExtensionData, so any members a sender adds beyond these three are
 * dropped when it is received.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using GalraNo.Contract.ClinicalChart;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [DataContract(Name = "PatientAllergyDeleteReasonResultMobile", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientAllergyDeleteReasonResultMobile
    {
        [DataMember]
        public bool SuccessFlag { get; set; }
        [DataMember]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }
        [DataMember]
        public IEnumerable<string> Comments { get; set; }
    }
}
