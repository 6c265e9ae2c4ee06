/*
 * Data contract wrapping one PatientMedication. The property is named PatientMedicationMobile, and
 * that name, not the type's name, is what appears on the wire.
 */
using System.Runtime.Serialization;
using GalraNo.Contract.ClinicalChart;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContractAttribute(Name = "PatientMedicationDetail", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientMedicationDetail : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientMedicationDetail()
		{
		}
		#endregion

		#region Public Properties

        [DataMember]
        public PatientMedication PatientMedicationMobile { get; set; }
        #endregion
	}
}
