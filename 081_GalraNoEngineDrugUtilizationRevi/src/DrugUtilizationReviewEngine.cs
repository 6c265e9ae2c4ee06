/*
 * Runs drug utilization review for a prescription. Each check loads patient medications,
 * allergies, diagnoses or reference rows through data-access services, turns matches into
 * DrugInteractionProblem entries, and filters them against severity thresholds from universal and
 * user preferences. PerformDrugUtilizationReview reads the preferences once and gates everything
 * on CheckInteraction. It then runs the individual checks, merges their lists and sorts them by
 * severity level. Separate entry points check a new allergy or a new diagnosis against the
 * patient's current drugs. The Create helpers append to a list passed by ref only when no equal
 * problem is already there, and the audit methods store problems under one audit id and
 * transaction id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;

using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Core;
using GalraNo.iFX.Cache;
using static GalraNo.iFX.Cache.ListCache;

using GalraNo.Data;

using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.DrugUtilizationReview;

using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;

using GalraNo.Core;

namespace GalraNo.Engine.DrugUtilizationReview
{
    /// <summary>
    /// Each data-access object comes from CreateService&lt;T&gt;() and is disposed in a using block
    /// right after its query. Session values such as enterprise, practice, user and time zone come
    /// from base.Session. The checks share no instance state: each builds its own problem list and
    /// returns it.
    /// </summary>
    [InProcServiceBehavior]
    public class DrugUtilizationReviewEngine : InProcServiceBase, IDrugUtilizationReviewEngine
    {
        #region Private Constants

        // DUR preferences
        private const String DUR_USE_CONTRAINDICATION_LEVEL_PREF = "MED_COND_INTX_LEV_USED";
        /// <summary>
        /// With the key above, these user-scoped keys pair a Boolean flag key with an int level key
        /// per category. GetDURPreferences reads them. The Display overloads,
        /// CreateDrugToAllergyProblem and CreateDrugToDrugProblem then use the flag to choose
        /// between the universal default level (flag true) and the user's own level (flag false).
        /// </summary>
        private const String DUR_CONTRAINDICATION_DIRECT_LEVEL_PREF = "MED_DIRCOND_INTX_LEVEL";
        private const String DUR_CONTRAINDICATION_RELATED_LEVEL_PREF = "MED_RELCOND_INTX_LEVEL";
        private const String DUR_USE_GERIATRIC_PRECAUTIONS_LEVEL_PREF = "MED_GER_INTER_LVL_DEFUSED";
        private const String DUR_GERIATRIC_PRECAUTIONS_LEVEL_PREF = "MED_GER_INTERACTION_LEVEL";
        private const String DUR_USE_PEDIATRIC_PRECAUTIONS_LEVEL_PREF = "MED_PED_INTER_LVL_DEFUSED";
        private const String DUR_PEDIATRIC_PRECAUTIONS_LEVEL_PREF = "MED_PED_INTERACTION_LEVEL";
        private const String MED_ALLERGY_INTERACTION_LEVEL = "MED_ALLERGY_INTERACTION_LEVEL";
        private const String MED_ALLERGY_INTER_LVL_DEFUSED = "MED_ALLERGY_INTER_LVL_DEFUSED";
        private const String MED_INTERACTION_LEVEL = "MED_INTERACTION_LEVEL";
        private const String MED_INTER_LVL_DEFUSED = "MED_INTER_LVL_DEFUSED";

        #endregion

        #region Public Methods


        /// <summary>
        /// Get the DURPreferences for a user
        /// </summary>
        /// <returns>DURPreferences</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DURPreferences GetDURPreferences()
        {
            // Every preference is read again on each call; nothing is kept in this class, so
            // PerformDrugToDrugCheck calling this a second time goes back to PreferenceHelper.
            // Universal keys apply to everyone, while user keys are scoped by the session's
            // enterprise, practice and user ids. The result is always a new object. IsReviewMode
            // is not assigned here, so it keeps the value DURPreferences gives it on construction.
            DURPreferences prefs = new DURPreferences
            {
                // General existing prefs
                CheckInteraction = PreferenceHelper.GetUniversalPreference<bool>(true, UniversalPreferenceKey.CHECK_DRUG_TO_DRUG_INTERACTION),
                CheckContraindications = PreferenceHelper.GetUniversalPreference<bool>(true, UniversalPreferenceKey.CHECK_CONTRAINDICATIONS),
                CheckDuplicateMeds = PreferenceHelper.GetUniversalPreference<bool>(true, UniversalPreferenceKey.CHECK_SAME_THERAPY_DUP_RX),
                IsCheckUDM = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.CHECK_UNVERIFIED_DRUGS),
                IncludeStoppedToday = PreferenceHelper.GetUniversalPreference<Boolean>(false, UniversalPreferenceKey.DUR_CHECK_INCLUDE_STOPPED_TODAY_MEDS),
                TextRequiredForContraindication = PreferenceHelper.GetUniversalPreference<Boolean>(false, UniversalPreferenceKey.DUR_OVERRIDE_REASON_REQUIRED_FOR_CONTRAINDICATION),
                TextRequiredForAllergy = PreferenceHelper.GetUniversalPreference<Boolean>(false, UniversalPreferenceKey.DUR_OVERRIDE_REASON_REQUIRED_FOR_ALLERGY),
                TextRequiredForDrug = PreferenceHelper.GetUniversalPreference<Boolean>(false, UniversalPreferenceKey.DUR_OVERRIDE_REASON_REQUIRED_FOR_DRUG),
                TextRequiredForDuplicateMedication = PreferenceHelper.GetUniversalPreference<Boolean>(false, UniversalPreferenceKey.DUR_OVERRIDE_REASON_REQUIRED_FOR_DUPLICATE_MEDICATION),
                
                // Contraindiction prefs
                ContraindicationDirectLevelDefault = PreferenceHelper.GetUniversalPreference<int>(3, UniversalPreferenceKey.DEFAULT_SEVERITY_LEVEL_DIRECT_CONTRAINDICATIONS),
                ContraindicationRelatedLevelDefault = PreferenceHelper.GetUniversalPreference<int>(3, UniversalPreferenceKey.DEFAULT_SEVERITY_LEVEL_RELATED_CONTRAINDICATIONS),

                // Age prefs
                GeriatricAge = PreferenceHelper.GetUniversalPreference<int>(65, UniversalPreferenceKey.DUR_GERIATRIC_AGE),
                GeriatricPrecautionLevelDefault = PreferenceHelper.GetUniversalPreference<int>(3, UniversalPreferenceKey.DEFAULT_SEVERITY_LEVEL_GERIATRIC_PRECAUTIONS),
                PediatricPrecautionLevelDefault = PreferenceHelper.GetUniversalPreference<int>(3, UniversalPreferenceKey.DEFAULT_SEVERITY_LEVEL_PEDIATRIC_PRECAUTIONS),

                // user prefs
                UseContraindicationLevel = PreferenceHelper.GetUserPreference<Boolean>(false, DUR_USE_CONTRAINDICATION_LEVEL_PREF, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                ContraindicationDirectLevel = PreferenceHelper.GetUserPreference<int>(3, DUR_CONTRAINDICATION_DIRECT_LEVEL_PREF, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                ContraindicationRelatedLevel = PreferenceHelper.GetUserPreference<int>(3, DUR_CONTRAINDICATION_RELATED_LEVEL_PREF, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                UseGeriatricPrecautionsLevel = PreferenceHelper.GetUserPreference<Boolean>(false, DUR_USE_GERIATRIC_PRECAUTIONS_LEVEL_PREF, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                GeriatricPrecautionLevel = PreferenceHelper.GetUserPreference<int>(3, DUR_GERIATRIC_PRECAUTIONS_LEVEL_PREF, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                UsePediatricPrecautionsLevel = PreferenceHelper.GetUserPreference<Boolean>(false, DUR_USE_PEDIATRIC_PRECAUTIONS_LEVEL_PREF, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                PediatricPrecautionLevel = PreferenceHelper.GetUserPreference<int>(3, DUR_PEDIATRIC_PRECAUTIONS_LEVEL_PREF, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                MedAllergyInteractionLevel = PreferenceHelper.GetUserPreference<int>(3, MED_ALLERGY_INTERACTION_LEVEL, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                MedAllergyInterLvlDiffused = PreferenceHelper.GetUserPreference<Boolean>(false, MED_ALLERGY_INTER_LVL_DEFUSED, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                medInteractionLevel = PreferenceHelper.GetUserPreference<int>(9, MED_INTERACTION_LEVEL, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                medInterLvlDefuesd = PreferenceHelper.GetUserPreference<Boolean>(false, MED_INTER_LVL_DEFUSED, base.Session.EnterpriseId, base.Session.PracticeId, base.Session.UserId),
                medInteractionLevelDefault = PreferenceHelper.GetUniversalPreference<int>(9, UniversalPreferenceKey.DEFAULT_DRUG_INTER_SEV_LEVEL),
                MedAllergyInteractionLevelDefault = PreferenceHelper.GetUniversalPreference<int>(3, UniversalPreferenceKey.DEFAULT_ALLERGY_SEV_LEVEL),
            };

            return prefs;
        }

        /// <summary>
        /// Check for any allergy to medication interactions
        /// </summary>
        /// <param name="durCriteria"> DUR Criteria</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformAllergyToDrugInteractionsCheck(DURAllergyCriteria durCriteria)
        {
            // Starts as an empty list so it can be returned as-is when interaction checking is
            // switched off.
            IEnumerable<DrugInteractionProblem> pList = new List<DrugInteractionProblem>();

            // PersonId is assigned again after the copy constructor, so the person always comes
            // from the caller's object whatever that constructor copies.
            var criteria = new DURAllergyCriteria(durCriteria);
            criteria.PersonId = durCriteria.PersonId;

            // Now Check for user preferences
            var prefs = GetDURPreferences();

            // CheckInteraction acts as a master switch here: when it is false, no allergy check
            // runs and the empty list is returned.
            if (prefs != null)
            {
                if (!prefs.CheckInteraction)
                {
                    return pList;
                }
            }

            // PerformAllergyToDrugCheck takes a sequence, so the single criteria object is wrapped
            // in a one-item list. That list is never empty, which also satisfies the First() call
            // inside it.
            var medList = new List<DURAllergyCriteria>();
            medList.Add(criteria);

            pList = PerformAllergyToDrugCheck(medList, prefs);

            return pList;

        }

        /// <summary>
        /// Performs the contraindications check for a new diagnosis added in the patients problem list
        /// </summary>
        /// <param name="patientDiagnosis">newly added patient diagnosis</param>
        /// <returns>Drug interaction problem list</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformContraindicationsCheckForNewDiagnosis(PatientDiagnosis patientDiagnosis)
        {
            IEnumerable<DrugInteractionProblem> pList = new List<DrugInteractionProblem>();           

            // Now check for user preferences.
            var prefs = GetDURPreferences();
            // Unlike PerformDrugUtilizationReview, this path has no CheckInteraction gate.
            // PerformContraindicationsCheckForAllMeds does not read CheckContraindications either,
            // so the diagnosis check always runs.
            pList = PerformContraindicationsCheckForAllMeds(patientDiagnosis, prefs);

            return pList;
        }

        /// <summary>
        /// Runs all DUR checks for a medication and returns the list of all problems found
        /// <see cref="DURCriteria">Needs to include:
        ///     <para>PersonId</para>
        ///     <para>NdcId</para>
        ///     <para>Either a gcnSeqno or an HicSeqNo</para>
        ///     <para>brand or generic name</para>
        ///     </see>
        /// </summary>
        /// <param name="durCriteria">DUR criteria</param>
        /// <returns>a list of DrugInteractionProblem potential problems based on the criteria provided</returns>
        public IEnumerable<DrugInteractionProblem> PerformDrugUtilizationReview(DURCriteria durCriteria)
        {
            // Every temporary list starts empty because several checks are skipped on some paths,
            // and the Union chain below needs non-null sequences. Enumerable.Union throws
            // ArgumentNullException when given null.
            IEnumerable<DrugInteractionProblem> pList = new List<DrugInteractionProblem>();

            // Temp Lists for DUR checks
            IEnumerable<DrugInteractionProblem> udmList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> contraList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> patientUdmList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> DToAList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> dupeList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> DToDList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> udaList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> ineffAllergyList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> pedList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteractionProblem> gerList = new List<DrugInteractionProblem>();

            // As in the allergy entry point, PersonId is applied again after copying. The later
            // checks use criteria, while the medication load below reads durCriteria.PersonId; the
            // two hold the same value.
            var criteria = new DURCriteria(durCriteria);
            criteria.PersonId = durCriteria.PersonId;

            // Now Check for user preferences
            var prefs = GetDURPreferences();

            if (prefs != null)
            {

                // A false CheckInteraction stops the whole review, not only the drug-to-drug part.
                // The contraindication, allergy, duplicate, unverified, ineffective and age checks
                // are all skipped, and an empty list is returned.
                if (!prefs.CheckInteraction)
                {
                    return pList;
                }
            }
            // Get the patient med list - it is used in many tests                 

          
            IEnumerable<PatientMedication> patientMedications = null;
            // The patient's medication list is loaded once and handed to both the duplicate check
            // and the unverified-drug check, so both work from the same snapshot.
            using (var pmdt = CreateService<IPatientMedicationDataAccess>())
            {
                patientMedications = pmdt.Get(durCriteria.PersonId);
            }
           


            // PerformNewMedUDMCheck returns an alert only when IsCheckUDM is on and the new drug's
            // NdcId starts with UDM in any case; otherwise it returns an empty list.
            udmList = PerformNewMedUDMCheck(criteria, prefs);

            // The contraindication, drug-to-allergy and drug-to-drug checks are skipped only when
            // the prescribed drug is unverified and UDM checking is on. For example, an NdcId
            // starting with UDM with IsCheckUDM true yields one UDM alert and none of these three
            // checks.
            if (udmList == null || udmList.Count() <= 0 || !prefs.IsCheckUDM)
            {
                contraList = PerformContraindicationsCheck(criteria, prefs);
                DToAList = PerformDrugToAllergyCheck(criteria, prefs);
                DToDList = PerformDrugToDrugCheck(criteria, prefs);
            }

            // The duplicate check runs on every path, including unverified drugs. Its only gate is
            // CheckDuplicateMeds inside the method.
            dupeList = PerformDuplicateMedicationCheck(criteria, prefs, patientMedications);

            // These two universal flags are read here directly rather than through prefs. The
            // patient-wide unverified-drug alerts do not depend on which drug is being prescribed.
            if (PreferenceHelper.GetUniversalPreference<bool>(true, UniversalPreferenceKey.CHECK_UNVERIFIED_DRUGS))
            {
                patientUdmList = PerformUDMCheck(criteria, prefs, patientMedications);
            }

            if (PreferenceHelper.GetUniversalPreference<bool>(true, UniversalPreferenceKey.CHECK_UNVERIFIED_ALLERGIES))
            {
                // PerformUDACheck loads the allergy list itself, so this is a separate data-access
                // call from the allergy reads in the other checks.
                udaList = PerformUDACheck(criteria);
            }

            // The ineffective-allergy check has no preference gate and runs on every path that
            // gets past CheckInteraction.
            ineffAllergyList = PerformIneffectiveCheck(criteria, prefs);                       

            if (!criteria.DisableMeaningfulUse)
            {
                // A user level of 0 skips the age check entirely rather than filtering its
                // results. This gate reads the user level even when the Use flag later makes the
                // check use the universal default level instead.
                pedList = prefs.PediatricPrecautionLevel == 0 ? pedList : PerformPediatricPrecautionsCheck(criteria, prefs);
                gerList = prefs.GeriatricPrecautionLevel == 0 ? gerList : PerformGeriatricPrecautionsCheck(criteria, prefs);
            }


            
            // Union is deferred. It yields items in first-appearance order and drops any item that
            // equals an earlier one under DrugInteractionProblem's own equality.
            pList = udmList.
                    Union(contraList).
                    Union(DToAList).
                    Union(DToDList).
                    Union(dupeList).
                    Union(patientUdmList).
                    Union(udaList).
                    Union(ineffAllergyList).
                    Union(pedList).
                    Union(gerList);

            // OrderBy sorts ascending by SeverityLevel and is stable, so problems with equal
            // levels keep the order of the Union chain above. The result is lazy, but every input
            // list is already built, so enumerating it makes no further data calls.
            pList = pList.OrderBy(dip => dip.SeverityLevel);

            return pList;
        }

        /// <summary>
        /// Performs the duplicate medication check.
        /// <para></para>For criteria.reprndc_ind == true - it checks HiclSeqno only
        /// <para></para>For criteria.reprndc_ind == false - it checks with ndc id for UDM, otherwise GCN sequence no
        /// </summary>
        /// <param name="criteria">DUR criteria</param>
        /// <param name="prefs">DUR preferences</param>        
        /// <returns>DrugInteraction problem for duplicate meds</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        private IEnumerable<DrugInteractionProblem> PerformDuplicateMedicationCheck(DURCriteria criteria, DURPreferences prefs, IEnumerable<PatientMedication> patientMedications)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<PatientMedication> patMedList = null;

            if (prefs.CheckDuplicateMeds)
            {

                // Keeps only active medications: no stop date (DateTime.MinValue), a stop date
                // after today, or a stop date of exactly today when IncludeStoppedToday is set.
                // Because && binds tighter than ||, each date test pairs with its own flag value.
                // For example, a drug stopped today passes only when IncludeStoppedToday is true.
                patMedList = patientMedications.Where(med => med.StopDate ==
                    DateTime.MinValue ||
                    med.StopDate.Date >= DateTime.Now.Date && prefs.IncludeStoppedToday ||
                    med.StopDate.Date > DateTime.Now.Date && !prefs.IncludeStoppedToday);

                bool belongsToUDM = false;
                if (criteria.NdcId != null)
                {
                    // An NdcId starting with UDM in any case marks the new drug as unverified, and
                    // it is then matched by NDC id instead of HICL number. A null NdcId leaves
                    // this false, so the HICL comparison below applies.
                    belongsToUDM = criteria.NdcId.ToUpper().StartsWith("UDM");
                    // A verified drug without a positive HiclSeqNo cannot be compared. The check
                    // then stops with a single not-enough-information problem and searches for no
                    // duplicates.
                    if (!belongsToUDM && criteria.HiclSeqNo <= 0)
                    {
                        var dip1 = new DrugInteractionProblem();
                        dip1.Description = Resources.DUR_WARNING_NOT_ENOUGH_INFO;

                        // pList is still empty here, so IsDuplicateProblem returns false and this
                        // branch always adds the problem and returns.
                        if (!IsDuplicateProblem(pList, dip1))
                        {
                            pList.Add(dip1);
                            return pList;
                        }
                    }
                }

                // found and foundHic remember the NDC ids and HICL numbers already reported, so
                // several matching patient medications produce one problem per id.
                var found = new List<string>();
                var foundHic = new List<Int32>();

                var addTo = false;

                foreach (PatientMedication patMedItem in patMedList)
                {
                    // In review mode the medication under review is itself on the patient's list.
                    // The first item whose GCN and UniqueId both match criteria is skipped; addTo
                    // then stays true, so no later item is skipped. Items before that match are
                    // still compared.
                    if (prefs.IsReviewMode)
                    {
                        if (!addTo)
                        {
                            if (patMedItem.GCN_SeqNo == criteria.GcnSeqNo && 
                                patMedItem.UniqueId == criteria.UniqueId)
                            {
                                addTo = true;
                                continue;
                            }
                        }
                    }


                    bool isRefill = false;

                    // An item that is its own renew parent heads a renewal chain. It is treated as
                    // a refill and skipped when another item renewed from it has more original
                    // refills. For example, a head with OrgRefills "2" and a renewal with "3" is
                    // skipped; "2" and "2" is not. Empty OrgRefills counts as 0, and a non-numeric
                    // value makes Convert.ToInt32 throw.
                    if (patMedItem.UniqueId == patMedItem.RenewParentId)
                    {                        
                        Int32 originalRefills = string.IsNullOrEmpty(patMedItem.OrgRefills) ? 0 : Convert.ToInt32(patMedItem.OrgRefills);

                        foreach (PatientMedication originalPatmed in patMedList)
                        {
                            if (originalPatmed.UniqueId != patMedItem.UniqueId
                                && originalPatmed.RenewParentId == patMedItem.UniqueId)                                
                            {
                                Int32 origRefills = string.IsNullOrEmpty(originalPatmed.OrgRefills) ? 0 : Convert.ToInt32(originalPatmed.OrgRefills);

                                if (origRefills > originalRefills)
                                {
                                    isRefill = true;
                                    break;
                                }

                            }

                        }

                    }

                    if (!isRefill)
                    {
                        if (belongsToUDM)
                        {
                            // Unverified drugs are compared by exact string equality of NDC ids.
                            // Unlike the UDM prefix test, this comparison is case-sensitive.
                            if (criteria.NdcId == patMedItem.NDC_ID)
                            {
                                bool doTheCheck = false;
                                foreach (var f in found)
                                {
                                    if (f == patMedItem.NDC_ID)
                                    { doTheCheck = true; break; }
                                }

                                if (!doTheCheck)
                                {
                                    // With IsCheckUDM on, a matching unverified drug yields a UDM
                                    // alert instead of a duplicate problem, and found is not
                                    // updated. CreateUDMAlert's own duplicate test still keeps out
                                    // a repeated alert for the same drug name.
                                    if (prefs.IsCheckUDM)
                                    {
                                        string medName = criteria.GenericIndicator ? criteria.GenericName : criteria.BrandName;
                                        CreateUDMAlert(0, criteria.NdcId, medName, ref pList);
                                    }
                                    else
                                    {
                                        CreateDuplicateMedProblem(patMedItem, criteria, ref pList, prefs.TextRequiredForDuplicateMedication);
                                        found.Add(patMedItem.NDC_ID);
                                    }
                                }
                            }
                        }

                        else
                        {
                            // Verified drugs match on HICL sequence number. Requiring a different
                            // UniqueId keeps the medication being edited from matching itself.
                            if (patMedItem.HICLSeqNo == criteria.HiclSeqNo &&
                                patMedItem.UniqueId != criteria.UniqueId)
                            {
                                bool doTheCheck = false;
                                foreach (var f in foundHic)
                                {
                                    if (f == patMedItem.HICLSeqNo)
                                    { doTheCheck = true; break; }
                                }

                                if (!doTheCheck)
                                {
                                    // A patient medication with the same RenewParentId as the new
                                    // one belongs to the same renewal chain and is not reported as
                                    // its duplicate. foundHic is only updated when a problem is
                                    // actually created.
                                    if (!(patMedItem.RenewParentId == criteria.RenewParentId))
                                    {
                                        CreateDuplicateMedProblem(patMedItem, criteria, ref pList, prefs.TextRequiredForDuplicateMedication);
                                        foundHic.Add(patMedItem.HICLSeqNo);

                                    }
                                }                               
                            }
                        }
                    }
                }
            }
            return pList;
        }

        /// <summary>
        /// Perform the Unverified Drugs Check
        /// <para></para>Checks ndcd id only for UDM ndc ids= UDM(\d*) thats index is larger than 0
        /// </summary>
        /// <param name="criteria">DURCriteria</param>
        /// <param name="prefs">DURPreferences</param>        
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        private IEnumerable<DrugInteractionProblem> PerformUDMCheck(DURCriteria criteria, DURPreferences prefs, IEnumerable<PatientMedication> patientMedications)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<PatientMedication> patMedList = null;

            // Lists every active unverified drug on the patient's record, whatever drug is being
            // prescribed. The criteria argument is not read here. As in the duplicate check, a
            // drug with no stop date (MinValue) is active and passes either filter.
            if (prefs.IncludeStoppedToday)
            {
                patMedList = patientMedications.Where(m => (m.StopDate == DateTime.MinValue || m.StopDate.Date >= DateTime.Now.Date) && m.NDC_ID.ToUpper().StartsWith("UDM"));
            }
            else
            {
                patMedList = patientMedications.Where(m => (m.StopDate == DateTime.MinValue || m.StopDate.Date > DateTime.Now.Date) && m.NDC_ID.ToUpper().StartsWith("UDM"));
            }

            if (patMedList != null)
            {
                foreach (var item in patMedList)
                {
                    // Each alert names the drug by whichever of generic or brand name the stored
                    // medication selected. CreateUDMAlert drops a second alert that would carry
                    // the same name.
                    var medName = item.IsGenericSelected ? item.GenericName : item.BrandName;
                    CreateUDMAlert(0, item.NDC_ID, medName, ref pList);
                }
            }

            return pList;
        }

        /// <summary>
        /// Perform the Unverified Allergens Check
        /// </summary>
        /// <param name="criteria">DURCriteria</param>
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        private IEnumerable<DrugInteractionProblem> PerformUDACheck(DURCriteria criteria)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<PatientAllergyListing> allergyList = null;

            // criteria supplies only PersonId here. The drug being prescribed plays no part, so
            // the same alerts appear for any prescription.
            using (var pa = CreateService<IPatientAllergyDataAccess>())
            {
                allergyList = pa.Get(criteria.PersonId);
            }

            // Only allergy rows with AllergyTypeId 5 are reported. Each becomes an alert with
            // severity 0, with no filter on resolution date.
            var UDAList = allergyList.Where(a => a.AllergyTypeId == 5);

            if (UDAList != null)
            {
                foreach (var pa in UDAList)
                {
                    CreateUDAAlert(0, pa, ref pList);
                }
            }
            return pList;
        }

        /// <summary>
        /// Perform the Ineffective Allergens Check
        /// </summary>
        /// <param name="criteria">DURCriteria</param>
        /// <param name="prefs">DURPreferences</param>        
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        private IEnumerable<DrugInteractionProblem> PerformIneffectiveCheck(DURCriteria criteria, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<PatientAllergy> allergyList = null;

            using (IDrugUtilizationReviewDataAccess ptmeddt = CreateService<IDrugUtilizationReviewDataAccess>())
            {
                allergyList = ptmeddt.GetIneffectiveAllergies(criteria.PersonId);
            }

            if (allergyList != null)
            {
                // A row applies when its AllergyId text equals the drug's HiclSeqNo written as a
                // decimal string, so HiclSeqNo 1234 matches AllergyId "1234" only. The row must
                // also be unresolved under the same today rule that is used for stop dates.
                allergyList = (from a in allergyList
                             where ( a.AllergyId == criteria.HiclSeqNo.ToString() && 
                                    (a.DateResolved == DateTime.MinValue || 
                                    a.DateResolved.Date >= DateTime.Now.Date && prefs.IncludeStoppedToday || 
                                    a.DateResolved.Date > DateTime.Now.Date && !prefs.IncludeStoppedToday))
                             select a);

                foreach (PatientAllergy pa in allergyList)
                {
                    // Each remaining row yields an alert of severity 0 whose cause is the allergy
                    // id. Rows that produce identical cause text, detail and type collapse into
                    // one alert.
                    CreateIneffectiveMedAlert(0, pa, ref pList);
                }
            }
            return pList;
        }

        /// <summary>
        /// Performs checks on a newly created patient medication.
        /// </summary>
        /// <param name="criteria">DURCriteria contains the values to validate</param>
        /// <param name="prefs">DURPreferences used to validate</param>        
        /// <returns>Drug interaction problem</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformNewMedUDMCheck(DURCriteria criteria, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();

            // Both conditions are needed: a null NdcId would fail the ToUpper call, and with
            // IsCheckUDM off the empty list lets PerformDrugUtilizationReview go on to its other
            // checks.
            if (prefs.IsCheckUDM && criteria.NdcId != null)
            {
                if (criteria.NdcId.ToUpper().StartsWith("UDM"))
                {
                    string medName = criteria.GenericIndicator ? criteria.GenericName : criteria.BrandName;
                    CreateUDMAlert(0, criteria.NdcId, medName, ref pList);
                }
            }
            return pList;
        }

        /// <summary>
        /// Used to determin the Pediatric Precautions for a medication in the current patients History and
        /// build a DUR result list of problems to be displayed.
        /// <para></para>If the <see cref="DURCriteria.reprndc_ind">reprndc_ind</see> is false then the <see cref="DURCriteria.IsGenericOK">GCNSeqNo</see>
        /// <para></para>If the <see cref="DURCriteria.reprndc_ind">reprndc_ind</see> is true then the <see cref="DURCriteria.HiclSeqNo">HiclSeqNo</see>
        /// <para></para>If there is a current request for a known medication. The HiclSeqNo should not be 0.
        /// </summary>
        /// <param name="criteria">DURCriteria contains the values to validate.</param>
        /// <param name="prefs">DURPreferences used to validate.</param>        
        /// <returns>Drug interaction problem.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformPediatricPrecautionsCheck(DURCriteria criteria, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<PediatricPrecaution> precList = null;

            using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
            {
                // reprndc_ind chooses the lookup key, as in the geriatric, drug-to-drug and
                // contraindication checks: the HICL sequence number when true, the GCN sequence
                // number when false.
                if (criteria.reprndc_ind)
                {
                    precList = durdt.GetPediatricPrecautionsByHiclSeqNo(criteria.HiclSeqNo);
                }
                else
                {
                    precList = durdt.GetPediatricPrecautions(criteria.GcnSeqNo);
                }
            }

            if (precList != null)
            {
                // Both bounds are inclusive and measured in days. For example, a patient 400 days
                // old matches a precaution with MinAge 0 and MaxAge 730, but not one with MaxAge
                // 365.
                precList = precList.Where(p => criteria.PatientAgeInDays >= p.MinAge &&
                    criteria.PatientAgeInDays <= p.MaxAge);

                foreach (PediatricPrecaution precaution in precList)
                {
                    // Threshold filtering and duplicate removal happen in
                    // CreatePediatricPrecautionAlert, so a precaution that matches on age may
                    // still produce no problem.
                    CreatePediatricPrecautionAlert(precaution, criteria, prefs, ref pList);
                }
            }
            return pList;
        }

        /// <summary>
        /// Used to determin the Genatric Precautions for a medication in the current patients History and
        /// build a DUR result list of problems to be displayed.
        /// <para></para>If the <see cref="DURCriteria.reprndc_ind">reprndc_ind</see> is false then the <see cref="DURCriteria.IsGenericOK">GCNSeqNo</see>
        /// <para></para>If the <see cref="DURCriteria.reprndc_ind">reprndc_ind</see> is true then the <see cref="DURCriteria.HiclSeqNo">HiclSeqNo</see>
        /// <para></para>If there is a current request for a known medication. The HiclSeqNo should not be 0.
        /// </summary>
        /// <param name="criteria">DURCriteria contains the values to validate.</param>
        /// <param name="prefs">DURPreferences used to validate.</param>        
        /// <returns>Drug interaction problem.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformGeriatricPrecautionsCheck(DURCriteria criteria, DURPreferences prefs)
        {
            var dipList = new List<DrugInteractionProblem>();
            IEnumerable<GeriatricPrecaution> precList = null;

            // The age test is strictly greater than: with the preference at 65, a 65-year-old is
            // not checked and a 66-year-old is. Patients at or under the threshold get an empty
            // list with no data call. Unlike the pediatric check, no per-precaution age range is
            // applied, so every returned precaution goes to the alert builder.
            if (criteria.PatientAgeInYears > prefs.GeriatricAge)
            {
                using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
                {
                    if (criteria.reprndc_ind)
                    {
                        precList = durdt.GetGeriatricPrecautionsByHiclSeqNo(criteria.HiclSeqNo);
                    }
                    else
                    {
                        precList = durdt.GetGeriatricPrecautions(criteria.GcnSeqNo);
                    }
                }

                if (precList != null)
                {
                    foreach (GeriatricPrecaution precaution in precList)
                    {
                        CreateGeriatricPrecautionAlert(precaution, criteria, prefs, ref dipList);
                    }
                }
            }
            return dipList;
        }

        /// <summary>
        /// Retrieves a list of DUR cancel audits for a given provider
        /// </summary>
        /// <param name="providerId">provider id</param>
        /// <returns>DUR cancel audit list</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<String> GetAuditOverrideList(Guid providerId)
        {
            IEnumerable<String> durCancelAudits = null;

            using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
            {
                // Returns whatever the data access returns, unchanged.
                durCancelAudits = durdt.GetAuditOverrideList(providerId);
            }

            return durCancelAudits;
        }

        /// <summary>
        /// Create a DUR cancel audit
        /// </summary>
        /// <param name="criteria">dur criterias</param>
        /// <param name="reasonText">Reason for cancel</param>
        /// <param name="transactionId">Transaaction id</param>
        /// <returns>Audit id</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid CreateDURCancelAudit(DURCriteria criteria, string reasonText, Guid transactionId)
        {

            String cause = String.Empty;
            String causeText = String.Empty;

            if (criteria != null)
            {
                // Cause packs UniqueId, NdcId and GcnSeqNo separated by pipes, with an empty
                // middle field when NdcId is null. For example, a null NdcId and GcnSeqNo 1234
                // give "<UniqueId>||1234".
                cause = String.Format("{0}|{1}|{2}", criteria.UniqueId, criteria.NdcId == null ? String.Empty : criteria.NdcId, criteria.GcnSeqNo.ToString());
                causeText = criteria.GenericIndicator ? criteria.GenericName : criteria.BrandName;
            }

            // With null criteria, cause and causeText stay empty and Guid.Empty is passed as the
            // person id, which makes GenerateDURCancelAudit create a fresh audit id.
            return GenerateDURCancelAudit(criteria == null ? Guid.Empty : criteria.PersonId, cause, causeText, reasonText, transactionId);
        }

        /// <summary>
        /// Create a DUR cancel audit
        /// </summary>
        /// <param name="personId">Person id</param>
        /// <param name="allergyId">Allergy id</param>
        /// <param name="reasonText">Reason for cancel</param>
        /// <param name="transactionId">Transaaction id</param>
        /// <returns>Audit id</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid CreateDURAllergyCancelAudit(Guid personId, String allergyId, String reasonText, Guid transactionId)
        {
            // The allergy id serves as both the cause and the cause text of the cancel entry.
            return GenerateDURCancelAudit(personId, allergyId, allergyId, reasonText, transactionId);
        }


        /// <summary>
        /// Create a DUR cancel audit
        /// </summary>
        /// <param name="personId">Person id</param>
        /// <param name="icd9Code">ICD 9 code</param>
        /// <param name="reasonText">Reason for cancel</param>
        /// <param name="transactionId">Transaaction id</param>
        /// <returns>Audit id</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid CreateDURDiagnosisCancelAudit(Guid personId, String icd9Code, String reasonText, Guid transactionId)
        {
            // The ICD code serves as both the cause and the cause text of the cancel entry.
            return GenerateDURCancelAudit(personId, icd9Code, icd9Code, reasonText, transactionId);
        }


        /// <summary>
        /// Used to create a summary audit record from the DUR problem list.
        /// </summary>
        /// <param name="problemList">DUR Warnings</param>
        /// <param name="transactionId">Transaction id for all audits</param>
        /// <returns>DUR Audit Information</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList, Guid transactionId)
        {
            var durAudit = new DURAuditInformation();

            //Generate a new Audit Id
            Guid auditId = Guid.NewGuid();
            int auditMask = 0;

            foreach (var problem in problemList)
            {
                // auditMask is the sum of each problem's WarningType value, so it reflects counts
                // as well as types: two problems of the same type add that value twice. An empty
                // list gives mask 0 and still produces a new audit id.
                auditMask += (int)problem.WarningType;
            }

            // Save audit entry
            SaveDURAudit(problemList, auditId, transactionId);

            // Every problem is saved under auditId before the id and mask are returned.
            // problemList is enumerated twice, once for the mask and once for saving.
            durAudit.AuditId = auditId;
            durAudit.AuditMask = auditMask;
            return durAudit;

        }

        /// <summary>
        /// Checks the medication against the patient's allergies.
        /// </summary>
        /// <param name="criteria">DURCriteria</param>
        /// <param name="prefs">DURPreferences</param>
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        private IEnumerable<DrugInteractionProblem> PerformDrugToAllergyCheck(DURCriteria criteria, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<DrugAllergyMaster> ingredientDAMList = null;
            IEnumerable<DrugAllergyMaster> medicationDAMList = null;
            IEnumerable<DrugAllergyMaster> patientAllergyDAMList = null;

            using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
            {
                // Builds the drug's ingredient list from the cached list tables. Each
                // ingredient-to-list entry whose ListSequenceNumber equals the drug's HiclSeqNo is
                // joined to its ingredient code, giving a sequence number and root. The query is
                // deferred: it runs when the loop below enumerates it and reads Lists, not durdt.
                ingredientDAMList = (from a in Lists.IngredientToListEntries
                                     where a.ListSequenceNumber == criteria.HiclSeqNo
                                     join b in Lists.IngredientCodes on a.IngredientCodeSequenceNumber equals b.SequenceNumber into temp
                                     from c in temp.DefaultIfEmpty()
                                     select new DrugAllergyMaster { HicSeqn = c.SequenceNumber, HicRoot = c.IngredientCodeRoot });

                // These two lists feed Drug2AllergyCheck at the end: the medication's allergy
                // entries and the patient's allergy entries.
                medicationDAMList = durdt.GetMedicationDAMList(criteria.HiclSeqNo);
                patientAllergyDAMList = durdt.GetPatientAllergyDAMList(criteria.PersonId);
            }

            if (ingredientDAMList != null)
            {
                IEnumerable<PatientAllergyListing> allergyList = null;

                using (var padt = CreateService<IPatientAllergyDataAccess>())
                {
                    allergyList = padt.Get(criteria.PersonId);
                }

                foreach (DrugAllergyMaster dam in ingredientDAMList)
                {
                    // Active allergies are those unresolved (MinValue), resolved on a later day,
                    // or resolved today when IncludeStoppedToday is set. The filter is rebuilt for
                    // every ingredient over the same allergyList.
                    var activeAllergies = allergyList.Where(pa => pa.DateResolved == DateTime.MinValue ||
                        (pa.DateResolved.Date > DateTime.Now.Date && !prefs.IncludeStoppedToday || pa.DateResolved >= DateTime.Now.Date && prefs.IncludeStoppedToday));

                    foreach (PatientAllergyListing allergy in activeAllergies)
                    {
                        // An allergy matches an ingredient when its id text equals the
                        // ingredient's sequence number or root written as a string. Only allergies
                        // with type id 1 are considered.
                        if (!string.IsNullOrEmpty(allergy.AllergyId) &&
                            (allergy.AllergyId == dam.HicSeqn.ToString() || allergy.AllergyId == dam.HicRoot.ToString()) &&
                            allergy.AllergyTypeId == 1)
                        {
                            dam.AllergyId = allergy.AllergyId;
                            dam.Description = allergy.Description;
                        }
                    }
                }
            }
            else
            {
                // This fallback reports the medication itself with severity -1.
                // CreateDrugToAllergyProblem then uses the drug name as the warning detail, and -1
                // passes its threshold unless the chosen allergy level is below -1.
                string medName = criteria.GenericIndicator ? criteria.GenericName : criteria.BrandName;
                var dam = new DrugAllergyMaster();
                dam.AllergyId = criteria.HiclSeqNo.ToString();
                dam.Description = medName;
                CreateDrugToAllergyProblem(-1, dam, prefs, ref pList, true);
            }

            // Apart from the fallback above, drug-to-allergy problems come from this call. Patient
            // allergy entries are compared with the medication's entries, and isDrugToAllergy true
            // makes each problem's Cause the allergy id.
            Drug2AllergyCheck(patientAllergyDAMList, medicationDAMList, prefs, ref pList, prefs.IncludeStoppedToday, true);

            return pList;
        }

        /// <summary>
        /// Checks the patient's allergies against the patient's current medications.
        /// </summary>
        /// <param name="criteria">Allergy criteria list</param>
        /// <param name="prefs">DURPreferences</param>
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformAllergyToDrugCheck(IEnumerable<DURAllergyCriteria> criteria, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();

            foreach (DURAllergyCriteria allergyCriteria in criteria)
            {
                int allergyId = 0;
                // Only allergies whose id parses as an integer and whose type id is 1 or 3 are
                // checked; others are skipped without a problem. The parsed number is the lookup
                // key.
                if (int.TryParse(allergyCriteria.AllergyId, out allergyId) &&
                    (allergyCriteria.AllergyTypeId == 1 || allergyCriteria.AllergyTypeId == 3))
                {
                    IEnumerable<DrugAllergyMaster> damList = null;

                    using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
                    {
                        damList = durdt.GetAllergyToDrugInteractions(allergyId);

                        // When the interaction table has no rows for the allergy, the patient's
                        // own allergy entries with this id are used instead. This lets an allergy
                        // without reference rows still be compared.
                        if (damList == null || damList.Count() == 0)
                        {
                            damList = durdt.GetPatientAllergyDAMList(allergyCriteria.PersonId).Where(a => a.AllergyId == allergyId.ToString());
                        }
                    }

                    if (damList != null)
                    {
                        // Each criteria item is compared against all current medications of its
                        // own person. Results go into the shared pList, whose duplicate test keeps
                        // out repeats across items.
                        AllergyToDrugCheck(allergyCriteria.PersonId, damList, prefs, ref pList, prefs.IncludeStoppedToday);
                    }
                }
            }

            // When this universal flag is on, the unverified-drug alerts for the first criteria
            // item's person are appended. criteria must then hold at least one item, since First()
            // throws on an empty sequence. PerformUDMCheck does not read its null criteria
            // argument.
            if (PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.CHECK_UNVERIFIED_DRUGS))
            {
                IEnumerable<PatientMedication> patientMedications = null;
                using (var pmdt = CreateService<IPatientMedicationDataAccess>())
                {
                    patientMedications = pmdt.Get(criteria.First().PersonId);
                }

                var udmList = PerformUDMCheck(null, prefs, patientMedications);

                if (udmList != null && udmList.Any())
                {
                    pList.AddRange(udmList);
                }
            }

            return pList;
        }

        /// <summary>
        /// Checks the medication against the patient's current medications.
        /// </summary>
        /// <param name="criteria">DURCriteria</param>
        /// <param name="prefs">DURPreferences</param>
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformDrugToDrugCheck(DURCriteria criteria, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<DrugInteraction> interactionList = null;
            IDictionary<String, String> clinicalEffectCodes = null;

            using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
            {
                if (criteria.reprndc_ind)
                {
                    // The HICL query also receives the enterprise id and IncludeStoppedToday,
                    // while the GCN query receives only person and GCN. Both results pass through
                    // the stop-date filter below.
                    interactionList = durdt.GetPatientDrugInteractionListByHiclSeqNo(criteria.PersonId.ToString(), base.Session.EnterpriseId, criteria.HiclSeqNo, prefs.IncludeStoppedToday);
                }
                else
                {
                    interactionList = durdt.GetPatientDrugInteractionList(criteria.PersonId, criteria.GcnSeqNo);
                }

                // The clinical-effect code table is loaded once per check and passed to every
                // CreateDrugToDrugProblem call, which uses it to word the actions.
                clinicalEffectCodes = durdt.GetClinicalEffectCodes();
            }

            if (interactionList != null)
            {
                interactionList = interactionList.Where(d => d.DateStopped == DateTime.MinValue ||
                    d.DateStopped.Date > DateTime.Now.Date && !prefs.IncludeStoppedToday ||
                    d.DateStopped.Date >= DateTime.Now.Date && prefs.IncludeStoppedToday);

                // The threshold preferences are read again here. prefs supplies only
                // IncludeStoppedToday and TextRequiredForDrug to this loop.
                var durPrefs = GetDURPreferences();

                foreach (DrugInteraction drugInteraction in interactionList)
                {
                    CreateDrugToDrugProblem(drugInteraction, ref pList, prefs.TextRequiredForDrug, clinicalEffectCodes, durPrefs);
                }
            }
            return pList;
        }

        /// <summary>
        /// Checks the medication against the patient's diagnoses.
        /// </summary>
        /// <param name="criteria">DURCriteria</param>
        /// <param name="prefs">DURPreferences</param>
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        private IEnumerable<DrugInteractionProblem> PerformContraindicationsCheck(DURCriteria criteria, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();

            if (prefs.CheckContraindications)
            {
                IEnumerable<Contraindication> contraList = null;
                IEnumerable<PatientDiagnosis> patDiagList = null;

                using (var pddt = CreateService<IPatientDiagnosisDataAccess>())
                {
                    patDiagList = pddt.Get(criteria.PersonId);
                }

                // The contraindication lookup runs only when the patient has at least one
                // diagnosis. With none, there is no reference query and no problem.
                if (patDiagList.Any())
                {
                    using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
                    {
                        if (criteria.reprndc_ind)
                        {
                            contraList = durdt.GetByPatientIDAndHiclSeqNo(criteria.PersonId.ToString(), base.Session.EnterpriseId, criteria.HiclSeqNo, prefs.IncludeStoppedToday);
                        }
                        else
                        {
                            contraList = durdt.GetByPatientIdAndNewDiagnosis(criteria.PersonId, criteria.GcnSeqNo.ToString(), criteria.NdcId);
                        }
                    }

                    if (contraList != null)
                    {
                        contraList = contraList.Where(m => m.EndDate == DateTime.MinValue ||
                            m.EndDate.Date >= DateTime.Now.Date && prefs.IncludeStoppedToday ||
                            m.EndDate.Date > DateTime.Now.Date && !prefs.IncludeStoppedToday);

                        foreach (Contraindication contraindication in contraList)
                        {
                            // SelectedGeneric carries the generic-or-brand choice to
                            // GenerateWarning, which uses it to name the drug in the detail text.
                            contraindication.SelectedGeneric = criteria.GenericIndicator;
                            CreateContraIndicationProblem(contraindication, criteria, patDiagList, prefs, ref pList);
                        }
                    }
                }
            }
            return pList;
        }

        /// <summary>
        /// Checks all medications against a patient diagnosis.
        /// </summary>
        /// <param name="patientDiagnosis">The patient diagnosis</param>
        /// <param name="prefs">DURPreferences</param>
        /// <returns>List of DrugInteraction problems</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> PerformContraindicationsCheckForAllMeds(PatientDiagnosis patientDiagnosis, DURPreferences prefs)
        {
            var pList = new List<DrugInteractionProblem>();
            IEnumerable<Contraindication> contraList = null;

            using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
            {
                // All current medications of the person are checked against the single diagnosis
                // code in one query.
                contraList = durdt.GetByDiagnosisCode(patientDiagnosis.PersonId, patientDiagnosis.IcdCodeId);

                // Uses the same active rule by end date as the other checks: rows ending today
                // survive only with IncludeStoppedToday.
                contraList = contraList.Where(c => c.EndDate == DateTime.MinValue ||
                    c.EndDate.Date >= DateTime.Now.Date && prefs.IncludeStoppedToday ||
                    c.EndDate.Date > DateTime.Now.Date && !prefs.IncludeStoppedToday);

                if (contraList != null)
                {
                    foreach (Contraindication contraindication in contraList)
                    {
                        // The new diagnosis's Description is used as the diagnosis text in the
                        // warning; the patient's diagnosis list is not consulted.
                        CreateContraIndicationProblem(contraindication, prefs, patientDiagnosis.Description, ref pList);
                    }
                }
            }
            return pList;
        }

        #endregion

        

        #region Private Methods

        /// <summary>
        /// Returns true when any medication shares the criteria's GCN sequence number, without
        /// looking at stop dates or unique ids.
        /// </summary>
        private bool IsDuplicateMedication(IEnumerable<PatientMedication> medicationList, DURCriteria criteria)
        {
            var medItem = medicationList.Where(s => s.GCN_SeqNo == criteria.GcnSeqNo);

            if (medItem != null && medItem.Count() > 0)
            {
                // if we found our medication already in the patients list, then it is a duplicate
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a duplicate medication warning
        /// </summary>
        /// <param name="patMedItem">Patient Medication</param>
        /// <param name="criteria">DURCriteria</param>
        /// <param name="interactionProblemList">problem list created</param>
        /// <param name="textRequiredForDuplicateMedication">should a comment be required when overriding</param>
        private void CreateDuplicateMedProblem(PatientMedication patMedItem, DURCriteria criteria, ref List<DrugInteractionProblem> interactionProblemList, bool textRequiredForDuplicateMedication)
        {
            // Duplicate problems always carry Serious severity. The cause is the existing
            // medication's GCN number, and the cause text is its selected name.
            var dip = new DrugInteractionProblem();
            dip.Description = Resources.DUR_DESC_DUPLICATE;
            dip.IsRequired = textRequiredForDuplicateMedication;
            dip.Cause = patMedItem.GCN_SeqNo.ToString();
            dip.CauseText = patMedItem.IsGenericSelected ? patMedItem.GenericName : patMedItem.BrandName;
            dip.Warning = Resources.DUR_DESC_DUPLICATE;
            dip.WarningType = WarningType.DrugDuplicate;
            dip.EventType = EventType.DrugDuplicate;
            dip.SeverityLevel = (int)DURSeverityLevels.Serious;
            dip.SeverityDescription = Resources.INTERACTIONS_SEVERE;
            // Names the drug in the detail. When generic was chosen it uses the criteria's generic
            // name, falling back to the stored medication's generic name if that is empty.
            // Otherwise it uses "Brand (Generic)" from the criteria; for example, brand X and
            // generic y give "X (y)".
            String warningDetail = String.Format(Resources.DUR_WARNING_DETAIL_DUPLICATE, (criteria.GenericIndicator ? (!String.IsNullOrEmpty(criteria.GenericName) ? criteria.GenericName : patMedItem.GenericName) : criteria.BrandName + " (" + criteria.GenericName + ")"));
            dip.WarningDetail = warningDetail;

            if (!IsDuplicateProblem(interactionProblemList, dip))
            {
                interactionProblemList.Add(dip);

            }
        }

        /// <summary>
        /// Builds an unverified-drug alert at the given severity, and every caller in this class
        /// passes 0. A null NDC is stored as cause "0". SeverityDescription is filled only for the
        /// three named levels; any other value leaves it as constructed.
        /// </summary>
        private void CreateUDMAlert(int severityLevel, String ndc, String medName, ref List<DrugInteractionProblem> interactionProblemList)
        {
            var dip = new DrugInteractionProblem();
            var warningDetail = String.Format(Resources.DUR_WARNING_DETAIL_UDM, medName);


            dip.SeverityLevel = severityLevel;
            dip.Cause = ndc == null ? "0" : ndc;
            dip.CauseText = medName;
            dip.WarningType = WarningType.UDMAlert;
            dip.EventType = EventType.UDMAlert;
            dip.Warning = Resources.DUR_WARNING_UDM;
            dip.Description = Resources.DUR_DESC_UDM;
            dip.IsRequired = false;
            dip.WarningDetail = warningDetail;
            switch (dip.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    dip.SeverityDescription = Resources.INTERACTIONS_CONTRAINDICATED;
                    break;
                case (int)DURSeverityLevels.Serious:
                    dip.SeverityDescription = Resources.INTERACTIONS_SEVERE;
                    break;
                case (int)DURSeverityLevels.Moderate:
                    dip.SeverityDescription = Resources.INTERACTIONS_MODERATE;
                    break;
                default:
                    break;
            }

            if (!IsDuplicateProblem(interactionProblemList, dip))
            {
                interactionProblemList.Add(dip);
            }
        }


        /// <summary>
        /// Same shape as the UDM alert, but for an allergy listing. The cause is the allergy id,
        /// and the level labels come from the allergy-specific resources.
        /// </summary>
        private void CreateUDAAlert(int severityLevel, PatientAllergyListing pa, ref List<DrugInteractionProblem> interactionProblemList)
        {
            var dip = new DrugInteractionProblem();
            var warningDetail = String.Format(Resources.DUR_WARNING_DETAIL_UDA, pa.Description);


            dip.SeverityLevel = severityLevel;
            dip.Cause = pa.AllergyId;
            dip.CauseText = pa.Description;
            dip.WarningType = WarningType.UDAAlert;
            dip.EventType = EventType.UDAAlert;
            dip.Warning = Resources.DUR_WARNING_UDA;
            dip.Description = Resources.DUR_DESC_UDA;
            dip.IsRequired = false;
            dip.WarningDetail = warningDetail;
            switch (dip.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    dip.SeverityDescription = Resources.INTERACTIONS_INGREDIENTS;
                    break;
                case (int)DURSeverityLevels.Serious:
                    dip.SeverityDescription = Resources.INTERACTIONS_SPECIFIC;
                    break;
                case (int)DURSeverityLevels.Moderate:
                    dip.SeverityDescription = Resources.INTERACTIONS_CROSS_SENSITIVITY;
                    break;
                default:
                    break;
            }

            if (!IsDuplicateProblem(interactionProblemList, dip))
            {
                interactionProblemList.Add(dip);
            }
        }

        /// <summary>
        /// Alert for an ineffective-medication allergy row. The detail shows the allergy comment
        /// and the onset date through ToShortDateString, which follows the current culture.
        /// </summary>
        private void CreateIneffectiveMedAlert(int severityLevel, PatientAllergy pa, ref List<DrugInteractionProblem> interactionProblemList)
        {
            var dip = new DrugInteractionProblem();
            var warningDetail = String.Format(Resources.DUR_WARNING_DETAIL_INEFFECTIVE, pa.AllergyComment, pa.DateOnset.ToShortDateString());


            dip.SeverityLevel = severityLevel;
            dip.Cause = pa.AllergyId;
            dip.CauseText = String.Format(Resources.DUR_CAUSE_TEXT_INEFFECTIVE,pa.AllergyComment);
            dip.WarningType = WarningType.IneffectiveMedAlert;
            dip.EventType = EventType.IneffectiveMedAlert;
            dip.Warning = Resources.DUR_WARNING_INEFFECTIVE;
            dip.Description = Resources.DUR_DESC_INEFFECTIVE;
            dip.IsRequired = false;
            dip.WarningDetail = warningDetail;
            switch (dip.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    dip.SeverityDescription = Resources.INTERACTIONS_CONTRAINDICATED;
                    break;
                case (int)DURSeverityLevels.Serious:
                    dip.SeverityDescription = Resources.INTERACTIONS_SEVERE;
                    break;
                case (int)DURSeverityLevels.Moderate:
                    dip.SeverityDescription = Resources.INTERACTIONS_MODERATE;
                    break;
                default:
                    break;
            }

            if (!IsDuplicateProblem(interactionProblemList, dip))
            {
                interactionProblemList.Add(dip);
            }

        }

        /// <summary>
        /// Produce a pediatric precaution alert in the DUR
        /// </summary>
        /// <param name="precaution">Precaution object</param>
        /// <param name="criteria">criteria object</param>
        /// <param name="prefs">preferences object</param>
        /// <param name="interactionProblemList">list of existing DDI problems</param>
        private void CreatePediatricPrecautionAlert(PediatricPrecaution precaution, DURCriteria criteria, DURPreferences prefs, ref List<DrugInteractionProblem> interactionProblemList)
        {
            // The cause is the GCN sequence number even when the precaution was looked up by HICL
            // number.
            DrugInteractionProblem dip = new DrugInteractionProblem();
            dip.SeverityLevel = precaution.SeverityLevel;
            dip.Cause = criteria.GcnSeqNo.ToString();
            dip.CauseText = criteria.GenericIndicator ? criteria.GenericName : criteria.BrandName;
            dip.IsRequired = false;
            dip.WarningType = WarningType.PediatricPrecaution;
            dip.EventType = EventType.PediatricPrecaution;
            dip.Description = Resources.DUR_DESC_PED_PRECAUTION;

            StringBuilder warning = new StringBuilder();
            // The severity picks both the warning opening and the label. Levels outside the three
            // named ones get the default opening and no SeverityDescription.
            switch (precaution.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    warning.Append(Resources.DUR_WARNING_PED_PRECAUTION_SL_1);
                    dip.SeverityDescription = Resources.PRECAUTIONS_CONTRAINDICATIONS;
                    break;
                case (int)DURSeverityLevels.Serious:
                    warning.Append(Resources.DUR_WARNING_PED_PRECAUTION_SL_2);
                    dip.SeverityDescription = Resources.PRECAUTIONS_SEVERE;
                    break;
                case (int)DURSeverityLevels.Moderate:
                    warning.Append(Resources.DUR_WARNING_PED_PRECAUTION_SL_3);
                    dip.SeverityDescription = Resources.PRECAUTIONS_MANAGEMENT_MONITORING;
                    break;
                default:
                    warning.Append(Resources.DUR_WARNING_PED_PRECAUTION_SL_DEFAULT);
                    break;
            }

            // Chooses the unit for the age range; GetAgeInMonths and GetAgeInYears return nonzero
            // only near whole months or years. MinAge 0, MaxAge 180 gives months 0 to 6. MinAge
            // 30, MaxAge 730 gives 1 month to 2 years. MinAge 0, MaxAge 365 has no whole month
            // (365 % 30 = 5) but 1 year, so years 0 to 1. MinAge 0, MaxAge 20 falls to days.
            if ((GetAgeInMonths(precaution.MinAge) >= 0) && (GetAgeInMonths(precaution.MaxAge) > 0) &&
                (GetAgeInYears(precaution.MinAge) == 0) && (GetAgeInYears(precaution.MaxAge) <= 1))
            {
                warning.Append(String.Format(Resources.DUR_WARNING_PED_PRECAUTION_END_MM,
                    GetAgeInMonths(precaution.MinAge),
                    GetAgeInMonths(precaution.MaxAge)));
            }
            else if ((GetAgeInMonths(precaution.MinAge) > 0) &&
                (GetAgeInYears(precaution.MinAge) == 0) && (GetAgeInYears(precaution.MaxAge) > 1))
            {
                warning.Append(String.Format(Resources.DUR_WARNING_PED_PRECAUTION_END_MY,
                    GetAgeInMonths(precaution.MinAge),
                    GetAgeInYears(precaution.MaxAge)));
            }
            else if ((GetAgeInYears(precaution.MinAge) >= 0) && (GetAgeInYears(precaution.MaxAge) > 0))
            {
                warning.Append(String.Format(Resources.DUR_WARNING_PED_PRECAUTION_END_YY,
                    GetAgeInYears(precaution.MinAge),
                    GetAgeInYears(precaution.MaxAge)));
            }
            else
            {
                warning.Append(String.Format(Resources.DUR_WARNING_PED_PRECAUTION_END_DD,
                    precaution.MinAge,
                    precaution.MaxAge));
            }

            dip.Warning = warning.ToString();
            dip.WarningDetail = precaution.Precaution;
            // The pediatric threshold is applied after the problem is fully built. A problem that
            // fails it is dropped below and never reaches the list.
            dip.Display = Display(precaution, prefs.UsePediatricPrecautionsLevel, prefs.PediatricPrecautionLevelDefault, prefs.PediatricPrecautionLevel);

            if (!IsDuplicateProblem(interactionProblemList, dip) && dip.Display)
            {
                // Need to check if this is a duplicate before adding to list
                interactionProblemList.Add(dip);
            }
        }

        /// <summary>
        /// Create a geriatric precaution alert in the DUR
        /// </summary>
        /// <param name="precaution">Precaution object</param>
        /// <param name="criteria">criteria object</param>
        /// <param name="prefs">preferences object</param>
        /// <param name="interactionProblemList">list of existing DDI problems</param>
        private void CreateGeriatricPrecautionAlert(GeriatricPrecaution precaution, DURCriteria criteria, DURPreferences prefs, ref List<DrugInteractionProblem> interactionProblemList)
        {
            // Builds a geriatric problem whose warning lists the affected organ systems separated
            // by commas. SeverityLevel is taken from the precaution.
            DrugInteractionProblem dip = new DrugInteractionProblem();
            dip.SeverityLevel = precaution.SeverityLevel;
            dip.Cause = criteria.GcnSeqNo.ToString();
            dip.CauseText = criteria.GenericIndicator ? criteria.GenericName : criteria.BrandName;
            dip.Description = Resources.DUR_DESC_GER_PRECAUTION;
            dip.IsRequired = false;
            dip.WarningType = WarningType.GeriatricPrecaution;
            dip.EventType = EventType.GeriatricPrecaution;

            string med = criteria.GenericIndicator ? criteria.GenericName : criteria.BrandName;
            StringBuilder warning = new StringBuilder();

            // Only the Contraindicated and Serious levels get a drug-specific opening and a label.
            // Other levels use the default opening with the numeric level inserted.
            switch (precaution.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    warning.Append(String.Format(Resources.DUR_WARNING_GER_PRECAUTION_SL_1, med));
                    dip.SeverityDescription = Resources.PRECAUTIONS_CONTRAINDICATIONS;
                    break;
                case (int)DURSeverityLevels.Serious:
                    warning.Append(String.Format(Resources.DUR_WARNING_GER_PRECAUTION_SL_2, med));
                    dip.SeverityDescription = Resources.PRECAUTIONS_SEVERE;
                    break;
                default:
                    warning.Append(String.Format(Resources.DUR_WARNING_GER_PRECAUTION_SL_DEFAULT, precaution.SeverityLevel.ToString()));
                    break;
            }

            warning.Append("\n");
            // Each flagged organ system is appended followed by ", " and the trailing pair is
            // trimmed below. For example, renal and hepatic flags give "<renal>, <hepatic>.".
            warning.Append(Resources.DUR_WARNING_GER_PRECAUTION_ORGAN_SYSTEM);

            // what organs does this medication affect
            if (precaution.RenalIndicator)
            {
                warning.Append(Resources.DUR_WARNING_GER_PRECAUTION_RNL);
                warning.Append(", ");
            }
            if (precaution.HepaticIndicator)
            {
                warning.Append(Resources.DUR_WARNING_GER_PRECAUTION_HEP);
                warning.Append(", ");
            }
            if (precaution.CardiovascularIndicator)
            {
                warning.Append(Resources.DUR_WARNING_GER_PRECAUTION_CARD);
                warning.Append(", ");
            }
            if (precaution.PulmonaryIndicator)
            {
                warning.Append(Resources.DUR_WARNING_GER_PRECAUTION_PULM);
                warning.Append(", ");
            }
            if (precaution.NeurologicIndicator)
            {
                warning.Append(Resources.DUR_WARNING_GER_PRECAUTION_NEUR);
                warning.Append(", ");
            }
            if (precaution.EndocrineIndicator)
            {
                warning.Append(Resources.DUR_WARNING_GER_PRECAUTION_END);
                warning.Append(", ");
            }
            // get rid of that last comma and space
            if (warning.ToString().Substring(warning.Length - 2, 1) == ",")
            warning.Remove(warning.Length -2, 2);
            // The trim before this line only fires when the second-to-last character is a comma,
            // which holds after any organ system was appended. With no flags, the period follows
            // the heading text directly.
            warning.Append(".");

            dip.Warning = warning.ToString();
            dip.WarningDetail = precaution.Comment;
            // Shown when the precaution's level is at most the universal default level (flag true)
            // or the user's level (flag false).
            dip.Display = Display(precaution, prefs.UseGeriatricPrecautionsLevel, prefs.GeriatricPrecautionLevelDefault, prefs.GeriatricPrecautionLevel);

            if (!IsDuplicateProblem(interactionProblemList, dip) && dip.Display)
            {
                // Need to check if this is a duplicate before adding to list
                interactionProblemList.Add(dip);
            }
        }

        /// <summary>
        /// Converts days to months only when the value is within a day of a multiple of 30
        /// (remainder 0 or 29). For example, 60 gives 2, 59 gives round(1.97) = 2, 45 gives 0 and
        /// 29 gives 0. A result of 0 therefore means either under a month or not a whole month.
        /// </summary>
        private int GetAgeInMonths(int ageInDays)
        {
            if (ageInDays >= 30)
            {
                if ((ageInDays % 30) == 0 || (ageInDays % 30) == 29)
                {
                    return (int)Math.Round((double)ageInDays / 30d);
                }
            }
            return 0;
        }

        /// <summary>
        /// Applies the same rule for 365-day years (remainder 0 or 364). For example, 730 gives 2,
        /// 729 gives 2, 400 gives 0 and 364 gives 0.
        /// </summary>
        private int GetAgeInYears(int ageInDays)
        {

            if (ageInDays >= 365)
            {
                if ((ageInDays % 365) == 0 || (ageInDays % 365) == 364)
                {
                    return (int)Math.Round((double)ageInDays / 365d);
                }
            }

            return 0;
        }



        /// <summary>
        /// Create resolve entries in the database to create a paper trail for any warnings
        /// that the user has verified and wants to document,
        /// this method loops through the list and passes off each item to a process
        /// that inserts a DUR audit record
        /// </summary>
        /// <param name="dipList">
        /// The DUR interaction problem list, with the parameters for every
        /// audit that the users wants to ignore.
        /// </param>
        /// <param name="auditId">AuditId that should be used to store the audit.</param>
        /// <param name="transactionId">Transaction id for all Dur Audits.</param>
        /// <returns>A success value indicating whether the list was saved or not.</returns>
        private bool SaveDURAudit(IEnumerable<DrugInteractionProblem> dipList, Guid auditId, Guid transactionId)
        {

            // A separate data-access object is created and disposed for each problem, and all rows
            // share auditId and transactionId. The method returns true whenever the loop finishes;
            // an exception from AddMedDURAudit propagates to the caller.
            foreach (DrugInteractionProblem dip in dipList)
            {
                using (IDrugUtilizationReviewDataAccess durdt = CreateService<IDrugUtilizationReviewDataAccess>())
                {
                    durdt.AddMedDURAudit(dip, auditId, transactionId);
                }
            }

            return true;
        }

        /// <summary>
        /// Create resolve entries in the database to create a paper trail for any warnings
        /// that the user has verified and wants to document,
        /// this method takes the dip, and saves its off to the database
        /// </summary>
        /// <param name="personId">Pair of person id</param>
        /// <param name="cause">cause of the audit entry</param>
        /// <param name="causeText">description for the cause</param>
        /// <param name="reasonText">why this entry was canceled</param>
        /// <param name="transactionId">Transaction id for all dur audits</param>
        /// <returns>Audit id</returns>
        private Guid GenerateDURCancelAudit(Guid personId, String cause, String causeText, String reasonText, Guid transactionId)
        {
            DrugInteractionProblem problem = new DrugInteractionProblem();

            // A cancellation entry is marked required and displayed. It carries the reason as
            // OverrideText and the session user as creator.
            problem.IsRequired = true;
            problem.Display = true;
            problem.Warning = "Rx Cancelled in DUR";
            problem.EventType = EventType.DURCancelled;
            problem.Cause = cause;
            problem.CauseText = causeText;
            problem.OverrideText = reasonText;
            problem.CreatedBy = base.Session.UserId;

            List<DrugInteractionProblem> dipList = new List<DrugInteractionProblem>();
            dipList.Add(problem);

            // The audit id is the person id when one is given, so every cancel audit for the same
            // person reuses that id. Only Guid.Empty gets a new random id.
            Guid auditId = personId;

            if (auditId == Guid.Empty)
            {
                auditId = Guid.NewGuid();
            }

            SaveDURAudit(dipList, auditId, transactionId);

            return auditId;
        }

        /// <summary>
        /// CreateDrugToAllergyProblem - Creation occurs when allergy information exists for the patient
        /// </summary>
        /// <param name="severityLevel">The severity level for the warning.</param>
        /// <param name="prefs">The DURPreferences.</param>
        private void CreateDrugToAllergyProblem(int severityLevel, DrugAllergyMaster dam, DURPreferences prefs, ref List<DrugInteractionProblem> interactionProblemList, bool isDrugToAllergy)
        {
            DrugInteractionProblem dip = new DrugInteractionProblem();
            dip.SeverityLevel = severityLevel;
            dip.IsRequired = prefs.TextRequiredForAllergy;


            // isDrugToAllergy decides the cause and all the wording. True uses the allergy id as
            // cause and the allergy or intolerance texts, where Intolerance "Y" picks the
            // intolerance variant. False uses the description as cause and the allergy-to-drug
            // texts.
            if (isDrugToAllergy)
            {
                dip.Cause = dam.AllergyId;
            }
            else
            {
                dip.Cause = dam.Description;
            }

            dip.WarningType = (WarningType.DrugAllergy);
            dip.EventType = EventType.DrugAllergy;

            if (isDrugToAllergy)
            {
                dip.Warning = String.Format(Resources.DUR_WARNING_DETAIL_DRUG_TO_ALLERGY, dam.Intolerance == "Y" ? Resources.INTOLERANCE_TEXT : Resources.ALLERGY_TEXT_DUR, dam.Description);
            }
            else
            {
                dip.Warning = String.Format(Resources.DUR_WARNING_ALLERGY_TO_DRUG, dam.Description == null ? String.Empty : "- " + dam.Description);
            }
            dip.OverrideText = String.Empty;

            if (isDrugToAllergy)
            {
                dip.Description = dam.Intolerance == "Y" ? String.Format(Resources.INTOLERANCE, (dam.Description == null ? String.Empty : dam.Description)) : String.Format(Resources.ALLERGY_TEXT, dam.Description == null ? String.Empty : dam.Description);
                // Appends the recorded reactions to the description, or the unspecified text when
                // reactions are empty.
                dip.Description = dip.Description + " : " + String.Format(Resources.REACTION, string.IsNullOrEmpty(dam.reactions) ? Resources.UNSPECIFIED : dam.reactions) ;
            }
            else
            {
                dip.Description = String.Format(Resources.DUR_WARNING_DETAIL_ALLERGY_TO_DRUG, dam.Description);
            }


            // -1 marks the fallback from PerformDrugToAllergyCheck: the drug name becomes the
            // detail instead of a severity text.
            if (severityLevel == -1)
            {
                dip.WarningDetail = dam.Description;
            }
            else
            {
                if (isDrugToAllergy)
                {
                    switch ((DURSeverityLevels)severityLevel)
                    {
                        case DURSeverityLevels.Contraindicated:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_SEV_1;
                            break;
                        case DURSeverityLevels.Serious:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_SEV_2;
                            break;
                        case DURSeverityLevels.Moderate:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_SEV_3;
                            break;
                        case DURSeverityLevels.Default:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_DEFAULT;
                            break;
                        default:
                            break;
                    }

                }
                else
                {
                    switch ((DURSeverityLevels)severityLevel)
                    {
                        case DURSeverityLevels.Contraindicated:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_SEV_1;
                            break;
                        case DURSeverityLevels.Serious:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_SEV_2;
                            break;
                        case DURSeverityLevels.Moderate:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_SEV_3;
                            break;
                        case DURSeverityLevels.Default:
                            dip.WarningDetail = Resources.DUR_DESC_DRUG_TO_ALLERGY_DEFAULT;
                            break;
                        default:
                            break;
                    }                
                }

            }
            // CauseText is always empty for allergy problems, so IsDuplicateProblemDUR tells them
            // apart by level, detail, type, warning and description.
            dip.CauseText = string.Empty;

            int severityLevelToUse = 0;


            // The threshold is the universal default allergy level when the flag is set, otherwise
            // the user's level. A problem is kept when its level does not exceed it. For example,
            // threshold 2 keeps levels 1, 2 and the -1 fallback, but drops cross-sensitivity level
            // 3.
            severityLevelToUse = prefs.MedAllergyInterLvlDiffused ? prefs.MedAllergyInteractionLevelDefault : prefs.MedAllergyInteractionLevel;

            if (severityLevelToUse >= severityLevel)
            {
                if (!IsDuplicateProblemDUR(interactionProblemList, dip))
                {
                    interactionProblemList.Add(dip);
                }
            }
        }


        /// <summary>
        /// Compares a new allergy's entries with every active medication of the person.
        /// </summary>
        private void AllergyToDrugCheck(Guid personId, IEnumerable<DrugAllergyMaster> checkingDAMList, DURPreferences prefs, ref List<DrugInteractionProblem> drugInteractionProblems, Boolean includeStoppedToday)
        {

            if (checkingDAMList != null)
            {
                DatabaseClient da = null;
                ServerDateTime serverNow = null;
                da = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                try
                {
                    // Today is taken from the database server's clock in the session time zone,
                    // not DateTime.Now. The client is disposed in finally even when reading the
                    // time fails.
                    serverNow = new ServerDateTime(da.TimeZoneDbHelper, da.TimeZoneDbHelper.ServerNow, this.Session.TimeZone);
                }
                finally
                {
                    if (da != null) { da.Dispose(); }
                }


                IEnumerable<PatientMedication> patientMedications = null;
                using (var pdt = CreateService<IPatientMedicationDataAccess>())
                {
                    patientMedications = pdt.Get(personId);
                }

                // This filter compares the StopDate's date with the server date. A stop on a
                // later day passes, and so does a stop today when IncludeStoppedToday is set.
                var patientMedicationList = patientMedications.Where(m => m.StopDate == DateTime.MinValue ||
                   (m.StopDate.Date > serverNow.ServerTime.Date && !includeStoppedToday || m.StopDate.Date >= serverNow.ServerTime.Date && includeStoppedToday));

                // Makes one reference query per active medication. Its allergy entries by HICL
                // number are compared with the allergy's entries, and false makes each problem's
                // Cause the description.
                foreach (var m in patientMedicationList)
                {

                    IEnumerable<DrugAllergyMaster> patientDAMList = null;

                    using (var dt = CreateService<IDrugUtilizationReviewDataAccess>())
                    {
                        patientDAMList = dt.GetDrugToAllergyInteractions(m.HICLSeqNo);
                    }

                    if (patientDAMList != null)
                    {
                        DrugToAllergyCheck(patientDAMList, checkingDAMList, prefs, ref drugInteractionProblems, includeStoppedToday, false);

                    }
                }
            }
        }

        /// <summary>
        /// Keeps, for each entry of the first list, the best match over the second list. A direct
        /// match (same sequence, allergy root equal to the drug sequence, or a drug without
        /// sequence whose root equals the allergy sequence) sets 1 and is never replaced. A group
        /// match sets 2 unless 1 is held, and cross-sensitivity sets 3 only while nothing has
        /// matched. At most one problem per entry is created after the inner loop.
        /// </summary>
        private void DrugToAllergyCheck(IEnumerable<DrugAllergyMaster> patientAllergyDAMList, IEnumerable<DrugAllergyMaster> checkingDAMList, DURPreferences prefs, ref List<DrugInteractionProblem> drugInteractionProblems, Boolean includeStoppedToday, Boolean drugToAllergyCheck)
        {


            // setup the result that we are going to return
            if (patientAllergyDAMList != null && patientAllergyDAMList.Count() > 0 && checkingDAMList != null && checkingDAMList.Count() > 0)
            {
                // Filter out model where allergy end date is set remove all allergies that are past the stop period of time  passed in.
                patientAllergyDAMList = patientAllergyDAMList.Where(pa => pa.DateResolved == DateTime.MinValue ||
                   (pa.DateResolved.Date > DateTime.Now.Date && !includeStoppedToday || pa.DateResolved.Date >= DateTime.Now.Date && includeStoppedToday));

                foreach (DrugAllergyMaster d in patientAllergyDAMList)
                {
                    // warn restarts at 0 for each entry. For example, second-list entries matching
                    // by cross-sensitivity, then group, then cross again give 3, then 2, and end
                    // at 2.
                    int warn = 0;
                    foreach (DrugAllergyMaster d2 in checkingDAMList)
                    {
                        if (d.HicSeqn == d2.HicSeqn || // allergy id is the med
                            d.HicRoot == d2.HicSeqn || // allergy is parent of med
                            ((d2.HicSeqn == 0) && (d.HicSeqn == d2.HicRoot)))  // med is child of allergy
                        {
                            warn = 1; // direct match (0)
                        }
                        else if ((d.AllergyGroup == d2.AllergyGroup) && (warn != 1))
                        {
                            warn = 2; // group match (1)
                        }
                        else if ((d.CrossSensitivity == d2.CrossSensitivity) && (warn == 0))
                        {
                            warn = 3; // cross sensitive 
                        }
                    }

                    if (warn > 0)
                    {                        
                        CreateDrugToAllergyProblem(warn, d, prefs, ref drugInteractionProblems, drugToAllergyCheck);                        
                    }
                }
            }
        }


        /// <summary>
        /// Used to determin the DrugAllergyMaster for a medication in the current patient's found allergies.
        /// </summary>
        /// <param name="patientAllergyDAMList">The patient's allergies</param>
        /// <param name="checkingDAMList">The medication's allergy entries</param>
        /// <param name="prefs">DUR preferences</param>
        /// <param name="drugInteractionProblems">The drug interaction problem list</param>
        /// <param name="includeStoppedToday">Whether allergies resolved today are included</param>
        /// <param name="drugToAllergyCheck">Whether this is a drug to allergy check</param>
        private void Drug2AllergyCheck(IEnumerable<DrugAllergyMaster> patientAllergyDAMList, IEnumerable<DrugAllergyMaster> checkingDAMList, DURPreferences prefs, ref List<DrugInteractionProblem> drugInteractionProblems, Boolean includeStoppedToday, Boolean drugToAllergyCheck)
        {

            // setup the result that we are going to return
            if (patientAllergyDAMList != null && patientAllergyDAMList.Count() > 0 && checkingDAMList != null && checkingDAMList.Count() > 0)
            {
                // Filter out model where allergy end date is set remove all allergies that are past the stop period of time  passed in.
                patientAllergyDAMList = patientAllergyDAMList.Where(pa => pa.DateResolved == DateTime.MinValue ||
                   (pa.DateResolved.Date > DateTime.Now.Date && !includeStoppedToday || pa.DateResolved.Date >= DateTime.Now.Date && includeStoppedToday));

                foreach (DrugAllergyMaster pa in patientAllergyDAMList)
                {
                    // Unlike DrugToAllergyCheck, the level is not ranked and the problem is
                    // created inside the inner loop. Each entry overwrites warn with its own
                    // match, and once set, warn stays above 0 for later entries. For example, a
                    // direct match followed by a group match creates level 1 and then level 2
                    // problems; a non-matching entry repeats the last level, which
                    // IsDuplicateProblemDUR drops.
                    int warn = 0;
                    foreach (DrugAllergyMaster d2 in checkingDAMList)
                    {
                        // The direct match compares the allergy id text with the drug entry's
                        // sequence number or root written as decimal strings.
                        if (pa.AllergyId == d2.HicSeqn.ToString() ||
                            pa.AllergyId == d2.HicRoot.ToString()) //direct match
                        {
                            warn = 1;
                        }
                        else if (pa.AllergyGroup == d2.AllergyGroup) //group match
                        {
                            warn = 2;
                        }
                        else if (pa.CrossSensitivity == d2.CrossSensitivity) //cross sensitive
                        {
                            warn = 3;
                        }

                        if (warn > 0)
                        {
                            CreateDrugToAllergyProblem(warn, pa, prefs, ref drugInteractionProblems, drugToAllergyCheck);
                        }

                    }
                }

            }

        }

        

        /// <summary>
        /// The cause is the interacting drug's GCN number and CauseText its name. The warning
        /// embeds the description, clinical effect and level. Levels outside the four named ones
        /// get the default detail and no SeverityDescription.
        /// </summary>
        private void CreateDrugToDrugProblem(DrugInteraction drugInteraction, ref List<DrugInteractionProblem> interactionProblemList, bool textRequiredForDrugToDrugInteraction, IDictionary<String, String> m_ClinicalEffectCodeXrefList, DURPreferences durPrefs)
        {
            DrugInteractionProblem dip = new DrugInteractionProblem();
            dip.Description = Resources.DUR_DESC_DRUG_TO_DRUG;
            dip.IsRequired = textRequiredForDrugToDrugInteraction;
            dip.Cause = drugInteraction.GCNSeqNo.ToString();
            dip.CauseText = drugInteraction.MedicationName;
            dip.WarningType = (WarningType.DrugDrug);
            dip.EventType = (EventType.DrugDrug);
            dip.SeverityLevel = drugInteraction.Level;
            dip.MonographTitle = drugInteraction.MonographTitle;
            dip.MonographText = drugInteraction.Monograph;
            dip.Warning = String.Format(Resources.DUR_WARNING_DRUG_TO_DRUG, drugInteraction.Description, drugInteraction.ClinicalEffect, drugInteraction.Level);
            String warningDetail = String.Empty;

            switch (dip.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    warningDetail = Resources.DUR_WARNING_DETAIL_DRUG_TO_DRUG_SEV_1;
                    dip.SeverityDescription = Resources.INTERACTIONS_CONTRAINDICATED;
                    break;
                case (int)DURSeverityLevels.Serious:
                    warningDetail = Resources.DUR_WARNING_DETAIL_DRUG_TO_DRUG_SEV_2;
                    dip.SeverityDescription = Resources.INTERACTIONS_SEVERE;
                    break;
                case (int)DURSeverityLevels.Moderate:
                    warningDetail = Resources.DUR_WARNING_DETAIL_DRUG_TO_DRUG_SEV_3;
                    dip.SeverityDescription = Resources.INTERACTIONS_MODERATE;
                    break;
                case (int)DURSeverityLevels.Information:
                    warningDetail = Resources.DUR_WARNING_DETAIL_DRUG_TO_DRUG_SEV_9;
                    break;
                default:
                    warningDetail = Resources.DUR_WARNING_DETAIL_DRUG_TO_DRUG_DEFAULT;
                    break;
            }

            // Get Action from Description and Clinical Effect            
            dip.WarningDetail = String.Format(warningDetail, GetActionString(drugInteraction, m_ClinicalEffectCodeXrefList));

            int severityLevelToUse = 0;

            // The threshold is the universal default drug-interaction level when the flag is set,
            // otherwise the user's level. The problem is kept when its level does not exceed it;
            // for example, threshold 3 drops a level 9 interaction, while the 9 passed in
            // GetDURPreferences keeps it.
            severityLevelToUse = durPrefs.medInterLvlDefuesd ? durPrefs.medInteractionLevelDefault : durPrefs.medInteractionLevel;

            if (severityLevelToUse >= dip.SeverityLevel)
            {
                if (!IsDuplicateProblem(interactionProblemList, dip))
                {
                    interactionProblemList.Add(dip);
                }
            }
        }

        private string GetActionString(DrugInteraction drugInteraction, IDictionary<String, String> m_ClinicalEffectCodeXrefList)
        {
            // Description must contain "/", with the two drugs before and after it. Without a
            // slash, IndexOf returns -1 and Substring(0, -1) throws ArgumentOutOfRangeException.
            int index = drugInteraction.Description.IndexOf("/");
            string csFormer = drugInteraction.Description.Substring(0, index);
            string csLatter = drugInteraction.Description.Substring(index + 1);

            // A single code is built directly. A comma list is built code by code and joined with
            // CRLF, and codes are used exactly as split, so any space after a comma stays part of
            // the dictionary key.
            if (!drugInteraction.ClinicalEffect.Contains(","))
            {
                // The halves are passed in the opposite order to BuildActionString's parameter
                // names, so inside it csFormer holds the text after the slash and csLatter the
                // text before it.
                return BuildActionString(csLatter, csFormer, drugInteraction.ClinicalEffect, m_ClinicalEffectCodeXrefList, drugInteraction.Description);
            }

            String value = string.Empty;

            var split = drugInteraction.ClinicalEffect.Split(new char[] { ',' });
            for (var i = 0; i < split.Length; i++)
            {
                var code = split[i];
                value += BuildActionString(csLatter, csFormer, code, m_ClinicalEffectCodeXrefList, drugInteraction.Description);
                if (i < split.Length - 1)
                {
                    value += "\r\n";
                }
            }


            return value;
        }

        private string BuildActionString(String csFormer, String csLatter, String Code, IDictionary<String, String> m_ClinicalEffectCodeXrefList, String m_Description)
        {
            // Traced for Description "A/B": a code ending in F gives "A - <effect> B.", a code
            // ending in L gives "B - <effect> A.", and any other code gives "A/B - <effect>.".
            // Codes missing from the table read "unspecified clinical effect", capitalised in the
            // last form. Each result ends in CRLF.
            if (Code.EndsWith("F") || Code.EndsWith("L"))
            {
                string actionString = String.Format("{0} - {1} {2}.\r\n",
                    Code.EndsWith("F") ? csLatter : csFormer,
                    m_ClinicalEffectCodeXrefList.ContainsKey(Code) ? m_ClinicalEffectCodeXrefList[Code].ToString() : "unspecified clinical effect",
                    Code.EndsWith("F") ? csFormer : csLatter);

                return actionString;
            }
            return m_Description + " - " + (m_ClinicalEffectCodeXrefList.ContainsKey(Code) ? m_ClinicalEffectCodeXrefList[Code].ToString() : "Unspecified clinical effect") + ".\r\n";
        }

        /// <summary>
        /// Maps the whole ClinicalEffect string to a resource text for nine fixed codes. A comma
        /// list, an unknown code or null gives an empty string.
        /// </summary>
        private String GetClinicalEffectDescription(DrugInteraction drugInteraction)
        {
            String clinicalEffectDescription = string.Empty;

            if (drugInteraction != null && drugInteraction.ClinicalEffect != null)
            {
                switch (drugInteraction.ClinicalEffect)
                {
                    case "INF":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_INF_DESC;
                        break;
                    case "DEF":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_DEF_DESC;
                        break;
                    case "INL":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_INL_DESC;
                        break;
                    case "DEL":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_DEL_DESC;
                        break;
                    case "ARF":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_ARF_DESC;
                        break;
                    case "ARL":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_ARL_DESC;
                        break;
                    case "MAR":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_MAR_DESC;
                        break;
                    case "MXF":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_MXF_DESC;
                        break;
                    case "MXL":
                        clinicalEffectDescription = Resources.CLINICAL_EFFECT_MXL_DESC;
                        break;
                    default:
                        break;
                }

            }

            return clinicalEffectDescription;
        }
        /// <summary>
        /// Create's a DUR problem that is a possible warning / override
        /// Used by PerformDrugUtilizationReview
        /// </summary>
        /// <param name="patContraInd">The relevant item in the Contraindications list</param>
        /// <param name="patDiagList">The relevant item in the patient diagnosis list</param>
        /// <param name="interactionProblemList">The Drug interaction problem list that the item will be added to</param>
        /// <param name="criteria">The criteria for the DURCheck</param>
        /// <param name="prefs">DUR Preferenes</param>
        private void CreateContraIndicationProblem(Contraindication patContraInd, DURCriteria criteria, IEnumerable<PatientDiagnosis> patDiagList, DURPreferences prefs, ref List<DrugInteractionProblem> interactionProblemList)
        {
            var dip = new DrugInteractionProblem();
            dip.Description = Resources.DUR_DESC_CONTRAINDICATION;
            dip.IsRequired = prefs.TextRequiredForContraindication;
            dip.Cause = patContraInd.SearchICD; // we must use the icd 9 code
            dip.WarningType = WarningType.DrugCondition;
            dip.EventType = (EventType.DrugCondition);
            dip.SeverityLevel = patContraInd.SeverityLevel;

            String diagDescription = string.Empty;

            // The diagnosis text comes from the first patient diagnosis whose ICD code id equals
            // SearchICD. When there is none it stays empty, and the warning names an empty
            // diagnosis.
            var pDiag = patDiagList.Where(d => d.IcdCodeId == patContraInd.SearchICD);

            if (pDiag.Count() > 0)
            {
                diagDescription = pDiag.First<PatientDiagnosis>().UserDescription;
            }

            // IsGenericOK chooses the name in CauseText, while GenerateWarning separately uses
            // SelectedGeneric. For example, generic name x with IsGenericOK true gives cause text
            // "x Rx".
            dip.CauseText = (criteria.IsGenericOK ? patContraInd.GenericName : patContraInd.BrandName) + " Rx";
            dip.Warning = String.Format(Resources.DUR_WARNING_CONTRAINDICATION, patContraInd.SearchICD);
            dip.WarningDetail = dip.Warning;

            // WarningDetail starts as a copy of Warning and is replaced by the full text only for
            // displayed problems. Problems that fail Display are never added to the list.
            dip.Display = Display(patContraInd, prefs.UseContraindicationLevel, prefs.ContraindicationDirectLevelDefault, prefs.ContraindicationDirectLevel, prefs.ContraindicationRelatedLevelDefault, prefs.ContraindicationRelatedLevel);

            if (dip.Display)
            {
                dip.WarningDetail = GenerateWarning(patContraInd, diagDescription);
            }

            switch (dip.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    dip.SeverityDescription = Resources.INTERACTIONS_CONTRAINDICATED;
                    break;
                case (int)DURSeverityLevels.Serious:
                    dip.SeverityDescription = Resources.INTERACTIONS_SEVERE;
                    break;
                case (int)DURSeverityLevels.Moderate:
                    dip.SeverityDescription = Resources.INTERACTIONS_MODERATE;
                    break;
                default:
                    break;
            }

            if (!IsDuplicateProblem(interactionProblemList, dip) && dip.Display)
            {
                // Need to check if this is a duplicate before adding to list
                interactionProblemList.Add(dip);
            }

        }

        /// <summary>
        /// Create's a DUR problem that is a possible warning / override
        /// </summary>
        /// <param name="patContraInd">The relevant item in the Contraindications list</param>
        /// <param name="prefs">DUR Preferenes</param>
        /// <param name="patientDiagnosisDescription">The patient diagnosis description</param>
        /// <param name="interactionProblemList">The drug interaction problem list.</param>
        private void CreateContraIndicationProblem(Contraindication patContraInd, DURPreferences prefs, String patientDiagnosisDescription, ref List<DrugInteractionProblem> interactionProblemList)
        {
            var dip = new DrugInteractionProblem();
            dip.Description = Resources.DUR_DESC_CONTRAINDICATION;
            dip.IsRequired = prefs.TextRequiredForContraindication;
            // This overload uses the brand name as cause and cause text whatever was prescribed.
            // GenerateWarning reads SelectedGeneric as it is stored on the row, since this path
            // does not assign it.
            dip.Cause = patContraInd.BrandName;
            dip.WarningType = WarningType.DrugCondition;
            dip.EventType = (EventType.DrugCondition);
            dip.SeverityLevel = patContraInd.SeverityLevel;
            dip.CauseText = patContraInd.BrandName + " Rx";
            dip.Warning = String.Format(Resources.DUR_WARNING_CONTRAINDICATION, patContraInd.SearchICD);
            dip.WarningDetail = dip.Warning;

            dip.Display = Display(patContraInd, prefs.UseContraindicationLevel, prefs.ContraindicationDirectLevelDefault, prefs.ContraindicationDirectLevel, prefs.ContraindicationRelatedLevelDefault, prefs.ContraindicationRelatedLevel);

            if (dip.Display)
            {
                dip.WarningDetail = GenerateWarning(patContraInd, patientDiagnosisDescription);
            }

            switch (dip.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    dip.SeverityDescription = Resources.INTERACTIONS_CONTRAINDICATED;
                    break;
                case (int)DURSeverityLevels.Serious:
                    dip.SeverityDescription = Resources.INTERACTIONS_SEVERE;
                    break;
                case (int)DURSeverityLevels.Moderate:
                    dip.SeverityDescription = Resources.INTERACTIONS_MODERATE;
                    break;
                default:
                    break;
            }

            if (!IsDuplicateProblem(interactionProblemList, dip) && dip.Display)
            {
                // Need to check if this is a duplicate before adding to list
                interactionProblemList.Add(dip);
            }
        }

        /// <summary>
        /// Generate Warning depending upon the "nav_code" in the Contraindications table
        /// </summary>
        /// <param name="contraindication">The Contraindication.</param>
        /// <param name="diagnosisDescription">The diagnosis description</param>
        private String GenerateWarning(Contraindication contraindication, String diagnosisDescription)
        {
            // Monotherapy rows get "<diagnosis> exists.", while any other nav code combines the
            // contraindication's description and the diagnosis text through the additional-detail
            // resource. The severity then picks one of three templates (Contraindicated, Serious,
            // anything else), each filled with the drug name and that text.
            string warning = string.Empty;
            string medName = diagnosisDescription;
            //Monotherapy		NavCode = 1,
            //Monotherapy with Combination	NavCode = 2


            //We need to show the actual diag description in case they put in an "X"  
            // only add the "nav description" when the other diag is there
            if (contraindication.NavCode != (int)ContraindicationNavCode.Monotherapy) // not equal to monotherapy, so we need to show the nav description as well
            {
                medName = String.Format(Resources.DUR_WARNING_DETAIL_CONTRAINDICATION_ADDITIONAL, contraindication.Description, diagnosisDescription);
            }
            else
            {
                medName = medName + " exists.";
            }

            switch (contraindication.SeverityLevel)
            {
                case (int)DURSeverityLevels.Contraindicated:
                    warning = String.Format(Resources.DUR_WARNING_DETAIL_CONTRAINDICATION_SEV_1, (contraindication.SelectedGeneric ? contraindication.GenericName : contraindication.BrandName), medName);
                    break;
                case (int)DURSeverityLevels.Serious:
                    warning = String.Format(Resources.DUR_WARNING_DETAIL_CONTRAINDICATION_SEV_2, (contraindication.SelectedGeneric ? contraindication.GenericName : contraindication.BrandName), medName);
                    break;
                default:
                    warning = String.Format(Resources.DUR_WARNING_DETAIL_CONTRAINDICATION_DEFAULT, (contraindication.SelectedGeneric ? contraindication.GenericName : contraindication.BrandName), medName);
                    break;
            }

            return warning;
        }

        /// <summary>
        /// Used to decide if a Contraindication should be displayed as a problem.
        /// </summary>
        /// <param name="contraindication">The Contraindication.</param>
        /// <param name="useContraindicationLevel">An indication of whether to use the Contraindication level.</param>
        /// <param name="contraindicationDURDirectLevel">DUR direct contraindication level.</param>
        /// <param name="contraindicationDirectLevel">The direct contraindication level.</param>
        /// <param name="contraindicationDURRelatedLevel">DUR related contraindication level.</param>
        /// <param name="contraindicationRelatedLevel">The related contraindication level</param>
        /// <returns>Value indicating whether to display the Contraindication or not.</returns>
        private Boolean Display(Contraindication contraindication, Boolean useContraindicationLevel, int contraindicationDURDirectLevel, int contraindicationDirectLevel, int contraindicationDURRelatedLevel, int contraindicationRelatedLevel)
        {
            int severityLevelToUse = 0;
            // Monotherapy rows use the direct thresholds and all others the related ones, with the
            // flag choosing the universal default over the user's level. A row is shown when its
            // SeverityLevel is at most that threshold; for example, threshold 2 shows levels 1 and
            // 2 and hides 3.
            Boolean isDirect = contraindication.NavCode == (int)ContraindicationNavCode.Monotherapy ? true : false;

            if (isDirect)
            {
                severityLevelToUse = useContraindicationLevel ? contraindicationDURDirectLevel : contraindicationDirectLevel;
            }
            else
            {
                severityLevelToUse = useContraindicationLevel ? contraindicationDURRelatedLevel : contraindicationRelatedLevel;
            }

            return contraindication.SeverityLevel <= severityLevelToUse;
        }

        /// <summary>
        /// Used to decide if a GeriatricPrecaution should be displayed as a problem.
        /// </summary>
        /// <param name="precaution">The Precaution.</param>
        /// <param name="useGeriatricPrecautionLevel">An indication of whether to use the AgingPrecaution level.</param>
        /// <param name="geriatricDURPrecautionLevel">DUR direct AgingPrecaution level.</param>
        /// <param name="geriatricPrecautionLevel">The direct GeriatricPrecaution level.</param>
        /// <returns>Value indicating whether to display the GeriatricPrecaution or not.</returns>
        private Boolean Display(GeriatricPrecaution precaution, Boolean useGeriatricPrecautionLevel, int geriatricDURPrecautionLevel, int geriatricPrecautionLevel)
        {
            int severityLevelToUse = 0;

            // The flag chooses the universal default level over the user's level; the precaution
            // is shown when its level is at most that value.
            severityLevelToUse = useGeriatricPrecautionLevel ? geriatricDURPrecautionLevel : geriatricPrecautionLevel;

            return precaution.SeverityLevel <= severityLevelToUse;
        }

        /// <summary>
        /// Used to decide if a PediatricPrecaution should be displayed as a problem.
        /// </summary>
        /// <param name="precaution">The Precaution.</param>
        /// <param name="usePediatricPrecautionLevel">An indication of whether to use the AgingPrecaution level.</param>
        /// <param name="pediatricDURPrecautionLevel">DUR direct AgingPrecaution level.</param>
        /// <param name="pediatricPrecautionLevel">The direct PediatricPrecaution level.</param>
        /// <returns>Value indicating whether to display the PediatricPrecaution or not.</returns>
        private Boolean Display(PediatricPrecaution precaution, Boolean usePediatricPrecautionLevel, int pediatricDURPrecautionLevel, int pediatricPrecautionLevel)
        {
            int severityLevelToUse = 0;

            // Follows the same rule as the geriatric overload: the flag picks the universal
            // default level, and a level at most the threshold is shown.
            severityLevelToUse = usePediatricPrecautionLevel ? pediatricDURPrecautionLevel : pediatricPrecautionLevel;

            return precaution.SeverityLevel <= severityLevelToUse;
        }


        /// <summary>
        /// Checks to see if the drug interaction problem is already in the  drug interaction problem list.
        /// </summary>
        /// <param name="interactionProblemList">The drug interaction problem list.</param>
        /// <param name="itemToCheck">The item to check.</param>
        /// <returns>An indication of whether the drug interaction problem is already in the drug interaction problem list.</returns>
        private bool IsDuplicateProblem(IEnumerable<DrugInteractionProblem> interactionProblemList, DrugInteractionProblem itemToCheck)
        {
            // Two problems count as equal when cause text, severity level, warning detail and
            // warning type all match. Cause, Warning and Description are ignored, so problems
            // differing only in those collapse into one.
            var item = interactionProblemList.Where(s => s.CauseText == itemToCheck.CauseText &&
                s.SeverityLevel == itemToCheck.SeverityLevel &&
                s.WarningDetail == itemToCheck.WarningDetail &&
                s.WarningType == itemToCheck.WarningType);

            return item != null && item.Count() > 0;
        }


        /// <summary>
        /// Checks to see if the drug interaction problem is already in the  drug interaction problem list, also comparing the warning and description.
        /// </summary>
        /// <param name="interactionProblemList">The drug interaction problem list.</param>
        /// <param name="itemToCheck">The item to check.</param>
        /// <returns>An indication of whether the drug interaction problem is already in the drug interaction problem list.</returns>
        private Boolean IsDuplicateProblemDUR(IEnumerable<DrugInteractionProblem> interactionProblemList, DrugInteractionProblem itemToCheck)
        {
            // Adds Warning and Description to the comparison, so allergy problems, whose CauseText
            // is always empty, are told apart by their wording.
            var item = interactionProblemList.Where(s => s.CauseText == itemToCheck.CauseText &&
                s.SeverityLevel == itemToCheck.SeverityLevel &&
                s.WarningDetail == itemToCheck.WarningDetail &&
                s.WarningType == itemToCheck.WarningType &&
                s.Warning == itemToCheck.Warning &&
                s.Description == itemToCheck.Description);

            return item != null && item.Count() > 0;
        }

        #endregion
    }
}
