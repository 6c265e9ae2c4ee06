/*
 * Serves patient allergy requests for the current session: it reads settings and allergy lists,
 * and it adds, deletes, updates and reviews allergies, runs drug-utilization-review (DUR) allergy
 * checks and writes DUR audits. Most patient-facing calls first check the session user's
 * PatientAllergy permission. Each call opens its data access or engine services through
 * CreateService inside a using block. Writes run inside a SmartTransaction that is committed
 * before audit-trail entries are logged. Add, Delete, Update and AddAllergyDeletionReason leave
 * ConfirmationMessages on the session's ApiContext. GetSummary and GetReasonsByProviderId hand
 * those messages back and then clear them, so each batch is delivered once, to the next of those
 * reads.
 */
namespace GalraNo.Manager.Api.PatientAllergy
{
    using Contract.Api;
    using Contract.AllergyMaster;
    using Contract.Api.ClinicalChart;
    using Contract.Audit.Common;
    using Contract.ClinicalChart;
    using Contract.Factory.ClinicalChart;
    using Contract.DrugUtilizationReview;
    using DataAccess.AllergyMaster;
    using DataAccess.ClinicalChart;
    using Engine.DrugUtilizationReview;
    using Engine.PatientHistory;
    using Formatter;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using iFX.Server.Core;
    using iFX.Core;
    using iFX.PermissionSets;
    using Audit.Client;
    using DataAccess;
    using iFX.Cache;
    using iFX.Data;
    using GalraNo.SigEvents;

