/*
 * WCF reply message that sends only a page count, as a header, with no body.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
namespace GalraNo.Contract.ImageProcessor
{
    [MessageContract]
    public class EHRDocumentPageCount : IExtensibleDataObject
    { 
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader]
        public int TotalPages { get; set; }
    }
}
