namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.Api.MedicationMaster;
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.MedicationMaster;
    using GalraNo.Contract.PatientVitalSigns;

    /// <summary>
    /// Everything a prescribing screen needs for one medication in one round trip.
    /// </summary>
    [DataContract(Name = "MedicationInformation", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class MedicationInformation : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string DosingInformation { get; set; }

        /// <summary>
        /// gets provider list for the user
        /// </summary>
        [DataMember]
        public IEnumerable<ProviderInformation> ProviderList { get; set; }

        /// <summary>
        /// gets location list for the user
        /// </summary>
        [DataMember]
        public IEnumerable<LocationInformation> LocationList { get; set; }

        /// <summary>
        /// gets a list of available sigs for a medication
        /// </summary>
        [DataMember]
        public IEnumerable<MobileSig> SigList { get; set; }

        /// <summary>
        /// gets a list of sig units
        /// </summary>
        [DataMember]
        public IEnumerable<SigUnit> SigUnitList { get; set; }

        /// <summary>
        /// Gets PRN  reason drop down fill
        /// </summary>
        [DataMember]
        public IEnumerable<string> PrnReasonList { get; set; }
        /// <summary>
        /// Gets Patient's Active Problem List
        /// </summary>
        [DataMember]
        public IEnumerable<PatientDiagnosis> ProblemList { get; set; }
        /// <summary>
        /// Gets user's last note
        /// </summary>
        [DataMember]
        public string LastNote { get; set; }
        /// <summary>
        /// Paired with LastNote to tell the client which note type that text belongs to.
        /// </summary>
        [DataMember]
        public RxNoteTypeId LastNoteType { get; set; }

        [DataMember]
        public bool IsPediatricPatient { get; set; }

        [DataMember]
        public IEnumerable<RxNoteType> RxNoteTypes { get; set; }

        /// <summary>
        /// Gets the patient's weight
        /// </summary>
        [DataMember]
        public double PatientWeight { get; set; }

        /// <summary>
        /// Gets the patient's weight units    
        /// </summary>
        [DataMember]
        public WeightUnits PatientWeightUnits { get; set; }
    }
}
