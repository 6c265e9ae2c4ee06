using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.Engine.MedicationMaster
{
    /// <summary>
    /// The medication master's rules: sigs, dosage orders and their quantities, dosing checks.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IMedicationMasterEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        Contract.MedicationMaster.MedicationMaster GetMedicationFromSearchResult(MedicationMasterSearchResult searchResult);

        /// <summary>
        /// Why a dose is out of its range for the patient, or an empty string.
        /// </summary>
        [OperationContract]
        string ValidateDosing(Guid providerId, DosingCriteria criteria, CustomDosageOrder customDosageOrder);

        /// <summary>
        /// The usual dose range of a GCN for the patient of the criteria, as text.
        /// </summary>
        [OperationContract]
        string GetDosingInformation(DosingCriteria criteria);

        [OperationContract]
        string GetDeaId(int medId, int gcnSeqNo);

        [OperationContract]
        IEnumerable<SigUnit> GetSigUnitList();

        [OperationContract]
        IEnumerable<LocationInformation> GetLocationList();

        [OperationContract]
        IEnumerable<ProviderInformation> GetProviderList();

        [OperationContract]
        IEnumerable<string> GetPrnReasonList();

        /// <summary>
        /// The dosage orders of a medication, most used first.
        /// </summary>
        [OperationContract]
        IEnumerable<Sig> GetSimpleSigList(int medId, Guid providerId);

        /// <summary>
        /// The catalogue's dosage orders of a GCN and the custom dosage orders of the provider.
        /// </summary>
        [OperationContract]
        IEnumerable<Sig> GetFullSigList(int gcnSeqNo, Guid providerId, Guid userProviderId);

        [OperationContract]
        CustomDosageOrder GetCustomDosageOrderForId(Guid customDosageOrderId, Guid smartTransactionId);

        [OperationContract]
        CustomDosageOrder GetCustomDosageOrderFromDosageOrder(int poeostrId);

        /// <summary>
        /// The dosage order of a sig key (a POEOStrId as text).
        /// </summary>
        [OperationContract(Name = "GetCustomDosageOrderFromSigKey")]
        CustomDosageOrder GetCustomDosageOrderFromDosageOrder(string sigKey);

        [OperationContract]
        SigFromCustomDosageOrderResult GetSigFromCustomDosageOrder(CustomDosageOrder customDosageOrder);

        [OperationContract]
        DosingQuantityAndDuration CalculateDosingQuantityAndDurationFromCustomDosageOrder(CustomDosageOrder customDosageOrder);

        [OperationContract]
        DosingQuantityAndDuration CalculateDosingQuantityAndDurationFromDosageOrder(int poeostrId);
    }
}
