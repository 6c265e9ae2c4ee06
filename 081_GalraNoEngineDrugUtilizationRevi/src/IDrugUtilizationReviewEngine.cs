using System;
using System.Collections.Generic;
using System.ServiceModel;

using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;

namespace GalraNo.Engine.DrugUtilizationReview
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IDrugUtilizationReviewEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        DURPreferences GetDURPreferences();

        [OperationContract]
        IEnumerable<DrugInteractionProblem> PerformDrugUtilizationReview(DURCriteria durCriteria);

        [OperationContract]
        IEnumerable<DrugInteractionProblem> PerformAllergyToDrugCheck(IEnumerable<DURAllergyCriteria> criteria, DURPreferences prefs);

        [OperationContract]
        IEnumerable<DrugInteractionProblem> PerformContraindicationsCheckForAllMeds(PatientDiagnosis patientDiagnosis, DURPreferences prefs);

        [OperationContract]
        IEnumerable<String> GetAuditOverrideList(Guid providerId);

        [OperationContract]
        Guid CreateDURCancelAudit(DURCriteria criteria, string reasonText, Guid transactionId);

        [OperationContract]
        Guid CreateDURAllergyCancelAudit(Guid personId, String allergyId, String reasonText, Guid transactionId);

        [OperationContract]
        Guid CreateDURDiagnosisCancelAudit(Guid personId, String icd9Code, String reasonText, Guid transactionId);

        [OperationContract]
        DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList, Guid transactionId);
    }
}
