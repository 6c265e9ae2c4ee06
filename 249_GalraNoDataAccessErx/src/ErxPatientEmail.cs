using System;
using System.Runtime.Serialization;

namespace GalraNo.DataAccess.Erx
{
    /// <summary>
    /// The note of a refill answer kept for the patient's chart (patient_email).
    /// </summary>
    [DataContract]
    public class ErxPatientEmail
    {
        [DataMember] public Guid EmailId { get; set; }
        [DataMember] public Guid EncounterId { get; set; }
        [DataMember] public Guid PersonId { get; set; }
        [DataMember] public string Enterprise { get; set; }
        [DataMember] public string Practice { get; set; }
        [DataMember] public int UserId { get; set; }
        [DataMember] public string EmailFilePath { get; set; }
        [DataMember] public bool StoreAsBlob { get; set; }
        [DataMember] public string BlobDSN { get; set; }
    }
}
