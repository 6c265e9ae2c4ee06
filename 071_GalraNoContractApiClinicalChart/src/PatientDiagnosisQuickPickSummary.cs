/*
 * Groups diagnosis master entries into three pick lists: top favorites, a custom list and chronic
 * problems.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization; 

    using GalraNo.Contract.DiagnosisMaster;

    [DataContract(Name = "PatientDiagnosisQuickPickSummary", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientDiagnosisQuickPickSummary : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The three lists share the DiagnosisMaster type, so one entry may appear in more than one
        /// list; nothing here removes duplicates.
        /// </summary>
        [DataMember]
        public IEnumerable<DiagnosisMaster> TopNFavorites { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisMaster> CustomList { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisMaster> ChronicProblems { get; set; }
    }
}
