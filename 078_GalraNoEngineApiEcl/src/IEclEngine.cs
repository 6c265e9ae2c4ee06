/*
 * Declares the WCF service contract for the patient electronic content operations. These list a
 * patient's items, fetch item pages and thumbnails, and fetch EHR images, documents and ICS
 * images. Other operations get and store profile photos, store EHR images, add signature
 * annotations and check document permissions. It extends iFX.Contract.IService, so implementations
 * plug into the same service host base as FileMover.
 */
#region

using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Api.Ecl;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ElectronicContentLib;

#endregion

namespace GalraNo.Engine.Api.Ecl
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IEclEngine : iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<PatientEclItemListing> GetPatientEclItemListings(Guid personId, IEnumerable<DocumentRepository> eclTypes);

        [OperationContract]
        PatientEclItemListing GetPatientEclItemListing(Guid personId, DocumentRepository documentRepository, Guid itemId);

        /// <summary>
        /// pageFrom and pageTo bound the pages returned, and width and height give the thumbnail
        /// size requested.
        /// </summary>
        [OperationContract]
        IEnumerable<PatientEclItemPage> GetPatientEclItemPagesThumbnails(Guid personId, Guid itemId, DocumentRepository documentRepository, int pageFrom, int pageTo, int width, int height);

        /// <summary>
        /// WCF requires unique operation names within a contract, so the two GetPatientEclItemPages
        /// overloads are exposed under distinct names.
        /// </summary>
        [OperationContract(Name = "GetPatientEclItemPages")]
        IEnumerable<PatientEclItemPage> GetPatientEclItemPages(Guid personId, Guid itemId, DocumentRepository documentRepository, FileFormat fileFormat);

        /// <summary>
        /// This overload is the paged form, limited by pageFrom and pageTo. It is published as
        /// GetPatientEclItemPagesWithPaging.
        /// </summary>
        [OperationContract(Name = "GetPatientEclItemPagesWithPaging")]
        IEnumerable<PatientEclItemPage> GetPatientEclItemPages(Guid personId, Guid itemId, DocumentRepository documentRepository, int pageFrom, int pageTo, FileFormat fileFormat);

        [OperationContract]
        PatientEclItemPage GetEclItemPage(Guid personId, Guid itemId, DocumentRepository itemType, int pageNumber, FileFormat fileFormat);

        [OperationContract]
        PatientImage GetPatientEhrImage(Guid personId, Guid imageId);

        [OperationContract]
        PatientDocument GetPatientEhrDocument(Guid personId, Guid documentId);

        [OperationContract]
        PatientIcsDocument GetPatientIcsImage(Guid personId, Guid imageId);

        [OperationContract]
        string GetProfilePhoto(Guid personId);

        [OperationContract]
        bool StorePatientProfilePhoto(Guid personId, string profilePhoto);

        [OperationContract]
        bool StorePatientEhrImage(StoreImageRequest storeRequest);

        /// <summary>
        /// The EMR and ICS variants return nothing, while the EHR document variant reports success
        /// as a bool.
        /// </summary>
        [OperationContract]
        void CreateEmrImageSignatureAnnotation(Guid personId, Guid signOffProviderId, Guid imageId);

        [OperationContract]
        void CreateIcsImageSignatureAnnotation(Guid personId, Guid icsImageId, Guid signOffProviderId);

        [OperationContract]
        bool CreateEhrDocumentSignatureAnnotation(Guid signOffProviderId, Guid documentId);

        [OperationContract]
        bool GetDocumentPermission(int docPermPos, string appName);

    }
}
