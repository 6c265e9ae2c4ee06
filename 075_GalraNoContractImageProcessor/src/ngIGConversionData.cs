/*
 * WCF request message for ConvertPdf in IPDFConversion: entity ID, both formats and two page
 * numbers ride as headers, and the input file is the only body member, so it can be streamed.
 */
using System;
using GalraNo.Contract.ECL;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.IO;

namespace GalraNo.Contract.ImageProcessor
{
    [MessageContract]
    public class ngIGConversionData : IExtensibleDataObject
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

        [MessageHeader]
        public int iPageNumber { get; set; }

        [MessageBodyMember]
        public Stream InputFileStream { get; set; }
    }
}