    /// <summary>
    /// The class declares no fields. Any state carried from one call to the next lives in the
    /// session's ApiContext, which holds the ConfirmationItemType and the ConfirmationMessages
    /// list, and that state is reached through the Session inherited from ServiceBase.
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientAllergyManager : ServiceBase, IPatientAllergyManager
    {
        /// <summary>
        /// Dispose managed resources.  (except database connection which is disposed by the ServiceBase)
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The guard skips base disposal when Disposed already reports true, so a second
            // Dispose call does nothing here.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Returns a structure containing miscellaneous patient allergy settings
        /// </summary>
        /// <returns>A structure containing miscellaneous patient allergy settings</returns>
        public PatientAllergySettings GetSettings()
        {
            // Reactions keep only rows whose DeleteIndicator is 'N', so every returned reaction
            // maps DeleteIndicator to false. Severities are not filtered: any code marked 'Y'
            // comes back with DeleteIndicator true. The four permission flags are evaluated fresh
            // on each call against the current user. CurrentProviderName is null when the
            // ApiContext has no provider; otherwise it is built from the last, first and middle
            // names.
            var seltRes = new PatientAllergySettings
            {  
                Reactions = ListCache.Lists.AllergyReactions.Where(ar => ar.DeleteIndicator.Equals('N')).Select(ar => (new Contract.AllergyMaster.AllergyReaction {Id = ar.Id, Description = ar.Description, DeleteIndicator = (ar.DeleteIndicator == 'Y')})).ToArray(),
                Severities = ListCache.Lists.CodeTables
                  .Where(ct => ct.CodeType == CodeTables.CodeTypes.AllergySeverity.ToString())
                  .Select(ct => new AllergySeverity { Code = ct.Code, Description = ct.Description, DeleteIndicator = (ct.DeleteIndicator == 'Y') }).ToArray(),
                ViewAllowed = Session.User.HasPermission(PermissionType.View, PermissionTokenType.UiToken, Perms.PatientAllergy),
                AddAllowed = Session.User.HasPermission(PermissionType.Add, PermissionTokenType.UiToken, Perms.PatientAllergy),
                DeleteAllowed = Session.User.HasPermission(PermissionType.Delete, PermissionTokenType.UiToken, Perms.PatientAllergy),
                UpdateAllowed = Session.User.HasPermission(PermissionType.Update, PermissionTokenType.UiToken, Perms.PatientAllergy),
                CurrentLocationName = this.Session.GetContext<ApiContext>().Location.LocationName,
                CurrentProviderName = this.Session.GetContext<ApiContext>().Provider == null ? null : this.Session.GetContext<ApiContext>().Provider.LastName.ToFullName(this.Session.GetContext<ApiContext>().Provider.FirstName, this.Session.GetContext<ApiContext>().Provider.MiddleName),
                DeletePromptForReason = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.AllergyAllowDeleteWithReason),
                DeleteReasonRequired = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.AllergyPromptForDeleteReasons),
            };
            return seltRes;
        }
        /// <summary>
        /// Gets a Patient's Allergies
        /// </summary>
        /// <param name="personId">Person ID</param>
        /// <returns>A collection of patient allergies</returns>
        public IEnumerable<PatientAllergyListing> GetAllergies(Guid personId)
        {

            // Starts as an empty list, so a caller without View permission gets an empty sequence
            // rather than null. GetPatientAllergies behaves differently and returns null in that
            // case.
            IEnumerable<PatientAllergyListing> allergies = new List<PatientAllergyListing>();
            // The audit entry is written only on the permitted path and after the data access is
            // disposed. The person's name is looked up through a new ClinicalChartDataAccess
            // created for that one call.
            if (Session.User.HasPermission(PermissionType.View, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
                {
                    allergies = dataAccess.Get(personId);
                }

                //AUDIT TRAIL
                AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyViewAll(personId ,new ClinicalChartDataAccess().GetPersonName(personId));
            }

            return allergies;
        }

        /// <summary>
        /// Gets a Patient's Allergies
        /// </summary>
        /// <param name="personId">Person ID</param>
        /// <returns>A object containing a list of Patient Allergies (Summary Version)</returns>
        public IEnumerable<PatientAllergyMobile> GetPatientAllergies(Guid personId)
        {
            // Stays null when the user lacks View permission, so callers must handle a null
            // sequence here, unlike GetAllergies.
            IEnumerable<PatientAllergyMobile> allergies = null;
         
            if (Session.User.HasPermission(PermissionType.View, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
                {
                    // Uses GetAllAllergies rather than Get, which is why this returns
                    // PatientAllergyMobile items instead of listings.
                    allergies = dataAccess.GetAllAllergies(personId);
                }

                //AUDIT TRAIL
                AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyViewAll(personId, new ClinicalChartDataAccess().GetPersonName(personId));
            }

            return allergies;
        }

        /// <summary>
        /// Gets a Patient's Allergies
        /// </summary>
        /// <param name="personId">Person ID</param>
        /// <returns>A object containing a list of Patient Allergies (Summary Version)</returns>
        public PatientAllergySummaryMobile GetSummary(Guid personId)
        {
            // A result object is always returned. Without View permission, Allergies is left unset
            // but any pending confirmation messages are still delivered below.
            var ret = new PatientAllergySummaryMobile();

            if (Session.User.HasPermission(PermissionType.View, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
                {
                    ret.Allergies = dataAccess.Get(personId);
                }

                //AUDIT TRAIL
                AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyViewAll(personId, new ClinicalChartDataAccess().GetPersonName(personId));
            }
            //Get the Confirmation Messages from the APIContext object ( Since right now we are not using api event the json version )
            if (this.Session.GetContext<ApiContext>().ConfirmationMessages != null)
            {
                // The messages are copied into the result and then the ApiContext list is set to
                // null. A second GetSummary therefore returns no messages until another Add,
                // Delete, Update or deletion-reason call stores new ones.
                ret.ConfirmationMessages = this.Session.GetContext<ApiContext>().ConfirmationMessages;
                //Clear the Confirmation Messages from the APIContext object Since the User ( allergist wants to clear the messages only after refreshing
                this.Session.GetContext<ApiContext>().ConfirmationMessages = null;
            }

            return ret;
        }
        /// <summary>
        /// Gets the Detail view
        /// </summary>
        /// <param name="personId">Person ID</param>
        /// <param name="uniqueId">allergy unique ID</param>
        /// <returns>The patient allergy</returns>
        public PatientAllergyMobile GetDetail(Guid personId, Guid uniqueId)
        {
            // Null is returned both when permission is missing and when the unique id matches no
            // row, so a caller cannot tell the two apart from the result.
            if (!Session.User.HasPermission(PermissionType.View, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                return null;
            }
            using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
            {
                // Only uniqueId is used for the lookup; personId plays no part in finding the row.
                var patAllergy = dataAccess.GetByUniqueId(uniqueId);
                if (patAllergy != null)
                {
                    // Display names are filled from the cached lists. SingleOrDefault gives null
                    // when the id is not in the cache, and it throws InvalidOperationException if
                    // the cache holds more than one entry with the same id.
                    patAllergy.ProviderName = ListCache.Lists.Providers.Where(pl => pl.ProviderId == patAllergy.ProviderId).Select(pl=>pl.Description).SingleOrDefault();
                    patAllergy.LocationName = ListCache.Lists.Locations.Where(ll => ll.LocationId == patAllergy.LocationId).Select(ll => ll.LocationName).SingleOrDefault();
                }
                return patAllergy;
            }
        }

        #region Add

        /// <summary>
        /// Adds a new patient allergy. Checks for duplications (based on uderlying allergy master identifier) within the encounter
        /// </summary>
        /// <param name="patientAllergyAddRequest">The new patient allergy</param>
        public void AddAllergy(PatientAllergyAddRequest patientAllergyAddRequest)
        {
            // Does the same work as Add but returns nothing. It reports a missing permission or a
            // duplicate by throwing, and it runs no DUR check after saving.
            var patientAllergyAddResult = new PatientAllergyAddResultMobile();

            // check permissions
            if (!Session.User.HasPermission(PermissionType.Add, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                // Add returns null for a missing permission; this method throws instead.
                throw new Exception("Permission Denied");
            }

            // save to database
            List<PatientAllergy> newAllergies = new List<PatientAllergy>();
            // lookup base itentifier for combinations in allergy master (all others are == base identifier)
            IEnumerable<Contract.AllergyMaster.AllergyMaster> baseAllergies = null;
            // Allergy type 2 is expanded into its base ingredients through the allergy master
            // lookup. Every other type becomes a single master record. If the lookup returns two
            // ingredients, two patient allergy rows are created further down.
            if (patientAllergyAddRequest.PatientAllergy.AllergyTypeId == 2)
            {
                using (var dataAccess = CreateService<IAllergyMasterDataAccess>())
                {
                    baseAllergies = dataAccess.GetBaseIngredients(ClinicalChartFactory.ConvertAllergyMaster(patientAllergyAddRequest.PatientAllergy));
                }
            }
            else
            {
                baseAllergies = new List<Contract.AllergyMaster.AllergyMaster> { ClinicalChartFactory.ConvertAllergyMaster(patientAllergyAddRequest.PatientAllergy) };
            }

            // A single transaction covers encounter creation, the insert and the safety re-read.
            // Commit is called only at the end, so an exception anywhere before it leaves the work
            // uncommitted when the using block disposes the transaction.
            using (SmartTransaction transaction = SmartTransactionManager.Begin())
            {
                #region SMART_TRANS - ADD_ALLERGY
                #region CREATE ENCOUNTER
                // An empty EncounterId means a new encounter is created first. Because the
                // duplicate check sits in the else branch, it runs only when the request already
                // names an encounter.
                if (patientAllergyAddRequest.PatientAllergy.EncounterId == Guid.Empty)
                {
                    // Creating an encounter needs the separate Encounter_Add operation right on
                    // top of the allergy Add permission.
                    if (!Session.User.OperationAllowed(Operation.Encounter_Add))
                    {
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterAddPermsDenied));
                    }
                    // The rendering provider comes from the ApiContext. The location comes from
                    // the request's EncounterLocationId, which is separate from the allergy's own
                    // LocationId used further down.
                    var encounter = new PatientEncounter
                    {
                        PersonId = patientAllergyAddRequest.PatientAllergy.PersonId,
                        RenderingProviderId = this.Session.GetContext<ApiContext>().ProviderId,
                        LocationId = patientAllergyAddRequest.EncounterLocationId,
                        ClinicalIndicator = true,
                        EncounterTimestamp = patientAllergyAddRequest.PatientAllergy.EncounterDate
                    };
                    // Casting with as IDisposable lets the using block dispose the engine only
                    // when it implements IDisposable. A null expression in a using statement is
                    // skipped in C#.
                    var engine = CreateService<IPatientHistoryEngine>();
                    using (engine as IDisposable)
                    {
                        // Passing transaction.Id puts the encounter insert into the same
                        // transaction as the allergy rows.
                        encounter = engine.Add(
                            patientAllergyAddRequest.PatientAllergy.PersonId,
                            encounter, false, transaction.Id);
                    }
                    // A null encounter aborts the call before any allergy row is written.
                    if (encounter == null)
                    {
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterNotAvailable));
                    }

                    // The new encounter id is written back into the request, so every allergy row
                    // copied from it below links to that encounter.
                    patientAllergyAddRequest.PatientAllergy.EncounterId = encounter.EncounterId;
                }

                else if (patientAllergyAddRequest.AcceptDuplicate == false)
                {
                    // CheckForDuplicate returns a comma-separated list of the descriptions that
                    // already exist in this encounter. A non-empty message means at least one
                    // match.
                    patientAllergyAddResult = CheckForDuplicate(baseAllergies, patientAllergyAddRequest.PatientAllergy);
                    if (!string.IsNullOrEmpty(patientAllergyAddResult.ResponseMessage))
                    {
                        patientAllergyAddResult.SuccessFlag = false;
                        patientAllergyAddResult.DrugInteractionProblems = null;
                        // The transaction is rolled back explicitly before throwing, so nothing
                        // written in this call is kept.
                        transaction.Rollback();
                        throw new Exception("Duplicate Allergy");
                    }
                }
                #endregion

                // Each base allergy becomes its own patient allergy row with a fresh UniqueId.
                // Ownership fields come from the session; clinical fields are copied from the
                // single request, so all rows share the same comment, dates, severity and
                // reaction.
                foreach (var allergy in baseAllergies)
                {
                    var allergyContract = ClinicalChartFactory.ConvertPatientAllergy(allergy);
                    allergyContract.UniqueId = Guid.NewGuid();
                    allergyContract.EnterpriseId = Session.User.EnterpriseId;
                    allergyContract.PracticeId = Session.User.PracticeId;
                    allergyContract.PersonId = patientAllergyAddRequest.PatientAllergy.PersonId;
                    // The provider is taken from the ApiContext, not from the request.
                    allergyContract.ProviderId = this.Session.GetContext<ApiContext>().ProviderId;
                    allergyContract.LocationId = patientAllergyAddRequest.PatientAllergy.LocationId;
                    allergyContract.SourceProductId = Session.ProductId.ToString();
                    // mapped from UI
                    allergyContract.AllergyComment = patientAllergyAddRequest.PatientAllergy.AllergyComment;
                    allergyContract.DateOnset = patientAllergyAddRequest.PatientAllergy.DateOnset;
                    allergyContract.DateResolved = patientAllergyAddRequest.PatientAllergy.DateResolved;
                    allergyContract.EncounterId = patientAllergyAddRequest.PatientAllergy.EncounterId;
                    allergyContract.IntoleranceIndicator = patientAllergyAddRequest.PatientAllergy.IntoleranceIndicator;
                    allergyContract.SeverityCode = patientAllergyAddRequest.PatientAllergy.SeverityCode;
                    allergyContract.CausativeAgent = patientAllergyAddRequest.PatientAllergy.CausativeAgent;
                    allergyContract.RxnDesc = patientAllergyAddRequest.PatientAllergy.RxnDesc;
                    // AllergyTypeId is replaced with the converted record's LegacyTypeId, so the
                    // stored type can differ from the type id the caller sent.
                    allergyContract.AllergyTypeId = allergyContract.LegacyTypeId;
                    newAllergies.Add(allergyContract);
                }
                using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
                {
                   // All rows are inserted in one call within the open transaction.
                   dataAccess.AddAllergies(newAllergies, transaction.Id);
                }

                // Support for Patient Safety confirmation messages
                List<ConfirmationMessage> confirmationMessages = new List<ConfirmationMessage>();
                // The item type is set before the message list, so that readers of the ApiContext
                // see the pair describe allergies.
                this.Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Allergy;
                // A per-user preference whose value is 0 when unset. Zero means resolved allergies
                // are not offered as selectable items in the confirmation messages.
                int includeResolvedAllergies = PreferenceHelper.GetUserPreference<int>(0, "INCLUDE_RESOLVED_AllERGIES", Session.User.EnterpriseId, Session.User.PracticeId, Session.User.UserId);
                foreach (PatientAllergy allergyContract in newAllergies)
                {
                    // Each inserted row is read back inside the same transaction and compared with
                    // the in-memory copy. Any error raised by the check happens before Commit.
                    PerformPatientSafetyComparison(allergyContract, transaction.Id);

                    ConfirmationMessage confirmationMessage = new ConfirmationMessage()
                    {
                        ConfirmationAction = ConfirmationAction.Add,
                        ItemDescription = allergyContract.Description,
                        ItemId = allergyContract.UniqueId,
                        ItemSelectable = true
                    };

                    // DateTime.MinValue stands for "not resolved". For example, an allergy with a
                    // resolved date and a preference of 0 yields an unselectable message; with the
                    // preference set to 1 it stays selectable.
                    if (allergyContract.DateResolved != DateTime.MinValue && includeResolvedAllergies == 0)
                    {
                        confirmationMessage.ItemSelectable = false;
                    }

                    confirmationMessages.Add(confirmationMessage);
                }

                // This replaces any messages still pending from earlier calls on the session
                // rather than adding to them.
                this.Session.GetContext<ApiContext>().ConfirmationMessages = confirmationMessages;

                #region Commited Transaction
                transaction.Commit();
                #endregion
            }
            #endregion ADD_ALLERGY

            // Audit entries are written only after Commit, one per inserted row. Rows with a
            // resolved date log AllergyResolvedAdded and the others log AllergyAdded. The person's
            // name is looked up again for each row.
            for (var i = 0; i < newAllergies.Count; i++)
            {
                // The data trail is a snapshot of the saved row's fields and is passed with the
                // audit entry.
                DataTrail[] trail = DataTrailHelper.ToDataTrail(newAllergies[i],OmitType.Default);
                if (newAllergies[i].DateResolved != DateTime.MinValue)
                {
                    //AUDIT TRAIL
                    AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyResolvedAdded(newAllergies[i].PersonId, newAllergies[i].UniqueId, new ClinicalChartDataAccess().GetPersonName(patientAllergyAddRequest.PatientAllergy.PersonId), newAllergies[i].Description, trail);

                }
                else
                {
                    //AUDIT TRAIL
                    AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyAdded(newAllergies[i].PersonId, newAllergies[i].UniqueId, new ClinicalChartDataAccess().GetPersonName(patientAllergyAddRequest.PatientAllergy.PersonId), newAllergies[i].Description, trail);
                }
            }
        }

        
        /// <summary>
        /// Performs an allergy to drug check
        /// </summary>
        /// <param name="allegyId">Allergy Id</param>
        /// <param name="allergyTypeId">Allergy Type Id</param>
        /// <param name="personId">Person Id</param>
        /// <returns>List of allergy drug interactions</returns>
        public System.Collections.Generic.IEnumerable<GalraNo.Contract.DrugUtilizationReview.DrugInteractionProblem> DURCheckAllergy(string allegyId, int allergyTypeId, System.Guid personId)
        {
#region SMART_TRANS - ALLERGY_DUR_CHECK
            // Runs a DUR allergy-to-drug check without saving anything. It has no permission check
            // and no transaction, and it uses the same type-2 expansion into base ingredients as
            // the add methods.
            IEnumerable<Contract.AllergyMaster.AllergyMaster> baseAllergies = null;
            var dur = CreateService<IDrugUtilizationReviewEngine>();
            if (allergyTypeId == 2)
            {
                using (var dataAccess = CreateService<IAllergyMasterDataAccess>())
                {
                    // A minimal PatientAllergy carrying only the id and type is built just to feed
                    // the converter.
                    baseAllergies = dataAccess.GetBaseIngredients(ClinicalChartFactory.ConvertAllergyMaster(new PatientAllergy() { AllergyId = allegyId, AllergyTypeId = allergyTypeId }));
                }
            }
            else
            {
                baseAllergies = new List<Contract.AllergyMaster.AllergyMaster> { ClinicalChartFactory.ConvertAllergyMaster(new PatientAllergy() { AllergyId = allegyId, AllergyTypeId = allergyTypeId }) };
            }

            DURAllergyCriteria allergyCriteria;
            using (dur as IDisposable)
            {
                var durAllergycriteria = new List<DURAllergyCriteria>();
                // If the lookup returns null, the criteria list stays empty and the engine is
                // called with no criteria.
                if (baseAllergies != null)
                {
                    foreach (var allergyMaster in baseAllergies)
                    {
                        // Each criterion uses the master record's LegacyAllergyTypeId rather than
                        // the caller's allergyTypeId, so the id and type come from the expanded
                        // ingredient.
                        allergyCriteria = new DURAllergyCriteria
                        {
                            AllergyId = allergyMaster.AllergyId,
                            AllergyTypeId = allergyMaster.LegacyAllergyTypeId,
                            PersonId = personId
                        };
                        durAllergycriteria.Add(allergyCriteria);
                    }
                }

                // Two universal preferences control the check: whether medications discontinued
                // today are included, and whether allergy text is required for an interaction.
                var durPreferences = new DURPreferences()
                {
                    IncludeStoppedToday = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.DrugAllergy_Include_Medications_Discontinued_Today),
                    TextRequiredForAllergy = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.DrugAllergyDetail_Allergy_Text_Is_Required_For_Allergy_Interaction)
                };

                // ToArray fully reads the results while the engine is still inside the using
                // block, so the returned array does not depend on the engine after it is disposed.
                IEnumerable<DrugInteractionProblem> drugAllergyDURInteractions = dur.PerformAllergyToDrugCheck(durAllergycriteria, durPreferences).ToArray();
#endregion SMART_TRANS - ALLERGY_DUR_CHECK

                return drugAllergyDURInteractions;
            }
        }

        /// <summary>
        /// # 2.0 Allergies: Legacy Implementation
        /// Adds a new patient allergy. Checks for duplications (based on uderlying allergy master identifier) within the encounter
        /// </summary>
        /// <param name="patientAllergyAddRequest">The new patient allergy</param>
        public PatientAllergyAddResultMobile Add(PatientAllergyAddRequest patientAllergyAddRequest)
        {
            // A missing permission returns null instead of a result object, so callers must check
            // for null before reading SuccessFlag.
            if (!Session.User.HasPermission(PermissionType.Add, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                return null;
            }
            // A request with no PatientAllergy is rejected before any lookup or transaction
            // starts.
            if (patientAllergyAddRequest.PatientAllergy == null)
            {
                throw new InvalidDataException("PatientAllergy is Null");
            }
            // This is the object returned on success. On the duplicate path it is replaced by the
            // result from CheckForDuplicate.
            var patientAllergyAddResult = new PatientAllergyAddResultMobile();

            // save to database
            List<PatientAllergy> newAllergies = new List<PatientAllergy>();
            // lookup base itentifier for combinations in allergy master (all others are == base identifier)
            IEnumerable<Contract.AllergyMaster.AllergyMaster> baseAllergies = null;
            // Same expansion as in AddAllergy: type 2 becomes the list of base ingredients, and
            // any other type becomes a single master record.
            if (patientAllergyAddRequest.PatientAllergy.AllergyTypeId == 2)
            {
                using (var dataAccess = CreateService<IAllergyMasterDataAccess>())
                {
                    baseAllergies = dataAccess.GetBaseIngredients(ClinicalChartFactory.ConvertAllergyMaster(patientAllergyAddRequest.PatientAllergy));
                }
            }
            else 
            {
                baseAllergies = new List<Contract.AllergyMaster.AllergyMaster> { ClinicalChartFactory.ConvertAllergyMaster(patientAllergyAddRequest.PatientAllergy) } ;
            }

            // Same transaction layout as AddAllergy: encounter creation, insert and safety re-read
            // all run before the single Commit.
            using (SmartTransaction transaction = SmartTransactionManager.Begin())
            {
                #region SMART_TRANS - ADD_ALLERGY
                #region CREATE ENCOUNTER
                if (patientAllergyAddRequest.PatientAllergy.EncounterId == Guid.Empty)
                {
                    if (!Session.User.OperationAllowed(Operation.Encounter_Add))
                    {
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterAddPermsDenied));
                    }
                    var encounter = new PatientEncounter
                                        {
                                            PersonId = patientAllergyAddRequest.PatientAllergy.PersonId,
                                            RenderingProviderId = this.Session.GetContext<ApiContext>().ProviderId,
                                            LocationId = patientAllergyAddRequest.EncounterLocationId,
                                            ClinicalIndicator = true,
                                            EncounterTimestamp = patientAllergyAddRequest.PatientAllergy.EncounterDate
                                        };
                    var engine = CreateService<IPatientHistoryEngine>();
                    using (engine as IDisposable)
                    {
                        encounter = engine.Add(
                            patientAllergyAddRequest.PatientAllergy.PersonId,
                            encounter, false, transaction.Id);
                    }
                    if (encounter == null)
                    {
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterNotAvailable));
                    }

                    patientAllergyAddRequest.PatientAllergy.EncounterId = encounter.EncounterId;
                }

                else if (patientAllergyAddRequest.AcceptDuplicate == false)
                {
                    // The duplicate check runs only when the request names an existing encounter
                    // and the caller has not set AcceptDuplicate.
                    patientAllergyAddResult = CheckForDuplicate(baseAllergies, patientAllergyAddRequest.PatientAllergy);
                    if (!string.IsNullOrEmpty(patientAllergyAddResult.ResponseMessage))
                    {
                        patientAllergyAddResult.SuccessFlag = false;
                        patientAllergyAddResult.DrugInteractionProblems = null;
                        transaction.Rollback();
                        // Here a duplicate is reported by returning the result, not by throwing.
                        // For example, if two matching allergies are already present,
                        // ResponseMessage reads like "Penicillin, Sulfa" and SuccessFlag is false.
                        return patientAllergyAddResult;
                    }
                }
                #endregion

                // Builds one row per base allergy, copying the request fields exactly as in
                // AddAllergy.
                foreach (var allergy in baseAllergies)
                {
                    var allergyContract = ClinicalChartFactory.ConvertPatientAllergy(allergy);
                    allergyContract.UniqueId = Guid.NewGuid();
                    allergyContract.EnterpriseId = Session.User.EnterpriseId;
                    allergyContract.PracticeId = Session.User.PracticeId;
                    allergyContract.PersonId = patientAllergyAddRequest.PatientAllergy.PersonId;
                    allergyContract.ProviderId = this.Session.GetContext<ApiContext>().ProviderId;
                    allergyContract.LocationId = patientAllergyAddRequest.PatientAllergy.LocationId;
                    allergyContract.SourceProductId = Session.ProductId.ToString();
                    // mapped from UI
                    allergyContract.AllergyComment = patientAllergyAddRequest.PatientAllergy.AllergyComment;
                    allergyContract.DateOnset = patientAllergyAddRequest.PatientAllergy.DateOnset;
                    allergyContract.DateResolved = patientAllergyAddRequest.PatientAllergy.DateResolved;
                    allergyContract.EncounterId = patientAllergyAddRequest.PatientAllergy.EncounterId;
                    allergyContract.IntoleranceIndicator = patientAllergyAddRequest.PatientAllergy.IntoleranceIndicator;
                    allergyContract.SeverityCode = patientAllergyAddRequest.PatientAllergy.SeverityCode;
                    allergyContract.CausativeAgent = patientAllergyAddRequest.PatientAllergy.CausativeAgent;
                    allergyContract.RxnDesc = patientAllergyAddRequest.PatientAllergy.RxnDesc;
                    allergyContract.AllergyTypeId = allergyContract.LegacyTypeId;
                    newAllergies.Add(allergyContract);
                }
                using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
                {
                   // All rows are inserted together under the open transaction.
                   dataAccess.AddAllergies(newAllergies, transaction.Id);                  
                }

                // Support for Patient Safety confirmation messages
                List<ConfirmationMessage> confirmationMessages = new List<ConfirmationMessage>();
                this.Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Allergy;
                // A value of 0 (also what an unset preference gives) marks resolved allergies as
                // unselectable in the messages below.
                int includeResolvedAllergies = PreferenceHelper.GetUserPreference<int>(0, "INCLUDE_RESOLVED_AllERGIES", Session.User.EnterpriseId, Session.User.PracticeId, Session.User.UserId);
                foreach (PatientAllergy allergyContract in newAllergies)
                {
                    // Re-reads each new row within the transaction and compares it with the
                    // in-memory copy before Commit.
                    PerformPatientSafetyComparison(allergyContract, transaction.Id);

                    ConfirmationMessage confirmationMessage = new ConfirmationMessage()
                    {
                        ConfirmationAction = ConfirmationAction.Add,
                        ItemDescription = allergyContract.Description,
                        ItemId = allergyContract.UniqueId,
                        ItemSelectable = true
                    };

                    if (allergyContract.DateResolved != DateTime.MinValue && includeResolvedAllergies == 0)
                    {
                        confirmationMessage.ItemSelectable = false;
                    }

                    confirmationMessages.Add(confirmationMessage);
                }

                // Replaces any pending confirmation messages on the session with the list for this
                // add.
                this.Session.GetContext<ApiContext>().ConfirmationMessages = confirmationMessages;
                #region Commited Transaction
                transaction.Commit();
                #endregion
            }
            #endregion ADD_ALLERGY

            // Audit entries are written after Commit, one per saved row, and split by whether
            // DateResolved is set.
            for (var i = 0; i < newAllergies.Count; i++)
            {
                DataTrail[] trail = DataTrailHelper.ToDataTrail(newAllergies[i],OmitType.Default);
                if (newAllergies[i].DateResolved != DateTime.MinValue)
                {
                    //AUDIT TRAIL
                    AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyResolvedAdded(newAllergies[i].PersonId, newAllergies[i].UniqueId, new ClinicalChartDataAccess().GetPersonName(patientAllergyAddRequest.PatientAllergy.PersonId), newAllergies[i].Description, trail);

                }
                else
                {
                    //AUDIT TRAIL
                    AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyAdded(newAllergies[i].PersonId, newAllergies[i].UniqueId, new ClinicalChartDataAccess().GetPersonName(patientAllergyAddRequest.PatientAllergy.PersonId), newAllergies[i].Description, trail);
                }
            }
