/*
 * WCF reply for a conversion made only of headers: no body is sent, and the result is given as a
 * file path, not content.
 */
using System.ServiceModel;
using GalraNo.Contract.ECL;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ImageProcessor
{
    [MessageContract]
    public class ConversionOutput : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader]
        public GalraNo.Contract.ECL.FileFormat OutputFormat { get; set; }

        [MessageHeader]
        public string OutputFilePath { get; set; }

        [MessageHeader]
        public int TotalPages { get; set; }
    }
}
