/*
 * Serves a patient's encounter history through an in-process service contract. Reads, deletes,
 * updates and single-encounter lookups pass straight to the encounter history data access. Reads
 * then drop billable or optical encounters unless a user preference keeps them. Add builds a new
 * unlocked encounter from the session and the local site, resolves its guarantor, and may apply
 * practice defaults and copy fields from the patient's latest encounter before persisting it.
 * GetUnlockedEncounterForToday reuses an existing unlocked encounter or falls back to Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Server;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Contract;

namespace GalraNo.Engine.PatientHistory
{
    /// <summary>
    /// Service contract for the patient encounter history engine; each operation below is exposed
    /// through it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.contracts.example")]
    public interface IPatientHistoryEngine : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// Caller-supplied enterprise, practice and user values are only used when the
        /// implementation has no session.
        /// </summary>
        [OperationContract]
        IEnumerable<PatientEncounter> GetPatientHistory(Guid personId, string _m_enterpriseId = null, string _m_practiceId = null, bool? _IsEnterpriseChart = null, int userId = -9999);

        /// <summary>
        /// Returns the encounter as handed back by the data access after it is saved, with its new
        /// identifier.
        /// </summary>
        [OperationContract]
        PatientEncounter Add(Guid currentPersonId, PatientEncounter encounter, bool addPatientEncounterOnlyIndicator, Guid smartTransactionId);

        /// <summary>
        /// Returns an existing unlocked encounter for the person, or a newly added one.
        /// </summary>
        [OperationContract]
        PatientEncounter GetUnlockedEncounterForToday(Guid personId, Guid providerId, Guid locationId, bool clinical, Guid smartTransactionId);

        [OperationContract]
        ClinicalChartResult Delete(Guid personId, Guid encounterId);

        [OperationContract]
        ClinicalChartResult Update(PatientEncounter encounter, Guid smartTransactionId);

        /// <summary>
        /// Looks up one encounter by its identifier.
        /// </summary>
        [OperationContract]
        PatientEncounter GetEncounter(Guid encounterId);
    }

    /// <summary>
    /// In-process implementation; Session, CreateService and the caches come from the
    /// InProcServiceBase base class.
    /// </summary>
    [InProcServiceBehavior]
    public class PatientHistoryEngine : InProcServiceBase, IPatientHistoryEngine
    {
        /// <summary>
        /// Ids come from the session when there is one, otherwise from the arguments; userId
        /// defaults to -9999 when the caller gives none.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientEncounter> GetPatientHistory(Guid personId, string enterpriseId = null, string practiceId = null, bool? _IsEnterpriseChart = null, int userId = -9999)
        {
            int m_userId = 0;
            IEnumerable<PatientEncounter> args1;
            string m_enterpriseId; string m_practiceId;
            if (this.Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
                m_userId = Session.UserId;
            }
            else
            {
                m_enterpriseId = enterpriseId;
                m_practiceId = practiceId;
                m_userId = userId;
            }
            // Built directly rather than through CreateService, and disposed before the returned
            // sequence is enumerated.
            using (IEncounterHistoryDataAccess historyService = new EncounterHistoryDataAccess())
            {
                args1 = historyService.GetHistory(personId, m_enterpriseId, m_practiceId, _IsEnterpriseChart);
            }

            // The filter is lazy, so preferences are read only when the caller enumerates, once
            // per non-clinical encounter. A clinical encounter is always kept; a billable-only one
            // is kept only if that user's billable preference is true, and likewise for optical.
            // An encounter with none of the three flags set is dropped.
            var records = args1.Where(s =>
                                {
                                        if (s.ClinicalIndicator)
                                            return true;
                                        else if (s.BillableIndicator && PreferenceHelper.GetUserPreference(false, STR_FILTER_BILLABLE_ENCOUNTERS, m_userId))
                                            return true;
                                        else if (s.OpticalIndicator && PreferenceHelper.GetUserPreference(false, STR_FILTER_OPTICAL_ENCOUNTERS, m_userId))
                                            return true;
                                        else 
                                            return false;

                                        });
            return records;
        }

        /// <summary>
        /// Preference names passed to PreferenceHelper, with false as the default when a user has
        /// no value.
        /// </summary>
        private static string STR_FILTER_BILLABLE_ENCOUNTERS = "Filter Billable Encounters";
        private static string STR_FILTER_OPTICAL_ENCOUNTERS = "Filter Optical Encounters";
        
        /// <summary>
        /// Overwrites the caller's enterprise, practice, id, creator, modifier, case, site, status
        /// and source product fields, so these need no input.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientEncounter Add(Guid currentPersonId, PatientEncounter patientEncounter, bool addPatientEncounterOnlyIndicator, Guid smartTransactionId)
        {
            //setup object used to pass data back and forth between Engine and SP
                EncounterAddSettings addSettings = new EncounterAddSettings();

            //set practice_id, enterprise_id, created_by
                patientEncounter.EnterpriseId = Session.EnterpriseId;
                patientEncounter.PracticeId = Session.PracticeId;

            //create new patient encounter object
                patientEncounter.EncounterId = Guid.NewGuid();
                // Session must be non-null here, unlike in GetPatientHistory.
                patientEncounter.CreatedBy = Session.UserId;
                patientEncounter.ModifiedBy = Session.UserId;
                // CaseId is stored as the string form of the empty Guid.
                patientEncounter.CaseId = Guid.Empty.ToString();

            //set Site id 
                var m_localSiteInfo = ListCache.Lists.LocalSites.SingleOrDefault();
                // Only one local site row may exist; SingleOrDefault throws when the cache holds
                // more than one.
                if (m_localSiteInfo.SiteId==null || m_localSiteInfo.SiteId=="")
                {
                    throw new ApplicationException("Local_site_info.Site_id cannot be empty or null.");
                }
                patientEncounter.SiteId = m_localSiteInfo.SiteId;


            //Set encounter_status to U(nlocked)
                patientEncounter.EncounterStatus = "U";
                // Status "U" plus the session's product marks the new encounter as unlocked and
                // records which product created it.
                patientEncounter.SourceProductId = Session.ProductId.ToString();
                

            //Do Guarantor Logic
                Patient patient = null;
                // History is fetched for all enterprises and practices here; the
                // previous-encounter queries below narrow it to the session's practice.
                List<PatientEncounter> encounters = null;
                using (IEncounterHistoryDataAccess histServ = CreateService<IEncounterHistoryDataAccess>())
                {
                    encounters = histServ.GetHistory(patientEncounter.PersonId, null, null, null).ToList();
                }
                using (IPatientDataAccess patientServ = CreateService<IPatientDataAccess>())
                {
                    patient = patientServ.Get(patientEncounter.PersonId, Guid.Empty);
                }

                // An empty Patient is used when none is found, so the guarantor step still gets
                // values to test.
                if (patient == null) patient = new Patient();
                // Must run before the defaults block, which only fills GuarType when it is still
                // null.
                this.DoGuarantorLogic(patientEncounter, patient.GuarId, patient.GuarType);

                // When true, only the session, site and guarantor setup applies and addSettings
                // keeps its default values.
                if (addPatientEncounterOnlyIndicator == false)
                {
                    //Fetch encounter defaults from the practice defaults
                        PatientEncounter previousEncounter = null;
                        PatientEncounter previousBillableEncounter = null;
                        PracticeDefaultsPreference practiceDefaultsPreference = null;

                        // Exactly one practice-defaults entry must match the session's practice;
                        // zero or several throw.
                        var practiceDefaultsCol = PreferenceCache.Groups.PracticeDefaults.Where(s => s.PracticeId == Session.PracticeId);
                        //we expect atleast 1 & only 1 record here for the practiceid.. if not , throw an error
                        if (practiceDefaultsCol.Count() != 1) throw new ApplicationException("PracticeDefaults record not found or wrong count for practice_id (" + Session.PracticeId + ").");
                        else practiceDefaultsPreference = practiceDefaultsCol.First();

                        // These three flags go to the data access through addSettings to control
                        // defaulting of details, coverages and diagnoses.
                        addSettings.DefaultEncounterDetailsIndicator = practiceDefaultsPreference.Preference<bool>(PracticeDefaultsKey.DefaultEncounterFields);
                        addSettings.DefaultEncounterInsuranceIndicator = practiceDefaultsPreference.Preference<bool>(PracticeDefaultsKey.DefaultEncounterCoverages);
                        addSettings.DefaultEncounterDiagsIndicator = practiceDefaultsPreference.Preference<bool>(PracticeDefaultsKey.DefaultEncounterDiagnosis);
                        // Billable and optical are replaced by the practice defaults, while
                        // clinical is only ever raised: a caller passing clinical true keeps it.
                        patientEncounter.BillableIndicator = practiceDefaultsPreference.Preference<bool>(PracticeDefaultsKey.DefaultBillableEncounters);
                        patientEncounter.ClinicalIndicator = patientEncounter.ClinicalIndicator || practiceDefaultsPreference.Preference<bool>(PracticeDefaultsKey.DefaultClinicalEncounters);
                        patientEncounter.OpticalIndicator = practiceDefaultsPreference.Preference<bool>(PracticeDefaultsKey.DefaultOpticalEncounters);
                        
                        // Product overrides win over the defaults. For example, with practice
                        // defaults billable false and product ClinicalDocumentation, the encounter
                        // ends up billable; PracticeManagement forces both clinical and optical
                        // on.
                        if (Session.ProductId == SourceApplication.PracticeManagement || Session.ProductId == SourceApplication.Focus)
                            patientEncounter.ClinicalIndicator = true;
                        if (Session.ProductId == SourceApplication.ClinicalDocumentation)
                            patientEncounter.BillableIndicator = true;
                        if (Session.ProductId == SourceApplication.PracticeManagement)
                            patientEncounter.OpticalIndicator = true;

                    //fetch previous encounter
                        var prevEncounters = encounters.Where(s => s.PracticeId == Session.PracticeId && s.PersonId == patientEncounter.PersonId).OrderByDescending(s=>s.BillableTimestamp);
                        // Sorted newest first by BillableTimestamp, so First gives the latest
                        // encounter in this practice for this person.
                        if (prevEncounters != null && prevEncounters.Count() > 0)
                        {
                            previousEncounter = prevEncounters.First();
                            addSettings.PreviousEncounterId = previousEncounter.EncounterId;

                        }

                    //fetch previous billable encounter
                        var prevBillableEncounters = encounters.Where(s => s.PracticeId == Session.PracticeId && s.PersonId == patientEncounter.PersonId && s.BillableIndicator == true).OrderByDescending(s=>s.BillableTimestamp);
                        // Same as above but restricted to billable encounters; its id is only
                        // passed on through addSettings.
                        if (prevBillableEncounters != null && prevBillableEncounters.Count() > 0)
                        {
                            previousBillableEncounter = prevBillableEncounters.First();
                            addSettings.PreviousBillableEncounterId = previousBillableEncounter.EncounterId;

                        }
                        
                    //Fill encounter fields from the previous encounter
                        var PreviousEncounterId = addSettings.PreviousEncounterId;
                        // Fields are copied only when a previous encounter exists and the practice
                        // enables default encounter details.
                        if (PreviousEncounterId != Guid.Empty && addSettings.DefaultEncounterDetailsIndicator && previousEncounter != null)
                        {
                            this.FillEncounterFieldsFromPreviousEncounter(patientEncounter, previousEncounter);
                        }

                        // Set only on the full path; the only-encounter path leaves it at its
                        // default.
                        addSettings.CopyEncounterPayersIndicator = true;

                  
                } 

            //Persist changes tot he database
            using (IEncounterHistoryDataAccess historyService = CreateService<IEncounterHistoryDataAccess>())
            {
                // The data access may return a different instance, which replaces the local
                // reference and is what the caller receives.
                patientEncounter = historyService.Add(patientEncounter, addSettings, smartTransactionId);
            }

            return patientEncounter;
        }
        
        /// <summary>
        /// Guarantor logic
        /// </summary>
        /// <param name="encounter"></param>
        /// <param name="guarantorId"></param>
        /// <param name="guarantorType"></param>
        private void DoGuarantorLogic(PatientEncounter encounter, Guid guarantorId, string guarantorType) 
        { 
            //set guar values from master patient if not set in patient encounter 
            //(for encounters that have not already been saved but include guarantor info) 
            if (encounter.GuarId == Guid.Empty || encounter.GuarType == null || encounter.GuarType == "") 
            { 
                // Applied when either the encounter's guarantor id or its type is missing,
                // replacing both. With no guarantor on the patient either, the patient guarantees
                // themselves: GuarId becomes PersonId and GuarType "P".
                if (guarantorId == Guid.Empty) 
                { 
                    // If PersonId is itself empty, the check below still throws.
                    encounter.GuarId = encounter.PersonId; 
                    encounter.GuarType = "P"; 
                } 
                else 
                { 
                    encounter.GuarId = guarantorId; 
                    encounter.GuarType = guarantorType; 
                } 
            } 
            //throw exception if both guar values still not set 
            if (encounter.GuarId == Guid.Empty || encounter.GuarType == null || encounter.GuarType == "") 
                throw (new System.ApplicationException("Invalid guar_id and/or guar_type values.  Both of these must be set.")); 
        }
        
        /// <summary>
        /// Fill encounter fields from previous encounter
        /// </summary>
        /// <param name="encounter">patient encounter</param>
        /// <param name="previousEncounter">last encounter</param>
        private void FillEncounterFieldsFromPreviousEncounter(PatientEncounter encounter, PatientEncounter previousEncounter)
        {
            //if this new encounter has missing field values, use the previous 
            if (encounter.Remarks == null) encounter.Remarks = previousEncounter.Remarks;
            // Only null values are filled; an empty-string Remarks is left as is.
            if (encounter.GuarType == null) encounter.GuarType = previousEncounter.GuarType;
        }

        /// <summary>
        /// The provider, location and clinical arguments only shape a newly created encounter; an
        /// existing unlocked one is returned unchanged.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientEncounter GetUnlockedEncounterForToday(Guid personId, Guid providerId, Guid locationId, bool clinical, Guid smartTransactionId)
        {
            using (IEncounterHistoryDataAccess historyService = CreateService<IEncounterHistoryDataAccess>())
            {
                // Matches on the person alone, so an unlocked encounter from any provider or
                // location is reused.
                var unlockedEncounterFromDb = historyService.GetUnlockedEncounterForToday(personId);
                if (unlockedEncounterFromDb != null)
                    return unlockedEncounterFromDb;
            }

            // The braces only group the assignments; the encounter is complete once Add fills the
            // rest.
            var newEnc = new PatientEncounter();
            {
                newEnc.PersonId = personId;
                newEnc.RenderingProviderId = providerId;
                newEnc.LocationId = locationId;
                newEnc.ClinicalIndicator = clinical;
            }

            // Uses the full Add path, so practice defaults and product overrides can still raise
            // the clinical flag set here.
            return Add(personId, newEnc, false, smartTransactionId);
        }

        /// <summary>
        /// Returns whatever ClinicalChartResult the data access reports; no checks are made here
        /// first.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Delete(Guid personId, Guid encounterId)
        {
            using (IEncounterHistoryDataAccess historyService = CreateService<IEncounterHistoryDataAccess>())
            {
                var result = historyService.Delete(personId, encounterId);
                return result;
            }
        }
		/// <summary>
		/// Passes the encounter unchanged; none of the session-derived fields set in Add are
		/// refreshed.
		/// </summary>
		[OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Update(PatientEncounter encounter, Guid smartTransactionId)
        {
            using (IEncounterHistoryDataAccess historyService = CreateService<IEncounterHistoryDataAccess>())
            {

                var result = historyService.Update(encounter, smartTransactionId);
                return result;
            }
        }

        /// <summary>
        /// Returns whatever the data access gives for the id, with no filtering by preference or
        /// session.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientEncounter GetEncounter(Guid encounterId)
        {
            // Built directly like in GetPatientHistory rather than through CreateService.
            using (IEncounterHistoryDataAccess historyService = new EncounterHistoryDataAccess())
            {
                var result = historyService.GetEncounter(encounterId);
                return result;
            }
        }




    }
}
