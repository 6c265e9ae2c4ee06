using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using GalraNo.Audit.Client;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.Api.StandardMedicationSearch;
using GalraNo.Contract.Audit.Common;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.Contract.Erx;
using GalraNo.Contract.Fax;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Contract.Pharmacies;
using GalraNo.Core.Logging;
using GalraNo.DataAccess.ApplicationInfo;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.Erx;
using GalraNo.DataAccess.MedicationMaster;
using GalraNo.Engine.Api.Erx;
using GalraNo.Engine.Api.FavoriteMedicationSearch;
using GalraNo.Engine.Api.StandardMedicationSearch;
using GalraNo.Engine.DrugUtilizationReview;
using GalraNo.Engine.Fax;
using GalraNo.Engine.MedicationMaster;
using GalraNo.Engine.PatientDemographics;
using GalraNo.Engine.PatientHistory;
using GalraNo.Engine.PatientMedication;
using GalraNo.Engine.Pharmacies;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using GalraNo.DataAccess.PatientVitalSigns;
using GalraNo.SigEvents;
using Pharmacy = GalraNo.Contract.Pharmacies.Pharmacy;

namespace GalraNo.Manager.Api.PatientMedication
{
    /// <summary>
    /// Service class behind IPatientMedicationManager. It relies on ServiceBase members such as
    /// Session, Logger, CreateService, PreferenceHelper, AuditLog and SigEventClient, and keeps no
    /// state of its own apart from the constants below.
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientMedicationManager : ServiceBase, IPatientMedicationManager, IService
    {
        #region Constants
        /// <summary>
        /// User preference key that GetValidationPreferences reads, per enterprise, practice and
        /// user, into DeaRefillLimitUserOverride. It defaults to false when unset.
        /// </summary>
        private const string USER_PREF_MED_DUR_DEA_CHECK = "MED_DUR_DEACHECK";
        /// <summary>
        /// Operation codes passed to Session.User.OperationAllowed. GetSettings and
        /// GetValidationPreferences read the same three codes, so the settings shown to the client
        /// match the rules applied during server-side validation.
        /// </summary>
        private const long SEC_PREF_MEDICATION_SIG_REQUIRED = 70;
        private const long SEC_PREF_MEDICATION_PROBLEM_REQUIRED = 295;
        private const long SEC_PREF_MEDICATION_STOP_DATE_REQUUIRED = 71;
        /// <summary>
        /// Codes passed to OperationAllowed only in GetSettings, to fill FaxAllowed and eRxAllowed.
        /// The send and fax methods further down check the Print permission on chart medications
        /// instead of these codes.
        /// </summary>
        private const int PERM_POS_FAX_MEDICATION = 36;
        private const int PERM_POS_ERX_MEDICATION = 810;
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// The Disposed check lets Dispose be called more than once and reach base.Dispose only the
        /// first time.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            if (!Disposed)
                base.Dispose();
        }
        #endregion

