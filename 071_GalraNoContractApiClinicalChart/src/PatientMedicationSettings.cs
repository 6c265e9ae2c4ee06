/*
 * Data contract of medication screen settings. It covers which fields are required, whether
 * non-numeric quantities and the internal pharmacy are allowed, permission flags for view, add,
 * delete, update, fax and eRx, and a quantity length limit.
 */
using System.Runtime.Serialization;
using GalraNo.Contract.Fax;

namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContract(Name = "PatientMedicationSettings", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientMedicationSettings : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        /// <summary>
        /// Keeps members this contract lacks, so they survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientMedicationSettings()
		{
		}
		#endregion

		#region Public Properties
        [DataMember]
        public bool StopDateRequired { get; set; }

        [DataMember]
        public bool SigRequired { get; set; }

        [DataMember]
        public bool ProblemRequired { get; set; }

        [DataMember]
        public bool AllowNonNumericQuantity { get; set; }

        [DataMember]
        public bool UseInternalPharmacy { get; set; }

        [DataMember]
        public bool ViewAllowed { get; set; }

        [DataMember]
        public bool AddAllowed { get; set; }

        [DataMember]
        public bool DeleteAllowed { get; set; }

        [DataMember]
        public bool UpdateAllowed { get; set; }

        [DataMember]
        public bool FaxAllowed { get; set; }

        [DataMember]
        public bool eRxAllowed { get; set; }

        /// <summary>
        /// A plain int with no bounds in this type. Clients receive whatever value the service
        /// sets, including 0 when it sets none.
        /// </summary>
        [DataMember]
        public int RxQuantityMaxLength { get; set; }

        #endregion
	}
}
