/*
 * Declares the WCF service contract for mobile note documents: one operation takes enterprise,
 * practice, location, provider and person identifiers, a note text and an encounter, and returns
 * the generated document as a MemoryStream.
 */
using System;
using System.IO;
using System.ServiceModel;
using GalraNo.iFX.Contract;
using GalraNo.Contract.ClinicalChart;

namespace GalraNo.Engine.Api.MobileNote
{
    /// <summary>
    /// Document generation operations for mobile notes.
    /// </summary>
    [ServiceContract(Namespace = "http://services.example")]
    public interface IMobileNoteDocumentGeneratorEngine : IService
    {
        [OperationContract]
        MemoryStream PreparePhoneCallDocument(string enterpriseId, string practiceId, Guid locationId, Guid providerId, Guid personId, string note, PatientEncounter encounter);
    }
}
