/*
 * Declares a WCF service contract whose one operation accepts a mobile note save request and
 * returns a PatientDocument.
 */
using GalraNo.iFX.Contract;
using System.ServiceModel;
using GalraNo.Contract.ElectronicContentLib;



namespace GalraNo.Contract.Api.MobileNote 
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IMobileNoteManager: IService 
    {
        [OperationContract()]
        PatientDocument SaveMobileNote(MobileNoteSaveRequest mobileNoteSaveRequest);
    }
}
