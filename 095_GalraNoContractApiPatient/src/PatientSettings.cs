using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Patient
{
    /// <summary>
    /// The settings for Patient
    /// </summary>
    [DataContract(Name = "PatientSettings", Namespace = "GalraNo.Contract.Api.Patient")]
    public class PatientSettings : IExtensibleDataObject
    {
        /// <summary>
        /// Extended data information for this message
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Indicates that this user is allowed to add a patient
        /// </summary>
        [DataMember]
        public bool AddAllowed { get; set; }

        /// <summary>
        /// Indicates that this user is allowed to update a patient
        /// </summary>
        [DataMember]
        public bool UpdateAllowed { get; set; }
    }
}
