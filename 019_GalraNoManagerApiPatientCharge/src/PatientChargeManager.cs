/*
 * Serves patient charge requests for a clinical chart API. It lists a patient's procedures, with
 * names resolved from cached lists, and prepares unsaved draft charges for a new or existing
 * encounter. It saves procedures through the service item, procedure charge and patient history
 * engines, using one transaction per procedure: the encounter is marked billable, service item
 * details are expanded into one or more chart procedures, and each row is stored and then read
 * back for a safety check. Confirmation messages are gathered in the session's ApiContext across
 * those calls, so Add clears that context before and after its loop and copies the gathered
 * messages into its result. Add and GetNewPatientCharge check a create permission first, and roll
 * back and rethrow on any exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using GalraNo.Audit.Client;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.Api.UserTimeZone;
using GalraNo.Contract.Audit;
using GalraNo.Contract.Audit.Common;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ModifierMaster;
using GalraNo.Contract.ProcedureMaster;
using GalraNo.Contract.ServiceItem;
using GalraNo.DataAccess.Api.UserTimeZone;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Engine.Api.Charge;
using GalraNo.Engine.Modifiers;
using GalraNo.Engine.PatientHistory;
using GalraNo.Engine.ServiceItem;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;

using ChartPatientProcedure = GalraNo.Contract.ClinicalChart.PatientProcedure;
using PatientProcedure = GalraNo.Contract.Api.ClinicalChart.PatientProcedure;


namespace GalraNo.Manager.Api.PatientCharge
{
    /// <summary>
    /// PatientChargeManager
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientChargeManager : ServiceBase, IPatientChargeManager
    {


        ///<summary>
        ///Closes the connection when the stateful server object is explicitly closed or times out. 
        ///</summary>
        [System.ServiceModel.OperationBehaviorAttribute(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The Disposed check means base.Dispose runs at most once, even if Dispose is called
            // repeatedly.
            if (!this.Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Gets the Information concerning a patient's records associated with a get request
        /// </summary>
        /// <param name="personId">Patient Identifier</param>
        /// <param name="showAllMyRecords">Value identifying if only records associated my with the current context are displayed</param>
        /// <param name="selectedLocationId">Value identifying the currently selected Location</param>
        /// <returns>List of Patient Procedures</returns>
        public IEnumerable<PatientProcedureListing> GetSummary(Guid personId, bool showAllMyRecords, Guid selectedLocationId)
        {
            // Data access is scoped to the enterprise and practice of the signed-in user. The
            // public GetPatientProcedures makes the same Get call with the same Guid.Empty and
            // false arguments, so both listings start from the same rows.
            var patientProcedureDA = new PatientProcedureDataAccess(this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            var patProcedures = patientProcedureDA.Get(personId, Guid.Empty, false);
            // Guid.Empty means no location was selected, so all locations are kept; any other id
            // keeps only procedures recorded at that location.
            if (selectedLocationId != Guid.Empty)
            {
                patProcedures = patProcedures.Where(p => p.LocationId == selectedLocationId);
            }

            // Despite the name, true narrows the list to procedures whose ProviderId equals the
            // provider in the session's ApiContext, and false keeps every provider. Example: with
            // a location set and true, only that provider's procedures at that location remain.
            if (showAllMyRecords)
            {
                patProcedures =
                    patProcedures.Where(
                        p => p.ProviderId == this.Session.GetContext<ApiContext>().ProviderId);
            }

            // The filters are LINQ Where clauses, so no filtering or name lookup happens until the
            // caller enumerates the returned sequence.
            var returnValue = this.GetPatientProcedures(patProcedures);
            return returnValue;
        }

        #region Simple Chart Support
        /// <summary>
        /// Gets the patient procedures.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <returns>List of Patient Procedures</returns>
        public IEnumerable<PatientProcedureListing> GetPatientProcedures(Guid personId)
        {
            // Same query as GetSummary but without the location and provider filters, so every
            // procedure the data access returns for the person is listed.
            var patientProcedureDA = new PatientProcedureDataAccess(
                  this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            var patProcedures = patientProcedureDA.Get(personId, Guid.Empty, false);
            var procedures = this.GetPatientProcedures(patProcedures);
            return procedures;
        }

        /// <summary>
        /// Populate Listing View for PatientProcedure
        /// </summary>
        /// <param name="procedures"></param>
        /// <returns></returns>
        private IEnumerable<PatientProcedureListing> GetPatientProcedures(IEnumerable<ChartPatientProcedure> procedures)
        {
            // Each chart procedure is projected into a listing row: ids are copied as they are,
            // and display names are looked up in ListCache. Diagnosis descriptions match on both
            // code id and code library id. Every lookup uses SingleOrDefault, so a missing entry
            // gives a null name, while two cache entries matching the same key throw
            // InvalidOperationException.
            var returnValues = procedures.Select(p => new PatientProcedureListing
            {
                UniqId = p.UniqId,
                ServiceItemId = p.ServiceItemId,
                ServiceDate = p.ServiceDate,
                ServiceItemDesc = p.ServiceItemDesc,
                Cpt4CodeId = p.Cpt4CodeId,
                EncounterId = p.EncounterId,
                EncTimestamp =  p.EncTimestamp,
                EncounterTimeZoneAbbreviation = p.EncounterTimeZoneAbbreviation,
                ProviderId = p.ProviderId,
                ProviderName = 
                    ListCache.Lists.Providers.Where(tmpProv => tmpProv.ProviderId == p.ProviderId)
                        .Select(tmpProv => tmpProv.Description).SingleOrDefault(),
                Diagnosis1CodeId = p.DiagnosisCodeId1,
                Diagnosis1Description = 
                    ListCache.Lists.DiagnosisCodes
                        .Where(
                            diag => diag.CodeId == p.DiagnosisCodeId1 && diag.CodeLibraryId == p.DiagnosisCodeLibId1)
                        .Select(diag => diag.Description).SingleOrDefault(),
                Diagnosis2CodeId = p.DiagnosisCodeId2,
                Diagnosis2Description = 
                    ListCache.Lists.DiagnosisCodes
                        .Where(
                            diag => diag.CodeId == p.DiagnosisCodeId2 && diag.CodeLibraryId == p.DiagnosisCodeLibId2)
                        .Select(diag => diag.Description).SingleOrDefault(),
                Diagnosis3CodeId = p.DiagnosisCodeId3,
                Diagnosis3Description = ListCache.Lists.DiagnosisCodes
                .Where(
                    diag => diag.CodeId == p.DiagnosisCodeId3 && diag.CodeLibraryId == p.DiagnosisCodeLibId3)
                .Select(diag => diag.Description).SingleOrDefault(),
                Diagnosis4CodeId = p.DiagnosisCodeId4,
                Diagnosis4Description = 
                    ListCache.Lists.DiagnosisCodes
                        .Where(
                            diag => diag.CodeId == p.DiagnosisCodeId4 && diag.CodeLibraryId == p.DiagnosisCodeLibId4)
                        .Select(diag => diag.Description).SingleOrDefault(),
                LocationId = p.LocationId,
                LocationName = ListCache.Lists.Locations.Where(tmpLoc => tmpLoc.LocationId == p.LocationId)
                    .Select(tmpLoc => tmpLoc.LocationName).SingleOrDefault()
            });
            // The projection is deferred, so each enumeration by the caller repeats all the cache
            // lookups.
            return returnValues;
        }
        #endregion
        #region ClinicalChart Support
        /// <summary>
        /// Method to Add an Procedure
        /// </summary>
        /// <param name="patientProcedures">Patient Procedures</param>
        /// <returns>Clinical Chart Result</returns>
        public ClinicalChartResultMobile Add(List<PatientProcedure> patientProcedures)
        {
            // A null or empty list is rejected before the permission check or any session change,
            // so the caller gets an ArgumentException rather than an empty result.
            if (patientProcedures == null || patientProcedures.Count < 1)
            {
                throw new ArgumentException(
                    "PatientChargeManager.Add: " + Resources.ExceptionPatientProcedureRequired);
            }

            ClinicalChartResultMobile returnValue = new ClinicalChartResultMobile();
            // Without create permission at position 26, the freshly constructed result is returned
            // as is, before any session or database change.
            if (!Session.User.HasPermission(PermissionType.Create, PermissionTokenType.Unknown, (PermPos)26))
            {
                return returnValue;
            }

            // The confirmation state is reset first because FillConfirmation prepends any messages
            // already present when the type is MessagesFromSim. Without this reset, stale messages
            // from an earlier call would appear in this result.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();
            // Holds only procedures whose transaction committed; it is the input for auditing at
            // the end.
            var savedProcedures = new List<PatientProcedure>();
            bool encounterUpdateFailed = false;
            // Each procedure gets its own smart transaction. Procedures committed before a later
            // one fails stay saved, while the failing one is rolled back.
            foreach (var procedure in patientProcedures)
            {
                using (var smartTransaction = SmartTransactionManager.Begin())
                {
                    try
                    {
                        PatientEncounter patientEncounter = null;
                        // The encounter is fetched before the empty-id check, so the null test
                        // below covers both an empty EncounterId and an id the engine cannot find.
                        using (IPatientHistoryEngine encounterEngine = CreateService<IPatientHistoryEngine>())
                        {
                            patientEncounter = encounterEngine.GetEncounter(procedure.EncounterId);
                        }

                        if (procedure.EncounterId == Guid.Empty || patientEncounter == null)
                        {
                            throw new ApplicationException(
                                string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterNotAvailable));
                        }

                        // Only update the encounter if not already billable.
                        if (!patientEncounter.BillableIndicator)
                        {
                            // Setting BillableIndicator and updating runs under this procedure's
                            // transaction id. If the update reports failure, break ends the loop:
                            // this and any later procedures are not filled in or added to
                            // savedProcedures, and the final result reports Succeeded false.
                            using (IPatientHistoryEngine encounterEngine = CreateService<IPatientHistoryEngine>())
                            {
                                patientEncounter.BillableIndicator = true;
                                ClinicalChartResult result = encounterEngine.Update(patientEncounter, smartTransaction.Id);
                                if (!result.Succeeded)
                                {
                                    encounterUpdateFailed = true;
                                    break;
                                }
                            }
                        }
                        // Expands the procedure into chart rows, stores them and records
                        // confirmation messages in the session context. All of this runs under the
                        // same transaction id, so one commit or rollback covers it together with
                        // the encounter update.
                        FillInSimInformation(procedure, patientEncounter, smartTransaction.Id);
                        SmartTransactionManager.Commit(smartTransaction.Id);
                        savedProcedures.Add(procedure);
                    }
                    catch (Exception)
                    {
                        // Any exception, including the missing-encounter one above, rolls back
                        // this procedure's transaction and propagates. The loop ends, and nothing
                        // is audited for this call.
                        SmartTransactionManager.Rollback(smartTransaction.Id);
                        throw;
                    }
                }
            }
            // Messages are copied only when FillConfirmation ran at least once and produced some;
            // otherwise ConfirmationMessages on the result stays as constructed.
            if (Session.GetContext<ApiContext>().ConfirmationItemType == ConfirmationItemType.MessagesFromSim
                && Session.GetContext<ApiContext>().ConfirmationMessages != null
                && Session.GetContext<ApiContext>().ConfirmationMessages.Any())
            {
                returnValue.ConfirmationMessages = Session.GetContext<ApiContext>().ConfirmationMessages;
            }

            // The context is cleared again so the messages gathered here do not carry over into
            // the next call on this session.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();
            // Succeeded is false only when an encounter billable update reported failure, since
            // exceptions leave the method before this point.
            returnValue.Succeeded = !encounterUpdateFailed;

            // Auditing runs after all transactions, with one entry per saved procedure. The person
            // name is looked up once, from the first saved procedure's PersonId, and used for
            // every entry.
            if (savedProcedures.Any())
            {
                AuditAddProcedure(
                    savedProcedures, 
                    new ClinicalChartDataAccess().GetPersonName(savedProcedures.First().PersonId));
            }

            return returnValue;
        }

        /// <summary>
        /// Deletes the Patient Encounter for the specified Encounter Id provided the procedures do not have any claims
        /// </summary>
        /// <param name="personId">The patient identifier.</param>
        /// <param name="encounterId">Unique Identifier of the Encounter</param>
        /// <returns>Value Indicating if the operation succeeded</returns>
        public bool DeleteEncounter(Guid personId, Guid encounterId)
        {
            using (IPatientHistoryEngine engine = CreateService<IPatientHistoryEngine>())
            {
                bool returnValue;
                using (var transaction = SmartTransactionManager.Begin())
                {
                    // Commit is called whatever the delete result is, so only result.Succeeded
                    // tells the caller whether the encounter was removed.
                    var result = engine.Delete(personId, encounterId);
                    returnValue = result.Succeeded;
                    SmartTransactionManager.Commit(transaction.Id);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Forwards the update of a patient encounter to the engine for processing.
        /// </summary>
        /// <param name="patientEncounter">The patient encounter to be updated.</param>
        /// <returns>True if success; Otherwise;False.</returns>
        public bool UpdateEncounter(PatientEncounter patientEncounter)
        {
            bool returnValue = false;
            // A null encounter returns false without creating the engine or starting a
            // transaction.
            if (patientEncounter == null)
            {
                return returnValue;
            }

            using (IPatientHistoryEngine engine = CreateService<IPatientHistoryEngine>())
            {
                using (var transaction = SmartTransactionManager.Begin())
                {
                    // The update receives the transaction id, and commit follows whatever the
                    // outcome; the boolean returned is the engine's Succeeded flag.
                    var result = engine.Update(patientEncounter, transaction.Id);
                    returnValue = result.Succeeded;
                    SmartTransactionManager.Commit(transaction.Id);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the patient encounter.
        /// </summary>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>Patient encounter.</returns>
        public PatientEncounter GetPatientEncounter(Guid encounterId)
        {
            PatientEncounter record;
            using (IPatientHistoryEngine engine = CreateService<IPatientHistoryEngine>())
            {
                record = engine.GetEncounter(encounterId);
            }
            // A missing encounter returns null before the time zone service is created.
            if (record == null)
            {
                return null;
            }
            using (ITimeZoneSettingsDataAccess teSettingsDataAccess = CreateService<ITimeZoneSettingsDataAccess>())
            {
                // The stored timestamp and its time zone value are converted by the time zone
                // service, and the record is overwritten in place. The caller therefore receives
                // the adjusted DateTime and its abbreviation, not the stored timestamp.
                TimeZoneAdjustedDateTime encounterTimestampTz = 
                    teSettingsDataAccess.GetTimeZoneAdjustedDateTime(record.EncounterTimestamp, record.EncounterTimestampTimeZone);
                record.EncounterTimestamp = encounterTimestampTz.DateTime;
                record.TimeZoneAbbreviation = encounterTimestampTz.TimeZoneAbbreviation;
            }

            return record;
        }

        /// <summary>
        /// Method to Retrieve New Charge
        /// </summary>
        /// <param name="newChargeRequest">Information of the New Charge Request</param>
        /// <returns>New Charge Result</returns>
        public NewPatientChargeResult GetNewPatientCharge(PatientChargeNewRequest newChargeRequest)
        {
            // Location and timestamp are echoed from the request so the caller gets them even on
            // an early return. The lists start empty, and the result is not marked succeeded until
            // the end.
            NewPatientChargeResult returnValue = new NewPatientChargeResult
            {
                ClinicalChartResult = new ClinicalChartResult(),
                PatientProcedures = new List<PatientProcedure>(),
                LocationId = newChargeRequest.LocationId,
                LocationName = newChargeRequest.LocationName,
                EncTimestamp = newChargeRequest.EncTimestamp
            };

            // Same create permission as Add; without it, the prefilled result is returned with no
            // encounter id and no procedures.
            if (!Session.User.HasPermission((PermissionType.Create), PermissionTokenType.Unknown, (PermPos)26))
            {
                return returnValue;
            }

            using (SmartTransaction smartTransaction = SmartTransactionManager.Begin())
            {
                try
                {
                    // A request without an EncounterId may create a new encounter under this
                    // transaction; otherwise the existing encounter is read.
                    var patientEncounter = this.GetEncounterDetails(newChargeRequest, smartTransaction.Id);

                    if (patientEncounter == null)
                    {
                        throw new ApplicationException(
                            string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterNotAvailable));
                    }

                    returnValue.EncounterId = patientEncounter.EncounterId;

                    // No procedure add is called here: each procedure is built and priced, then
                    // returned as a draft, and Add is the path that stores procedures.
                    foreach (ProcedureMaster proc in newChargeRequest.Procedures)
                    {
                        var patientProcedure = this.CreateNewCreatePatientProcedure(newChargeRequest, proc, patientEncounter);

                        this.GetSimDetailsForProcedure(patientProcedure, patientEncounter, returnValue);
                        
                        // GetSimDetailsForProcedure reports a missing place of service through
                        // Errors. The method then returns at once, with the procedures gathered so
                        // far and Succeeded false, and later procedures are not processed.
                        if (returnValue.ClinicalChartResult.Errors != null
                            && returnValue.ClinicalChartResult.Errors.Any())
                        {
                            return returnValue;
                        }
                        
                        returnValue.PatientProcedures.Add(patientProcedure);
                    }

                    // The commit covers the encounter created by GetEncounterDetails, if one was
                    // created.
                    SmartTransactionManager.Commit(smartTransaction.Id);                    
                }
                catch (Exception)
                {
                    SmartTransactionManager.Rollback(smartTransaction.Id);
                    throw;
                }
            }

            // Succeeded is set to true only on this path, after the commit.
            returnValue.ClinicalChartResult.Succeeded = true;
            return returnValue;
        }

        /// <summary>
        /// Method to Retrieve Modifiers Used in Applications
        /// </summary>
        /// <returns>List of Modifiers</returns>
        public IEnumerable<ModifierMaster> GetModifiers()
        {
            using (var modifierEngine = CreateService<IModifierMasterEngine>())
            {
                IEnumerable<ModifierMaster> results = null;
                // The modifier list is returned as the engine gives it, with no filtering.
                results = modifierEngine.GetModifiers();
                return results;
            }
        }

        /// <summary>
        /// Gets the sim details for procedure.
        /// </summary>
        /// <param name="patientProcedure">The patient procedure.</param>
        /// <param name="patientEncounter">The patient encounter.</param>
        /// <param name="result">The result.</param>
        private void GetSimDetailsForProcedure(
            PatientProcedure patientProcedure, 
            PatientEncounter patientEncounter,
            NewPatientChargeResult result)
        {
            using (var simEngine = CreateService<IServiceItemEngine>())
            {
                IEnumerable<Sim> simList = null;
                try
                {
                    // The API procedure is mapped to the chart procedure type because that is the
                    // type the service item engine accepts.
                    simList = simEngine.GetSimInfo(patientProcedure.MapUp<PatientProcedure, ChartPatientProcedure>(), patientEncounter);
                }
                catch (Exception e)
                {
                    // Only an exception whose message begins with the engine's missing
                    // place-of-service text becomes a user error. The result gets Succeeded false
                    // and one message, and the procedure is left unpriced. Any other exception
                    // propagates to GetNewPatientCharge, which rolls back.
                    if (e.Message.StartsWith(GalraNo.Engine.ServiceItem.Resources.ExceptionMissingPosValue))
                    {
                        result.ClinicalChartResult.Succeeded = false;
                        result.ClinicalChartResult.Errors = new List<string>() { Resources.ExceptionPosRequired };
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }

                // A null or empty list leaves the procedure with the values set by
                // CreateNewCreatePatientProcedure.
                if (simList != null && simList.Count() > 0)
                {
                    // Null entries are dropped before the first item is chosen.
                    var validSims = simList.Where(s => s != null).ToList();
                    var firstSim = validSims.First();

                    // When no item is a group member, the first item prices the procedure; Units
                    // is 1 from CreateNewCreatePatientProcedure, so a Price of 75 gives UnitFee 75
                    // and Amount 75. When any item is a group member, only its place of service is
                    // copied, and FillInSimInformation prices group members during Add.
                    if (!validSims.Exists(s => s.SimGroupMember))
                    {
                        // Set procedure information
                        patientProcedure.UnitFee = firstSim.Price;
                        patientProcedure.Amount = patientProcedure.UnitFee * patientProcedure.Units;
                        patientProcedure.PlaceOfService = firstSim.PlaceOfService;
                        patientProcedure.ServiceItemDesc = firstSim.Description;
                        patientProcedure.Cpt4CodeId = firstSim.CPT4Code;
                        patientProcedure.ModifierId1 = firstSim.ModifierId1;
                        patientProcedure.ModifierId2 = firstSim.ModifierId2;
                    }
                    else
                    {
                        patientProcedure.PlaceOfService = firstSim.PlaceOfService;
                    }
                }
            }
        }

        /// <summary>
        /// Create new PatientProcedure (ccPatientProcedure)
        /// </summary>
        /// <param name="newChargeRequest">Data Object that holds New Charge Request</param>
        /// <param name="procedureMaster">Data Object that holds Procedure Master Information</param>
        /// <param name="patientEncounter">The patient encounter.</param>
        /// <returns>PatientProcedure (ccPatientProcedure)</returns>
        private PatientProcedure CreateNewCreatePatientProcedure(
            PatientChargeNewRequest newChargeRequest, 
            ProcedureMaster procedureMaster,
            PatientEncounter patientEncounter)
        {
            // Builds a single-unit draft from the session's enterprise, practice and provider, the
            // request's person and location, and the encounter's id, timestamp and Cob1PayerId.
            // The service date is the encounter timestamp, and ProviderName is null when the
            // context has no Provider object.
            var returnValue = new PatientProcedure
                                  {
                                      EnterpriseId = this.Session.User.EnterpriseId,
                                      PracticeId = this.Session.User.PracticeId,
                                      PersonId = newChargeRequest.PersonId,
                                      ProviderId = this.Session.GetContext<ApiContext>().ProviderId,
                                      ProviderName =
                                          this.Session.GetContext<ApiContext>().Provider != null
                                              ? this.Session.GetContext<ApiContext>().Provider.Description
                                              : null,
                                      SourceProductId = this.Session.ProductId.ToString(),
                                      LocationId = newChargeRequest.LocationId,
                                      LocationName = newChargeRequest.LocationName,
                                      EncounterId = patientEncounter.EncounterId,
                                      EncTimestamp = patientEncounter.EncounterTimestamp,
                                      ServiceDate = patientEncounter.EncounterTimestamp,
                                      PayerId = patientEncounter.Cob1PayerId, 

                                      // procedureMaster
                                      ServiceItemId = procedureMaster.ServiceItemId,
                                      Cpt4CodeId = procedureMaster.CPT4CodeId,
                                      ServiceItemDesc = procedureMaster.ServiceItemDescription,
                                      Units = 1,
                                  };
            return returnValue;
        }

        /// <summary>
        /// Gets the encounter details.
        /// </summary>
        /// <param name="newChargeRequest">The new charge request.</param>
        /// <param name="transactionId">The transaction id.</param>
        /// <returns>PatientEncounter</returns>
        private PatientEncounter GetEncounterDetails(PatientChargeNewRequest newChargeRequest, Guid transactionId)
        {
            PatientEncounter patientEncounter;
            // Guid.Empty means a new encounter is created, which needs the AddEncounter operation.
            // A user without it gets an ApplicationException, which GetNewPatientCharge rolls back
            // and rethrows.
            if (newChargeRequest.EncounterId == Guid.Empty)
            {
                if (!Session.User.OperationAllowed((long)ClinicalChartEncounterOperations.AddEncounter))
                {
                    throw new ApplicationException(Resources.ExceptionEncounterAddPermsDenied);
                }

                // The new encounter is marked clinical and takes its provider from the session
                // context and its timestamp from the request. The object returned by the engine
                // replaces it, so the caller sees the encounter as the engine returns it.
                patientEncounter = new PatientEncounter
                {
                    PersonId = newChargeRequest.PersonId,
                    RenderingProviderId = Session.GetContext<ApiContext>().ProviderId,
                    LocationId = newChargeRequest.LocationId,
                    ClinicalIndicator = true,
                    EncounterTimestamp = newChargeRequest.EncTimestamp
                };

                using (IPatientHistoryEngine patientHistoryEngine = CreateService<IPatientHistoryEngine>())
                {
                    patientEncounter = patientHistoryEngine.Add(
                        newChargeRequest.PersonId,
                        patientEncounter,
                        false,
                        transactionId);
                }
            }
            else
            {
                using (IPatientHistoryEngine patientHistoryEngine = CreateService<IPatientHistoryEngine>())
                {
                    // This lookup can return null; GetNewPatientCharge turns that into an
                    // ApplicationException.
                    patientEncounter = patientHistoryEngine.GetEncounter(newChargeRequest.EncounterId);
                }
            }

            return patientEncounter;
        }

        /// <summary>
        /// Fills the in sim information.
        /// </summary>
        /// <param name="patientProcedure">The patient procedure.</param>
        /// <param name="patientEncounter">The patient encounter.</param>
        /// <param name="smartTransactionId">The smart transaction id.</param>
        /// <exception cref="System.Exception"></exception>
        private void FillInSimInformation(PatientProcedure patientProcedure, PatientEncounter patientEncounter, Guid smartTransactionId)
        {
            using (IServiceItemEngine simEngine = base.CreateService<IServiceItemEngine>())
            {
                // Unlike GetSimDetailsForProcedure, exceptions from GetSimInfo are not caught
                // here; they reach Add, which rolls back that procedure's transaction.
                IEnumerable<Sim> simList = simEngine.GetSimInfo(patientProcedure.MapUp<PatientProcedure, ChartPatientProcedure>(), patientEncounter);
                var returnList = new List<ChartPatientProcedure>();
                using (var procedureEngine = this.CreateService<IProcedureChargeEngine>())
                {
                    // Produces one chart row per item by reusing the same PatientProcedure object
                    // and giving it a new UniqId before each mapping. Group members overwrite
                    // service item, units, price, codes and modifiers from the item, while other
                    // items keep the values the caller sent. Example: an item with Price 40 and
                    // DefQuantity 3 gives Units 3 and Amount 120.
                    foreach (var simDetailItem in simList)
                    {
                        patientProcedure.UniqId = Guid.NewGuid();
                        if (simDetailItem.SimGroupMember)
                        {
                            patientProcedure.ServiceItemId = simDetailItem.ServiceItemId;
                            patientProcedure.Units = simDetailItem.DefQuantity;
                            patientProcedure.UnitFee = simDetailItem.Price;
                            patientProcedure.Amount = patientProcedure.UnitFee * patientProcedure.Units;
                            patientProcedure.PlaceOfService = simDetailItem.PlaceOfService;
                            patientProcedure.ServiceItemDesc = simDetailItem.Description;
                            patientProcedure.Cpt4CodeId = simDetailItem.CPT4Code;
                            patientProcedure.ModifierId1 = simDetailItem.ModifierId1;
                            patientProcedure.ModifierId2 = simDetailItem.ModifierId2;
                        }

                        // The diagnosis library id is fetched for the procedure as filled so far.
                        // An empty id leaves the existing DiagnosisCodeLibId values unchanged.
                        Guid diagnosisCodeLibId = procedureEngine.GetDiagnosisCodeLibId(patientProcedure);
                        if (diagnosisCodeLibId != Guid.Empty)
                        {
                            PopulateDiagnosisCodeLibId(patientProcedure, diagnosisCodeLibId);
                        }

                        returnList.Add(patientProcedure.MapUp<PatientProcedure, ChartPatientProcedure>());
                    }

                    // All rows are mapped before any is stored; they are then added in list order
                    // under the caller's transaction.
                    foreach (var procedure in returnList)
                    {
                        procedureEngine.Add(procedure, smartTransactionId);
                    }
                    
                    // Must run after the adds, because the safety check reads each row back by
                    // UniqId under the same transaction.
                    FillConfirmation(returnList, ConfirmationAction.Add, smartTransactionId);
                }
            }
        }

        /// <summary>
        /// Assigns the library id to each of the eight diagnosis slots that has a code, and
        /// Guid.Empty to any slot whose code is null or empty. Example: codes in slots 1 and 3 only
        /// give those two slots the library id and the other six Guid.Empty.
        /// </summary>
        private void PopulateDiagnosisCodeLibId(PatientProcedure procedure, Guid diagnosisCodeLibId)
        {
            procedure.DiagnosisCodeLibId1 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId1)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
            procedure.DiagnosisCodeLibId2 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId2)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
            procedure.DiagnosisCodeLibId3 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId3)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
            procedure.DiagnosisCodeLibId4 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId4)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
            procedure.DiagnosisCodeLibId5 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId5)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
            procedure.DiagnosisCodeLibId6 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId6)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
            procedure.DiagnosisCodeLibId7 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId7)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
            procedure.DiagnosisCodeLibId8 = !string.IsNullOrEmpty(procedure.DiagnosisCodeId8)
                                                ? diagnosisCodeLibId
                                                : Guid.Empty;
        }

        /// <summary>
        /// Fills the confirmation.
        /// </summary>
        /// <param name="procedures">The procedures.</param>
        /// <param name="type">The confirmation type..</param>
        /// <param name="smartTransactionId">The smart transaction id.</param>
        private void FillConfirmation(IEnumerable<ChartPatientProcedure> procedures, ConfirmationAction type, Guid smartTransactionId)
        {
            // Builds one message per procedure, carrying its description and UniqId; it is
            // selectable unless the action is Delete.
            var returnConfirmationsMessages = new List<ConfirmationMessage>();
            foreach (ChartPatientProcedure procedure in procedures)
            {
                var confirmationMessage = new ConfirmationMessage
                {
                    ConfirmationAction = type,
                    ItemDescription = procedure.ServiceItemDesc,
                    ItemId = procedure.UniqId,
                    ItemSelectable = true
                };
                
                // Delete requires the stored row to have DeleteIndicator set and throws
                // PatientSafetyException otherwise. Any other action compares the passed row with
                // its stored copy. An exception from either check stops message building and
                // reaches the caller's rollback.
                if (type == ConfirmationAction.Delete)
                {
                    PerformPatientSafetyComparisonForDelete(procedure.UniqId, smartTransactionId);
                    confirmationMessage.ItemSelectable = false;
                }
                else
                {
                    PerformPatientSafetyComparison(procedure, smartTransactionId);
                }
                
                returnConfirmationsMessages.Add(confirmationMessage);
            }

            // Messages already left by earlier calls in the same Add, marked MessagesFromSim, are
            // placed ahead of the new ones, so messages accumulate in procedure order. Example:
            // one message from the first procedure and two from the second give three, with the
            // first procedure's message first.
            var existingMessages = this.Session.GetContext<ApiContext>().ConfirmationMessages;
            if (this.Session.GetContext<ApiContext>().ConfirmationItemType == ConfirmationItemType.MessagesFromSim
                && existingMessages != null)
            {
                returnConfirmationsMessages.InsertRange(0, existingMessages);
            }

            // Marks the context so the next FillConfirmation call and Add's final check treat the
            // stored messages as present.
            this.Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.MessagesFromSim;
            this.Session.GetContext<ApiContext>().ConfirmationMessages = returnConfirmationsMessages.AsEnumerable();
        }

        /// <summary>
        /// Performs the patient safety comparison for delete actions.
        /// </summary>
        /// <param name="identifier">The Procedure identifier to check.</param>
        /// <param name="smartTransactionId">The smart transaction id.</param>
        /// <exception cref="PatientSafetyException">
        /// In the event a required property is not different than the cached record.
        /// </exception>
        private void PerformPatientSafetyComparisonForDelete(Guid identifier, Guid smartTransactionId)
        {
            ChartPatientProcedure procedure;
            using (var pDA = this.CreateService<IPatientProcedureDataAccess>())
            {
                // The row is read by its unique id with the transaction id passed; its
                // DeleteIndicator must be set, or PatientSafetyException is thrown.
                procedure = pDA.GetByUniqueId(identifier, smartTransactionId, false);
            }
            
            if (!procedure.DeleteIndicator)
            {
                throw new PatientSafetyException("Delete operation failed for patient procedure id '" + identifier.ToString() + "'"); 
            }
        }

        /// <summary>
        /// Performs the patient safety comparison.
        /// </summary>
        /// <param name="cachedProcedure">The patient procedure to check.</param>
        /// <param name="smartTransactionId">The asmart transaction id.</param>
        /// <exception cref="PatientSafetyException">
        /// In the event a required property is not different than the cached record.
        /// </exception>
        private void PerformPatientSafetyComparison(ChartPatientProcedure cachedProcedure, Guid smartTransactionId)
        {
            ChartPatientProcedure databaseProcedure;
            using (var dataAccess = this.CreateService<IPatientProcedureDataAccess>())
            {
                // The row just added is read back by UniqId under the same transaction, then
                // handed to PatientSafetyCheck.Check together with the in-memory copy.
                databaseProcedure = dataAccess.GetByUniqueId(cachedProcedure.UniqId, smartTransactionId, false);
            }

            PatientSafetyCheck.Check(cachedProcedure, databaseProcedure);
        }

        /// <summary>
        /// Writes one ChartSummary ProcedureAdded entry per procedure to this session's audit
        /// context. Each entry carries the procedure's person, UniqId and description, and a data
        /// trail built with OmitType.CompareApplicableMinimumRequired.
        /// </summary>
        private void AuditAddProcedure(List<PatientProcedure> patientProcedures, string personName)
        {
            foreach (PatientProcedure pp in patientProcedures)
            {
                var comparison = pp.ToDataTrail(OmitType.CompareApplicableMinimumRequired);
                AuditLog.Context[Session.SessionId].ChartSummary.ProcedureAdded(pp.PersonId, pp.UniqId, personName, pp.ServiceItemDesc, comparison);
            }
        }
        #endregion

    }

}
