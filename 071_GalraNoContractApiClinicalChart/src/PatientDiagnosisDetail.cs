/*
 * Data contract returned by GetDetail: one PatientDiagnosisMobile plus any confirmation messages
 * to show with it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using GalraNo.Contract.ClinicalChart;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContractAttribute(Name = "PatientDiagnosisDetail", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientDiagnosisDetail : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		/// <summary>
		/// The DataContractSerializer does not call this constructor when it reads the object, so
		/// any setup added here would not run for received data.
		/// </summary>
		public PatientDiagnosisDetail()
		{
		}
		#endregion

		#region Public Properties
        [DataMemberAttribute]
        public PatientDiagnosisMobile PatientDiagnosisMobile { get; set; }

        [DataMemberAttribute]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }
        #endregion
	}
}
