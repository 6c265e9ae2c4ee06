/*
 * Data contract carrying an error message and file path for a failed document conversion fault.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    [DataContract]
    public class DocumentConversionFailedFaultException
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string FilePath { get; set; }
    }
}
