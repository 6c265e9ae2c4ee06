/*
 * Declares the service operations: turning a search result into a full medication record, checking
 * a proposed dose for a person and drug sequence number, returning the custom dosage option lists,
 * and loading a provider order or a provider's favorite medications.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Contract;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.Contract.Api.MedicationMaster
{
    [ServiceContract(
        Namespace = "http://www.galrano.com")]
    public interface IMedicationMasterManager : IService
    {
		[OperationContract]
		MedicationMasterMobile GetMedicationFromSearchResult(SearchResultMobile msd);

		[OperationContract]
		string ValidateDosing(Guid personId, CustomDosageOrderIntervalUnit intervalUnit, Interval intervalType, string interval, double dosage,
			string dosageUnit, int gcnSeqNo);

		[OperationContract]
		CustomDosageOrderOptions GetCustomDosageOrderOptions();

		[OperationContract]
		ProviderOrder GetProviderOrderForId(Guid providerOrderId);

		[OperationContract]
		IEnumerable<ProviderFavoriteMedication> GetProviderFavoriteMedications(Guid providerId);
    }
}
