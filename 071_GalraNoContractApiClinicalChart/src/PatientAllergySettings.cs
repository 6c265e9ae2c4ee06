/*
 * Data contract of allergy screen settings. It carries the current location and provider names,
 * the reaction and severity choices, and flags for what the user may view, add, delete and update.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraNo.Contract.AllergyMaster;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Fax;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [DataContract(Name = "PatientAllergySettings", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientAllergySettings : IExtensibleDataObject
    {
        #region IExtensibleDataObject Members
        /// <summary>
        /// Holds received members that this contract does not define, so they are written back out
        /// when the object is sent on.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #endregion

        [DataMember]
        public string CurrentLocationName { get; set; }

        [DataMember]
        public string CurrentProviderName { get; set; }

        [DataMember]
        public IEnumerable<AllergyReaction> Reactions { get; set; }

        [DataMember]
        public IEnumerable<AllergySeverity> Severities { get; set; }

        [DataMember]
        public bool ViewAllowed { get; set; }

        [DataMember]
        public bool AddAllowed { get; set; }

        [DataMember]
        public bool DeleteAllowed { get; set; }

        [DataMember]
        public bool UpdateAllowed { get; set; }

        /// <summary>
        /// DeletePromptForReason and DeleteReasonRequired are separate flags, so a delete reason
        /// can be asked for without being required.
        /// </summary>
        [DataMember]
        public bool DeletePromptForReason { get; set; }

        [DataMember]
        public bool DeleteReasonRequired { get; set; }
    }
}
