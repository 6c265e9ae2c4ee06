/*
 * WCF request message for converting one page of a document: entity ID, both formats and page
 * number ride as headers, and the input file is the single streamed body member.
 */
using System;
using System.ServiceModel;
using System.IO;
using GalraNo.Contract.ECL;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ImageProcessor
{
    [MessageContract]
    public class EHRDocumentPageConversionInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader]
        public Guid EntityID { get; set; }

        [MessageHeader]
        public FileFormat InputFileFormat { get; set; }

        [MessageHeader]
        public FileFormat OutputFileFormat { get; set; }

        [MessageHeader]
        public int PageNumber { get; set; }

        [MessageBodyMember]
        public Stream InputFileStream { get; set; }
    }
}
