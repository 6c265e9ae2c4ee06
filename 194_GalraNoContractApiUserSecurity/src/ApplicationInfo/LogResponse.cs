using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ApplicationInfo
{
    /// <summary>
    /// A log file's content, compressed; empty when no log was sent.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Api.ApplicationInfo")]
    public class LogResponse
    {
        public LogResponse()
        {
        }

        public LogResponse(byte[] content)
        {
            Content = content;
        }

        [DataMember]
        public byte[] Content { get; set; }
    }
}
