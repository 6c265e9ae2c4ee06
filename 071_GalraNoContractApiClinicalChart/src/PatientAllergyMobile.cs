/*
 * Data contract for mobile clients that extends the base PatientAllergy. It adds a reaction list,
 * an encounter date and a read-only flag.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GalraNo.Contract.AllergyMaster;
    using GalraNo.Contract.ClinicalChart;

    [DataContractAttribute(Name = "PatientAllergyMobile", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientAllergyMobile : GalraNo.Contract.ClinicalChart.PatientAllergy
    {
        #region Field
        /// <summary>
        /// Order 99 places Reactions after the members that have no Order. On the wire, this class
        /// writes EncounterDate, then IsReadOnly, then Reactions, all after the base class's
        /// members.
        /// </summary>
        [DataMemberAttribute(Order = 99)]
        public List<Reaction> Reactions;
        #endregion

        #region Constructor
        public PatientAllergyMobile()
        {
        }

        #endregion

        #region Public Properties
        [DataMemberAttribute]
        public DateTime EncounterDate { get; set; }
        [DataMemberAttribute]
        public bool IsReadOnly { get; set; }
        #endregion
    }
}
