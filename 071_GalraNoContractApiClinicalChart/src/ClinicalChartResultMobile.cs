/*
 * Derives from the shared chart result and adds confirmation messages, so one serialized response
 * carries both the chart outcome and any messages for the caller.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GalraNo.Contract.ClinicalChart;

    [DataContract(Name = "ClinicalChartResultMobile", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class ClinicalChartResultMobile : ClinicalChartResult
    {
        [DataMember]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }
    }
}