        #region IPatientMedicationService
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientMedicationSettings GetSettings()
        {
            // UseInternalPharmacy is fixed at false. The four CRUD flags come from
            // enterprise-level permissions on chart medications, and RxQuantityMaxLength is 5 or
            // 10 depending on the database version (see GetRxQuantityMaxLength).
            var settings = new PatientMedicationSettings { AllowNonNumericQuantity = PreferenceHelper.GetUniversalPreference(false, UniversalPreferenceKey.MedicationNonNumericQuantity), ProblemRequired = Session.User.OperationAllowed(SEC_PREF_MEDICATION_PROBLEM_REQUIRED), SigRequired = Session.User.OperationAllowed(SEC_PREF_MEDICATION_SIG_REQUIRED), StopDateRequired = Session.User.OperationAllowed(SEC_PREF_MEDICATION_STOP_DATE_REQUUIRED), UseInternalPharmacy = false, AddAllowed = Session.User.HasPermission(PermissionType.Add, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications), DeleteAllowed = Session.User.HasPermission(PermissionType.Delete, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications), ViewAllowed = Session.User.HasPermission(PermissionType.View, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications), UpdateAllowed = Session.User.HasPermission(PermissionType.Update, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications), FaxAllowed = Session.User.OperationAllowed(PERM_POS_FAX_MEDICATION), eRxAllowed = Session.User.OperationAllowed(PERM_POS_ERX_MEDICATION), RxQuantityMaxLength = GetRxQuantityMaxLength() };

            // The eRx operation permission alone is not enough. The provider in the API context
            // must also hold an eRx subscription, and that lookup only runs when the permission is
            // granted, so a user without it causes no query.
            if (settings.eRxAllowed)
            {
                using (IErxDataAccess dataAccess = CreateService<IErxDataAccess>())
                {
                    settings.eRxAllowed = dataAccess.CheckProviderERxSubscription(Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
                }
            }

            return settings;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<GalraNo.Contract.ClinicalChart.PatientMedication> GetMedicationSummary(Guid personId)
        {
            // A user without view permission gets null rather than an empty list. Callers must
            // therefore tell "not allowed" (null) apart from "no medications" (empty list).
            if (!Session.User.HasPermission(PermissionType.View, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to load medications", Session.User.UserId));
                return null;
            }

            var engine = CreateService<IPatientMedicationEngine>();
            List<GalraNo.Contract.ClinicalChart.PatientMedication> patientMedications = new List<GalraNo.Contract.ClinicalChart.PatientMedication>();

            // The engine is disposed through an "as IDisposable" cast. If the engine does not
            // implement IDisposable, the cast yields null and the using block does nothing at
            // exit.
            using (engine as IDisposable)
            {
                var meds = engine.Get(personId);
                // When the engine returns null or nothing, the loop is skipped and an empty list
                // is returned. The view audit is still written below.
                if (meds != null && meds.Count() > 0)
                {
                    foreach (var med in meds)
                    {
                        // Passing true makes each medication trigger up to four medication-master
                        // lookups (DEA id, then the dosage sources), so the cost grows with the
                        // number of medications.
                        SetPatientMedicationMobileDetails(med, true);
                        // When the medication-master name is blank, the name stored on the patient
                        // medication row is shown instead, so the client always gets some label
                        // when either name is present.
                        if (string.IsNullOrWhiteSpace(med.MedicationName))
                        {
                            med.MedicationName = med.PatientMedicationName;
                        }

                        patientMedications.Add(med);
                    }
                }
            }

            // HIPAA
            AuditLog.Context[Session.SessionId].ChartSummary.MedicationViewAll(personId, new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(personId));
            // The returned list holds the same objects the engine produced, changed in place by
            // the loop above.
            return patientMedications;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.PatientMedication GetDetail(Guid personId, Guid uniqueId)
        {
            // Same view-permission gate as GetMedicationSummary, with a null result on denial.
            // Unlike the summary, the record is read straight from data access by uniqueId, with
            // no mobile dosing details added and no audit entry.
            if (!Session.User.HasPermission(PermissionType.View, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to load medication ({1})", Session.User.UserId, uniqueId));
                return null;
            }

            GalraNo.Contract.ClinicalChart.PatientMedication med;

            using (var dataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                med = dataAccess.GetByUniqueId(uniqueId, Guid.Empty);
            }

            return med;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        [FaultContract(typeof(ValidationErrorMessage))]
        public ClinicalChartResultMobile Add(PatientMedicationAddRequest patientMedicationAddRequest)
        {
            // Returned unchanged, with no exception, when the add permission is missing.
            ClinicalChartResultMobile resultMobile = new ClinicalChartResultMobile();

            if (!Session.User.HasPermission(PermissionType.Add, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                // The log message reads PatientMedication from the request, so the request and its
                // medication must be non-null even on the denial path.
                Logger.Trace(string.Format("user ({0}) does not have permission to add medication ({1})", Session.User.UserId, patientMedicationAddRequest.PatientMedication.MedicationName));
                return resultMobile;
            }

            IEnumerable<PatientEncounter> encounters = null;

            // Encounter history is read before the transaction starts. It is only used below when
            // the request names an existing encounter.
            using (var dataAccess = CreateService<IEncounterHistoryDataAccess>())
            {
                encounters = dataAccess.GetHistory(patientMedicationAddRequest.PatientMedication.PersonId);
            }

            using (var transaction = SmartTransactionManager.Begin())
            {
                // does the user have the perms to add an encounter
                var addAllowed = Session.User.OperationAllowed(Operation.Encounter_Add);

                // Either a new encounter is created when EncounterId is Guid.Empty, or the given
                // id must match exactly one encounter in the history. Single throws
                // InvalidOperationException on zero or several matches, which leaves the
                // transaction uncommitted.
                PatientEncounter patientEncounter;

                // prep for encounter and add
                if (patientMedicationAddRequest.PatientMedication.EncounterId == Guid.Empty)
                {
                    // Creating the encounter needs the Encounter_Add operation. Throwing here
                    // exits the using block before Commit, so nothing from this call is saved.
                    if (!addAllowed)
                    {
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterAddPermsDenied));
                    }

                    // The new encounter takes the rendering provider from the API context, the
                    // location from the request, and its timestamp from the medication's
                    // EncounterDateTime.
                    patientEncounter = new PatientEncounter
                    {
                        PersonId = patientMedicationAddRequest.PatientMedication.PersonId,
                        RenderingProviderId = Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId,
                        LocationId = patientMedicationAddRequest.EncounterLocationId,
                        ClinicalIndicator = true,
                        EncounterTimestamp = patientMedicationAddRequest.PatientMedication.EncounterDateTime
                    };

                    // The encounter is added with the same transaction Id, so it is committed only
                    // together with the medication below.
                    using (var engine = CreateService<IPatientHistoryEngine>())
                    {
                        // need to add an encounter
                        patientEncounter = engine.Add(patientMedicationAddRequest.PatientMedication.PersonId, patientEncounter, false, transaction.Id);
                    }
                }
                else
                {
                    patientEncounter = encounters.Single(en => en.EncounterId == patientMedicationAddRequest.PatientMedication.EncounterId);
                }

                // Guards against the engine's Add returning no encounter.
                if (patientEncounter == null)
                {
                    throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterNotAvailable));
                }

                // Writing the encounter id back onto the request links the medication to the
                // encounter that was just chosen or created.
                patientMedicationAddRequest.PatientMedication.EncounterId = patientEncounter.EncounterId;

                using (var engine = CreateService<IPatientMedicationEngine>())
                {
                    // A fresh NoteId is assigned on every save, so a note sent with the request is
                    // stored as a new note row.
                    if (patientMedicationAddRequest.PatientMedication.Note != null)
                    {
                        patientMedicationAddRequest.PatientMedication.Note.NoteId = Guid.NewGuid();
                    }

                    // A custom sig gets a new UniqueId, and CustomDosageId is pointed at it so the
                    // medication references this newly saved sig.
                    if (patientMedicationAddRequest.PatientMedication.CustomSig != null)
                    {
                        patientMedicationAddRequest.PatientMedication.CustomSig.UniqueId = Guid.NewGuid();
                        patientMedicationAddRequest.PatientMedication.CustomDosageId = patientMedicationAddRequest.PatientMedication.CustomSig.UniqueId;
                    }

                    // Enterprise, practice and both time zones are taken from the session, not the
                    // client, so values sent in the request are overwritten.
                    patientMedicationAddRequest.PatientMedication.EnterpriseId = Session.User.EnterpriseId;
                    patientMedicationAddRequest.PatientMedication.PracticeId = Session.User.PracticeId;
                    patientMedicationAddRequest.PatientMedication.CreatedTimeZone = Session.TimeZoneReferenceId;
                    patientMedicationAddRequest.PatientMedication.ModifiedTimeZone = Session.TimeZoneReferenceId;
                    // addAllowed is passed on to the engine as well. MapDown then copies the
                    // engine's ClinicalChartResult into the mobile result type.
                    var result = engine.Add(patientMedicationAddRequest.PatientMedication, addAllowed, transaction.Id);
                    resultMobile = result.MapDown<ClinicalChartResult, ClinicalChartResultMobile>();
                }

                // Commit happens only after both the encounter and the medication steps ran
                // without throwing.
                transaction.Commit();
            }

            //All we care about is the patient medication id, is succuessful, and failure.
            resultMobile.ConfirmationMessages = new List<ConfirmationMessage>()
            {
                new ConfirmationMessage
                {
                    // ItemId is read from the request object after the engine call, so it carries
                    // whatever UniqueId that object holds at this point.
                    ConfirmationAction = GalraNo.Contract.Api.ConfirmationAction .Add,
                    ItemDescription = patientMedicationAddRequest.PatientMedication.MedicationName,
                    ItemId = patientMedicationAddRequest.PatientMedication.UniqueId,
                    ItemSelectable = true
                }
            };

            // The confirmation travels on the returned result, and the session's confirmation
            // state is reset. A later GetConfirmationMessages call therefore returns null.
            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = new List<GalraNo.Contract.Api.ConfirmationMessage>();

            // Success is judged from the mapped result after the commit. On failure only a trace
            // line is written and no audit entry is made.
            if (!resultMobile.Succeeded)
            {
                Logger.Trace(string.Format("failed to add medication({0}:{1}:{2})", patientMedicationAddRequest.PatientMedication.MedicationName, patientMedicationAddRequest.PatientMedication.NDC_ID, patientMedicationAddRequest.PatientMedication.MedIdFromPatientMedication));
                return resultMobile;
            }

            // ToDataTrail(OmitType.Add) builds the property trail handed to the audit entry. The
            // same OmitType.Add is used by Update, Renew, StopMedication and the send methods.
            DataTrail[] omittedProperties = patientMedicationAddRequest.PatientMedication.ToDataTrail(OmitType.Add);
            AuditLog.Context[Session.SessionId].ChartSummary.MedicationAdded(
                patientMedicationAddRequest.PatientMedication.PersonId,
                patientMedicationAddRequest.PatientMedication.UniqueId,
                new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(patientMedicationAddRequest.PatientMedication.PersonId),
                patientMedicationAddRequest.PatientMedication.MedicationName,
                omittedProperties);

            return resultMobile;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResultMobile Update(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            ClinicalChartResultMobile resultMobile = new ClinicalChartResultMobile();

            // Update permission on chart medications is required. On denial the default mobile
            // result is returned without an exception.
            if (!Session.User.HasPermission(PermissionType.Update, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to update medication ({1})", Session.User.UserId, patientMedication.UniqueId));
                return resultMobile;
            }

            using (var transaction = SmartTransactionManager.Begin())
            {
                // Marking a medication as ineffective forces its stop date to the server's current
                // local date, overriding any stop date the client sent.
                if (patientMedication.MarkedAsIneffective)
                {
                    patientMedication.StopDate = DateTime.Today;
                }

                // As in Add, a note and a custom sig are saved under new ids, and CustomDosageId
                // is repointed to the new sig.
                if (patientMedication.Note != null)
                {
                    patientMedication.Note.NoteId = Guid.NewGuid();
                }

                if (patientMedication.CustomSig != null)
                {
                    patientMedication.CustomSig.UniqueId = Guid.NewGuid();
                    patientMedication.CustomDosageId = patientMedication.CustomSig.UniqueId;
                }

                using (var engine = CreateService<IPatientMedicationEngine>())
                {
                    // Update runs first and MarkAsIneffective second, both on the same
                    // transaction, so the ineffective flag is applied to the row just updated.
                    var result = engine.Update(patientMedication, transaction.Id);
                    resultMobile = result.MapDown<ClinicalChartResult, ClinicalChartResultMobile>();

                    if (patientMedication.MarkedAsIneffective)
                    {
                        engine.MarkAsIneffective(patientMedication, transaction.Id);
                    }
                }

                // The saved record is re-read inside the transaction and compared with what was
                // sent. If that check throws, Commit is skipped and the update is not saved.
                PerformPatientSafetyComparison(patientMedication, transaction.Id);
                transaction.Commit();
            }

            //All we care about is the patient medication id, is succuessful, and failure.
            resultMobile.ConfirmationMessages = new List<ConfirmationMessage>()
             {
                 new ConfirmationMessage
                 {
                     // Same confirmation and session reset pattern as Add, with the Update action.
                     ConfirmationAction = GalraNo.Contract.Api.ConfirmationAction .Update,
                     ItemDescription = patientMedication.MedicationName,
                     ItemId = patientMedication.UniqueId,
                     ItemSelectable = true
                 }
             };

            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = new List<GalraNo.Contract.Api.ConfirmationMessage>();

            if (!resultMobile.Succeeded)
            {
                Logger.Trace(string.Format("failed to update medication({0})", patientMedication.UniqueId));
                return resultMobile;
            }

            // The audit entry is a modification entry, but the property trail is built with
            // OmitType.Add, as in Add.
            DataTrail[] omittedProperties = patientMedication.ToDataTrail(OmitType.Add);
            AuditLog.Context[Session.SessionId].ChartSummary.MedicationModified(
                patientMedication.PersonId,
                patientMedication.UniqueId,
                new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(patientMedication.PersonId),
                patientMedication.MedicationName,
                omittedProperties);

            // DateTime.MinValue stands for "no stop date" throughout this class. Any real stop
            // date, including the one set for an ineffective medication, raises a
            // MedicationStopped sig event.
            if (patientMedication.StopDate != DateTime.MinValue)
            {
                SigEventClient.Context[Session.SessionId].ChartSummary.MedicationStopped(patientMedication.PersonId, patientMedication.EncounterId, patientMedication.BrandName, patientMedication.StopDate.ToShortDateString());
            }

            return resultMobile;
        }

        /// <summary>
        /// Delegates to the engine with no permission check and no transaction.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.PatientMedication GetMedicationToRenew(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            GalraNo.Contract.ClinicalChart.PatientMedication med;

            using (var engine = CreateService<IPatientMedicationEngine>())
            {
                med = engine.GetMedicationToRenew(patientMedication);
            }

            return med;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientMedicationRenewResult Renew(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            // The renew result wraps a mobile chart result. Both add and update permissions are
            // required, and on denial the result is returned without an exception.
            PatientMedicationRenewResult results = new PatientMedicationRenewResult()
            {
                ClinicalChartResult = new ClinicalChartResultMobile()
            };

            if (!Session.User.HasPermission(PermissionType.Add, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications) ||
                !Session.User.HasPermission(PermissionType.Update, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to renew medication ({1})", Session.User.UserId, patientMedication.UniqueId));
                return results;
            }

            IEnumerable<PatientEncounter> encounters = null;

            using (var dataAccess = CreateService<IEncounterHistoryDataAccess>())
            {
                encounters = dataAccess.GetHistory(patientMedication.PersonId);
            }

            // The copy is taken before CreateNewEncounter and the sig-id change alter the
            // medication. The confirmation and audit entries below therefore use the original
            // UniqueId, EncounterId, BrandName and RefillsLeft.
            var patientMedicationOrig = patientMedication.Copy();

            using (var transaction = SmartTransactionManager.Begin())
            {
                // Renewal is attached to today's unlocked encounter for the context provider and
                // location. CreateNewEncounter throws when none is obtained, which aborts the
                // renew before commit.
                CreateNewEncounter(ref patientMedication, transaction.Id);

                if (patientMedication.CustomSig != null)
                {
                    patientMedication.CustomSig.UniqueId = Guid.NewGuid();
                    patientMedication.CustomDosageId = patientMedication.CustomSig.UniqueId;
                }

                GalraNo.Contract.ClinicalChart.PatientMedication medRenewed;

                using (var engine = CreateService<IPatientMedicationEngine>())
                {
                    // The engine receives the provider and location from the API context and
                    // returns the new medication through medRenewed. It shares the transaction
                    // with the encounter lookup.
                    var result = engine.Renew(Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId, Session.GetContext<GalraNo.Contract.Api.ApiContext>().LocationId, patientMedication, out medRenewed, false, transaction.Id);
                    results.ClinicalChartResult = result.MapDown<ClinicalChartResult, ClinicalChartResultMobile>();
                    SetPatientMedicationMobileDetails(medRenewed, true);
                }

                // The safety comparison checks the renewed medication, not the input, against what
                // the transaction has stored under its UniqueId.
                PerformPatientSafetyComparison(medRenewed, transaction.Id);
                transaction.Commit();
            }

            //All we care about is the patient medication id, is succuessful, and failure.
            results.ClinicalChartResult.ConfirmationMessages = new List<ConfirmationMessage>()
             {
                 new ConfirmationMessage
                 {
                     // ItemDescription comes from the possibly changed input, while ItemId comes
                     // from the original copy, so the confirmation points at the medication that
                     // was renewed.
                     ConfirmationAction = GalraNo.Contract.Api.ConfirmationAction.Renew,
                     ItemDescription = patientMedication.MedicationName,
                     ItemId = patientMedicationOrig.UniqueId,
                     ItemSelectable = true
                 }
             };

            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = new List<GalraNo.Contract.Api.ConfirmationMessage>();

            // Unlike Add and Update, a failed renew returns without a trace line. No audit or sig
            // event is written.
            if (!results.ClinicalChartResult.Succeeded)
                return results;

            DataTrail[] omittedProperties = patientMedicationOrig.ToDataTrail(OmitType.Add);
            AuditLog.Context[Session.SessionId].ChartSummary.MedicationRenewed(
                patientMedication.PersonId,
                patientMedicationOrig.UniqueId,
                new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(patientMedication.PersonId),
                patientMedicationOrig.BrandName,
                omittedProperties);

            // The sig event reports the original medication's encounter, name and refills left,
            // not the renewed one's.
            SigEventClient.Context[Session.SessionId].ChartSummary.MedicationRenewed(patientMedication.PersonId, patientMedicationOrig.EncounterId, patientMedicationOrig.MedicationName, patientMedicationOrig.RefillsLeft);

            return results;
        }

        /// <summary>
        /// Fills fields that a mobile client shows but the stored row does not carry directly: the
        /// controlled-substance flag, an inclusive day count, and, when asked, a dosage and unit
        /// taken from the first dosage source that resolves.
        /// </summary>
        private void SetPatientMedicationMobileDetails(GalraNo.Contract.ClinicalChart.PatientMedication patientMedicationMobile, bool includeDosingDetail)
        {
            // The flag is reset first, so a value left over from the incoming object cannot
            // survive when no positive DEA id is found.
            patientMedicationMobile.IsControlledSubstance = false;
            // The day count uses date parts only and includes both ends. A stop two days after the
            // start gives 2 + 1 = 3, a same-day stop gives 1, and a MinValue stop gives 0. A stop
            // one day before the start gives -1 + 1 = 0.
            patientMedicationMobile.Duration = patientMedicationMobile.StopDate != DateTime.MinValue ? (new DateTime(patientMedicationMobile.StopDate.Year, patientMedicationMobile.StopDate.Month, patientMedicationMobile.StopDate.Day) - new DateTime(patientMedicationMobile.StartDate.Year, patientMedicationMobile.StartDate.Month, patientMedicationMobile.StartDate.Day)).Days + 1 : 0;

            if (includeDosingDetail)
            {

                using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
                {
                    patientMedicationMobile.DeaId = dataAccess.GetDeaId(patientMedicationMobile.MedIdFromPatientMedication, patientMedicationMobile.GCN_SeqNo);
                    if (!string.IsNullOrWhiteSpace(patientMedicationMobile.DeaId))
                    {
                        int deaId = 0;
                        // Only a DEA id that parses as a positive integer marks the medication as
                        // controlled. A non-numeric value or "0" leaves it false.
                        if (int.TryParse(patientMedicationMobile.DeaId, out deaId) && deaId > 0)
                        {
                            patientMedicationMobile.IsControlledSubstance = true;
                        }
                    }

                    // Dosage sources are tried in order: the POEOStrId dosage order, then the
                    // saved custom dosage order, then the default order for the GCN. Each early
                    // return skips the later sources, and if all three are missing Dosage is left
                    // as it came in.
                    if (patientMedicationMobile.POEOStrId > 0)
                    {
                        var order = dataAccess.GetDosageOrderFromPoeostrid(patientMedicationMobile.POEOStrId);
                        if (order != null)
                        {
                            // Only the low end of the order's dosage range and its unit are
                            // copied.
                            patientMedicationMobile.Dosage = order.DosageLow;
                            patientMedicationMobile.DosageUnits = order.DosageUnitLow;
                            return;
                        }
                    }

                    if (patientMedicationMobile.CustomDosageId != Guid.Empty)
                    {
                        var customOrder = dataAccess.GetCustomDosageOrder(patientMedicationMobile.CustomDosageId, Guid.Empty);
                        if (customOrder != null)
                        {
                            patientMedicationMobile.Dosage = customOrder.DosageLow;
                            patientMedicationMobile.DosageUnits = customOrder.DosageUnitLow;
                            return;
                        }
                    }

                    var defaultOrder = dataAccess.GetDefaultOrder(patientMedicationMobile.GCN_SeqNo);
                    if (defaultOrder == null)
                        return;

                    patientMedicationMobile.Dosage = defaultOrder.DosageLow;
                    patientMedicationMobile.DosageUnits = defaultOrder.DosageUnitLow;
                }
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ValidationErrorMessage> PerformPrescriptionValidation(NewPatientMedication patientMedication)
        {
            // Preferences are built first, because they include the DEA id looked up for this
            // medication. ToArray materializes the engine's validation result before it is
            // returned.
            var prefs = GetValidationPreferences(patientMedication);
            return PerformValidation(patientMedication, prefs).ToArray();
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ValidationErrorMessage> PerformPrescriptionValidationForRenew(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            // The renew check runs the standard new-prescription validation on a
            // NewPatientMedication built from the medication, plus the renew-specific rules. Union
            // merges both, drops entries that ValidationErrorMessage's equality treats as equal,
            // and keeps the first list's order.
            var newPatientMedication = new NewPatientMedication(patientMedication);
            var prefs = GetValidationPreferences(newPatientMedication);

            var newPatientMedicationResult = PerformValidation(newPatientMedication, prefs);
            var RenewResult = PerformValidationForRenew(patientMedication, prefs);
            return newPatientMedicationResult.Union(RenewResult).ToArray(); 
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ValidationErrorMessage PerformDosingValidation(NewPatientMedication patientMedication)
        {
            // Stays null when the person id is empty or the engine reports no dosing problem, so
            // null means nothing to report.
            ValidationErrorMessage dosingResult = null;

            Guid personId = patientMedication.PersonId;
            if (personId != Guid.Empty)
            {
                DosingCriteria dosingCriteria = new DosingCriteria();

                using (var dataAccess = CreateService<IPatientDemographicsEngine>())
                {
                    // Age in days and in years both come from the demographics engine, so the
                    // dosing check can apply day-based and year-based age limits.
                    var patient = dataAccess.Get(personId);
                    dosingCriteria.PatientAgeInDays = patient.AgeInDays;
                    dosingCriteria.PatientAgeInYears = patient.AgeInYears;
                }

                dosingCriteria.GcnSeqNo = patientMedication.GCN_SeqNo;
                // The geriatric age comes from a universal preference that defaults to 65, while
                // the pediatric cutoff is fixed at 18 years. RecalculatePediatricDosing uses the
                // same pair.
                dosingCriteria.GeriatricAgeInYears = PreferenceHelper.GetUniversalPreference(65, UniversalPreferenceKey.MedDurGeriatricAge);
                dosingCriteria.PediatricAgeInYears = 18;
                dosingCriteria.PoeostrId = patientMedication.POEOStrId;
                // Both the saved custom sig id and the in-memory CustomSig reach the engine, so an
                // unsaved custom sig can be checked too.
                dosingCriteria.CustomSigId = patientMedication.CustomDosageId;

                string dosageValidationResult = null;

                using (var engine = CreateService<IMedicationMasterEngine>())
                {
                    dosageValidationResult = engine.ValidateDosing(Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId, dosingCriteria, patientMedication.CustomSig);
                }

                // Any non-empty message from the engine becomes a single error attached to the Sig
                // field.
                if (!string.IsNullOrEmpty(dosageValidationResult))
                {
                    dosingResult = new ValidationErrorMessage { Message = dosageValidationResult, FieldType = ValidationErrorFieldType.Sig };
                }
            }

            return dosingResult;
        }

        /// <summary>
        /// No TransactionScopeRequired is set here. WCF's OperationBehavior defaults it to false,
        /// so this behaves like the neighbouring operations.
        /// </summary>
        [OperationBehavior]
        public bool IsDuplicateMedication(NewPatientMedication patientMedication, Guid personId)
        {
            bool isDuplicate = false;

            using (var engine = CreateService<IPatientMedicationEngine>())
            {
                isDuplicate = engine.IsDuplicateMedication(patientMedication, personId);
            }

            return isDuplicate;
        }

        /// <summary>
        /// Thin lookup of a display name by med id and GCN sequence number, with no permission
        /// check.
        /// </summary>
        public string GetMedicationName(int medId, int gcnSeqNo)
        {
            string medName;

            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                medName = dataAccess.GetMedicationName(medId, gcnSeqNo);
            }

            return medName;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResultMobile StopMedication(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, bool markAsIneffective)
        {
            // Unlike Add and Update, denial sets Succeeded to false explicitly before returning.
            ClinicalChartResultMobile mobileResult = new ClinicalChartResultMobile();
            if (!Session.User.HasPermission(PermissionType.Update, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to update medication ({1})", Session.User.UserId, patientMedication.UniqueId));
                mobileResult.Succeeded = false;
                return mobileResult;
            }

            using (var transaction = SmartTransactionManager.Begin())
            {
                using (var engine = CreateService<IPatientMedicationEngine>())
                {
                    // The engine stops the medication, and marks it ineffective when asked, in one
                    // transaction that is committed inside the engine's using block.
                    var result = engine.StopMedication(patientMedication, markAsIneffective, transaction.Id);
                    mobileResult = result.MapDown<ClinicalChartResult, ClinicalChartResultMobile>();
                    transaction.Commit();
                }
            }

            // This confirmation is stored in the session under MedicationInformation, so
            // GetConfirmationMessages can hand it out later. It is stored even when the stop
            // failed.
            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.MedicationInformation;

            var confirmationMessage = new ConfirmationMessage
            {
                ConfirmationAction = GalraNo.Contract.Api.ConfirmationAction.Update,
                ItemDescription = patientMedication.MedicationName,
                ItemId = patientMedication.UniqueId,
                ItemSelectable = true
            };

            var confirmationMessages = new List<ConfirmationMessage>();

            confirmationMessages.Add(confirmationMessage);

            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = confirmationMessages;

            if (!mobileResult.Succeeded)
            {
                Logger.Trace(string.Format("failed to stop medication({0})", patientMedication.UniqueId));
                return mobileResult;
            }

            // The person name is read once and reused for both audit entries below.
            var personName = new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(patientMedication.PersonId);

            DataTrail[] omittedProperties = patientMedication.ToDataTrail(OmitType.Add);

            // A successful stop is audited twice, as a modification and as a stop, with the same
            // trail.
            AuditLog.Context[Session.SessionId].ChartSummary.MedicationModified(
                patientMedication.PersonId,
                patientMedication.UniqueId,
                personName, patientMedication.MedicationName,
                omittedProperties
            );
            AuditLog.Context[Session.SessionId].ChartSummary.MedicationStopped(
                patientMedication.PersonId,
                patientMedication.UniqueId,
                personName, patientMedication.MedicationName,
                omittedProperties
            );

            // The stop date is read from the object the caller passed, after the engine call, and
            // MinValue suppresses the sig event.
            if (patientMedication.StopDate != DateTime.MinValue)
            {
                SigEventClient.Context[Session.SessionId].ChartSummary.MedicationStopped(patientMedication.PersonId, patientMedication.EncounterId, patientMedication.BrandName, patientMedication.StopDate.ToShortDateString());
            }

            return mobileResult;
        }

        /// <summary>
        /// On missing permission this returns silently: there is no result object, and a caller
        /// cannot tell denial from success.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void MarkAsIneffective(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            if (!Session.User.HasPermission(PermissionType.Update, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to update medication ({1})", Session.User.UserId, patientMedication.UniqueId));
                return;
            }

            using (var transaction = SmartTransactionManager.Begin())
            {
                using (var engine = CreateService<IPatientMedicationEngine>())
                {
                    engine.MarkAsIneffective(patientMedication, transaction.Id);
                    transaction.Commit();
                }
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public MedicationInformation GetMedicationInformation(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            // Gathers in one response what a medication detail screen needs: latest weight,
            // pediatric dosing text, lists of locations, providers, sigs, sig units, PRN reasons
            // and problems, the last note and the patient's pediatric flag.
            MedicationInformation medInfo = new MedicationInformation();

            IEnumerable<GalraNo.Contract.PatientVitalSigns.PatientVitalSigns> recentWeight = null;
            using (var engine = CreateService<IPatientVitalSignsDataAccess>())
            {
                recentWeight = engine.GetVitalSigns(patientMedication.PersonId, false, Session.User.EnterpriseId, Session.User.PracticeId, true);
            }
            // The most recent vital-signs record by MeasurementDate is used. When there is none,
            // PatientWeight and its units keep their defaults.
            var recentAvailableWeight = recentWeight.OrderByDescending(v => v.MeasurementDate).FirstOrDefault();
            if (recentAvailableWeight != null)
            {
                // Pounds are preferred whenever present. Kilograms are used only when there are no
                // pounds but there are kilograms, and with neither the weight is 0 in pounds. For
                // example, Kg 20 with Lb 44.1 gives 44.1 Pounds, and Kg 20 with no Lb gives 20
                // KiloGrams.
                if (recentAvailableWeight.Weight_Kg != null)
                {
                    medInfo.PatientWeight = (recentAvailableWeight.Weight_Lb != null) ? recentAvailableWeight.Weight_Lb.Value : recentAvailableWeight.Weight_Kg.Value;
                    medInfo.PatientWeightUnits = (recentAvailableWeight.Weight_Lb != null) ? GalraNo.Contract.PatientVitalSigns.WeightUnits.Pounds : GalraNo.Contract.PatientVitalSigns.WeightUnits.KiloGrams;
                }
                else
                {
                    medInfo.PatientWeight = recentAvailableWeight.Weight_Lb != null ? recentAvailableWeight.Weight_Lb.Value : 0; 
                    medInfo.PatientWeightUnits = GalraNo.Contract.PatientVitalSigns.WeightUnits.Pounds;
                }
            }

            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                // The unit flag tells RecalculatePediatricDosing whether to convert from pounds. A
                // weight of 0 leaves weight out of the dosing criteria there.
                var isPatientWeightInKg = medInfo.PatientWeightUnits == GalraNo.Contract.PatientVitalSigns.WeightUnits.KiloGrams;
                medInfo.DosingInformation = RecalculatePediatricDosing(patientMedication.PersonId, patientMedication.GCN_SeqNo, medInfo.PatientWeight, isPatientWeightInKg);

                medInfo.LocationList = engine.GetLocationList();
                medInfo.ProviderList = engine.GetProviderList();
                // The sig list is filtered by the medication's own ProviderId, while GetSigList
                // also passes the context provider for the full list.
                medInfo.SigList = GetSigList(patientMedication.MedIdFromPatientMedication, patientMedication.GCN_SeqNo, patientMedication.ProviderId);
                medInfo.SigUnitList = engine.GetSigUnitList();
                medInfo.PrnReasonList = engine.GetPrnReasonList();
            }

            using (var dataAccess = CreateService<IPatientDiagnosisDataAccess>())
            {
                medInfo.ProblemList = dataAccess.Get(patientMedication.PersonId);
            }

            // The last note's type description is shown as the note text and its type id as the
            // note type.
            var lastNote = GetLastNote(patientMedication.PersonId, patientMedication.UniqueId);
            medInfo.LastNote = lastNote.NoteTypeDescription;
            medInfo.LastNoteType = lastNote.NoteTypeId;

            using (var engine = CreateService<IPatientMedicationEngine>())
            {
                medInfo.RxNoteTypes = engine.GetRxNoteTypes();
            }

            using (var engine = CreateService<IPatientDemographicsEngine>())
            {
                var patment = engine.Get(patientMedication.PersonId);
                medInfo.IsPediatricPatient = patment.IsPediatricPatient;
            }

            return medInfo;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddNote(RxNote note)
        {
            // Adds the note in its own transaction without a permission check or an audit entry.
            using (var transaction = SmartTransactionManager.Begin())
            {
                using (var engine = CreateService<IPatientMedicationEngine>())
                {
                    engine.AddNote(note, transaction.Id);
                    transaction.Commit();
                }
            }
        }
        #endregion

        #region IDrugUtilizationReviewService
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> RunDrugUtilizationReviewForNewMed(Guid patientId, string ndcId, bool reprndc_ind)
        {
            IEnumerable<DrugInteractionProblem> results = null;
            // The medication-master row found by NDC supplies every drug field of the review
            // criteria.
            GalraNo.Contract.MedicationMaster.MedicationMaster med = new GalraNo.Contract.MedicationMaster.MedicationMaster();

            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                med = dataAccess.GetMedicationByNdcId(ndcId);
            }

            DURCriteria criteria = new DURCriteria();
            criteria.PersonId = patientId;
            criteria.NdcId = med.NdcId;
            criteria.BrandName = med.BrandName;
            criteria.GenericName = med.GenericName;
            criteria.GcnSeqNo = med.GcnSeqno;
            // Only the exact string "1" counts as generic. Null, empty, "0" or any other value
            // gives false.
            criteria.GenericIndicator = String.IsNullOrEmpty(med.GenericIndicator) ? false : (med.GenericIndicator == "1" ? true : false);
            criteria.HiclSeqNo = med.HICLSeqno;
            criteria.IsGenericOK = med.IsGenericOk;
            //New med - setting default values
            criteria.RenewParentId = Guid.Empty;
            criteria.UniqueId = Guid.Empty;
            // The representative-NDC flag is passed through unchanged, and the review runs through
            // the public RunDrugUtilizationReview below in the same call.
            criteria.reprndc_ind = reprndc_ind;
            results = RunDrugUtilizationReview(criteria);

            return results;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<DrugInteractionProblem> RunDrugUtilizationReview(DURCriteria durCriteria)
        {
            IEnumerable<DrugInteractionProblem> interactions = null;

            // The review works on a new DURCriteria built from the input, and patient ages are set
            // on that new object.
            DURCriteria criteria = new DURCriteria(durCriteria);

            // Without a person id no review runs and null is returned, because age and patient
            // data are needed.
            if (criteria.PersonId != Guid.Empty)
            {
                using (var dataAccess = CreateService<IPatientDemographicsEngine>())
                {
                    var patDemo = dataAccess.Get(criteria.PersonId);
                    criteria.PatientAgeInDays = patDemo.AgeInDays;
                    criteria.PatientAgeInYears = patDemo.AgeInYears;
                }

                using (var engine = CreateService<IDrugUtilizationReviewEngine>())
                {
                    interactions = engine.PerformDrugUtilizationReview(criteria);
                }
            }

            if (interactions != null)
            {
                // Select alone is lazy. The trailing ToList forces the lambda to run, which blanks
                // the monograph title and text on every returned problem.
                interactions.Select(c =>
                {
                    c.MonographText = string.Empty;
                    c.MonographTitle = string.Empty;
                    return c;
                }).ToList();
            }

            // Null is returned when no review ran, an array otherwise.
            return (interactions != null) ? interactions.ToArray() : null;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid CreateDURCancelAudit(DURCriteria criteria, string reasonText)
        {
            // The return statement inside the using blocks runs after Commit, so the id handed
            // back belongs to a committed audit row. The engine and the transaction are disposed
            // on the way out.
            using (var transaction = SmartTransactionManager.Begin())
            {
                using (var engine = CreateService<IDrugUtilizationReviewEngine>())
                {
                    var durID = engine.CreateDURCancelAudit(criteria, reasonText, transaction.Id);
                    transaction.Commit();
                    return durID;
                }
            }
        }

        /// <summary>
        /// Same commit-then-return pattern as CreateDURCancelAudit, returning the engine's audit
        /// information for the given problems.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList)
        {
            using (var transaction = SmartTransactionManager.Begin())
            {
                using (var engine = CreateService<IDrugUtilizationReviewEngine>())
                {
                    var durAudit = engine.CreateDURAudit(problemList, transaction.Id);
                    transaction.Commit();
                    return durAudit;
                }
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<string> GetAuditOverrideList()
        {
            IEnumerable<string> overrideList = null;

            // Without a provider in the API context no engine call is made and null is returned.
            Guid providerId = Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId;
            if (providerId != Guid.Empty)
            {
                using (var engine = CreateService<IDrugUtilizationReviewEngine>())
                {
                    overrideList = engine.GetAuditOverrideList(providerId);
                }
            }

            return overrideList;
        }
        #endregion

        #region IPharmacyService
        public Pharmacy GetPharmacy(Guid pharmacyId)
        {
            // Looks up the pharmacy in the cached list rather than the database. RespectFaxInd
            // sits inside the projection, so it runs, with its own database-version query, for
            // each matching row.
            var pharmacies = from pl in ListCache.Lists.Pharmacies
                             where pl.PharmacyId == pharmacyId
                             select new Pharmacy
                             {
                                 PharmacyId = pl.PharmacyId,
                                 Name = pl.Name,
                                 AddressLine1 = pl.AddressLine1,
                                 AddressLine2 = pl.AddressLine2,
                                 City = pl.City,
                                 State = pl.State,
                                 Zip = pl.Zip,
                                 PhoneNumber = pl.Phone,
                                 AlternatePhoneNumber = pl.AlternatePhone,
                                 AlternatePhoneNumberDescription = pl.AltPhoneDesc,
                                 Fax = pl.Fax,
                                 NcpdpId = pl.NcpdpId,
                                 ChiefPharmName = pl.ChiefPharmName,
                                 RxByFaxInd = RespectFaxInd() ? pl.RxByFaxInd : "Y",
                                 ActiveErxInd = pl.ActiveErxInd,
                                 SurescriptsEnrollDate = pl.SurescriptsEnrollDate,
                                 SurescriptsUnenrollDate = pl.SurescriptsUnenrollDate
                             };

            // FirstOrDefault returns null for an unknown id and stops enumerating at the first
            // match.
            return pharmacies.FirstOrDefault();
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Pharmacy> GetPatientDefaultPharmacies(Guid personId)
        {
            // Each id stays Guid.Empty when the patient is not found, which leads to the "no
            // default pharmacy" branch below.
            Guid pharmacyId1 = Guid.Empty;
            Guid pharmacyId2 = Guid.Empty;
            Guid MailOrderId = Guid.Empty;

            var pharmaciesColl = new List<Pharmacy>();

            using (var dataAccess = CreateService<IPatientDataAccess>())
            {
                var patient = dataAccess.Get(personId, Guid.Empty);
                if (patient != null)
                {
                    pharmacyId1 = patient.PharmacyCode1Id;
                    pharmacyId2 = patient.PharmacyCode2Id;
                    MailOrderId = patient.MailOrderCodeId;
                }
            }

            // Any one of choice one, choice two or mail order being set is enough to search the
            // cache.
            if (pharmacyId1 != Guid.Empty || pharmacyId2 != Guid.Empty || MailOrderId != Guid.Empty)
            {
                using (var engine = CreateService<IErxEngine>())
                {
                    // Read once before the query, unlike GetPharmacy, so the version query runs
                    // one time however many pharmacies match.
                    var respectFaxInd = RespectFaxInd();
                    var pharmacies = from pl in ListCache.Lists.Pharmacies
                                     where pl.PharmacyId == pharmacyId1 || pl.PharmacyId == pharmacyId2 || pl.PharmacyId == MailOrderId
                                     select new Pharmacy
                                     {
                                         // PharmacyType is chosen in the order choice one, choice
                                         // two, mail order. A pharmacy stored in two slots appears
                                         // once, labelled by the first slot it matches.
                                         PharmacyId = pl.PharmacyId,
                                         Name = pl.Name,
                                         AddressLine1 = pl.AddressLine1,
                                         AddressLine2 = pl.AddressLine2,
                                         City = pl.City,
                                         State = pl.State,
                                         Zip = pl.Zip,
                                         PhoneNumber = pl.Phone,
                                         AlternatePhoneNumber = pl.AlternatePhone,
                                         AlternatePhoneNumberDescription = pl.AltPhoneDesc,
                                         Fax = pl.Fax,
                                         NcpdpId = pl.NcpdpId,
                                         ChiefPharmName = pl.ChiefPharmName,
                                         RxByFaxInd = respectFaxInd ? pl.RxByFaxInd : "Y",
                                         ActiveErxInd = pl.ActiveErxInd,
                                         SurescriptsEnrollDate = pl.SurescriptsEnrollDate,
                                         SurescriptsUnenrollDate = pl.SurescriptsUnenrollDate,
                                         PharmacyType = pl.PharmacyId == pharmacyId1 ? PharmacyType.ChoiceOne : pl.PharmacyId == pharmacyId2 ? PharmacyType.ChoiceTwo : pl.PharmacyId == MailOrderId ? PharmacyType.MailOrder : PharmacyType.Unknown
                                     };

                    pharmaciesColl = pharmacies.ToList();

                    // Ids are set but none is in the pharmacy cache. The result is an empty array
                    // with a trace line.
                    if (pharmaciesColl.Count == 0)
                    {
                        Logger.Trace(string.Format("default pharmacies not valid for e-prescribing for person ({0})", personId));
                    }
                }
            }
            else
            {
                Logger.Trace(string.Format("no default pharmacy for person ({0})", personId));
            }

            return pharmaciesColl.ToArray();
        }

        private bool RespectFaxInd()
        {
            bool respectFaxInd;
            using (var dataAccess = CreateService<IApplicationInfoDataAccess>())
            {
                var dbVersion = new System.Version(dataAccess.GetDbVersion());
                respectFaxInd = (dbVersion.CompareTo(new System.Version("5.7.0.0")) >= 0);
            }

            return respectFaxInd;
        }

        private int GetRxQuantityMaxLength()
        {
            int rxQuantityMaxLength = 5;

            using (var dataAccess = CreateService<IApplicationInfoDataAccess>())
            {
                System.Version dbVersion = new System.Version(dataAccess.GetDbVersion());

                if (dbVersion.CompareTo(new System.Version("5.7.0.0")) >= 0)
                {
                    rxQuantityMaxLength = 10;
                }
            }

            return rxQuantityMaxLength;
        }
        #endregion

        #region eRxService
        /// <summary>
        /// Verifies the required information for the eRx message prior to attempting to send it
        /// </summary>
        /// <param name="patientMedication">PatientMedication to verify</param>
        /// <returns>List of errors preventing completion of a successful send</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Result ValidateMedication(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            using (IErxEngine engine = CreateService<IErxEngine>())
            {
                // Passing null as the destination validates the medication alone for eRx, for the
                // context provider.
                return engine.ValidToSend(patientMedication, null, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
            }
        }

        /// <summary>
        /// Verifies the required information for the eRx message prior to attempting to send it
        /// </summary>
        /// <param name="patientMedication">PatientMedication to verify</param>
        /// <param name="destination">Pharmacy destination to validate</param>
        /// <returns>List of errors preventing completion of a successful send</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Result ValidateMedicationAndPharmacy(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination)
        {
            using (IErxEngine engine = CreateService<IErxEngine>())
            {
                // Same eRx validation, also checking the given pharmacy.
                return engine.ValidToSend(patientMedication, destination, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
            }
        }

        /// <summary>
        /// Verifies the required information for the eRx message prior to attempting to fax it
        /// </summary>
        /// <param name="patientMedication">PatientMedication to verify</param>
        /// <param name="destination">Pharmacy destination to validate</param>
        /// <returns>List of errors preventing completion of a successful send</returns>
        public Result ValidateMedicationAndPharmacyForFax(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination)
        {
            using (IFaxEngine engine = CreateService<IFaxEngine>())
            {
                // Fax validation against a pharmacy. Unlike the eRx variants, this operation
                // carries no OperationBehavior attribute.
                return engine.ValidForFax(patientMedication, destination, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
            }
        }

        /// <summary>
        /// Verifies the required information for the eRx message prior to attempting to fax it
        /// </summary>
        /// <param name="patientMedication">PatientMedication to verify</param>
        /// <returns>List of errors preventing completion of a successful send</returns>
        public Result ValidateMedicationForFax(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication)
        {
            using (IFaxEngine engine = CreateService<IFaxEngine>())
            {
                // Fax validation of the medication alone, with a null destination.
                return engine.ValidForFax(patientMedication, null, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
            }
        }

        /// <summary>
        /// Send this medication to the designated pharmacy
        /// </summary>
        /// <param name="patientMedication">PatientMedication to send</param>
        /// <param name="destination">Pharmacy destination</param>
        /// <returns>List of errors preventing completion of a successful send</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Result SendToPharmacy(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination)
        {
            // Sending needs the Print permission on chart medications. Denial returns a failed
            // Result whose single error is the NO_PERMISSION resource formatted with "eRx".
            if (!Session.User.HasPermission(PermissionType.Print, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to send medication ({1})", Session.User.UserId, patientMedication.UniqueId));
                var errors1 = new List<string>() { String.Format(GalraNo.Manager.Api.PatientMedication.Resources.NO_PERMISSION, "eRx") };
                var results = new Result() { Succeeded = false, Errors = errors1 };
                return results;
            }


            // The "printed" audit entry is written before the send is attempted, so it is recorded
            // whatever the send result.
            DataTrail[] omittedProperties = patientMedication.ToDataTrail(OmitType.Add);

            AuditLog.Context[Session.SessionId].ChartSummary.MedicationPrinted(
                patientMedication.PersonId,
                patientMedication.UniqueId,
                new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(patientMedication.PersonId),
                patientMedication.MedicationName,
                omittedProperties
            );

            using (IErxEngine engine = CreateService<IErxEngine>())
            {
                var resultErx = engine.SendToPharmacy(patientMedication, destination, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
                // The session confirmation is set to MedicationInformation with a Print action,
                // whether or not resultErx succeeded.
                Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.MedicationInformation;

                var confirmationMessage = new ConfirmationMessage
                {
                    ConfirmationAction = GalraNo.Contract.Api.ConfirmationAction.Print,
                    ItemDescription = patientMedication.MedicationName,
                    ItemId = patientMedication.UniqueId,
                    ItemSelectable = true
                };

                var confirmationMessages = new List<ConfirmationMessage>();
                confirmationMessages.Add(confirmationMessage);

                Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = confirmationMessages;

                return resultErx;
            }
        }

        /// <summary>
        /// Send this medication to the designated pharmacy via fax
        /// </summary>
        /// <param name="patientMedication">PatientMedication to send</param>
        /// <param name="destination">Pharmacy destination</param>
        /// <param name="faxDetails">Additional details to include on the outbound message</param>
        /// <returns>List of errors preventing completion of a successful send</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Result FaxToPharmacy(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination, FaxDetails faxDetails)
        {
            // Same Print-permission gate and "eRx" denial text as SendToPharmacy, though this path
            // faxes.
            if (!Session.User.HasPermission(PermissionType.Print, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to send medication ({1})", Session.User.UserId, patientMedication.UniqueId));
                var errors1 = new List<string>() { String.Format(GalraNo.Manager.Api.PatientMedication.Resources.NO_PERMISSION, "eRx") };
                var results = new Result() { Succeeded = false, Errors = errors1 };
                return results;
            }

            DataTrail[] omittedProperties = patientMedication.ToDataTrail(OmitType.Add);

            AuditLog.Context[Session.SessionId].ChartSummary.MedicationPrinted(
                patientMedication.PersonId,
                patientMedication.UniqueId,
                new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(patientMedication.PersonId),
                patientMedication.MedicationName,
                omittedProperties
            );

            using (IFaxEngine engine = CreateService<IFaxEngine>())
            {
                // Faxes through the fax engine with the caller's fax details and the context
                // provider. The confirmation action is Fax and is stored whatever the outcome.
                var resultsFax = engine.FaxToPharmacy(patientMedication, destination, faxDetails, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
                Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.MedicationInformation;

                var confirmationMessage = new ConfirmationMessage
                {
                    ConfirmationAction = GalraNo.Contract.Api.ConfirmationAction.Fax,
                    ItemDescription = patientMedication.MedicationName,
                    ItemId = patientMedication.UniqueId,
                    ItemSelectable = true
                };

                var confirmationMessages = new List<ConfirmationMessage>();
                confirmationMessages.Add(confirmationMessage);

                Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = confirmationMessages;

                return resultsFax;
            }
        }

        /// <summary>
        /// Fax this medication to provided fax number
        /// </summary>
        /// <param name="patientMedication">PatientMedication to send</param>
        /// <param name="faxDetails">Additional details to include on the outbound message</param>
        /// <returns>List of errors preventing completion of a successful send</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Result FaxToNumber(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, FaxDetails faxDetails)
        {
            // Same gate, audit-first order and session confirmation as FaxToPharmacy. The
            // difference is the target: the number held in faxDetails instead of a pharmacy.
            if (!Session.User.HasPermission(PermissionType.Print, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to send medication ({1})", Session.User.UserId, patientMedication.UniqueId));
                var errors1 = new List<string>() { String.Format(GalraNo.Manager.Api.PatientMedication.Resources.NO_PERMISSION, "eRx") };
                var results = new Result() { Succeeded = false, Errors = errors1 };
                return results;
            }

            DataTrail[] omittedProperties = patientMedication.ToDataTrail(OmitType.Add);

            AuditLog.Context[Session.SessionId].ChartSummary.MedicationPrinted(
                patientMedication.PersonId,
                patientMedication.UniqueId,
                new GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess().GetPersonName(patientMedication.PersonId),
                patientMedication.MedicationName,
                omittedProperties);

            using (IFaxEngine engine = CreateService<IFaxEngine>())
            {
                var resultsFax = engine.FaxToNumber(patientMedication, faxDetails, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
                Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.MedicationInformation;

                var confirmationMessage = new ConfirmationMessage
                {
                    ConfirmationAction = GalraNo.Contract.Api.ConfirmationAction.Fax,
                    ItemDescription = patientMedication.MedicationName,
                    ItemId = patientMedication.UniqueId,
                    ItemSelectable = true
                };

                var confirmationMessages = new List<ConfirmationMessage>();
                confirmationMessages.Add(confirmationMessage);

                Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = confirmationMessages;

                return resultsFax;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ProviderDetails GetProviderDetails(GalraNo.Contract.ClinicalChart.PatientMedication baseMed)
        {
            using (IFaxEngine engine = CreateService<IFaxEngine>())
            {
                // Returns provider details for the medication, resolved by the fax engine for the
                // context provider.
                return engine.GetProviderDetails(baseMed, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
            }
        }

        /// <summary>
        /// Perform an eRx pharmacy search with a given set of criteria
        /// </summary>
        /// <param name="filter">PharmacySearchCriteria collection with search parameters</param>
        /// <returns>Found pharmacies</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PharmacySearchResult SearchERX(PharmacySearchCriteria filter)
        {
            using (IPharmacyEngine engine = CreateService<IPharmacyEngine>())
            {
                // Passes false as the second argument of the eRx pharmacy search.
                return engine.SearchERX(filter, false);
            }
        }

        /// <summary>
        /// Perform a pharmacy search with a given set of criteria
        /// </summary>
        /// <param name="filter">PharmacySearchCriteria collection with search parameters</param>
        /// <returns>Found pharmacies</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PharmacySearchResult SearchPharmacies(PharmacySearchCriteria filter)
        {
            using (IPharmacyEngine engine = CreateService<IPharmacyEngine>())
            {
                return engine.Search(filter);
            }
        }
        #endregion

        #region IStandardMedicationSearchService
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SearchResultMobile> Search(FilterCriteria criteria)
        {
            // Names under 3 characters are refused with a warning and a null result. For example,
            // "as" returns null while "asp" is searched.
            if (string.IsNullOrEmpty(criteria.MedicationName) || criteria.MedicationName.Length < 3)
            {
                Logger.Warning("unable to search for medication, medication name empty or less than 3 characters");
                return null;
            }

            using (var engine = CreateService<IStandardMedicationSearchEngine>())
            {
                return engine.Search(criteria);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<MedicationClassType> GetMedicationClassTypes()
        {
            using (var engine = CreateService<IStandardMedicationSearchEngine>())
            {
                return engine.GetMedicationClassTypes();
            }
        }
        #endregion

        #region IFavoriteMedicationSearchService
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SearchResultMobile> GetAllFavorites()
        {
            using (var engine = CreateService<IFavoriteMedicationSearchEngine>())
            {
                // An empty name asks for every favorite of the context provider.
                return engine.SearchAllFavorites(string.Empty, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SearchResultMobile> GetFavorites(Guid providerId)
        {
            using (var engine = CreateService<IFavoriteMedicationSearchEngine>())
            {
                // Same as GetAllFavorites but for an explicit provider id instead of the context
                // provider.
                return engine.SearchAllFavorites(string.Empty, providerId);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SearchResultMobile> SearchFavorites(string medicationName)
        {
            using (var engine = CreateService<IFavoriteMedicationSearchEngine>())
            {
                // Favorites of the context provider filtered by the given name, with no minimum
                // length, unlike Search.
                return engine.SearchAllFavorites(medicationName, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
            }
        }
        #endregion

        #region IMedicationMasteryManagementService
        /// <summary>
        /// This method will be use by the mobile to recaculate the dose for the GCNSeqNo Provided
        /// </summary>
        /// <param name="pediatricWeight">In Kg, or in pounds when isWeightInKg is false</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public string RecalculatePediatricDosing(Guid personId, int gcnSeqNo, double pediatricWeight, bool isWeightInKg)
        {

            // Builds dosing criteria from the patient's ages, the geriatric preference (default
            // 65), a fixed pediatric cutoff of 18 and an optional weight, then returns the
            // engine's dosing text for the GCN.
            DosingCriteria criteria = new DosingCriteria();
            criteria.GeriatricAgeInYears = PreferenceHelper.GetUniversalPreference(65, UniversalPreferenceKey.MedDurGeriatricAge);
            criteria.PediatricAgeInYears = 18;

            using (var dataAccess = CreateService<IPatientDemographicsEngine>())
            {
                var patDemo = dataAccess.Get(personId);
                criteria.PatientAgeInDays = patDemo.AgeInDays;
                criteria.PatientAgeInYears = patDemo.AgeInYears;
                // A weight of 0 or less leaves PatientWeightInKg unset, so the engine works
                // without weight.
                if (pediatricWeight > 0.0)
                {
                    // Pounds are converted with 0.45359237 kg per pound. For example, 44 lb
                    // becomes 44 × 0.45359237 ≈ 19.958 kg.
                    criteria.PatientWeightInKg = isWeightInKg ? pediatricWeight : pediatricWeight * 0.45359237;
                }
                    
            }

            criteria.GcnSeqNo = gcnSeqNo;
            string results = string.Empty;

            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                results = engine.GetDosingInformation(criteria);
            }

            return results;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrderSettings GetCustomDosageOrderSettings()
        {
            var settings = new CustomDosageOrderSettings();

            // Fixed option lists built in code on each call. They are copied into new lists so
            // each response gets its own instances.
            var adminOptions = new List<string>
            {
                "Apply",
                "Chew",
                "Infuse",
                "Inhale",
                "Inject",
                "Insert",
                "Instill",
                "Place",
                "Spray",
                "Take",
                "Wash"
            };
            settings.AdminOptions = new List<string>(adminOptions);

            var routeOptions = new List<string>
            {
                "Buccal",
                "Combination",
                "Dental",
                "Epidural",
                "Topical",
                "Intra-arterial",
                "Intracavernosal",
                "Intradermal",
                "Injection",
                "Implant",
                "Intramuscular",
                "Inhalation",
                "Intraocular",
                "Intraperitoneal",
                "Irrigation",
                "Intravesical",
                "Intrathecal",
                "Intrauterine",
                "Intravenous",
                "Intra-articular",
                "Mucous Membrane",
                "Nasal",
                "Ophthalmic",
                "Oral",
                "Otic",
                "Perfusion",
                "Rectal",
                "Subcutaneous",
                "Sublingual",
                "Transdermal",
                "Translingual",
                "Urethral",
                "Vaginal",
                "In Vitro",
                "Misc.(Non-Drug; Combo Route)",
                "Intrapleural",
                "Intratracheal",
                "Hemodialysis",
                "Subdermal",
                "Periodontal",
                "Percutaneous"
            };
            settings.RouteOptions = new List<string>(routeOptions);

            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                // Quantity options reuse the engine's sig unit list.
                settings.QuantityOptions = engine.GetSigUnitList();
            }

            return settings;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public SigFromCustomDosageOrderResult GetSigFromCustomDosageOrder(CustomDosageOrder customDosageOrder)
        {
            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                return engine.GetSigFromCustomDosageOrder(customDosageOrder);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.PatientMedication RecalculateQuantityDurationStopDateFromNewSig(GalraNo.Contract.ClinicalChart.PatientMedication med)
        {
            // Medications prescribed elsewhere are returned untouched.
            var isPrescribedElse = med.IsPrescribedElse;
            if (isPrescribedElse)
                return med; 

            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                DosingQuantityAndDuration dosingQuantityAndDuration = null;

                // Sig sources are tried in order: the in-memory CustomSig, then the POEOStrId
                // dosage order, then the saved custom dosage order. With none of them, nothing is
                // recalculated.
                if (med.CustomSig != null)
                {
                    dosingQuantityAndDuration = engine.CalculateDosingQuantityAndDurationFromCustomDosageOrder(med.CustomSig);
                }
                else if (med.POEOStrId > 0)
                {
                    dosingQuantityAndDuration = engine.CalculateDosingQuantityAndDurationFromDosageOrder(med.POEOStrId);
                }
                else if (med.CustomDosageId != Guid.Empty)
                {
                    var customOrder = engine.GetCustomDosageOrderForId(med.CustomDosageId, Guid.Empty);
                    if (customOrder != null)
                    {
                        dosingQuantityAndDuration = engine.CalculateDosingQuantityAndDurationFromCustomDosageOrder(customOrder);
                    }
                }

                // Values change only when the engine reports IsCalculated. Otherwise the
                // medication is returned as it came.
                if (dosingQuantityAndDuration != null && dosingQuantityAndDuration.IsCalculated)
                {
                    med.RXQuantity = dosingQuantityAndDuration.Quantity.ToString();
                    med.Duration = dosingQuantityAndDuration.Duration;
                    // The stop date counts the start day as day one. For example, a 10-day
                    // duration gives start + 9 days.
                    med.StopDate = med.StartDate.AddDays(dosingQuantityAndDuration.Duration - 1);
                }
            }

            return med;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.PatientMedication RecalculateQuantityDurationFromNewStopDate(GalraNo.Contract.ClinicalChart.PatientMedication med)
        {
            var isPrescribedElse = med.IsPrescribedElse;
            if (isPrescribedElse)
                return med; 

            // A missing start or stop date, or a stop before the start, returns the medication
            // unchanged.
            if (med.StopDate == DateTime.MinValue || med.StartDate == DateTime.MinValue)
                return med;

            if (med.StopDate < med.StartDate)
                return med;

            var endDate = med.StopDate;
            var startDate = med.StartDate;
            // Duration counts both ends: a stop three days after the start gives 3 + 1 = 4, and a
            // same-day stop gives 1. TimeSpan.Days drops partial days, so with times of day a stop
            // at 08:00 two days after a 10:00 start counts 1 + 1 = 2.
            var duration = 1;

            if (endDate > startDate)
            {
                duration = (endDate - startDate).Days + 1;
            }

            CustomDosageOrder customOrder = null;

            DosingQuantityAndDuration dosingQuantityAndDuration = null;
            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                if (med.CustomSig != null)
                {
                    // The dosing fields are kept and only Duration is replaced, so the engine
                    // derives the quantity for the new day count.
                    customOrder = new CustomDosageOrder
                    {
                        Quantity = med.CustomSig.Quantity,
                        Duration = duration.ToString(),
                        DurationUnit = med.CustomSig.DurationUnit,
                        IntervalType = med.CustomSig.IntervalType,
                        Interval = med.CustomSig.Interval,
                        IntervalUnit = med.CustomSig.IntervalUnit
                    };
                }
                else if (med.POEOStrId > 0)
                {
                    // A missing dosage order for the POEOStrId ends the recalculation with the
                    // medication unchanged.
                    var order = engine.GetCustomDosageOrderFromDosageOrder(med.POEOStrId);
                    if (order == null)
                        return med; 

                    customOrder = new CustomDosageOrder
                    {
                        Quantity = order.Quantity,
                        Duration = duration.ToString(),
                        DurationUnit = order.DurationUnit,
                        IntervalType = order.IntervalType,
                        Interval = order.Interval,
                        IntervalUnit = order.IntervalUnit
                    };
                }
                else if (med.CustomDosageId != Guid.Empty)
                {
                    // The fetched custom order has its Duration overwritten in memory before the
                    // calculation. If it is missing, the medication is returned unchanged.
                    customOrder = engine.GetCustomDosageOrderForId(med.CustomDosageId, Guid.Empty);
                    
                    if (customOrder == null) 
                        return med; 
                    customOrder.Duration = duration.ToString();
                }

                dosingQuantityAndDuration = engine.CalculateDosingQuantityAndDurationFromCustomDosageOrder(customOrder);
            }

            // Only quantity and duration are updated here, and the stop date the caller set is
            // kept. Duration takes the engine's value, which may differ from the day count
            // computed above.
            if (dosingQuantityAndDuration != null && dosingQuantityAndDuration.IsCalculated)
            {
                med.RXQuantity = dosingQuantityAndDuration.Quantity.ToString();
                med.Duration = dosingQuantityAndDuration.Duration;
            }

            return med; 
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.PatientMedication RecalculateQuantityStopDateFromNewDuration(GalraNo.Contract.ClinicalChart.PatientMedication med)
        {
            var isPrescribedElse = med.IsPrescribedElse;
            if (isPrescribedElse)
                return med; 

            // A duration of 0 or less, or a missing start date, returns the medication unchanged.
            if (med.Duration <= 0)
                return med; 

            if (med.StartDate == DateTime.MinValue)
                return med;

            CustomDosageOrder customOrder = null;

            DosingQuantityAndDuration dosingQuantityAndDuration = null;
            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                if (med.CustomSig != null)
                {
                    // Same three-source order and construction as the stop-date variant, with the
                    // caller's duration in place of a computed one.
                    customOrder = new CustomDosageOrder
                    {
                        Quantity = med.CustomSig.Quantity,
                        Duration = med.Duration.ToString(),
                        DurationUnit = med.CustomSig.DurationUnit,
                        IntervalType = med.CustomSig.IntervalType,
                        Interval = med.CustomSig.Interval,
                        IntervalUnit = med.CustomSig.IntervalUnit
                    };
                }
                else if (med.POEOStrId > 0)
                {
                    var order = engine.GetCustomDosageOrderFromDosageOrder(med.POEOStrId);
                    if (order == null)
                        return med; 

                    customOrder = new CustomDosageOrder
                    {
                        Quantity = order.Quantity,
                        Duration = med.Duration.ToString(),
                        DurationUnit = order.DurationUnit,
                        IntervalType = order.IntervalType,
                        Interval = order.Interval,
                        IntervalUnit = order.IntervalUnit
                    };
                }
                else if (med.CustomDosageId != Guid.Empty)
                {
                    customOrder = engine.GetCustomDosageOrderForId(med.CustomDosageId, Guid.Empty);
                    if (customOrder == null)
                        return med;
                    customOrder.Duration = med.Duration.ToString();
                }

                dosingQuantityAndDuration = engine.CalculateDosingQuantityAndDurationFromCustomDosageOrder(customOrder);
            }

            if (dosingQuantityAndDuration != null && dosingQuantityAndDuration.IsCalculated)
            {
                med.RXQuantity = dosingQuantityAndDuration.Quantity.ToString();
                // The stop date is derived from the engine's duration, not from med.Duration,
                // counting the start day as day one.
                med.StopDate = med.StartDate.AddDays(dosingQuantityAndDuration.Duration - 1);
            }

            return med;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrder GetCustomDosageOrderFromSig(MobileSig sig, int gcnSeqNo)
        {
            CustomDosageOrder customDosageOrder = null;
            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                // A non-empty CustomSigId selects the saved custom dosage order. Otherwise SigKey
                // is used as the dosage-order id to convert.
                if (!sig.CustomSigId.Equals(Guid.Empty))
                {
                    customDosageOrder = engine.GetCustomDosageOrderForId(sig.CustomSigId, Guid.Empty);
                }
                else
                {
                    customDosageOrder = engine.GetCustomDosageOrderFromDosageOrder(sig.SigKey);
                }
            }

            if (customDosageOrder != null)
            {
                // The GCN is stored as a string, and the provider and location come from the API
                // context, so the order is ready to be edited for this medication.
                customDosageOrder.GcnSeqNo = gcnSeqNo.ToString();
                customDosageOrder.ProviderId = Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId;
                customDosageOrder.LocationId = Session.GetContext<GalraNo.Contract.Api.ApiContext>().LocationId;
            }

            return customDosageOrder;
        }

        /// <summary>
        /// Same lookup and context stamping as GetCustomDosageOrderFromSig, without setting the
        /// GCN.
        /// </summary>
        public CustomDosageOrder GetCustomDosageOrderById(Guid customDosageOrderId)
        {
            CustomDosageOrder customDosageOrder = null;
            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                customDosageOrder = engine.GetCustomDosageOrderForId(customDosageOrderId, Guid.Empty);
            }

            if (customDosageOrder != null)
            {
                customDosageOrder.ProviderId = Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId;
                customDosageOrder.LocationId = Session.GetContext<GalraNo.Contract.Api.ApiContext>().LocationId;
            }

            return customDosageOrder;
        }
        #endregion

        [OperationBehavior(TransactionScopeRequired = false)]
        public FaxPreferences GetFaxUniversalPreferences()
        {
            // Both fax cover-page preferences default to false when unset.
            return new FaxPreferences
            {
                EnableFaxCoverPage = PreferenceHelper.GetUniversalPreference(false, UniversalPreferenceKey.EnableFaxCoverPage),
                SendFaxCoverPageByDefault = PreferenceHelper.GetUniversalPreference(false, UniversalPreferenceKey.SendFaxCoverPageByDefault)
            };
        }
        
        
        public bool getPatientMailOrderPermssion(Guid patientId)
        {
            
            using (IPharmacyEngine engine = CreateService<IPharmacyEngine>())
            {
                // Delegates the patient's mail-order check to the pharmacy engine with no
                // permission check.
                return engine.MailOrderPermssion(patientId);
            }
        }

        // Pick the states from the zip code list
        public IList<string> getStates()
        {
            
            // Groups the cached zip codes by state and keeps one row per state, then sorts by
            // state name, so each state appears once in ascending order however many zip codes
            // share it.
            return
                (from l in ListCache.Lists.ZipCodes
                 group l by l.State into newGroup
                 select newGroup.First() into z
                 orderby z.State
                 select z.State).ToList();
        }

        /// <summary>
        /// An encounter counts as active when it is not locked. The result is read inside the using
        /// block, before the data access is disposed.
        /// </summary>
        public bool IsActiveEncounter(Guid encounterId)
        {
            PatientEncounter encounter = null;
            using (var dataAccess = CreateService<IEncounterHistoryDataAccess>())
            {
                encounter = dataAccess.GetEncounter(encounterId);
                return !encounter.LockedIndicator;
            }
        }

        #region Private Methods
        /// <summary>
        /// Builds a returns a sig list and if requested, can exclude sigless sigs
        /// </summary>
        /// <param name="medId">Med Id to apply default sig information to</param> 
        /// <param name="gcnSeqNo">Gcn seq no for sig exclusion</param> 
        /// <param name="providerId">Provider id of logged in user</param> 
        private IEnumerable<MobileSig> GetSigList(int medId, int gcnSeqNo, Guid providerId)
        {
            // The practice preference SiglessMedication picks the list: simple sigs by med id when
            // true, the full sig list by GCN when false.
            var sigList = new List<MobileSig>();
            var simpleSigs = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.User.PracticeId).Preference<bool>(PracticePreferenceKey.SiglessMedication);

            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                // The full list receives both the providerId argument and the context provider,
                // while the simple list uses only the argument.
                var sigs = simpleSigs ? engine.GetSimpleSigList(medId, providerId) : engine.GetFullSigList(gcnSeqNo, providerId, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId);
                int index = 0;

                foreach (var sig in sigs)
                {
                    var mobileSig = sig.MapDown<GalraNo.Contract.MedicationMaster.Sig, MobileSig>();
                    // Ids are positions 0, 1, 2 in the engine's order, so they identify a sig only
                    // within this one response.
                    mobileSig.Id = index++;

                    sigList.Add(mobileSig);
                }

            }
            return sigList;
        }

        private RxNoteType GetLastNote(Guid personId, Guid uniqueId)
        {
            // The engine's result replaces the initial NA value whatever it returns.
            RxNoteType rxNoteTypeRet = new RxNoteType(RxNoteTypeId.NA, String.Empty);

            using (var engine = CreateService<IPatientMedicationEngine>())
            {
                rxNoteTypeRet = engine.GetLastNote(uniqueId, personId);
            }

            return rxNoteTypeRet;
        }

        /// <summary>
        /// Thin wrapper that validates a new prescription against the given preferences in its own
        /// engine instance.
        /// </summary>
        private IEnumerable<ValidationErrorMessage> PerformValidation(NewPatientMedication patientMedication, ValidationPreferences prefs)
        {
            IEnumerable<ValidationErrorMessage> erroMessage = null;

            using (var engine = CreateService<IPatientMedicationEngine>())
            {
                erroMessage = engine.ValidatePrescription(patientMedication, prefs);
            }

            return erroMessage;
        }

        /// <summary>
        /// Runs only the renew-specific rules. PerformPrescriptionValidationForRenew combines them
        /// with the standard ones.
        /// </summary>
        private IEnumerable<ValidationErrorMessage> PerformValidationForRenew(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, ValidationPreferences prefs)
        {
            IEnumerable<ValidationErrorMessage> erroMessage = null;

            using (var engine = CreateService<IPatientMedicationEngine>())
            {
                erroMessage = engine.ValidatePrescriptionForRenew(patientMedication, prefs);
            }

            return erroMessage;
        }

        private ValidationPreferences GetValidationPreferences(NewPatientMedication patientMedication)
        {
            // Universal preferences default to false. The DEA override is a per-user preference
            // keyed by enterprise, practice and user.
            ValidationPreferences prefs = new ValidationPreferences
            {
                AllowNonNumericQuantity = PreferenceHelper.GetUniversalPreference(false, UniversalPreferenceKey.MedicationNonNumericQuantity),
                CheckDeaRefillLimit = PreferenceHelper.GetUniversalPreference(false, UniversalPreferenceKey.CheckDeaRefillLimit),
                DeaRefillLimitUserOverride = PreferenceHelper.GetUserPreference(false, USER_PREF_MED_DUR_DEA_CHECK, Session.User.EnterpriseId, Session.User.PracticeId, Session.User.UserId)
            };

            using (var dataAccess = CreateService<IMedicationMasterEngine>())
            {
                // The DEA id here comes from the medication-master engine, while
                // SetPatientMedicationMobileDetails asks the data access layer.
                prefs.DeaId = dataAccess.GetDeaId(patientMedication.MedIdFromPatientMedication, patientMedication.GCN_SeqNo);
            }

            // These use the same operation codes as GetSettings, so validation applies the
            // requirements the client was told about.
            prefs.DiagnosisRequired = Session.User.OperationAllowed(SEC_PREF_MEDICATION_PROBLEM_REQUIRED);
            prefs.SigRequired = Session.User.OperationAllowed(SEC_PREF_MEDICATION_SIG_REQUIRED);
            prefs.StopDateRequired = Session.User.OperationAllowed(SEC_PREF_MEDICATION_STOP_DATE_REQUUIRED);

            return prefs;
        }

        /// <summary>
        /// Sets the medication's EncounterId to today's unlocked encounter for the context provider
        /// and location, passing true and the caller's transaction. It throws System.Exception when
        /// no encounter is returned, which leaves that transaction uncommitted.
        /// </summary>
        private void CreateNewEncounter(ref GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, Guid transactionId)
        {
            using (var engine = CreateService<IPatientHistoryEngine>())
            {
                PatientEncounter encounter = engine.GetUnlockedEncounterForToday(patientMedication.PersonId, Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId, Session.GetContext<GalraNo.Contract.Api.ApiContext>().LocationId, true, transactionId);

                if (encounter != null)
                {
                    patientMedication.EncounterId = encounter.EncounterId;
                }
                else
                {
                    throw new System.Exception("unable to obtain a valid encounter for today");
                }
            }
        }

        /// <summary>
        /// Re-reads the medication within the same transaction, so the rows just written are
        /// visible, and attaches the saved note and custom sig. PatientSafetyCheck.Check then
        /// compares what was sent with what was stored.
        /// </summary>
        private void PerformPatientSafetyComparison(GalraNo.Contract.ClinicalChart.PatientMedication cachedMedication, Guid smartTransactionId)
        {
            GalraNo.Contract.ClinicalChart.PatientMedication currentMedication = null;
            using (var patientMedicationDataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                currentMedication = patientMedicationDataAccess.GetByUniqueId(cachedMedication.UniqueId, smartTransactionId);
                // The note is fetched by the NoteId assigned before saving and replaces the note
                // on the re-read record.
                if (cachedMedication.Note != null)
                {
                    var savedNote = patientMedicationDataAccess.GetNoteByUniqueId(cachedMedication.Note.NoteId, smartTransactionId);
                    currentMedication.Note = savedNote;
                }
            }
            using (var engine = CreateService<IMedicationMasterEngine>())
            {
                if (cachedMedication.CustomSig != null)
                {
                    var savedSig = engine.GetCustomDosageOrderForId(cachedMedication.CustomSig.UniqueId, smartTransactionId);
                    // When the custom sig is not found, the re-read record keeps whatever sig data
                    // access returned.
                    if (savedSig != null)
                    {
                        currentMedication.CustomSig = savedSig;
                    }
                }
            }

            PatientSafetyCheck.Check(cachedMedication, currentMedication);
        }

        /// <summary>
        /// Throws PatientSafetyException when the record can still be read after a delete in the
        /// given transaction.
        /// </summary>
        private void PerformPatientSafetyDeleteCheck(Guid patientMedicationId, Guid smartTransactionid)
        {
            using (var patientMedicationDataAccess = CreateService<IPatientMedicationDataAccess>())
            {
                var currentPatientMedication = patientMedicationDataAccess.GetByUniqueId(patientMedicationId, smartTransactionid);
                if (currentPatientMedication != null)
                {
                    throw new PatientSafetyException("Delete operation failed for patient allergy id '" + patientMedicationId.ToString() + "'");
                }
            }
        }

        private IEnumerable<ConfirmationMessage> GetConfirmationMessages()
        {
            // Returns the stored messages only when the type is MedicationInformation and the list
            // is non-empty, and null otherwise.
            IEnumerable<ConfirmationMessage> confirmMessages = null;
            if (Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType == ConfirmationItemType.MedicationInformation)
            {
                var confirmationMessages = Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages;
                if (confirmationMessages != null && confirmationMessages.Any())
                {
                    confirmMessages = Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages;
                }
            }

            // Both fields are cleared on every call, so messages left by StopMedication or a send
            // are handed out at most once.
            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<GalraNo.Contract.Api.ApiContext>().ConfirmationMessages = new List<GalraNo.Contract.Api.ConfirmationMessage>();

            return confirmMessages;
        }
        #endregion
    }
}
