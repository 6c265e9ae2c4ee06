/*
 * WCF service contract for a patient's diagnoses. It offers settings, summary, group and detail
 * reads; add, update and delete writes; drug utilization review audits; and a lookup of master
 * diagnoses by category. The three writes declare a PatientSafetyException fault, so a client may
 * receive that typed fault instead of a normal reply.
 */
using System.Collections.Generic;
using System.ServiceModel;

using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DiagnosisMaster;
using GalraNo.iFX.Contract;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.iFX.Core;
using System;

namespace GalraNo.Contract.Api.ClinicalChart
{
	[ServiceContract(Namespace = "http://www.galrano.com")]
	public interface IPatientDiagnosisManager : IService
	{
		[OperationContract]
		PatientDiagnosisSettings GetSettings();

		[OperationContract]
        PatientDiagnosisSummary GetSummary(System.Guid personId);

		[OperationContract]
		DiagnosisGroups GetGroups(System.Guid personId);

		[OperationContract]
        PatientDiagnosisDetail GetDetail(System.Guid personId, System.Guid uniqueId);


		/// <summary>
		/// Returns the list of drug interaction problems directly instead of inside a result
		/// object. That list type is also what CreateDURAudit accepts.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(PatientSafetyException))]
        IEnumerable<DrugInteractionProblem> Add(PatientDiagnosisAddRequest patientDiagnosisAddRequest);

		[OperationContract]
		[FaultContract(typeof(PatientSafetyException))]
		void Delete(Guid peronsId, Guid patientDiagnosisId);

		[OperationContract]
		[FaultContract(typeof(PatientSafetyException))]
        void Update(PatientDiagnosisMobile patientDiagnosis);

		/// <summary>
		/// Takes icd9Code and a reason text, and returns the Guid of the audit it creates.
		/// </summary>
		[OperationContract]
		System.Guid CreateDURDiagnosisCancelAudit(System.Guid personId, string icd9Code, string reasonText);

		[OperationContract]
		DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList);

		[OperationContract]
		IEnumerable<string> GetAuditOverrideList();

        [OperationContract]
        IEnumerable<DiagnosisMaster.DiagnosisMaster> GetDiagnosisByCategory(System.Guid categoryId);
    }
}
