/*
 * Holds the patient fields shown with a queue item. Every value is a plain string, including sex
 * and date of birth, so no format is enforced here.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "PersonDetails", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class PersonDetails : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string MedicalRecordNumber { get; set; }

        [DataMember]
        public string Sex { get; set; }

        /// <summary>
        /// This is a string, not a DateTime, so callers must parse it themselves.
        /// </summary>
        [DataMember]
        public string DateOfBirth { get; set; }
    }
}
