/*
 * WCF request message for a conversion: both formats ride as SOAP headers and the input file is
 * the body stream.
 */
using System.ServiceModel;
using System.IO;
using GalraNo.Contract.ECL;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ImageProcessor
{
    [MessageContract]
    public class ConversionInfo : IExtensibleDataObject
    {
        /// <summary>
        /// Has no message attribute, so it is not sent.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader]
        public GalraNo.Contract.ECL.FileFormat InputFormat { get; set; }

        [MessageHeader]
        public GalraNo.Contract.ECL.FileFormat OutputFormat { get; set; }

        [MessageBodyMember]
        public Stream InputFileStream { get; set; }
    }
}
