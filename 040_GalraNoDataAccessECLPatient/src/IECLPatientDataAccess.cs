/*
 * Declares a WCF service contract for reading a person's patient documents, ICS documents and
 * images, fetching ICS pages, adding signature annotations, and a few lookups (server time,
 * annotation preferences, provider signature preference, page count). Most reads come in pairs: a
 * short form, and a form taking extra arguments (enterprise and practice ids, or allowed document
 * type ids) published under its own operation name.
 */
namespace GalraNo.DataAccess.ECLPatient
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraNo.Contract.ElectronicContentLib;

    /// <summary>
    /// The Namespace and Name set the contract's identity on the wire, so changing either breaks
    /// existing clients even if the C# interface name stays the same.
    /// </summary>
    [ServiceContract(Namespace = "GalraNo.DataAccess.ECLPatient", Name = "IEclPatientDataAccess")]
    public interface IEclPatientDataAccess : GalraNo.iFX.Contract.IService
    {
        // Patient Document
        [OperationContract]
        PatientDocument GetPatientDocument(Guid personId, Guid documentId);

        /// <summary>
        /// WCF rejects two operations with the same name in one contract, so each C# overload needs
        /// a distinct Name, and renaming one changes the action clients must call.
        /// </summary>
        [OperationContract(Name = "GetPatientDocumentEx")]
        PatientDocument GetPatientDocument(Guid personId, string enterpriseId, string practiceId, Guid documentId);

        [OperationContract]
        IEnumerable<PatientDocument> GetPatientDocuments(Guid personId);

        [OperationContract(Name = "GetPatientDocumentsEx")]
        IEnumerable<PatientDocument> GetPatientDocuments(Guid personId, string enterpriseId, string practiceId);

        // ICS
        [OperationContract]
        PatientIcsDocument GetPatientIcsDocument(Guid personId, bool enterpriseChart, Guid imageId);

        /// <summary>
        /// ICS lookups are scoped either by the enterpriseChart flag or by an explicit list of
        /// document type ids.
        /// </summary>
        [OperationContract(Name = "GetPatientIcsDocumentEx")]
        PatientIcsDocument GetPatientIcsDocument(Guid personId, IEnumerable<Guid> allowedDocTypeIds, Guid imageId);

        [OperationContract]
        IEnumerable<PatientIcsDocument> GetPatientIcsDocuments(Guid personId, bool enterpriseChart);

        [OperationContract(Name = "GetPatientIcsDocumentsEx")]
        IEnumerable<PatientIcsDocument> GetPatientIcsDocuments(Guid personId, IEnumerable<Guid> allowedDocTypeIds);

        // EMR
        [OperationContract]
        PatientImage GetPatientImage(Guid personId, Guid imageId);

        [OperationContract(Name = "GetPatientImageEx")]
        PatientImage GetPatientImage(Guid personId, string enterpriseId, string practiceId, Guid imageId);

        [OperationContract]
        IEnumerable<PatientImage> GetPatientImages(Guid personId);

        [OperationContract(Name = "GetPatientImagesEx")]
        IEnumerable<PatientImage> GetPatientImages(Guid personId, string enterpriseId, string practiceId);

        /// <summary>
        /// Both GetPage overloads return FileProperty: one takes the page's own id, the other a
        /// document id plus a sequence number.
        /// </summary>
        [OperationContract(Name = "GetICSPageById")]
        FileProperty GetPage(Guid pageId);

        [OperationContract(Name = "GetICSPageByDocumentId")]
        FileProperty GetPage(Guid documentId, int sequence);

        /// <summary>
        /// Clients see only the wire name AddProviderSignatureImageAnnotation, not the C# method
        /// name.
        /// </summary>
        [OperationContract(Name = "AddProviderSignatureImageAnnotation")]
        void AddEmrImageSignatureAnnotation(Guid imageId, string preferenceString);

        [OperationContract(Name = "AddIcsImageSignatureAnnotation")]
        void AddIcsImageSignatureAnnotation(Guid documentId, Guid pageId, byte[] annotationBlob);

        /// <summary>
        /// The server time comes back as a string, not a DateTime, so callers must parse it.
        /// </summary>
        [OperationContract(Name = "GetServerDateTime")]
        string GetServerDateTime();

        [OperationContract(Name = "GetAnnotationPreferences")]
        AnnotationPreferences GetAnnotationPreferences();

        [OperationContract(Name = "GetEHRProviderSignaturePreference")]
        string GetEHRProviderSignaturePreference(Guid imageId);

        [OperationContract(Name = "GetPageCount")]
        int GetPageCount(Guid documentId);
    }
}
