/*
 * WCF service contract for reading and storing patient content library items, each operation keyed
 * by a person id. Callers can list a person's items across chosen repositories, then ask for one
 * item's pages, thumbnails for a page range, or a single page in a requested file format. Other
 * operations fetch single EHR images, EHR documents and ICS images, and read or store a profile
 * photo and an EHR image.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Contract;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Contract.ECL;


namespace GalraNo.Contract.Api.Ecl
{
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IEclManager : IService
    {
        [OperationContract]
        IEnumerable<PatientEclItemListing> GetPatientEclItemListings(Guid personId, IEnumerable<DocumentRepository> eclTypes);

        /// <summary>
        /// Width and height set the thumbnail size, and pageFrom and pageTo choose the pages; the
        /// contract puts no bounds on any of these ints.
        /// </summary>
        [OperationContract]
        IEnumerable<PatientEclItemPage> GetPatientEclItemPagesThumbnails(
           Guid personId,
           Guid itemId,
           DocumentRepository documentRepository,
           int pageFrom,
           int pageTo,
           int width,
           int height
         );

        [OperationContract]
        IEnumerable<PatientEclItemPage> GetPatientEclItemPages(
            Guid personId,
            Guid itemId,
            DocumentRepository documentRepository,
            GalraNo.Contract.ECL.FileFormat fileFormat);

        /// <summary>
        /// WCF does not allow two operations with the same name in one contract, so this overload
        /// is published as GetPatientEclItemPagesWithPaging.
        /// </summary>
        [OperationContract(Name = "GetPatientEclItemPagesWithPaging")]
        IEnumerable<PatientEclItemPage> GetPatientEclItemPages(
            Guid personId,
            Guid itemId,
            DocumentRepository documentRepository,
            int pageFrom,
            int pageTo,
            GalraNo.Contract.ECL.FileFormat fileFormat);


        [OperationContract]
        PatientEclItemPage GetPatientEclItemPage(Guid personId, Guid itemId, DocumentRepository itemType, int pageNumber, GalraNo.Contract.ECL.FileFormat fileFormat);

        [OperationContract]
        PatientImage GetPatientEhrImage(Guid personId, Guid imageId);

        [OperationContract]
        PatientDocument GetPatientEhrDocument(Guid personId, Guid documentId);

        [OperationContract]
        PatientIcsDocument GetPatientIcsImage(Guid personId, Guid imageId);

        [OperationContract]
        string GetPatientProfilePhoto(Guid personId);

        /// <summary>
        /// The photo is passed as a string both ways, and the bool result is whatever the
        /// implementing service reports.
        /// </summary>
        [OperationContract]
        bool StorePatientProfilePhoto(Guid personId, string profilePhoto);

        [OperationContract]
        bool StorePatientEhrImage(StoreImageRequest storeRequest);
    }
}
