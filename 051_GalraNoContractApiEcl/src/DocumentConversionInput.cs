using System.ServiceModel;
using GalraNo.Contract.ECL;
using System.IO;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    /// <summary>
    /// A message contract with a Stream body member. WCF allows streaming only when the stream is
    /// the sole body member, so any other data must go in headers like the formats.
    /// </summary>
    [MessageContract]
    public class DocumentConversionInput : IExtensibleDataObject
    {
        #region IExtensibleDataObject
        /// <summary>
        /// ExtensionData is not a header or body member, so it is not sent as part of this message
        /// contract.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the input format.
        /// </summary>
        /// <value>
        /// The input format.
        /// </value>
        [MessageHeader]
        public FileFormat InputFormat { get; set; }

        /// <summary>
        /// Gets or sets the output format.
        /// </summary>
        /// <value>
        /// The output format.
        /// </value>
        [MessageHeader]
        public FileFormat OutputFormat { get; set; }

        /// <summary>
        /// Gets or sets the input file stream.
        /// </summary>
        /// <value>
        /// The input file stream.
        /// </value>
        [MessageBodyMember]
        public Stream InputFileStream { get; set; }
    }
}
