namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.PatientVitalSigns;

    /// <summary>
    /// Aggregates every history section for one patient so the chart can be filled in a single
    /// call.
    /// </summary>
    [DataContract(Name = "PatientHistory", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientHistory : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<PatientFamilyHistory> FamilyHistories { get; set; }
        /// <summary>
        /// Medical history details
        /// </summary>
        [DataMember]
        public IEnumerable<PatientMedicalHistory> MedicalHistories { get; set; }
        /// <summary>
        /// Contains patient employment history details
        /// </summary>
        [DataMember]
        public IEnumerable<PatientEmploymentHistory> EmploymentHistories { get; set; }
        /// <summary>
        /// Contains patient tobacco usage history details
        /// </summary>
        [DataMember]
        public IEnumerable<TobaccoUsageType> TobaccoUsageHistory { get; set; }
        /// <summary>
        /// Social History
        /// </summary>
        [DataMember]
        public PatientSocialHistory SocialHistory { get; set; }

        /// <summary>
        /// Marks which social history applies; the adult and pediatric shapes are separate members
        /// so either may be null.
        /// </summary>
        [DataMember]
        public bool IsPediatricPatient { get; set; }

        /// <summary>
        /// Social History for pediatric
        /// </summary>
        [DataMember]
        public PatientSocialPedsHistory SocialPedsHistory { get; set; }

        /// <summary>
        /// Vital sign
        /// </summary>
        [DataMember]
        public IEnumerable<PatientVitalSigns> VitalSigns { get; set; }
    }
}