#region SMART_TRANS - ALLERGY_DUR_CHECK
            // The DUR check runs after the allergies are committed. An exception from the engine
            // here therefore surfaces to the caller even though the rows are already saved.
            DURAllergyCriteria allergyCriteria;
            var dur = CreateService<IDrugUtilizationReviewEngine>();
            using (dur as IDisposable)
            {
                var durAllergycriteria = new List<DURAllergyCriteria>();
                // A null base list leaves the criteria empty, and the engine is then asked to
                // check nothing.
                if (baseAllergies != null)
                {
                    foreach (var allergyMaster in baseAllergies)
                    {
                        allergyCriteria = new DURAllergyCriteria
                                              {
                                                  AllergyId = allergyMaster.AllergyId,
                                                  AllergyTypeId = allergyMaster.LegacyAllergyTypeId,
                                                  PersonId = patientAllergyAddRequest.PatientAllergy.PersonId
                                              };
                        durAllergycriteria.Add(allergyCriteria);
                    }
                }

                var durPreferences = new DURPreferences()
                {
                    IncludeStoppedToday = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.DrugAllergy_Include_Medications_Discontinued_Today),
                    TextRequiredForAllergy = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.DrugAllergyDetail_Allergy_Text_Is_Required_For_Allergy_Interaction)
                };

                // Success is set only after the save, and ResponseMessage is reset to an empty
                // string so that a blank message signals success.
                patientAllergyAddResult.SuccessFlag = true;
                patientAllergyAddResult.ResponseMessage = string.Empty;
                // ToArray reads the interaction problems inside the using block, before the engine
                // is disposed.
                patientAllergyAddResult.DrugInteractionProblems = dur.PerformAllergyToDrugCheck(durAllergycriteria, durPreferences).ToArray();
