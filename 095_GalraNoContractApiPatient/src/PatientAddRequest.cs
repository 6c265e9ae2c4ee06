using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Patient
{
    /// <summary>
    /// Represents a request to add a patient in the system
    /// </summary>
    [DataContract(Name = "PatientAddRequest", Namespace = "GalraNo.Contract.Api.Patient")]
    public class PatientAddRequest:IExtensibleDataObject
    {
        /// <summary>
        /// Extended data information for this message
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The information for the patient to add
        /// </summary>
        [DataMember]
        public Contract.Persons.Person Person { get; set; }

        /// <summary>
        /// Indicates whether to Ignore duplicates or not
        /// </summary>
        [DataMember]
        public bool IgnoreDups { get; set; }
    }
}
