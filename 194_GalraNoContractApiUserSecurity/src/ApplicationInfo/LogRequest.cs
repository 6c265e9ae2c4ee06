using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ApplicationInfo
{
    /// <summary>
    /// The name or pattern of the log file asked for; every log matches when it is empty.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Api.ApplicationInfo")]
    public class LogRequest
    {
        [DataMember]
        public string LogName { get; set; }
    }
}
