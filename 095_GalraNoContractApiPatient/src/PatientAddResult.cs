using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.PersonLookup;

namespace GalraNo.Contract.Api.Patient
{
    /// <summary>
    /// Represents a result of adding a patient
    /// </summary>
    [DataContract(Name = "PatientAddResult", Namespace = "GalraNo.Contract.Api.Patient")]
    public class PatientAddResult : IExtensibleDataObject
    {
        /// <summary>
        /// Extended data information for this message
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The final add result
        /// </summary>
        [DataMember]
        public ClinicalChartResultMobile AddResult { get; set; }

        /// <summary>
        /// The results from the duplicate checking service call
        /// </summary>
        [DataMember]
        public IEnumerable<DuplicateCheckResult> DuplicateCheckResults { get; set; }
    }
}
