/*
 * Data contract returned by the diagnosis contract's GetSummary. It holds the diagnosis rows as
 * PatientDiagnosisListing items plus confirmation messages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using GalraNo.Contract.ClinicalChart;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContractAttribute(Name = "PatientDiagnosisSummary", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientDiagnosisSummary : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        /// <summary>
        /// Collects members sent to this type that it does not define, so they are written out
        /// again when the object is re-serialized.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientDiagnosisSummary()
		{
		}
		#endregion

		#region Public Properties
        [DataMemberAttribute]
        public IEnumerable<PatientDiagnosisListing> Diagnoses { get; set; }

        [DataMemberAttribute]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }
        #endregion
	}
}
