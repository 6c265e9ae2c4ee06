namespace GalraNo.Contract.PatientVitalSigns
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraNo.iFX.Contract;

    /// <summary>
    /// Vital signs, obstetric data and heights of a patient.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientVitalSignsManager : IService
    {
        [OperationContract]
        IEnumerable<PatientVitalSigns> GetVitalSigns(Guid personId, bool enterpriseChart);

        [OperationContract]
        IEnumerable<string> Add(PatientVitalSignsAddRequest patientVitalSignsAddRequest);

        [OperationContract]
        PatientVitalSignsSettings GetPatientVitalSignsSettings();

        [OperationContract]
        PatientDetails GetPatientDetails(Guid personId);

        [OperationContract]
        string GetFullMeasuredByName();

        [OperationContract]
        Dictionary<string, double?> GetCarriedForwardHeight(Guid personId);

        [OperationContract]
        int GetGestationalWeeks(Guid encounterId, Guid personId);

        [OperationContract]
        string GetLMP(Guid encounterId, Guid personId);

        [OperationContract]
        string GetMenopausalStage(Guid encounterId, Guid personId);

        [OperationContract]
        string GetLastMeasuredHeightDate(Guid personId);

        [OperationContract]
        bool Is57DBNewColumnsAllowed();
    }
}
