/*
 * Data contract extending the base TelephoneCallSummary with a list of confirmation messages. It
 * has the same class name as its base, so the two types are told apart only by namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [DataContractAttribute(Name = "TelephoneCallSummary", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class TelephoneCallSummary : GalraNo.Contract.ClinicalChart.TelephoneCallSummary
    {
        #region Constructor
        public TelephoneCallSummary()
        {
        }
        #endregion

        [DataMemberAttribute]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }
    }
}
