using System.ServiceModel;

using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.Persons;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;

namespace GalraNo.Contract.Api.Patient
{
    /// <summary>
    /// Represents an API to add or update patients
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example")]
    public interface IPatientManager : IService
    {
        /// <summary>
        /// Gets settings for the given app context
        /// </summary>
        /// <returns>The settings for the application</returns>
        [OperationContract]
        PatientSettings GetSettings();

        /// <summary>
        /// Adds a patient for the current logged in app context
        /// </summary>
        /// <param name="patientAddRequest">The request to perform the add of the patient</param>
        /// <returns>The result of the patient add</returns>
        [OperationContract]
        [FaultContract(typeof(PatientSafetyException))]
        PatientAddResult Add(PatientAddRequest patientAddRequest);

        /// <summary>
        /// Updates a patient for the current logged in app context
        /// </summary>
        /// <param name="person">The person who is to be updated</param>
        /// <returns>The results of the clinical chart update</returns>
        [OperationContract]
        [FaultContract(typeof(PatientSafetyException))]
        ClinicalChartResultMobile Update(Person person);
    }
}
