/*
 * WCF service contract for reading a patient's history, either as one PatientHistory or one
 * section at a time. The sections are family, medical, tobacco, employment, social and pediatric
 * social history. Each section is returned as a sequence keyed by the person's Guid.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Contract;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientHistoryManager : IService
	{
        [OperationContract]
        PatientHistory GetHistory(Guid personId);

        [OperationContract]
        IEnumerable<PatientFamilyHistory> GetFamilyHistory(Guid personId);

        /// <summary>
        /// GetmedicalHistory and GetTobaccoUsgeHistory are also the operation names on the wire, so
        /// renaming either method changes the contract clients call.
        /// </summary>
        [OperationContract]
        IEnumerable<PatientMedicalHistory> GetmedicalHistory(Guid personId);

        [OperationContract]
        IEnumerable<TobaccoUsageType> GetTobaccoUsgeHistory(Guid personId);

        [OperationContract]
        IEnumerable<PatientEmploymentHistory> GetEmploymentHistory(Guid personId);

        [OperationContract]
        IEnumerable<PatientSocialHistory> GetSocialHistory(Guid personId);
        [OperationContract]
        IEnumerable<PatientSocialPedsHistory> GetSocialPedsHistory(Guid personId);
    }
}
