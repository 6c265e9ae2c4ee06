/*
 * Declares a WCF service contract for patient medication work. Its operations read a person's
 * medication list and settings; add, update, renew and stop medications; run dosing, prescription
 * and drug utilization review checks; validate prescriptions and send or fax them to pharmacies;
 * search the medication master and pharmacies; and recalculate dose-related fields. The interface
 * holds no state, and every member carries OperationContract, so the service host exposes all of
 * them. Only Add, Update and Renew declare PatientSafetyException as a fault. An enum and a struct
 * share the namespace.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.AllergyMaster;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.Contract.Erx;
using GalraNo.Contract.Fax;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Contract.Pharmacies;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.Api.StandardMedicationSearch;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;

namespace GalraNo.Contract.Api.ClinicalChart
{
     /// <summary>
     /// The Namespace value becomes the XML namespace of this contract's messages and metadata, so
     /// changing it stops existing generated clients from matching the service.
     /// </summary>
     [ServiceContract(Namespace = "http://www.galrano.com")]
     public interface IPatientMedicationManager : IService
     {
          #region Summary

          /// <summary>
          /// Takes no arguments, so this call cannot return settings that vary by person.
          /// </summary>
          [OperationContract]
          PatientMedicationSettings GetSettings();

          /// <summary>
          /// Over WCF the returned sequence is serialized in full before it reaches the caller, so
          /// the client always receives a materialized collection.
          /// </summary>
          [OperationContract]
          IEnumerable<PatientMedication> GetMedicationSummary(Guid personId);

          [OperationContract]
          PatientMedication GetDetail(Guid personId, Guid uniqueId);

          #endregion Summary

          #region Patient Medication Addition, Maintence

          /// <summary>
          /// Declaring the fault lets the service return PatientSafetyException as a typed SOAP
          /// fault, which clients catch as FaultException&lt;PatientSafetyException&gt; instead of
          /// a generic fault.
          /// </summary>
          [OperationContract]
          [FaultContract(typeof(PatientSafetyException))]
          ClinicalChartResultMobile Add(PatientMedicationAddRequest patientMedicationAddRequest);

          /// <summary>
          /// Unlike Add, Update takes a whole PatientMedication rather than a request wrapper, and
          /// it can raise the same typed safety fault.
          /// </summary>
          [OperationContract]
          [FaultContract(typeof(PatientSafetyException))]
          ClinicalChartResultMobile Update(PatientMedication patientMedication);

          /// <summary>
          /// Renew returns its own result type, not the ClinicalChartResultMobile that Add and
          /// Update return.
          /// </summary>
          [OperationContract]
          [FaultContract(typeof(PatientSafetyException))]
          PatientMedicationRenewResult Renew(PatientMedication patientMedication);

          /// <summary>
          /// No fault contract is declared here, so clients get no typed PatientSafetyException
          /// from this call, unlike Renew.
          /// </summary>
          [OperationContract]
          PatientMedication GetMedicationToRenew(PatientMedication patientMedication);

          /// <summary>
          /// Dosing validation yields a single message, while the prescription checks below yield
          /// sequences; both new-medication checks take a NewPatientMedication rather than a stored
          /// PatientMedication.
          /// </summary>
          [OperationContract]
          ValidationErrorMessage PerformDosingValidation(NewPatientMedication patientMedication);

          [OperationContract]
          IEnumerable<ValidationErrorMessage> PerformPrescriptionValidation(NewPatientMedication patientMedication);

          /// <summary>
          /// This renew variant takes an existing PatientMedication, the same type that Renew and
          /// GetMedicationToRenew use.
          /// </summary>
          [OperationContract]
          IEnumerable<ValidationErrorMessage> PerformPrescriptionValidationForRenew(PatientMedication patientMedication);

          /// <summary>
          /// The reply is only a flag and does not return the matching entry.
          /// </summary>
          [OperationContract]
          bool IsDuplicateMedication(NewPatientMedication patientMedication, Guid personId);

          /// <summary>
          /// IsOneWay is not set, so this void operation is still request-reply: the caller waits
          /// for it and receives any fault.
          /// </summary>
          [OperationContract]
          void MarkAsIneffective(PatientMedication patientMedication);

          /// <summary>
          /// The markAsIneffective flag lets a single call both stop the medication and mark it,
          /// instead of calling MarkAsIneffective separately.
          /// </summary>
          [OperationContract]
          ClinicalChartResultMobile StopMedication(PatientMedication patientMedication, bool markAsIneffective);

          [OperationContract]
          MedicationInformation GetMedicationInformation(PatientMedication patientMedication);

          [OperationContract]
          void AddNote(RxNote note);

          #endregion Patient Medication Addition, Maintence

          #region Patient Medication using Drug Utilization Review

          /// <summary>
          /// Unlike RunDrugUtilizationReview, this takes a patient id, a drug code string and a
          /// flag rather than a DURCriteria.
          /// </summary>
          [OperationContract]
          IEnumerable<DrugInteractionProblem> RunDrugUtilizationReviewForNewMed(Guid patientId, string ndcId, bool reprndc_ind);

          [OperationContract]
          IEnumerable<DrugInteractionProblem> RunDrugUtilizationReview(DURCriteria criteria);

          /// <summary>
          /// Takes the same DURCriteria type as RunDrugUtilizationReview, plus free text, and
          /// returns a Guid.
          /// </summary>
          [OperationContract]
          Guid CreateDURCancelAudit(DURCriteria criteria, string reasonText);

          /// <summary>
          /// The parameter type matches what the review calls return, so a review's problems can be
          /// passed straight into this audit call.
          /// </summary>
          [OperationContract]
          DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList);

          [OperationContract]
          IEnumerable<string> GetAuditOverrideList();

          #endregion Patient Medication using Drug Utilization Review

          #region Patient Medication using Erx

          [OperationContract]
          Pharmacy GetPharmacy(Guid pharmacyId);

          #endregion Patient Medication using Erx

          #region Erx

          /// <summary>
          /// May return several pharmacies for one person.
          /// </summary>
          [OperationContract]
          IEnumerable<Pharmacy> GetPatientDefaultPharmacies(Guid personId);

          /// <summary>
          /// The four Validate operations are split two ways: with or without a destination
          /// Pharmacy, and electronic or fax. All four return a Result.
          /// </summary>
          [OperationContract]
          Result ValidateMedication(PatientMedication patientMedication);

          [OperationContract]
          Result ValidateMedicationAndPharmacy(PatientMedication patientMedication, Pharmacy destination);

          [OperationContract]
          Result ValidateMedicationAndPharmacyForFax(PatientMedication patientMedication, Pharmacy destination);

          [OperationContract]
          Result ValidateMedicationForFax(PatientMedication patientMedication);

          [OperationContract]
          Result SendToPharmacy(PatientMedication patientMedication, Pharmacy destination);

          [OperationContract]
          Result FaxToPharmacy(PatientMedication patientMedication, Pharmacy destination, FaxDetails faxDetails);

          /// <summary>
          /// Takes no Pharmacy, so FaxDetails and the medication are its only inputs.
          /// </summary>
          [OperationContract]
          Result FaxToNumber(PatientMedication patientMedication, FaxDetails faxDetails);

          [OperationContract]
          ProviderDetails GetProviderDetails(PatientMedication baseMed);
          #endregion Erx

          /// <summary>
          /// SearchERX and SearchPharmacies share criteria and result types, so a caller can switch
          /// between them without rebuilding its filter.
          /// </summary>
          [OperationContract]
          PharmacySearchResult SearchERX(PharmacySearchCriteria filter);

          [OperationContract]
          PharmacySearchResult SearchPharmacies(PharmacySearchCriteria filter);

#region MedMaster Searches

          [OperationContract]
          IEnumerable<SearchResultMobile> Search(FilterCriteria criteria);

          [OperationContract]
          IEnumerable<MedicationClassType> GetMedicationClassTypes();

          [OperationContract]
          IEnumerable<SearchResultMobile> GetAllFavorites();

          [OperationContract]
          IEnumerable<SearchResultMobile> GetFavorites(Guid providerId);

          [OperationContract]
          IEnumerable<SearchResultMobile> SearchFavorites(string medicationName);

          /// <summary>
          /// The unit of pediatricWeight depends on isWeightInKg: 20 with the flag set to true
          /// means 20 kg, and with false it means another unit. The result comes back as a string,
          /// not a structured dose.
          /// </summary>
          [OperationContract]
          string RecalculatePediatricDosing(Guid personId, int gcnSeqNo, double pediatricWeight, bool isWeightInKg);

          [OperationContract]
          CustomDosageOrderSettings GetCustomDosageOrderSettings();

          [OperationContract]
          SigFromCustomDosageOrderResult GetSigFromCustomDosageOrder(CustomDosageOrder customDosageOrder);

          /// <summary>
          /// Over WCF the argument is sent by value, so the caller's own instance is never changed
          /// and the returned PatientMedication must be used. The same holds for the two
          /// recalculations below.
          /// </summary>
          [OperationContract]
          PatientMedication RecalculateQuantityDurationStopDateFromNewSig(PatientMedication med);

          [OperationContract]
          PatientMedication RecalculateQuantityDurationFromNewStopDate(PatientMedication med);

          [OperationContract]
          PatientMedication RecalculateQuantityStopDateFromNewDuration(PatientMedication med);

          /// <summary>
          /// Takes gcnSeqNo with the sig, as RecalculatePediatricDosing and GetMedicationName do.
          /// </summary>
          [OperationContract]
          CustomDosageOrder GetCustomDosageOrderFromSig(MobileSig sig, int gcnSeqNo);
          [OperationContract]
          CustomDosageOrder GetCustomDosageOrderById(Guid customDosageOrderId);

#endregion

          #region Security
          [OperationContract]
          FaxPreferences GetFaxUniversalPreferences();
          #endregion

          /// <summary>
          /// WCF uses the method name as the operation name, so clients see these lowercase names
          /// exactly as written.
          /// </summary>
          [OperationContract]
          bool getPatientMailOrderPermssion(Guid patientId);

          [OperationContract]
          IList<string> getStates();

          [OperationContract]
          bool IsActiveEncounter(Guid encounterId);

          [OperationContract]
          string GetMedicationName(int medId, int gcnSeqNo);

     }

	/// <summary>
	/// Values follow declaration order: Active is 0, Inactive 1 and Pending 2, so a default
	/// MedicationType is Active.
	/// </summary>
	public enum MedicationType
	{
		 Active,
		 Inactive,
		 Pending
	}

	/// <summary>
	/// As a value type, each copy of a Reaction is independent, and a default Reaction has both
	/// strings null.
	/// </summary>
	public struct Reaction
	{
		public string Description, SnomedCode;
		 
	}
}
