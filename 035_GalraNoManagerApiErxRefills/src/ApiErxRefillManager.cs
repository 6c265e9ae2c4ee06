/*
 * Serves refill-request operations for an API session: reading pending and unmatched refill
 * requests, building a medication from a request for drug utilization review, running and auditing
 * that review, and approving, denying or matching requests. Each operation opens a data-access or
 * engine service through CreateService inside a using block, makes one or two calls, and returns
 * the result after the service is disposed. Provider, location, time zone and user values come
 * from the session's ApiContext and User, so most calls depend on that session state being set.
 * Approve and Deny first look up today's unlocked encounter and pass its id to the refill engine,
 * and a successful approval is then written to the audit log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Diagnostics;

using GalraNo.Audit.Client;
using GalraNo.Contract.Audit.Common;

using GalraNo.Contract.Api.ErxRefills;
using GalraNo.Contract.Api;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.Contract.ErxRefills;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Contract.Persons;

using GalraNo.DataAccess.Erx;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.MedicationMaster;
using GalraNo.DataAccess.Persons;

using GalraNo.Engine.Api.Erx;
using GalraNo.Engine.PatientDemographics;
using GalraNo.Engine.DrugUtilizationReview;
using GalraNo.Engine.PatientHistory;

using GalraNo.iFX.Server.Core;
using GalraNo.Contract.Api.UserTimeZone;
using GalraNo.Engine.Api.UserTimeZone;
using GalraNo.Contract;
namespace GalraNo.Manager.Api.ErxRefills
{
    /// <summary>
    /// Every operation below carries OperationBehavior with TransactionScopeRequired set to false,
    /// so none of them requires a transaction scope.
    /// </summary>
    [IntranetServiceBehaviorAttribute]
    public class ApiErxRefillManager : ServiceBase, IApiErxRefillManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Calls base disposal only while the Disposed flag is not yet set.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// This function returns the count of the Pending Refill requests for a Person.
        /// </summary>
        /// <param name="personId">Guid</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Int32 GetPendingRefillsCount(Guid personId)
        {
            int refillRequestsCount;

            using (var dataAccess = CreateService<IErxDataAccess>())
            {
                // Writes the session provider id to the trace listeners; the same value scopes the
                // count on the next line.
                Trace.WriteLine(Session.GetContext<ApiContext>().ProviderId);
                // The count is filtered by the session's provider id as well as the person, so it
                // reflects only requests for the calling provider.
                refillRequestsCount = dataAccess.GetPendingRefillsCount(personId, Session.GetContext<ApiContext>().ProviderId);
            }
            return refillRequestsCount;
        }

        /// <summary>
        /// This function returns the Pending Refill requests for a Person.
        /// </summary>
        /// <param name="personId">Guid</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<RefillRequest> GetPendingRefills(Guid personId)
        {
            IEnumerable<RefillRequest> refillRequests;

            using (var dataAccess = CreateService<IErxDataAccess>())
            {
                // Uses the same person and session-provider filter as GetPendingRefillsCount, so
                // the list length and that count come from matching criteria.
                refillRequests = dataAccess.GetPendingRefills(personId, Session.GetContext<ApiContext>().ProviderId);
            }
            return refillRequests;
        }

        /// <summary>
        /// This function returns the detailed Refill Request for a Person.
        /// </summary>
        /// <param name="personId">Guid</param>
        /// <param name="requestId">Guid</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DetailedRefillRequest GetDetailedRefillRequest(Guid personId, Guid requestId)
        {
            DetailedRefillRequest detailedRefillRequest;

            using (var refillEngine = CreateService<IRefillEngine>())
            {
                // The lookup uses requestId alone; personId is not passed to the engine.
                detailedRefillRequest = refillEngine.GetDetailedRefillRequest(requestId);
            }
            return detailedRefillRequest;
        }

        /// <summary>
        /// Looks up a detailed request by its request id only, through the engine's separate
        /// UnRefill lookup, with no person id involved.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DetailedRefillRequest GetDetailedUnRefillRequest(Guid requestId)
        {
            DetailedRefillRequest detailedRefillRequest;

            using (var refillEngine = CreateService<IRefillEngine>())
            {
                detailedRefillRequest = refillEngine.GetDetailedUnRefillRequest(requestId);
            }
            return detailedRefillRequest;
        }

        /// <summary>
        /// This function returns the Current Medication for a Refill Request
        /// </summary>
        /// <param name="refill">RefillRequest</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientMedication GetMedicationToDurFromRefillRequest(RefillRequest refill)
        {
            PatientMedication patientMedication;

            using (var refillEngine = CreateService<IRefillEngine>())
            {
                patientMedication = null;

                // The medication to renew is found from the refill request's RequestId; the rest
                // of the RefillRequest is not read.
                patientMedication = refillEngine.GetPatientMedicationToRenewFromRefillRequestMessageId(refill.RequestId);
                if (null != patientMedication)
                {
                    // Duration counts inclusive calendar days, with time of day dropped by
                    // rebuilding each date from year, month and day. For example, start 3 Jan
                    // 10:00 and stop 12 Jan 08:00 give 12 Jan minus 3 Jan, which is 9 days, plus
                    // 1, which is 10. A StopDate of DateTime.MinValue means no stop date and
                    // yields 0.
                    patientMedication.Duration = patientMedication.StopDate != DateTime.MinValue
                                                     ? (new DateTime(patientMedication.StopDate.Year, patientMedication.StopDate.Month, patientMedication.StopDate.Day) - new DateTime(patientMedication.StartDate.Year, patientMedication.StartDate.Month, patientMedication.StartDate.Day)).Days + 1
                                                     : 0;
                }
                else
                {
                    // When the engine finds no medication, a general Exception carrying the
                    // request id is thrown, so callers never receive null from this method.
                    throw new Exception(string.Format("unable to find the medication to dur from refill request ({0})", refill.RequestId));
                }
            }    
   
            return patientMedication;
        }

        /// <summary>
        /// This function returns the Drug Interaction Problem list for the selected Patient Medication
        /// </summary>
        /// <param name="durCriteria">DURCriteria</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformDrugUtilizationReview(DURCriteria durCriteria)
        {
            IEnumerable<DrugInteractionProblem> durDrugInteractionProblems = null;
            // Works on a DURCriteria built from the caller's criteria, and the age fields below
            // are set on that new object before it goes to the review engine.
            DURCriteria durCriteriaLocal = new DURCriteria(durCriteria);

            Guid patientId = durCriteriaLocal.PersonId;
            using (IPatientDemographicsEngine engine = CreateService<IPatientDemographicsEngine>())
            {
                // Patient demographics supply the age in days and in years, which the review
                // engine receives together with the rest of the criteria.
                PatientDemographics patientInsurance = engine.Get(durCriteriaLocal.PersonId);
                durCriteriaLocal.PatientAgeInDays = patientInsurance.AgeInDays;
                durCriteriaLocal.PatientAgeInYears = patientInsurance.AgeInYears;
            }
            using (var engine = CreateService<IDrugUtilizationReviewEngine>())
            {
                // The review runs only after the ages are filled in, so the demographics lookup
                // must come first.
                durDrugInteractionProblems = engine.PerformDrugUtilizationReview(durCriteriaLocal);
            }
            return durDrugInteractionProblems;
        }

        /// <summary>
        /// This function returns the Drug Utilization Review Audit Id
        /// </summary>
        /// <param name="problemList">IEnumerable<DrugInteractionProblem></param>
        /// <returns>DURAudit Id</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid SubmitDrugUtilizationReview(IEnumerable<DrugInteractionProblem> problemList)
        {
            Guid auditId;
            using (var engine = CreateService<IDrugUtilizationReviewEngine>())
            {
                // Creates the audit record from the given problem list with Guid.Empty as the
                // second argument, and only its AuditId is returned.
                DURAuditInformation durAuditInformation = engine.CreateDURAudit(problemList, Guid.Empty);
                auditId = durAuditInformation.AuditId;
            }
            return auditId;
        }

        /// <summary>
        /// This method will get the RelatedKey's for the from Overridden list for the current provider.
        /// </summary>
        /// <returns>A (not-null) list Override related keys.  The list might be empty.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<string> GetAuditOverrideList()
        {
            IEnumerable<String> result;
            using (var engine = CreateService<IDrugUtilizationReviewEngine>())
                result = engine.GetAuditOverrideList(Session.GetContext<ApiContext>().ProviderId);
            return result;
        }

        /// <summary>
        /// This function approve patient refill request.
        /// </summary>
        /// <param name="approvedRefillRequest">Approved Refill Request</param>
        /// <returns>A Result which indicates the function approved successfully.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public RefillResult Approve(ApprovedRefillRequest approvedRefillRequest)
        {
            RefillResult result = null;

            PatientEncounter patientEncounter = null;
            using (var engine = CreateService<IPatientHistoryEngine>())
            {
                 // Finds today's unlocked encounter for the person under the session's provider
                 // and location, passing true and Guid.Empty as the remaining arguments. Its
                 // EncounterId is then handed to the refill engine.
                 patientEncounter = engine.GetUnlockedEncounterForToday(approvedRefillRequest.PersonId, 
                    Session.GetContext<ApiContext>().ProviderId,
                    Session.GetContext<ApiContext>().LocationId, true, Guid.Empty);
            }

            using (var engine = CreateService<IRefillEngine>())
            {
                result = engine.Approve(approvedRefillRequest, patientEncounter.EncounterId);
            }
            // Only a succeeded approval is audited; a failed result is returned without any audit
            // entry.
            if (result.Succeeded)
            {
                Guid medicationUniqueId = Guid.Empty;
                using (var dataAccess = CreateService<IErxDataAccess>())
                {
                   // The stored refill details supply the person, NDC and practice that identify
                   // the medication's unique id for the audit entry.
                   var medInfo= dataAccess.GetErxRefillDetails(approvedRefillRequest.RequestId);
                  medicationUniqueId= dataAccess.GetRefillMedicationUniqueId(medInfo.PersonId, medInfo.NdcId,
                        medInfo.PracticeId);
                }
                //audit log- Approved Refill
                var medobj = new object();
                // The data trail passed to the audit entry is built from a bare object with
                // OmitType.Audit.
                var datatrail=medobj.ToDataTrail(OmitType.Audit);
                // Records the approval through the MedicationPrinted entry of the session's
                // chart-summary audit log, with the person id, medication unique id, the person's
                // name from ClinicalChartDataAccess and an empty string.
                AuditLog.Context[Session.SessionId].ChartSummary.MedicationPrinted(
                    approvedRefillRequest.PersonId, medicationUniqueId,
                    new ClinicalChartDataAccess().GetPersonName(approvedRefillRequest.PersonId), string.Empty, datatrail);        
            }

            return result;
        }

        /// <summary>
        /// This function deny a patient refill request.
        /// </summary>
        /// <param name="deniedRefillRequest">Denied Refill Request</param>
        /// <returns>A DeniedResult which indicates the function denied successfully.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public RefillResult Deny(DeniedRefillRequest deniedRefillRequest)
        {
            RefillResult result = null;


            PatientEncounter patientEncounter = null;
            using (var engine = CreateService<IPatientHistoryEngine>())
            {
                // Uses the same encounter lookup as Approve, so a denial is tied to today's
                // unlocked encounter for this person, provider and location.
                patientEncounter = engine.GetUnlockedEncounterForToday(deniedRefillRequest.PersonId, 
                    Session.GetContext<ApiContext>().ProviderId,
                    Session.GetContext<ApiContext>().LocationId, true, Guid.Empty);
            }

            using (var engine = CreateService<IRefillEngine>())
            {
                // Unlike Approve, a denial writes no audit entry here, whatever the result.
                result = engine.Deny(deniedRefillRequest, patientEncounter.EncounterId);
            }

            return result;
        }

        /// <summary>
        ///  This method retrieve all pending refill request for current provider which not matched any patient.
        /// </summary>
        /// <returns>unMatched Refill list</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IList<RefillRequest> getUnMatchedRefills()
        {
            IList<RefillRequest> RefillRequestList;
            using (var dataAccess = CreateService<IErxDataAccess>())
            {
                // Returns pending requests not matched to any patient, scoped to the session's
                // provider.
                RefillRequestList = dataAccess.getUnMatchedRefills(Session.GetContext<ApiContext>().ProviderId);
            }
            return RefillRequestList;
        }
      
        [OperationBehavior(TransactionScopeRequired = false)]
        public Person GetPerson(Guid personId)
        {
            Person person = null;
            // PersonDataAccess is created directly rather than through CreateService, and Get is
            // called with Guid.Empty as its second argument.
            PersonDataAccess personDataAccess = new PersonDataAccess();
            person = personDataAccess.Get(personId, Guid.Empty);
            return person;
        }
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool CheckMedicationInChart(Guid personId, string ndcId)
        {
            // Time zone settings are cached in the session's ApiContext: the first call loads them
            // for Session.TimeZone and stores them, and later calls reuse the stored value.
            TimeZoneSettings timeZoneSettings = Session.GetContext<ApiContext>().TimeZoneSettings;
            if (timeZoneSettings == null)
            {
                using (var engine = CreateService<ITimeZoneSettingsEngine>())
                {
                    timeZoneSettings = engine.GetTimeZoneSettings(Session.TimeZone);
                    Session.GetContext<ApiContext>().TimeZoneSettings = timeZoneSettings;
                }
            }
            // The medication data access is scoped to the session user's enterprise, practice and
            // user id, the last one passed as a string.
            var patietMedicationDaL = new PatientMedicationDataAccess(Session.User.EnterpriseId, Session.User.PracticeId,
                                                                      Session.User.UserId.ToString());

            IEnumerable<PatientMedication> medications = patietMedicationDaL.Get(personId);
            // Keeps medications current at this moment: start date missing or not after now, and
            // stop date missing or after now. Both sides of each comparison are shifted by the
            // same offset, so the result matches a comparison of the raw values. For example, a
            // start of yesterday with a stop of tomorrow is kept, while a stop one hour ago is
            // dropped.
            List<PatientMedication> archivedMedications =
                medications.Where(m =>
                                  (((m.StartDate == DateTime.MinValue) ||
                                    (m.StartDate.Add(timeZoneSettings.LocalTimeZoneOffset) <= DateTime.UtcNow.Add(timeZoneSettings.LocalTimeZoneOffset))) &&
                                   ((m.StopDate == DateTime.MinValue) ||
                                    m.StopDate.Add(timeZoneSettings.LocalTimeZoneOffset) > DateTime.UtcNow.Add(timeZoneSettings.LocalTimeZoneOffset)))).
                    ToList();
            // Matches NDC ids with string equality, which is ordinal and case-sensitive; the
            // method returns true if any current medication has the given NDC.
            IEnumerable<PatientMedication> patientMedications = archivedMedications.Where(m=>m.NDC_ID==ndcId);
            if (patientMedications.Any())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets the medications by ndc id.
        /// </summary>
        /// <param name="ndcId">The ndc id.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public MedicationMaster getMedicationByNDCId(string ndcId)
        {
            MedicationMaster medication;
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                // Looks up the medication master record for the given NDC id through the
                // medication master data access.
                medication = dataAccess.GetMedicationByNdcId(ndcId);
            }
            return medication;            
        }
        /// <summary>
        /// Gets the med id by nd cid.
        /// </summary>
        /// <param name="ndcId">The ndc id.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetMedIdByNdCId(string ndcId)
        {
            string medid;
            using (var dataAccess = CreateService<IErxDataAccess>())
            {
                // Resolves the med id for the NDC id through the eRx data access and returns
                // whatever string it gives.
                medid= dataAccess.GetMedIdByNdCId(ndcId);
            }
            return medid;
        }
        /// <summary>
        /// match unmatched refill request with patient
        /// </summary>
        /// <param name="PersonId">person Id</param>
        /// <param name="RequestId">unmatch refill erx message Id</param>
        /// <param name="NDCId">NdcId</param>
        /// <returns>string containing success message</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public string MatchRefillRequest(Guid PersonId,Guid RequestId,string NDCId)
        {
           
              string result;
                using (var dataAccess = CreateService<IErxDataAccess>())
                {
                     // The data access performs the match of the request to the person and NDC and
                     // returns the message string that this method passes back.
                     result = dataAccess.MatchRefillRequest(PersonId, RequestId, NDCId);
                }
                return result;
            
        }
        /// <summary>
        /// To Get workflow Identifier by ErxMessageId(object id)
        /// </summary>
        /// <param name="RequestId">erxMessageId</param>
        /// <returns>workflow Identifier</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid GetWorkFlowTaskId(Guid RequestId)
        {
            Guid WorkFlowTaskId;
            using (var dataAccess = CreateService<IErxDataAccess>())
            {
                // Returns the workflow task id linked to the eRx message id that is given as
                // RequestId.
                WorkFlowTaskId = dataAccess.GetWorkFlowTaskId(RequestId);
            }
            return WorkFlowTaskId;
        }
        /// <summary>
        /// To Deny UnMatched Refill Request
        /// </summary>
        /// <param name="deniedRefillRequest">deniedRefillRequest</param>
        /// <returns>success object</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public RefillResult DenyUnMatchedRefill(DeniedRefillRequest deniedRefillRequest)
        {
            RefillResult result = null;
            using (var engine = CreateService<IRefillEngine>())
            {
                // Denies through the same engine call as Deny but passes Guid.Empty as the
                // encounter id instead of looking up an encounter.
                result = engine.Deny(deniedRefillRequest, Guid.Empty);
            }
            return result;
        }

    }

}
