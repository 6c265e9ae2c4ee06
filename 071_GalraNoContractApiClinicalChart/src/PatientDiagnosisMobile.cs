/*
 * Data contract that extends the base PatientDiagnosis with the encounter time, its time zone
 * abbreviation and a read-only flag. Its contract namespace is the ClinicalChart one, not the Api
 * namespace.
 */
using System;
using System.Runtime.Serialization;

using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [DataContractAttribute(Name = "PatientDiagnosisMobile", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientDiagnosisMobile : GalraNo.Contract.ClinicalChart.PatientDiagnosis
    {
        #region Constructor
        public PatientDiagnosisMobile()
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The Column attribute pairs this property with the name enc_timestamp. The other two
        /// properties carry no column name.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute("enc_timestamp")]
        public DateTime EncounterTimestamp { get; set; }

        [DataMemberAttribute]
        public string EncounterTimeZoneAbbreviation { get; set; }
        [DataMemberAttribute]
        public bool IsReadOnly { get; set; }
        #endregion
    }
}
