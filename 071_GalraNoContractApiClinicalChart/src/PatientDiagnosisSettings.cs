/*
 * Data contract of diagnosis screen settings. It carries status and severity choices, current
 * provider and location names, a read-only flag, permission flags and display preferences.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraNo.Contract.ClinicalChart;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContract(Name = "PatientDiagnosisSettings", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientDiagnosisSettings : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientDiagnosisSettings()
		{
		}
		#endregion

		#region Public Properties
        [DataMember]
        public bool RiskAdjustIndicator { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisStatus> Status { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisSeverity> Severities { get; set; }

        [DataMember]
        public string CurrentProviderName { get; set; }

        [DataMember]
        public string CurrentLocationName { get; set; }

        /// <summary>
        /// IsReadOnly is separate from the Add, Delete and Update flags, and nothing in this type
        /// ties them together.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }

        [DataMember]
        public bool ViewAllowed { get; set; }

        [DataMember]
        public bool AddAllowed { get; set; }

        [DataMember]
        public bool DeleteAllowed { get; set; }

        [DataMember]
        public bool UpdateAllowed { get; set; }

        [DataMember]
        public bool ShowMyPreference { get; set; }

        /// <summary>
        /// ShowChronicProblems and ShowTrackedProblems are strings, not booleans like
        /// ShowMyPreference, so clients must compare their text values instead of testing true or
        /// false.
        /// </summary>
        [DataMember]
        public string ShowChronicProblems { get; set; }

        [DataMember]
        public string ShowTrackedProblems { get; set; }
        #endregion
	}
}
