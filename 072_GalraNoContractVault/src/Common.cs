/*
 * Defines the WCF message contracts and the service contract used to store and retrieve files and
 * document pages. In the request and page types, fields marked MessageHeader travel as SOAP
 * headers and fields marked MessageBodyMember form the message body. IFileStorageService takes an
 * NGFileInfo for Store and returns one from Retrieve, given a FetchRequest that identifies the
 * entity, frame, format and repository.
 */
namespace GalraNo.Contract.Vault
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using GalraNo.Contract.ECL;
    using System.IO;

    /// <summary>
    /// Every member is a header and none is a body member, so this request's message body is empty.
    /// </summary>
    [MessageContract]
    public class FetchRequest : IExtensibleDataObject
    {
        [MessageHeader]
        public Guid EntityId;

        [MessageHeader]
        public int FrameNbr;

        [MessageHeader]
        public FileFormat ContentFormat;

        [MessageHeader]
        public DocumentRepository repository;

        /// <summary>
        /// Has no header or body attribute, so it is not sent as part of the message contract.
        /// </summary>
        public ExtensionDataObject ExtensionData { set; get; }
    }

    [MessageContract]
    public class EHRDocumentPageRequest : IExtensibleDataObject
    {
        [MessageHeader]
        public Guid DocumentId;

        [MessageHeader]
        public int PageNumber;

        public ExtensionDataObject ExtensionData { get; set; }
    }

    [MessageContract]
    public class EHRDocumentPage : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader]
        public Guid DocumentId { get; set; }

        [MessageHeader]
        public int TotalPages { get; set; }

        [MessageHeader]
        public int CurrentPage { get; set; }

        /// <summary>
        /// The length travels as a header because the body holds only the stream.
        /// </summary>
        [MessageHeader]
        public long PageStreamLength { get; set; }

        /// <summary>
        /// This stream is the only body member. WCF streaming requires a Stream body to stand
        /// alone, so all metadata about the page goes in headers.
        /// </summary>
        [MessageBodyMember]
        public Stream PageStream { get; set; }
    }

	/// <summary>
	/// Serves both as the Store argument and as the Retrieve result. Unlike the request types, it
	/// carries no message contract attributes.
	/// </summary>
	public class NGFileInfo
	{
        public string EnterpriseId;
        public string PracticeId;
        public string AppId;
        public string UserId;
        public Guid FileKey;
        public string FileName;
        public string BinaryDescription;
        public FileFormat BinaryType;
        public long Length;
        public int TotalPages;
        public string BasePath;
        public string SourceFilePath;

        // Stream of file
		public System.IO.Stream FileByteStream;
    }

    [MessageContract]
    public class StoreRequest : IExtensibleDataObject
    {
        [MessageHeader]
        public List<Guid> Categories;

        [MessageHeader]
        public Guid EncounterId;

        [MessageHeader]
        public DocumentRepository repository;

        [MessageHeader]
        public string AppId;

        [MessageHeader]
        public string ItemTypeDescription;

        [MessageHeader]
        public long Length;

        [MessageHeader]
        public int TotalPages;

        [MessageHeader]
        public string ImageDescription;

        [MessageHeader]
        public FileFormat BinaryType;

        /// <summary>
        /// The file content is sent as a string body, while its Length and BinaryType travel as
        /// headers.
        /// </summary>
        [MessageBodyMember]
        public string FileBytes;

        public ExtensionDataObject ExtensionData { set; get; }
    }

    [MessageContract]
    public class ECLImageStoreRequest : IExtensibleDataObject
    {
        [MessageHeader]
        public List<Guid> Categories;

        [MessageHeader]
        public int TimeZone;

        [MessageHeader]
        public int CreatedBy;

        [MessageHeader]
        public int ModifiedBy;

        [MessageHeader]
        public string ItemTypeDescription;

        [MessageHeader]
        public Guid personId;

        [MessageHeader]
        public string EnterpriseId;

        [MessageHeader]
        public string PracticeId;

        [MessageHeader]
        public string AppId;

        [MessageHeader]
        public string UserId;

        [MessageHeader]
        public Guid FileKey;

        [MessageHeader]
        public string FileName;

        [MessageHeader]
        public FileFormat BinaryType;

        [MessageHeader]
        public long Length;

        [MessageHeader]
        public int TotalPages;

        [MessageHeader]
        public string BasePath;

        [MessageHeader]
        public DocumentRepository repository;

        /// <summary>
        /// Unlike in StoreRequest, FileBytes is a header here, and OrigImageFile is the only body
        /// member.
        /// </summary>
        [MessageHeader]
        public string FileBytes;

        [MessageHeader]
        public Guid EncounterId;

        [MessageHeader]
        public string ImageDescription;

        [MessageBodyMember]
        public string OrigImageFile;

        public ExtensionDataObject ExtensionData { set; get; }
    }

	/// <summary>
	/// The explicit Namespace and Name fix the contract's published identity. Renaming the
	/// interface leaves clients unaffected, but changing either value breaks existing bindings.
	/// </summary>
	[ServiceContract(Namespace="GalraNo.Contract.Vault", Name="FileStorageService")]
	public interface IFileStorageService
	{
		/// <summary>
		/// Store a NG file
		/// </summary>
		/// <param name="request">NGFileInfo</param>
		[OperationContract]
		void Store(NGFileInfo request);

        /// <summary>
        /// Retrieve a File
        /// </summary>
        [OperationContract]
        NGFileInfo Retrieve(FetchRequest request);
	}
}
