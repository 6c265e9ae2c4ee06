/*
 * WCF reply message for a page conversion made only of headers: two file paths and a page count,
 * with no body.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
namespace GalraNo.Contract.ImageProcessor
{
    [MessageContract]   
    public class EHRDocumentPageOutput : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader]        
        public string OutputFilePath { get; set; }

        [MessageHeader]
        public string OutputTempFilePath { get; set; }

        [MessageHeader]
        public int TotalPages { get; set; }
    }
}