#endregion SMART_TRANS - ALLERGY_DUR_CHECK

                return patientAllergyAddResult;
            }
        }
        #endregion Add

        #region Delete

        /// <summary>
        /// Deletes a Patient Allergy
        /// </summary>
        /// <param name="personId">Person ID</param>
        /// <param name="uniqueId">the allergy to delete</param>
        /// <param name="reason"> the reason allergy to delete</param>
        public void Delete(Guid personId, Guid uniqueId, string reason)
        {
            // Without Delete permission the method returns silently, with no error, no message and
            // no audit.
            if (!Session.User.HasPermission(PermissionType.Delete, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                return;
            }
            PatientAllergy patAllergy= null;
            using (SmartTransaction transaction = SmartTransactionManager.Begin())
            {
                using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
                {
                    // The row is read before deletion so that its description and fields are still
                    // available for the confirmation message and the audit after it is gone.
                    patAllergy = dataAccess.GetByUniqueId(uniqueId, transaction.Id);

                    dataAccess.Delete(personId, uniqueId, transaction.Id);

                    // Reads the row again after the delete. If a PatientAllergyMobile still comes
                    // back, PatientSafetyException is thrown before Commit, so the delete is not
                    // committed.
                    var patientAllergyInformation = dataAccess.GetByUniqueId(uniqueId, transaction.Id) as PatientAllergyMobile;
                    if (patientAllergyInformation != null)
                    {
                        throw new PatientSafetyException("Delete operation failed for patient allergy id '" + uniqueId.ToString() + "'");
                    }
                }

                #region Commited Transaction
                transaction.Commit();
                #endregion
                
            }

            // Confirmation messages are set only after a successful Commit. A deleted item is
            // never selectable.
            this.Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Allergy;
            ConfirmationMessage confirmationMessage = new ConfirmationMessage()
            {
                ConfirmationAction = ConfirmationAction.Delete,
                ItemId = uniqueId,
                ItemSelectable = false
            };

            // When the row was not found before deleting, the message carries no description.
            if (patAllergy != null)
            {
                confirmationMessage.ItemDescription = patAllergy.Description;
            }

            List<ConfirmationMessage> confirmationMessages = new List<ConfirmationMessage>();
            confirmationMessages.Add(confirmationMessage);
            this.Session.GetContext<ApiContext>().ConfirmationMessages = confirmationMessages;

            // The audit entry and the sig event are raised only when the pre-delete read found a
            // row. Both use its fields, with dates sent as short date strings.
            if (patAllergy != null)
            {
                DataTrail[] trail = DataTrailHelper.ToDataTrail(patAllergy, OmitType.Default);

                //AUDIT TRAIL
                AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyRemoved(patAllergy.PersonId, patAllergy.UniqueId, new ClinicalChartDataAccess().GetPersonName(personId), patAllergy.Description, trail);
                
                SigEventClient.Context[this.Session.SessionId].ChartSummary.AllergyDeleted(patAllergy.AllergyId, patAllergy.PersonId, patAllergy.EncounterId, patAllergy.AllergyTypeId, patAllergy.RxnDesc,patAllergy.DateOnset.ToShortDateString(), patAllergy.AllergyComment,patAllergy.DateResolved.ToShortDateString(),patAllergy.AuditId);
            }
        }
        #endregion Delete

        #region Update

        /// <summary>
        /// Updates a patient allergy
        /// </summary>
        /// <param name="patientAllergy">the allergy to update</param>
        public void Update(PatientAllergyMobile patientAllergy)
        {
            // Without Update permission the method returns silently and nothing is written.
            if (!Session.User.HasPermission(PermissionType.Update, PermissionTokenType.UiToken, Perms.PatientAllergy))
            {
                return;
            }

            // Get the include Resolved Allergy Preference
            int includeResolvedAllergies = PreferenceHelper.GetUserPreference<int>(0, "INCLUDE_RESOLVED_AllERGIES", Session.User.EnterpriseId, Session.User.PracticeId, Session.User.UserId);
            
            PatientAllergyMobile copy=null;
            PatientAllergy copyCore = null;
            // The incoming mobile object is mapped to the core PatientAllergy type, which is the
            // form the data access Update and the comparison below use.
            var patientAllergyCore = patientAllergy.MapUp<PatientAllergyMobile, PatientAllergy>();

            using (SmartTransaction transaction = SmartTransactionManager.Begin())
            {
                using (IPatientAllergyDataAccess dataAccess = CreateService<IPatientAllergyDataAccess>())
                {
                    //copy patient allergy information before edit - for safety and audit
                    copy = dataAccess.GetByUniqueId(patientAllergyCore.UniqueId, transaction.Id);
                    // The stored state is captured before Update inside the same transaction, so
                    // the later diff compares what was there with what the caller sent.
                    copyCore = copy.MapUp<PatientAllergyMobile, PatientAllergy>();
                    // Writes the core form of the caller's object under the transaction, and then
                    // Commit follows.
                    dataAccess.Update(patientAllergyCore, transaction.Id);
                }

                #region Commited Transaction
                transaction.Commit();
                #endregion
                
            }

            // Messages are set after Commit, with the caller's description and unique id.
            this.Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Allergy;
            ConfirmationMessage confirmationMessage = new ConfirmationMessage()
            {
                ConfirmationAction = ConfirmationAction.Update,
                ItemDescription = patientAllergy.Description,
                ItemId = patientAllergy.UniqueId,
                ItemSelectable = true
            };

            List<ConfirmationMessage> confirmationMessages = new List<ConfirmationMessage>();
            confirmationMessages.Add(confirmationMessage);

            this.Session.GetContext<ApiContext>().ConfirmationMessages = confirmationMessages; 
            
            // These display names are blanked on the new state before comparing, so they enter the
            // diff as empty strings rather than as whatever the caller sent.
            patientAllergyCore.LocationName = string.Empty;
            patientAllergyCore.ProviderName = string.Empty;
            // Builds the audit diff from the before and after core objects by calling CompareTo.
            var diffs = DataTrailHelper.ToDataTrail(copyCore.CompareTo(patientAllergyCore));  

            // A set resolved date logs AllergyResolved to both the audit trail and the sig events;
            // otherwise only AllergyModified is audited.
            if (patientAllergy.DateResolved != DateTime.MinValue)
            {
                if (includeResolvedAllergies == 0)
                {
                    // With the preference at 0, a resolved allergy is not offered as selectable,
                    // matching the rule in Add.
                    confirmationMessage.ItemSelectable = false;
                }
                //AUDIT TRAIL
                AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyResolved(patientAllergy.PersonId, patientAllergy.UniqueId, new ClinicalChartDataAccess().GetPersonName(patientAllergy.PersonId), patientAllergy.Description, diffs.ToArray());

                // The sig event for resolving carries only the person, the encounter and the
                // description.
                SigEventClient.Context[base.Session.SessionId].ChartSummary.AllergyResolved(patientAllergy.PersonId, patientAllergy.EncounterId, patientAllergy.Description);
            }
            else
            {
                //AUDIT TRAIL
                AuditLog.Context[base.Session.SessionId].ChartSummary.AllergyModified(patientAllergy.PersonId, patientAllergy.UniqueId, new ClinicalChartDataAccess().GetPersonName(patientAllergy.PersonId), patientAllergy.Description, diffs.ToArray());
            }
        }

        #endregion

        #region Reviewed


         /// <summary>
        /// Marks a selected list of allergy uniqueIds as acknowledged for review by current provider.
        /// </summary>
        public void ReviewAll(IEnumerable<Guid> uniqueIds)
        {
            // Passes the ids straight to the data access. There is no permission check, no
            // transaction and no audit entry, and the confirmation messages are left untouched.
            using (var dataAccess = CreateService<IPatientAllergyDataAccess>())
            {
                dataAccess.ReviewAll(uniqueIds);
            }
        }
        #endregion

        #region CreateDURAllergyCancelAudit

        /// <summary>
        /// Creates a cancel audit (no details, just the header)
        /// </summary>
        /// <param name="personId">The person ID to create the audit for</param>
        /// <param name="allergyId">The code value of the allergy to audit</param>
        /// <param name="reasonText">The reason</param>
        /// <returns>A guid representing the audit ID</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid CreateDURAllergyCancelAudit(Guid personId, string allergyId, string reasonText)
        {
            // Opens its own transaction even though the operation does not require an ambient one.
            // Commit happens before the return, so if the engine throws, nothing is committed.
            using (SmartTransaction transaction = SmartTransactionManager.Begin())
            {
                // Unlike the as IDisposable pattern used elsewhere, this using block needs
                // IDrugUtilizationReviewEngine to be convertible to IDisposable at compile time.
                using (var engine = CreateService<IDrugUtilizationReviewEngine>())
                {
                    // The engine receives the transaction id, so the audit header is written
                    // inside this transaction.
                    Guid result = engine.CreateDURAllergyCancelAudit(personId, allergyId, reasonText, transaction.Id);
                    transaction.Commit();
                    return result;
                }
            }
        }

        #endregion CreateDURAllergyCancelAudit

        #region CreateDURAudit

        /// <summary>
        /// Creates a "cancel" audit, which represents an audit created without a DUR interaction being filled (i.e. "cancel").
        /// </summary>
        /// <param name="problemList">The list of interaction problems to create an audit for</param>
        /// <returns>An audit trail information object</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList)
        {
            // Same pattern as the cancel audit: a local transaction, the engine call, then Commit
            // before returning the result.
            using (SmartTransaction transaction = SmartTransactionManager.Begin())
            {
                using (var engine = CreateService<IDrugUtilizationReviewEngine>())
                {
                    // The whole problem list goes to the engine in one call under the transaction
                    // id.
                    DURAuditInformation result = engine.CreateDURAudit(problemList, transaction.Id);
                    transaction.Commit();
                    return result;
                }
            }
        }

        #endregion CreateDURAudit

        #region GetAuditOverrideList

        /// <summary>
        /// Gets the list of potential audit overrides for the current provider
        /// </summary>
        /// <returns>
        /// The collection of audit overrides
        /// </returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<string> GetAuditOverrideList()
        {
            IEnumerable<string> auditTrails = null;
            // The override list is scoped to the provider held in the session's ApiContext, not to
            // a caller-supplied id.
            Guid providerId = Session.GetContext<ApiContext>().ProviderId;
            using (var drugUtilizationReviewEngine = CreateService<IDrugUtilizationReviewEngine>())
            {
                // No permission check guards this read.
                auditTrails = drugUtilizationReviewEngine.GetAuditOverrideList(providerId);
            }
            return auditTrails;
        }
        #endregion GetAuditOverrideList

        /// <summary>
        /// Gets the allergy deletion reasons of the current provider
        /// </summary>
        /// <returns>PatientAllergyDeleteReasonResultMobile</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientAllergyDeleteReasonResultMobile GetReasonsByProviderId()
        {
            // SuccessFlag here reports whether pending confirmation messages were delivered, not
            // whether the reasons were found. The reasons list is filled either way.
            var patientAllergyDeleteReasonResultMobile = new PatientAllergyDeleteReasonResultMobile();
            IEnumerable<string> allergyReasons = null;
            // The reasons are stored per provider, so the lookup uses the ApiContext provider.
            Guid providerId = this.Session.GetContext<ApiContext>().ProviderId;
            using (var dataAccess = this.CreateService<IPatientAllergyDataAccess>())
            {
                allergyReasons = dataAccess.GetReasonsByProviderId(providerId);
            }
            // SuccessFlag starts false and becomes true only when messages are handed over. For
            // example, right after AddAllergyDeletionReason this returns true with that reason's
            // message, and a second call returns false.
            patientAllergyDeleteReasonResultMobile.SuccessFlag = false;
            patientAllergyDeleteReasonResultMobile.Comments = allergyReasons;
            //Get the Confirmation Messages from the APIContext object ( Since right now we are not using api event the json version )
            if (this.Session.GetContext<ApiContext>().ConfirmationMessages != null)
            {
                // Copying the messages and then nulling them delivers each batch once, the same
                // way GetSummary does.
                patientAllergyDeleteReasonResultMobile.ConfirmationMessages = this.Session.GetContext<ApiContext>().ConfirmationMessages;
                // Clear the Confirmation Messages from the APIContext object Since the User ( allergist wants to clear the messages only after refreshing
                this.Session.GetContext<ApiContext>().ConfirmationMessages = null;
                patientAllergyDeleteReasonResultMobile.SuccessFlag = true;
            }
            return patientAllergyDeleteReasonResultMobile;
        }

        /// <summary>
        /// Add's the specified Delete Reason into db
        /// </summary>
        /// <param name="reason">reason to be added</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddAllergyDeletionReason(string reason)
        {
            // The reason is saved against the ApiContext provider, with no transaction around the
            // write.
            Guid providerId = this.Session.GetContext<ApiContext>().ProviderId;
            using (var dataAccess = CreateService<IPatientAllergyDataAccess>())
            {
                dataAccess.AddAllergyDeletionReason(providerId, reason);
            }
            this.Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Allergy;
            // ItemId is Guid.Empty because a deletion reason has no unique id of its own. The
            // message is never selectable.
            ConfirmationMessage confirmationMessage = new ConfirmationMessage()
            {
                ConfirmationAction = ConfirmationAction.Add,
                ItemDescription = reason,
                ItemId = Guid.Empty,
                ItemSelectable = false
            };

            var confirmationMessages = new List<ConfirmationMessage>();
            confirmationMessages.Add(confirmationMessage);
            // Replaces any pending confirmation messages, so an earlier add or delete message not
            // yet read is lost.
            this.Session.GetContext<ApiContext>().ConfirmationMessages = confirmationMessages;
        }

        /// <summary>
        /// Performs the Patient Safety check
        /// </summary>
        /// <param name="cachedAllergy"> Cached Allergy object </param>
        /// <param name="smartTransactionid"> Current transaction identifier </param>
        private void PerformPatientSafetyComparison(PatientAllergy cachedAllergy, Guid smartTransactionid)
        {
            // Reads the row through the caller's transaction so that the uncommitted insert is
            // visible to the check.
            PatientAllergy patientAllergyInformation = null;
            using (var dataAccess = CreateService<IPatientAllergyDataAccess>())
            {
                patientAllergyInformation = dataAccess.GetByUniqueId(cachedAllergy.UniqueId, smartTransactionid);
            }

            // The in-memory allergy and the re-read row are compared by PatientSafetyCheck. How a
            // mismatch is reported is decided there.
            PatientSafetyCheck.Check(cachedAllergy, patientAllergyInformation);
        }

        /// <summary>
        /// Gets the allergies that already exist given new allergies
        /// </summary>
        /// <param name="newAllergies">The new allergies</param>
        /// <param name="patAllergy">The patient allergy in scope</param>
        /// <returns>the allergies that already exist given new allergies</returns>
        private PatientAllergyAddResultMobile CheckForDuplicate(IEnumerable<Contract.AllergyMaster.AllergyMaster> newAllergies, PatientAllergyMobile patAllergy)
        {
            // The result starts with an empty ResponseMessage, which callers treat as "no
            // duplicates".
            var patientAllergyAddResult = new PatientAllergyAddResultMobile();

            IEnumerable<PatientAllergyListing> existingAllergies = null;
            using (var dataAccess = CreateService<IPatientAllergyDataAccess>())
            {
                // Loads every allergy for the person, not just those in the encounter; the
                // encounter filter is applied in memory.
                existingAllergies = dataAccess.Get(patAllergy.PersonId);
            }
            // The deferred Where runs again for the Count and once for each new allergy checked
            // below.
            var dupesInEncounter = existingAllergies.Where(al => al.EncounterId == patAllergy.EncounterId);
            // With no allergies in this encounter the loop is skipped and an empty result is
            // returned.
            if (dupesInEncounter.Count() > 0)
            {
                foreach (var al in newAllergies)
                {
                    // Matching is on AllergyId within the same encounter, and FirstOrDefault adds
                    // at most one description per new allergy. For example, new masters A and B
                    // both already present yield "DescA, DescB".
                    var duplicate = dupesInEncounter.Where(a => a.AllergyId == al.AllergyId).FirstOrDefault();
                    if (duplicate != null)
                    {
                        // A separator is added only after the first match, so a single duplicate
                        // gives just its description with no trailing comma.
                        if (!string.IsNullOrEmpty(patientAllergyAddResult.ResponseMessage))
                        {
                            patientAllergyAddResult.ResponseMessage += ", ";
                        }
                        patientAllergyAddResult.ResponseMessage += duplicate.Description;
                    }
                }
            }
            return patientAllergyAddResult;
        }
    }
}
