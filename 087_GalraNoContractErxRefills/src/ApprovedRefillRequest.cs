/*
 * Carries an approval for one refill request: the person, the request, how many refills, a note
 * and a Guid for a medication audit.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ErxRefills
{
    [DataContract(Name = "ApprovedRefillRequest", Namespace = "GalraNo.Contract.ErxRefills")]
    public class ApprovedRefillRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The data contract serializer skips constructors when reading, so these defaults only
        /// hold for objects built in code.
        /// </summary>
        public ApprovedRefillRequest()
        {
            RequestId = Guid.Empty;
            Refills = 0;
            Note = string.Empty;
            MedicationDurAuditId = Guid.Empty;
        }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid RequestId { get; set; }

        [DataMember]
        public int Refills { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public Guid MedicationDurAuditId { get; set; }
    }
}
