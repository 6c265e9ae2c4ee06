using System.ServiceModel;

using GalraNo.Contract.ECL;
using System.IO;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    /// <summary>
    /// The conversion result follows the same rule: the Stream is the only body member, and
    /// TotalPages and OutputFormat travel as headers. This lets them be read before the stream is
    /// consumed.
    /// </summary>
    [MessageContract]
    public class DocumentConversionOutput : IExtensibleDataObject
    {
        #region IExtensibleDataObject
        /// <summary>
        /// ExtensionData is not part of the message on the wire.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the output format.
        /// </summary>
        /// <value>
        /// The output format.
        /// </value>
        [MessageHeader]
        public FileFormat OutputFormat { get; set; }

        /// <summary>
        /// Gets or sets the total pages.
        /// </summary>
        /// <value>
        /// The total pages.
        /// </value>
        [MessageHeader]
        public int TotalPages { get; set; }

        /// <summary>
        /// Gets or sets the output file stream.
        /// </summary>
        /// <value>
        /// The output file stream.
        /// </value>
        [MessageBodyMember]
        public Stream OutputFileStream { get; set; }
    }
}
