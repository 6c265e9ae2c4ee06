/*
 * WCF reply returned by IPDFConversion.ConvertPdf: total pages as a header, and the output as the
 * stream body member jpg.
 */
using GalraNo.Contract.ECL;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.IO;

namespace GalraNo.Contract.ImageProcessor
{
    [MessageContract]
    public class ngIGConversionDataReturn : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader]
        public int TotalPages { get; set; }

        [MessageBodyMember]
        public Stream jpg { get; set; }
    }
}
