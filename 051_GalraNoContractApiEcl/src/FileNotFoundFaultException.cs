/*
 * Data contract carrying an error message and the path of a missing file for fault replies.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    [DataContract]
    public class FileNotFoundFaultException
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string FilePath { get; set; }
    }
}
