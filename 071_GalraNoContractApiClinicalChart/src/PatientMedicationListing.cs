/*
 * Data contract for one medication row: its Guid, medication and generic names, start and stop
 * dates, and MedicationType. PatientMedicationSummary holds lists of these rows.
 */
using System;
using System.Runtime.Serialization;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContractAttribute(Name = "PatientMedicationListing", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientMedicationListing : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientMedicationListing()
		{
		}
		#endregion

		#region Public Properties
        [DataMemberAttribute]
        public Guid UniqueId { get; set; }

        [DataMemberAttribute]
        public string MedicationName { get; set; }

        [DataMemberAttribute]
        public string GenericName { get; set; }

        [DataMemberAttribute]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// StopDate is a non-nullable DateTime, so a medication with no stop date still carries a
        /// value: DateTime.MinValue unless the sender sets one.
        /// </summary>
        [DataMemberAttribute]
        public DateTime StopDate { get; set; }

        [DataMemberAttribute]
        public MedicationType MedicationType { get; set; }
        #endregion
	}
}
