using System;
using System.ServiceModel;
using GalraNo.Contract.Erx;
using GalraNo.Contract.Fax;
using GalraNo.Contract.Pharmacies;

namespace GalraNo.Engine.Fax
{
    /// <summary>
    /// Faxes a prescription to a pharmacy or a number through the practice's fax server.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IFaxEngine : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// What keeps the prescription from being faxed (to the pharmacy, when one is given).
        /// </summary>
        [OperationContract]
        Result ValidForFax(Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination, Guid providerId);

        [OperationContract]
        Result FaxToPharmacy(Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination, FaxDetails faxDetails, Guid providerId);

        [OperationContract]
        Result FaxToNumber(Contract.ClinicalChart.PatientMedication patientMedication, FaxDetails faxDetails, Guid providerId);

        /// <summary>
        /// The prescriber printed on the fax: the medication's provider, else the user's.
        /// </summary>
        [OperationContract]
        ProviderDetails GetProviderDetails(Contract.ClinicalChart.PatientMedication patientMedication, Guid providerId);
    }
}
