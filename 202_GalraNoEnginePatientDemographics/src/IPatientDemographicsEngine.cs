using System;
using System.ServiceModel;

namespace GalraNo.Engine.PatientDemographics
{
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientDemographicsEngine : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The patient's age and sex, or null for an unknown person.
        /// </summary>
        [OperationContract]
        GalraNo.Contract.ClinicalChart.PatientDemographics Get(Guid personId);

        [OperationContract]
        GalraNo.Contract.Api.Demographics.Demographics GetDemographics(Guid personId);
    }
}
