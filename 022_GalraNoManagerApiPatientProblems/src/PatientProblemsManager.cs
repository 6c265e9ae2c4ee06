/*
 * Serves patient problem list requests: SNOMED search, the problem summary, add, update, delete
 * and resolve of problems, problem notes, and mapping SNOMED concepts to ICD diagnoses. Each
 * operation opens a data access or engine service through CreateService, mostly inside a using
 * block, and most write changes to an audit log keyed by the session id. Add and
 * SaveMappedSnomedToICD leave confirmation messages in the session's ApiContext.
 * GetConfirmationMessages, which GetSummary calls, returns those messages and then clears them, so
 * a message from an add shows up in the next summary only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalraNo.Contract.PatientProblems;
using GalraNo.Contract.Api.PatientProblems;
using GalraNo.iFX.Server;
using GalraNo.iFX.Server.Core;
using GalraNo.DataAccess.PatientProblems;
using GalraNo.iFX.Core;
using GalraNo.Audit.Client;
using GalraNo.Contract.Api;
using GalraNo.Contract.Audit.Common;
using System.ServiceModel;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Engine.PatientHistory;
using GalraNo.Engine.DrugUtilizationReview;

namespace GalraNo.Manager.Api.PatientProblems
{
	[IntranetServiceBehavior]
	public class PatientProblemsManager : ServiceBase, IPatientProblemsManager
	{
		/// <summary>
		/// The Disposed check means base disposal runs only while the instance is not yet disposed,
		/// so repeated Dispose calls are harmless.
		/// </summary>
		[OperationBehavior(TransactionScopeRequired = false)]
		public override void Dispose()
		{
			if (!Disposed)
				base.Dispose();
		}

		#region Patient Problem APIs

		public IEnumerable<Snomed> Search(string searchPhrase)
		{
			var service = CreateService<IPatientProblemsDataAccess>();
			return service.SearchProblems(searchPhrase);
		}

		public PatientProblemSummaryMobile GetSummary(Guid personId)
		{
			// Both are filled in below; the null initial values are never returned.
			IEnumerable<PatientProblemRecord> problems = null;
			IEnumerable<ConfirmationMessage> messages = null;

			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				problems = service.GetPatientProblemList(personId);				
			}

			// Runs after the data access scope closes. Reading the messages consumes them, so a
			// second summary in the same session gets an empty message list.
			messages = GetConfirmationMessages();

            AuditLog.Context[Session.SessionId].ChartSummary.ProblemViewAll(personId, new ClinicalChartDataAccess().GetPersonName(personId));

			return new PatientProblemSummaryMobile
			{
				ConfirmationMessages = messages,
				PatientProblems = problems
			};
		}

		public void Add(PatientProblemRecord problemRecord)
		{
			// A problem added with a resolved date is stamped as resolved by the current user;
			// without a date ResolvedBy is forced to null, whatever the caller sent.
			problemRecord.ResolvedBy = (problemRecord.DateResolved == null ? null : (int?)Session.User.UserId);
			problemRecord.CreatedBy = Session.User.UserId;
			problemRecord.ModifiedBy = Session.User.UserId;

			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				service.AddPatientProblem(problemRecord);
			}

			// Replaces, rather than appends to, any messages still pending in the session; they
			// stay until GetConfirmationMessages reads them.
			Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.PatientProblemList;
			Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>()
            {
				new ConfirmationMessage()
                {
                    ConfirmationAction = ConfirmationAction.Add,
                    ItemDescription = problemRecord.Description, 
                    ItemId = problemRecord.Id, 
					ItemSelectable = true
                }
            };

            AuditLog.Context[Session.SessionId].ChartSummary.ProblemAdded(problemRecord.PersonId, problemRecord.Id, 
                                                                    new ClinicalChartDataAccess().GetPersonName(problemRecord.PersonId), problemRecord.Description, new DataTrail[0]);
		}

		public void Update(PatientProblemRecord problemRecord)
		{
			// DateResolved is a string here, so an empty string counts as unresolved; a resolver
			// already on the record is kept rather than overwritten.
			if (!problemRecord.ResolvedBy.HasValue && !string.IsNullOrEmpty(problemRecord.DateResolved))
				problemRecord.ResolvedBy = Session.User.UserId;
            problemRecord.ModifiedBy = Session.User.UserId;

			PatientProblemRecord problemRecordOld, problemRecordNew;
			using (IPatientProblemsDataAccess service = CreateService<IPatientProblemsDataAccess>())
			{
				// Old and new copies are read in the same service scope, just before and after the
				// update, so the compared difference reflects this change alone.
				problemRecordOld = service.GetPatientProblem(problemRecord.PersonId, problemRecord.Id);
				service.UpdatePatientProblem(problemRecord);
				problemRecordNew = service.GetPatientProblem(problemRecord.PersonId, problemRecord.Id);
			}

            // The property differences between the two snapshots become the data trail attached to
            // the modification audit entry.
            DataTrail[] dataTrail = DataTrailHelper.ToDataTrail((IEnumerable<CompareResult>)ObjectExtensions.CompareTo(problemRecordOld, problemRecordNew));

            AuditLog.Context[Session.SessionId].ChartSummary.ProblemModified(problemRecord.PersonId, problemRecord.Id,
                                                                    new ClinicalChartDataAccess().GetPersonName(problemRecord.PersonId), problemRecord.Description, dataTrail);
		}

		public void Delete(Guid personId, Guid problemId)
		{
			PatientProblemRecord problemRecord;
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				// The record is fetched before deletion because the audit entry below needs its Id
				// and Description after the row is gone.
				problemRecord = service.GetPatientProblem(personId, problemId);
				service.DeletePatientProblem(problemId);
			}

            AuditLog.Context[Session.SessionId].ChartSummary.ProblemRemoved(personId, problemRecord.Id,
                                                                    new ClinicalChartDataAccess().GetPersonName(personId), problemRecord.Description, new DataTrail[0]);
		}

		public void Resolve(Guid personId, Guid problemId, string reason)
		{
			PatientProblemRecord problemRecord;
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				problemRecord = service.GetPatientProblem(personId, problemId);
				// The current user is recorded as the resolver; the audit logs this as a
				// modification with an empty data trail.
				service.ResolvePatientProblem(problemId, Session.User.UserId, reason);
			}

            AuditLog.Context[Session.SessionId].ChartSummary.ProblemModified(personId, problemRecord.Id,
                                                                    new ClinicalChartDataAccess().GetPersonName(personId), problemRecord.Description, new DataTrail[0]);
		}

		public Dictionary<string, string> GetSnomedStatuses()
		{
			var service = CreateService<IPatientProblemsDataAccess>();
			return service.GetSnomedStatuses();
		}

		public void ManageTrackedProblems(Guid problemId)
		{
			// The current user's id is passed with the problem id; the data access decides what
			// managing the tracked problem does.
			int userId = Session.User.UserId;
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				service.ManageTrackedProblems(userId, problemId);
			}
		}

		#endregion

		#region Patient Problem Note APIs

		/// <summary>
		/// The note operations pass through to data access and return its result unchanged.
		/// </summary>
		public IEnumerable<PatientProblemNote> GetNotes(Guid problemId)
		{
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				return service.GetNotes(problemId);
			}
		}

		public int AddPatientProblemNote(PatientProblemNote note)
		{
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				return service.AddPatientProblemNote(note);
			}
		}

		public int UpdatePatientProblemNote(PatientProblemNote note)
		{
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				return service.UpdatePatientProblemNote(note);
			}
		}

		public int DeletePatientProblemNote(Guid noteId)
		{
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				return service.DeletePatientProblemNote(noteId);
			}
		}

		#endregion

		#region ICD Mapping APIs

		public IEnumerable<ICDCode> MapSnomedToICD(string conceptId, string encounterDate)
		{
			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				return service.MapSnomedToICD(conceptId, encounterDate);
			}
		}

		public IEnumerable<DrugInteractionProblem> SaveMappedSnomedToICD(PatientDiagnosis patientDiagnosis)
		{
			// With no encounter attached, a new one is created for this diagnosis; the permission
			// check comes first, so a denied user creates nothing.
			if (patientDiagnosis.EncounterId == Guid.Empty)
			{
				if (!Session.User.OperationAllowed(891))
					throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterAddPermsDenied));

				// The rendering provider comes from the session context, not from the caller.
				PatientEncounter encounter = new PatientEncounter
				{
					PersonId = patientDiagnosis.PersonId,
					RenderingProviderId = Session.GetContext<ApiContext>().ProviderId,
					LocationId = patientDiagnosis.LocationId,
					ClinicalIndicator = true,
					EncounterTimestamp = default(DateTime)
				};

				using (var engine = CreateService<IPatientHistoryEngine>())
				{
					// The engine returns the stored encounter, and its EncounterId links the
					// diagnosis to it.
					encounter = engine.Add(patientDiagnosis.PersonId, encounter, false, Guid.Empty);
				}

				patientDiagnosis.EncounterId = encounter.EncounterId;
			}

			// Enterprise, practice, provider and source product are taken from the session,
			// overriding any values the caller sent.
			patientDiagnosis.EnterpriseId = Session.User.EnterpriseId;
			patientDiagnosis.PracticeId = Session.User.PracticeId;
			patientDiagnosis.PersonId = patientDiagnosis.PersonId;
			patientDiagnosis.ProviderId = Session.GetContext<ApiContext>().ProviderId;
			patientDiagnosis.SourceProductId = Session.ProductId.ToString();
			// A unique id is generated when missing, so the save, the confirmation message and the
			// audit entry all refer to the same id.
			if (patientDiagnosis.UniqueId == Guid.Empty)
				patientDiagnosis.UniqueId = Guid.NewGuid();

			using (var service = CreateService<IPatientProblemsDataAccess>())
			{
				service.SaveMappedSnomedToICD(patientDiagnosis, Guid.Empty);
			}

			Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.PatientProblemList;
			Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>()
            {
				new ConfirmationMessage()
                {
                    // ItemSelectable is false for diagnoses, while problems added through Add are
                    // selectable.
                    ConfirmationAction = ConfirmationAction.Add,
                    ItemDescription = patientDiagnosis.Description,
                    ItemId = patientDiagnosis.UniqueId,
					ItemSelectable = false
                }
            };

			DataTrail[] dataTrail = DataTrailHelper.ToDataTrail(patientDiagnosis, OmitType.All);
            AuditLog.Context[Session.SessionId].ChartSummary.DiagnosisAdded(patientDiagnosis.PersonId, patientDiagnosis.UniqueId,
                                                                    new ClinicalChartDataAccess().GetPersonName(patientDiagnosis.PersonId), patientDiagnosis.Description, dataTrail);

			// When no DUR preferences come back, null is returned rather than an empty sequence,
			// so callers must handle null. ToArray runs the check before the engine is disposed.
			using (var durEngine = CreateService<IDrugUtilizationReviewEngine>())
			{
				DURPreferences preferences = durEngine.GetDURPreferences();
				if (preferences != null)
					return durEngine.PerformContraindicationsCheckForAllMeds(patientDiagnosis, preferences).ToArray();

				return null;
			}
		}

		/// <summary>
		/// Loads the stored copy of the diagnosis by its unique id within the given smart
		/// transaction and hands both copies to PatientSafetyCheck.Check.
		/// </summary>
		private void PerformPatientSafetyComparison(PatientDiagnosis cachedDiagnosis, Guid smartTransactionId)
		{
			PatientDiagnosis storedDiagnosis;
			using (var service = CreateService<IPatientDiagnosisDataAccess>())
			{
				storedDiagnosis = service.GetByUniqueId(cachedDiagnosis.UniqueId, smartTransactionId);
			}

			PatientSafetyCheck.Check(cachedDiagnosis, storedDiagnosis);
		}

		#endregion

		public IEnumerable<ConfirmationMessage> GetConfirmationMessages()
		{
			// Default result is an empty list, not null.
			IEnumerable<ConfirmationMessage> messages = new List<ConfirmationMessage>();

			// Messages are returned only when the pending item type is the patient problem list
			// and at least one message exists.
			if (Session.GetContext<ApiContext>().ConfirmationItemType == ConfirmationItemType.PatientProblemList
				&& Session.GetContext<ApiContext>().ConfirmationMessages != null
				&& Session.GetContext<ApiContext>().ConfirmationMessages.Any())
			{
				messages = Session.GetContext<ApiContext>().ConfirmationMessages;
			}

			// Reset runs in every case, so messages left by another item type are dropped and each
			// message is delivered at most once.
			Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
			Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();

			return messages;
		}
	}
}
