using System;
using System.IO;
using System.ServiceModel;
using GalraNo.Contract.ElectronicContentLib;

namespace GalraNo.DataAccess.ECLPatient
{
    /// <summary>
    /// Files a patient's EHR documents and finds the file of one.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IEHRDocumentDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        void SaveEHRDocument(PatientDocument document, MemoryStream documentStream);

        [OperationContract]
        FileProperty GetEHRDocument(Guid documentId);
    }
}
