using System;
using System.Runtime.Serialization;

namespace GalraNo.DataAccess.Erx
{
    /// <summary>
    /// A stored network message: the enrollment (network and version) it came by, and its XML.
    /// </summary>
    [DataContract]
    public class RequestMessage
    {
        [DataMember]
        public Guid MessageId { get; set; }

        [DataMember]
        public GalraNo.Contract.Erx.enumEnrollmentType Type { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
