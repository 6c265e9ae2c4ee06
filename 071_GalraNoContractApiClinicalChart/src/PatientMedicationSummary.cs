/*
 * Data contract for a patient's medications as PatientMedicationListing rows, together with
 * confirmation messages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContractAttribute(Name = "PatientMedicationSummary", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientMedicationSummary : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        /// <summary>
        /// Holds incoming members this type does not define, so they are preserved on a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientMedicationSummary()
		{
		}
		#endregion

		#region Public Properties
        /// <summary>
        /// PatientMedicationListings sits beside the Active, InActive and Pending lists. This type
        /// does not tie them together, so whether a row appears in more than one list depends on
        /// the code that fills them.
        /// </summary>
        [DataMemberAttribute]
        public IEnumerable<PatientMedicationListing> PatientMedicationListings { get; set; }

        [DataMemberAttribute]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }
        [DataMemberAttribute]
        public IEnumerable<PatientMedicationListing> ActiveMedications { get; set; }

        [DataMemberAttribute]
        public IEnumerable<PatientMedicationListing> InActiveMedications { get; set; }

        [DataMemberAttribute]
        public IEnumerable<PatientMedicationListing> PendingMedications { get; set; }

        #endregion
	}
}
