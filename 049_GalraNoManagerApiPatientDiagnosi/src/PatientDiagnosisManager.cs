/*
 * Serves a patient's diagnoses to an API client: it reads settings, favorites and categories, a
 * summary list and a single detail, and it adds, updates or deletes diagnoses under the session's
 * practice and provider. Most reads and every write first check the user's Diagnoses permission
 * for that action; when it is missing they log a trace and return null or nothing. Writes run in a
 * SmartTransactionManager transaction, reread the row with the same transaction id, and commit
 * only after that reread passes. After a commit, a write leaves a confirmation message in the
 * session's ApiContext, which GetConfirmationMessages hands out once on the next summary or detail
 * read and then clears; writes also record an audit entry.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using GalraNo.Audit.Client;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.Audit.Common;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DiagnosisMaster;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.Core.Logging;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.DiagnosisMaster;
using GalraNo.Engine.DrugUtilizationReview;
using GalraNo.Engine.PatientHistory;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using GalraNo.SigEvents;
using ClinicalChartDataAccess = GalraNo.DataAccess.ClinicalChart.ClinicalChartDataAccess;

#endregion

namespace GalraNo.Manager.Api.PatientDiagnosis
{
    /// <summary>
    /// Holds no fields of its own: every call reads the user, the practice and the provider from
    /// the session and its ApiContext, so results depend on who is calling as well as on the
    /// arguments.
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientDiagnosisManager : ServiceBase, IPatientDiagnosisManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The Disposed guard makes a second Dispose call do nothing instead of disposing the
            // base again.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientDiagnosisSettings GetSettings()
        {
            // SingleOrDefault throws if the practice cache holds more than one entry for the
            // user's practice.
            var preference = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.User.PracticeId).Preference<string>(PracticePreferenceKey.DiagnosisRiskAdjustment);

            preference = preference.Trim();

            // RiskAdjustIndicator is true only for a trimmed value equal to "Y" in any case: " y "
            // becomes "y", then "Y", so it is true, while "Yes" gives false. Statuses and
            // severities leave out deleted entries and are sorted by description. The location and
            // provider names are null when the context has none, and each permission flag is
            // tested on its own.
            var settings = new PatientDiagnosisSettings
            {
                RiskAdjustIndicator = preference.ToUpper() == "Y",

                Status = ListCache.Lists.DiagnosisStatuses.Where(ds => !ds.DeleteIndicator).OrderBy(ds => ds.Description).Select(ds => new GalraNo.Contract.ClinicalChart.DiagnosisStatus
                {
                    UniqueId = ds.StatusId,
                    Description = ds.Description,
                    Note = ds.Note,
                }).ToList(),

                Severities = ListCache.Lists.DiagnosisSeverities.Where(ds => !ds.DeleteIndicator).OrderBy(ds => ds.Description).Select(ds => new GalraNo.Contract.ClinicalChart.DiagnosisSeverity
                {
                    UniqueId = ds.SeverityId,
                    Description = ds.Description,
                    Note = ds.Note,
                }).ToList(),

                CurrentLocationName = Session.GetContext<ApiContext>().Location != null ? Session.GetContext<ApiContext>().Location.LocationName : null,
                CurrentProviderName = Session.GetContext<ApiContext>().Provider != null ? Session.GetContext<ApiContext>().Provider.Description : null,

                AddAllowed = Session.User.HasPermission(PermissionType.Add, PermissionTokenType.Normal, PermPos.Diagnoses),
                DeleteAllowed = Session.User.HasPermission(PermissionType.Delete, PermissionTokenType.Normal, PermPos.Diagnoses),
                ViewAllowed = Session.User.HasPermission(PermissionType.View, PermissionTokenType.Normal, PermPos.Diagnoses),
                UpdateAllowed = Session.User.HasPermission(PermissionType.Update, PermissionTokenType.Normal, PermPos.Diagnoses)
            };

            return settings;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public DiagnosisGroups GetGroups(Guid personId)
        {
            // The same permission gate starts GetGroups, GetDetail and GetSummary: without View on
            // Diagnoses the caller gets null rather than an exception.
            if (!Session.User.HasPermission(PermissionType.View, PermissionTokenType.Normal, PermPos.Diagnoses))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to get diagnoses", Session.User.UserId));
                return null;
            }

            var diagnosisGroups = new DiagnosisGroups();
            // One data-access service handles every lookup below and is disposed once they are all
            // done.
            using (var db = CreateService<IDiagnosisMasterDataAccess>())
            {
                diagnosisGroups.Favorites = db.GetDiagnosisFavorites();

                //Get the ProviderId from Session Context
                diagnosisGroups.Categories = db.GetDiagnosisCategories(Session.GetContext<ApiContext>().ProviderId);

                // The chronic and patient diagnosis queries take the person id as a string, not as
                // a Guid.
                diagnosisGroups.ChronicDiagnoses = db.GetChronicDiagnoses(personId.ToString());

                diagnosisGroups.PatientDiagnoses = db.GetPatientDiagnoses(personId.ToString());

                var diag = new List<DiagnosisMaster>();
                // Each favorite group needs its own query, and the results are appended in the
                // order of the groups without merging, so a diagnosis listed in two groups appears
                // twice in FavoriteDiagnoses.
                foreach (var favorite in diagnosisGroups.Favorites)
                {
                    diag.AddRange(db.GetFavoriteDiagnoses(favorite.Id));
                }
                diagnosisGroups.FavoriteDiagnoses = diag;
            }
            return diagnosisGroups;
        }

        public IEnumerable<DiagnosisMaster> GetDiagnosisByCategory(Guid categoryId)
        {
            IEnumerable<DiagnosisMaster> diagnosisMaster;

            // The session provider id limits which diagnoses of the category are returned.
            using (var db = CreateService<IDiagnosisMasterDataAccess>())
            {
                //Get the Provider ID from Session Context
                diagnosisMaster = db.GetCategoryDiagnoses(categoryId, Session.GetContext<ApiContext>().ProviderId);
            }
            return diagnosisMaster;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientDiagnosisDetail GetDetail(Guid personId, Guid uniqueId)
        {
            if (!Session.User.HasPermission(PermissionType.View, PermissionTokenType.Normal, PermPos.Diagnoses))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to get diagnoses", Session.User.UserId));
                return null;
            }

            // Detail is built from every diagnosis and every encounter of the person, loaded
            // through two separate data-access services.
            IEnumerable<GalraNo.Contract.ClinicalChart.PatientDiagnosis> diagnoses = null;
            using (var db = CreateService<IPatientDiagnosisDataAccess>())
            {
                diagnoses = db.Get(personId);
            }

            IEnumerable<GalraNo.Contract.ClinicalChart.PatientEncounter> encounters = null;
            using (var db = CreateService<IEncounterHistoryDataAccess>())
            {
                encounters = db.GetHistory(personId);
            }
            var connec = new GalraNo.Data.DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            // GetConfirmationMessages runs inside the initializer, so building a detail uses up
            // any pending diagnosis confirmation. The join uses DefaultIfEmpty and then keeps only
            // rows where t != null, which makes it an inner join: a diagnosis whose encounter is
            // missing from the history is dropped. Among rows with the requested uniqueId, the
            // newest encounter comes first, and FirstOrDefault returns null when nothing matches.
            var detail = new PatientDiagnosisDetail
            {
                ConfirmationMessages = GetConfirmationMessages(),

                PatientDiagnosisMobile = (from m in diagnoses

                                          join e in encounters on m.EncounterId equals e.EncounterId into temp
                                          from t in temp.DefaultIfEmpty()

                                          where m.UniqueId == uniqueId
                                          where t != null
                                          orderby t.EncounterTimestamp descending

                                          select m.MapDown<GalraNo.Contract.ClinicalChart.PatientDiagnosis, PatientDiagnosisMobile>(i =>
                                          {
                                              if (i != null)
                                              {
                                                  if (t != null)
                                                  {
                                                      // The diagnosis is read-only when it belongs to
                                                      // another practice or its encounter is locked. For
                                                      // example, a diagnosis from the user's own practice
                                                      // on a locked encounter is still read-only.
                                                      i.IsReadOnly = i.PracticeId != Session.User.PracticeId || t.LockedIndicator;

                                                      i.EncounterTimestamp = t.EncounterTimestamp;

                                                      // The time-zone value is passed on as the text of
                                                      // its ToString.
                                                      i.EncounterTimeZoneAbbreviation = t.EncounterTimestampTimeZone.ToString();
                                                  }

                                                  // Provider and location names come from the list
                                                  // cache. SingleOrDefault gives null when no entry
                                                  // matches and throws when two entries share the id.
                                                  i.ProviderName = ListCache.Lists.Providers.Where(pl => pl.ProviderId == m.ProviderId).Select(pl => pl.Description).SingleOrDefault();

                                                  i.LocationName = ListCache.Lists.Locations.Where(ll => ll.LocationId == m.LocationId).Select(ll => ll.LocationName).SingleOrDefault();
                                              }

                                              return i;
                                          })).FirstOrDefault(),
            };
            connec.Dispose();
            return detail;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientDiagnosisSummary GetSummary(Guid personId)
        {
            if (!Session.User.HasPermission(PermissionType.View, PermissionTokenType.Normal, PermPos.Diagnoses))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to get diagnoses", Session.User.UserId));
                return null;
            }

            IEnumerable<Contract.ClinicalChart.PatientDiagnosis> patientDiagnoses = null;
            using (var db = CreateService<IPatientDiagnosisDataAccess>())
            {
                patientDiagnoses = db.Get(personId);
            }

            IEnumerable<PatientEncounter> encounters = null;
            using (var db = CreateService<IEncounterHistoryDataAccess>())
            {
                encounters = db.GetHistory(personId);
            }

            // The listing is capped and ordered inside PopulatePatientDiagnosisListings. Any
            // pending confirmation messages are consumed here as well.
            var summary = new PatientDiagnosisSummary
            {
                Diagnoses = PopulatePatientDiagnosisListings(patientDiagnoses, encounters),

                ConfirmationMessages = GetConfirmationMessages()
            };

            // record view all action to audit log
            AuditLog.Context[Session.SessionId].ChartSummary.DiagnosisViewAll(personId, new ClinicalChartDataAccess().GetPersonName(personId));

            // A view-all audit entry is written on every summary call that passes the permission
            // gate.
            return summary;
        }

        /// <summary>
        /// Returns null both when the user may not add and when no DUR preferences exist, so a null
        /// result does not tell the caller which of the two happened.
        /// </summary>
        public IEnumerable<DrugInteractionProblem> Add(PatientDiagnosisAddRequest patientDiagnosisAddRequest)
        {
            if (!Session.User.HasPermission(PermissionType.Add, PermissionTokenType.Normal, PermPos.Diagnoses))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to add a diagnosis", Session.User.UserId));
                return null;
            }

            using (var tran = SmartTransactionManager.Begin())
            {
                // An empty EncounterId means the diagnosis needs a new encounter. The
                // Encounter_Add check throws before anything is written, and the transaction is
                // then disposed without a commit.
                if (patientDiagnosisAddRequest.PatientDiagnosis.EncounterId == Guid.Empty)
                {
                    if (!Session.User.OperationAllowed(Operation.Encounter_Add))
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterAddPermsDenied));

                    // The new encounter is clinical and uses the session provider as its rendering
                    // provider, the request's EncounterLocationId and the diagnosis's timestamp.
                    var encounter = new GalraNo.Contract.ClinicalChart.PatientEncounter
                    {
                        PersonId = patientDiagnosisAddRequest.PatientDiagnosis.PersonId,
                        RenderingProviderId = Session.GetContext<ApiContext>().ProviderId,
                        LocationId = patientDiagnosisAddRequest.EncounterLocationId,
                        ClinicalIndicator = true,
                        EncounterTimestamp = patientDiagnosisAddRequest.PatientDiagnosis.EncounterTimestamp
                    };

                    using (var db = CreateService<IPatientHistoryEngine>())
                    {
                        // Passing tran.Id makes the encounter part of the same transaction as the
                        // diagnosis written below.
                        encounter = db.Add(patientDiagnosisAddRequest.PatientDiagnosis.PersonId, encounter, false, tran.Id);
                    }

                    // The diagnosis is linked to the encounter id the engine returned, which
                    // replaces Guid.Empty.
                    patientDiagnosisAddRequest.PatientDiagnosis.EncounterId = encounter.EncounterId;
                }

                // Whatever enterprise, practice and provider ids the request carried are replaced
                // with the session's values. SourceProductId records the session product id as
                // text.
                patientDiagnosisAddRequest.PatientDiagnosis.EnterpriseId = Session.User.EnterpriseId;
                patientDiagnosisAddRequest.PatientDiagnosis.PracticeId = Session.User.PracticeId;
                patientDiagnosisAddRequest.PatientDiagnosis.PersonId = patientDiagnosisAddRequest.PatientDiagnosis.PersonId;
                patientDiagnosisAddRequest.PatientDiagnosis.ProviderId = Session.GetContext<ApiContext>().ProviderId;
                patientDiagnosisAddRequest.PatientDiagnosis.SourceProductId = Session.ProductId.ToString();

                // A client-supplied UniqueId is kept. Only an empty one gets a new Guid, so that
                // the reread, the confirmation and the audit can all find the row.
                if (patientDiagnosisAddRequest.PatientDiagnosis.UniqueId == Guid.Empty)
                {
                    patientDiagnosisAddRequest.PatientDiagnosis.UniqueId = Guid.NewGuid();
                }

                GalraNo.Contract.ClinicalChart.PatientDiagnosis afterChanges;
                using (var db = CreateService<IPatientDiagnosisDataAccess>())
                {
                    db.Add(patientDiagnosisAddRequest.PatientDiagnosis.MapUp<PatientDiagnosisMobile, GalraNo.Contract.ClinicalChart.PatientDiagnosis>(), tran.Id);
                    // The reread uses the same transaction id, so it sees the row that was just
                    // inserted before commit.
                    afterChanges = db.GetByUniqueId(patientDiagnosisAddRequest.PatientDiagnosis.UniqueId, tran.Id);
                }

                // Commit is reached only if PatientSafetyCheck.Check returns without throwing. The
                // check compares the request with the row as it was stored.
                PatientSafetyCheck.Check(patientDiagnosisAddRequest.PatientDiagnosis, afterChanges);

                tran.Commit();
            }

            // update confirmation in the session context
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Diagnosis;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>
            {
                new ConfirmationMessage
                {
                    // Add and Update mark the item as selectable, while Delete does not, because
                    // the deleted row no longer exists.
                    ConfirmationAction = ConfirmationAction.Add,
                    ItemDescription = patientDiagnosisAddRequest.PatientDiagnosis.Description,
                    ItemId = patientDiagnosisAddRequest.PatientDiagnosis.UniqueId,
                    ItemSelectable = true,
                },
            };

            // The audit data trail leaves out the encounter and practice fields.
            var auditInfo = patientDiagnosisAddRequest.PatientDiagnosis.ToDataTrail(OmitType.Encounter | OmitType.Practice);
            // record add entry action to audit log
            AuditLog.Context[Session.SessionId].ChartSummary.DiagnosisAdded(patientDiagnosisAddRequest.PatientDiagnosis.PersonId, patientDiagnosisAddRequest.PatientDiagnosis.UniqueId, new ClinicalChartDataAccess().GetPersonName(patientDiagnosisAddRequest.PatientDiagnosis.PersonId), patientDiagnosisAddRequest.PatientDiagnosis.Description, auditInfo);

            // The contraindication check runs after the commit, so its result cannot undo the add.
            // ToArray materializes the problems before the engine is disposed.
            using (var db = CreateService<IDrugUtilizationReviewEngine>())
            {
                var preferences = db.GetDURPreferences();

                return preferences != null
                    ? db.PerformContraindicationsCheckForAllMeds(patientDiagnosisAddRequest.PatientDiagnosis.MapUp<PatientDiagnosisMobile, GalraNo.Contract.ClinicalChart.PatientDiagnosis>(), preferences).ToArray()
                    : null;
            }
        }

        public void Delete(Guid personId, Guid patientDiagnosisId)
        {
            // Without Delete permission the call returns quietly, with no confirmation and no
            // audit entry.
            if (!Session.User.HasPermission(PermissionType.Delete, PermissionTokenType.Normal, PermPos.Diagnoses))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to delete a diagnosis", Session.User.UserId));
                return;
            }

            GalraNo.Contract.ClinicalChart.PatientDiagnosis current = null;

            using (var tran = SmartTransactionManager.Begin())
            {
                using (var db = CreateService<IPatientDiagnosisDataAccess>())
                {
                    // The row is read before deletion because its description and fields are
                    // needed later for the confirmation and the audit.
                    current = db.GetByUniqueId(patientDiagnosisId, tran.Id);

                    // When the id is not found, the method returns without a commit, a
                    // confirmation or an audit entry.
                    if (current == null) return;

                    db.Delete(personId, patientDiagnosisId, tran.Id);

                    // Determine if delete was successfull so recorded changes can be committed
                    if (db.GetByUniqueId(patientDiagnosisId, tran.Id) != null)
                        throw new PatientSafetyException("Delete operation failed for patient diagnosis id '" + patientDiagnosisId + "'");
                }
                // The commit runs only after the reread inside the transaction finds the row gone.
                // Otherwise the PatientSafetyException above leaves the transaction uncommitted.
                tran.Commit();
            }

            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Diagnosis;

            var msg = new ConfirmationMessage
            {
                ConfirmationAction = ConfirmationAction.Delete,
                ItemDescription = current.Description,
                ItemId = patientDiagnosisId,
                ItemSelectable = false
            };

            var confirmationMsg = new List<ConfirmationMessage> { msg };
            Session.GetContext<ApiContext>().ConfirmationMessages = confirmationMsg;

            // The audit uses the person id and unique id stored on the deleted row, but it looks
            // up the person's name by the personId argument.
            var auditInfo = current.ToDataTrail(OmitType.Encounter | OmitType.Practice);
            // record delete action to audit log
            AuditLog.Context[Session.SessionId].ChartSummary.DiagnosisRemoved(current.PersonId, current.UniqueId, new ClinicalChartDataAccess().GetPersonName(personId), current.Description, auditInfo);
        }

        public void Update(PatientDiagnosisMobile patientDiagnosis)
        {
            if (!Session.User.HasPermission(PermissionType.Update, PermissionTokenType.Normal, PermPos.Diagnoses))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to update a diagnosis", Session.User.UserId));
                return;
            }

            // current holds the row as it was before the update. It is compared with the new
            // values to build the audit diff.
            GalraNo.Contract.ClinicalChart.PatientDiagnosis current = null;

            GalraNo.Contract.ClinicalChart.PatientDiagnosis updated = patientDiagnosis.MapUp<PatientDiagnosisMobile, GalraNo.Contract.ClinicalChart.PatientDiagnosis>();

            GalraNo.Contract.ClinicalChart.PatientDiagnosis afterChanges;
            using (var tran = SmartTransactionManager.Begin())
            {
                using (var db = CreateService<IPatientDiagnosisDataAccess>())
                {
                    current = db.GetByUniqueId(updated.UniqueId, tran.Id);

                    // The update and both reads share tran.Id, so afterChanges shows the
                    // uncommitted update that PatientSafetyCheck.Check inspects before the commit.
                    db.Update(updated, tran.Id);

                    afterChanges = db.GetByUniqueId(updated.UniqueId, tran.Id);
                }

                PatientSafetyCheck.Check(updated, afterChanges);

                tran.Commit();
            }

            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Diagnosis;

            var msg = new ConfirmationMessage
            {
                ConfirmationAction = ConfirmationAction.Update,
                ItemDescription = patientDiagnosis.Description,
                ItemId = patientDiagnosis.UniqueId,
                ItemSelectable = true
            };

            var confirmationMsg = new List<ConfirmationMessage> { msg };
            Session.GetContext<ApiContext>().ConfirmationMessages = confirmationMsg;

            // The provider and location names on the updated copy are set to empty strings before
            // the comparison, so the diff sees those values rather than any the client sent.
            updated.LocationName = string.Empty;
            updated.ProviderName = string.Empty;

            // CompareTo gives the field differences between the stored row and the new values, and
            // these become the audit data trail.
            var auditInfo = current.CompareTo(updated).ToDataTrail();
            /* record change action to audit log */
            if (patientDiagnosis.DateResolved != DateTime.MinValue)
            {
                AuditLog.Context[Session.SessionId].ChartSummary.DiagnosisResolved(patientDiagnosis.PersonId, patientDiagnosis.UniqueId, new ClinicalChartDataAccess().GetPersonName(patientDiagnosis.PersonId), patientDiagnosis.Description, auditInfo.ToArray());

                SigEventClient.Context[Session.SessionId].ChartSummary.DiagnosisResolved(patientDiagnosis.PersonId, patientDiagnosis.EncounterId, patientDiagnosis.Description);
            }
            else
            {
                AuditLog.Context[Session.SessionId].ChartSummary.DiagnosisModified(patientDiagnosis.PersonId, patientDiagnosis.UniqueId, new ClinicalChartDataAccess().GetPersonName(patientDiagnosis.PersonId), patientDiagnosis.Description, auditInfo.ToArray());
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public System.Guid CreateDURDiagnosisCancelAudit(System.Guid personId, string icd9Code, string reasonText)
        {
            // The commit runs only if the engine call returns; an exception leaves the audit row
            // uncommitted. Unlike the diagnosis writes, this method has no permission check of its
            // own.
            using (var tran = SmartTransactionManager.Begin())
            {
                using (var db = CreateService<IDrugUtilizationReviewEngine>())
                {
                    var result = db.CreateDURDiagnosisCancelAudit(personId, icd9Code, reasonText, tran.Id);
                    tran.Commit();
                    return result;
                }
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public DURAuditInformation CreateDURAudit(IEnumerable<DrugInteractionProblem> problemList)
        {
            using (var tran = SmartTransactionManager.Begin())
            {
                using (var db = CreateService<IDrugUtilizationReviewEngine>())
                {
                    // The result is returned after the commit. CreateDURAudit follows the same
                    // commit-on-success pattern as the cancel audit above.
                    var result = db.CreateDURAudit(problemList, tran.Id);
                    tran.Commit();
                    return result;
                }
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<string> GetAuditOverrideList()
        {
            IEnumerable<string> auditOverrideList;
            // The override list depends on the provider in the session context, not on any
            // argument. ToArray materializes it before the engine is disposed.
            var providerId = Session.GetContext<ApiContext>().ProviderId;
            using (var db = CreateService<IDrugUtilizationReviewEngine>())
            {
                auditOverrideList = (db.GetAuditOverrideList(providerId).ToArray());
            }
            return auditOverrideList;
        }

        #region private methods
        /// <summary>
        /// Messages come back only when the pending type is Diagnosis and the list is non-empty;
        /// otherwise the result is an empty list. Both fields are reset either way, so each message
        /// is shown once, and a message pending for another item type is dropped by this read.
        /// </summary>
        private IEnumerable<ConfirmationMessage> GetConfirmationMessages()
        {
            IEnumerable<ConfirmationMessage> confirmationMsg = new List<ConfirmationMessage>();

            // if there is a message for diagnoses
            if (Session.GetContext<ApiContext>().ConfirmationItemType == ConfirmationItemType.Diagnosis &&
                Session.GetContext<ApiContext>().ConfirmationMessages != null &&
                Session.GetContext<ApiContext>().ConfirmationMessages.Any())
            {
                confirmationMsg = Session.GetContext<ApiContext>().ConfirmationMessages;
            }

            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();

            return confirmationMsg;
        }

        private static IEnumerable<PatientDiagnosisListing> PopulatePatientDiagnosisListings(IEnumerable<GalraNo.Contract.ClinicalChart.PatientDiagnosis> patientDiagnoses, IEnumerable<GalraNo.Contract.ClinicalChart.PatientEncounter> encounters)
        {
            // The join drops diagnoses without a matching encounter, as in GetDetail, and orders
            // the rest newest encounter first. Take(500) keeps only the 500 most recent.
            // Description comes from UserDescription, Chronic is true only for "Y" exactly, and
            // IsResolved is true for any DateResolved after MinValue.
            var patientDiagnosisListings = (from m in patientDiagnoses

                                            join e in encounters on m.EncounterId equals e.EncounterId into temp
                                            from t in temp.DefaultIfEmpty()

                                            where t != null
                                            orderby t.EncounterTimestamp descending
                                            select new PatientDiagnosisListing
                                            {
                                                UniqueId = m.UniqueId,
                                                Description = m.UserDescription,
                                                DiagnosisCodeId = m.DiagnosisCodeId,
                                                CreateTimestamp = m.CreateTimestamp,
                                                IcdCodeId = m.IcdCodeId,
                                                Chronic = m.ChronicInd == "Y",
                                                IsResolved = m.DateResolved > DateTime.MinValue
                                            }).Take(500);

            // ToList runs the query once here, so the caller gets a fixed list instead of a
            // deferred query over the inputs.
            return patientDiagnosisListings.ToList();
        }
        #endregion
    }
}
