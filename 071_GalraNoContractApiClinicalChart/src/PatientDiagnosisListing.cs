/*
 * Data contract for one row of a diagnosis list. It carries the Guid, description, codes, creation
 * time, and chronic and resolved flags. PatientDiagnosisSummary returns these rows as its
 * Diagnoses.
 */
using System;
using System.Runtime.Serialization;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContractAttribute(Name = "PatientDiagnosisListing", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientDiagnosisListing : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        /// <summary>
        /// Keeps received members this type does not define, so they survive a round trip through
        /// it.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientDiagnosisListing()
		{
		}
		#endregion

		#region Public Properties
        [DataMemberAttribute]
        public Guid UniqueId { get; set; }

        [DataMemberAttribute]
        public string Description { get; set; }

        /// <summary>
        /// DiagnosisCodeId and IcdCodeId are separate strings, so each row carries both codes.
        /// </summary>
        [DataMemberAttribute]
        public string DiagnosisCodeId { get; set; }

        [DataMemberAttribute]
        public DateTime CreateTimestamp { get; set; }

        [DataMemberAttribute]
        public string IcdCodeId { get; set; }

        [DataMemberAttribute]
        public bool Chronic { get; set; }

        [DataMemberAttribute]
        public bool IsResolved { get; set; }
        #endregion
	}
}
