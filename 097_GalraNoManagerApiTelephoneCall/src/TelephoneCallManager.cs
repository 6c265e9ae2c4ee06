/*
 * Serves telephone-call screens over the service layer: every read is a straight pass-through to
 * ITelephoneCallDataAccess, with a fresh data-access service created and disposed for each call.
 * The four Update methods share one sequence: save the call, throw if the save reports failure,
 * add a clinical task when users or groups are assigned, then leave a one-item confirmation list
 * in the session's ApiContext. GetSummary is the consumer of that list: it moves the list into the
 * summary it returns and clears it, so an update followed by a summary request shows the
 * confirmation once. Add runs encounter creation and call insertion under one transaction,
 * creating an encounter first when the call carries none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Engine.ClinicalTasking;
using GalraNo.Engine.PatientHistory;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Data;

namespace GalraNo.Manager.Api.TelephoneCall
{
    /// <summary>
    /// No service or data-access instance is kept in a field; each method opens what it needs
    /// through CreateService inside a using block. The only state carried from one call to the next
    /// is the session's ApiContext, which the Update methods write and GetSummary reads.
    /// </summary>
    [IntranetServiceBehavior]
    public class TelephoneCallManager : ServiceBase, ITelephoneCallManager
    {
        /// <summary>
        /// Dispose runs without a transaction scope. The Disposed check keeps base.Dispose from
        /// running again when the instance already reports itself disposed.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        #region Implementation of ITelephoneCallManager

        /// <summary>
        ///   Returns a summary of telephone calls for a given person.
        /// </summary>
        /// <param name = "personId">
        ///   The person identifier.
        /// </param>
        public GalraNo.Contract.Api.ClinicalChart.TelephoneCallSummary GetSummary(Guid personId)
        {
            // A new summary object is built on every call. Only its listings come from storage;
            // the confirmation part comes from the session.
            GalraNo.Contract.Api.ClinicalChart.TelephoneCallSummary summary = new GalraNo.Contract.Api.ClinicalChart.TelephoneCallSummary();
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                summary.TelephoneCallListings = dataAccess.GetSummary(personId);
            }
            // Confirmation messages are left here by a successful Update method. For example,
            // after UpdateOtherCall the next GetSummary returns one message described as "Other
            // Call" whose ItemId is that encounter.
            if (Session.GetContext<ApiContext>().ConfirmationMessages != null)
            {
                summary.ConfirmationMessages = Session.GetContext<ApiContext>().ConfirmationMessages;
                // Clearing the session list means a second GetSummary no longer sees the messages,
                // so each confirmation is delivered at most once.
                Session.GetContext<ApiContext>().ConfirmationMessages = null;
            }
            return summary;
        }

        /// <summary>
        ///   Returns the telephone call settings.
        /// </summary>
        /// <returns>A collection of telephone settings grouped into categories</returns>
        public TelephoneCallSettings GetTelephoneCallSettings()
        {
            TelephoneCallSettings settings;
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                settings = dataAccess.GetTelephoneCallSettings();
            }
            return settings;
        }

        /// <summary>
        ///   Returns the medical question detail of a given encounter and person.
        /// </summary>
        /// <param name = "personId">
        ///   The person identifier.
        /// </param>
        /// <param name = "encounterId">
        ///   The encounter identifier.
        /// </param>
        public MedicalQuestion GetMedicalQuestionDetail(Guid personId, Guid encounterId)
        {
            MedicalQuestion detail = null;
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                // The data-access method takes encounterId before personId, the reverse of this
                // method's own parameters. Keep the order when editing, because both are Guids and
                // a swap would still compile.
                detail = dataAccess.GetMedicalQuestionDetail(encounterId, personId);
            }
            return detail;
        }

        /// <summary>
        ///   Updates a medical question.
        /// </summary>
        /// <param name = "medicalQuestion">
        ///   The medical question item.
        /// </param>
        public TelephoneCallResult UpdateMedicalQuestion(MedicalQuestion medicalQuestion)
        {
            TelephoneCallResult result = new TelephoneCallResult { SuccessFlag = false };
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                result = dataAccess.UpdateMedicalQuestion(medicalQuestion);
            }
            // A failed save throws a plain Exception. No task is created and no confirmation is
            // stored, so GetSummary keeps showing whatever confirmation was left earlier.
            if (!result.SuccessFlag) throw new Exception("Error saving telephone call.");
            // A task is created only when at least one of the two lists is non-null and non-empty.
            // For example, AssignedUsers null and AssignedGroups with two entries gives a task;
            // two empty lists give none.
            if ((medicalQuestion.AssignedUsers != null && medicalQuestion.AssignedUsers.Count > 0) || (medicalQuestion.AssignedGroups != null && medicalQuestion.AssignedGroups.Count > 0))
            {
                ClinicalTask task = new ClinicalTask();
                task.AssignedGroups = medicalQuestion.AssignedGroups;
                task.AssignedUsers = medicalQuestion.AssignedUsers;
                // DueDate is today's date at midnight in the server's local time, taken from
                // DateTime.Now.Date.
                task.DueDate = System.DateTime.Now.Date;
                const string INLINE_TEXT_COMMUNICATION = "Communication:";
                const string INLINE_TEXT_MEDICAL_QUESTION = "Medical Question";
                task.Subject = INLINE_TEXT_MEDICAL_QUESTION;
                // With Urgency "High" the description becomes "Communication: High". A null
                // Urgency is treated as empty by string.Concat, giving "Communication: ".
                task.Description = string.Concat(INLINE_TEXT_COMMUNICATION, " ", medicalQuestion.Urgency);
                task.AttachedItemDescription = INLINE_TEXT_MEDICAL_QUESTION + " - Telephone";
                task.AttachedItemType = PatientItemType.Encounter;
                // TemplateId from the save result links the task to the stored item, while the
                // encounter and person ids tie it to the patient record.
                task.AttachedItemId = result.TemplateId;
                task.AttachedEncounterId = medicalQuestion.EncounterId;
                task.AttachedPersonId = medicalQuestion.PersonId;
                // The priority is parsed before the task is added. An unrecognised string throws
                // at this point, after the call has already been saved, so neither the task nor
                // the confirmation is recorded.
                task.Priority = StringToTaskPriority(medicalQuestion.TaskPriority);
                using (IClinicalTaskingEngine engine = CreateService<IClinicalTaskingEngine>())
                {
                    task = engine.Add(task);
                }
            }
            // This assigns a new one-item list, replacing any confirmations still waiting from an
            // earlier update that GetSummary has not yet collected.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Encounter;
            ConfirmationMessage confirmationMessage = new ConfirmationMessage
            {
                ConfirmationAction = ConfirmationAction.Update,
                ItemDescription = "Medical Question",
                ItemId = medicalQuestion.EncounterId,
                ItemSelectable = true
            };
            List<ConfirmationMessage> confirmations = new List<ConfirmationMessage>();
            confirmations.Add(confirmationMessage);
            Session.GetContext<ApiContext>().ConfirmationMessages = confirmations;
            return result;
        }

        /// <summary>
        ///   Returns the medication management settings
        /// </summary>
        /// <returns>The medication management settings</returns>
        public MedicationManagementSettings GetMedicationManagementSettings()
        {
            MedicationManagementSettings settings;
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                settings = dataAccess.GetMedicationManagementSettings();
            }
            return settings;
        }

        /// <summary>
        ///   Returns the medication management detail of a given encounter and person.
        /// </summary>
        /// <param name = "personId">
        ///   The person identifier.
        /// </param>
        /// <param name = "encounterId">
        ///   The encounter identifier.
        /// </param>
        public MedicationManagement GetMedicationManagementDetail(Guid personId, Guid encounterId)
        {
            MedicationManagement detail = null;
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                // As in the other detail reads, encounterId is passed before personId.
                detail = dataAccess.GetMedicationManagementDetail(encounterId, personId);
            }
            return detail;
        }

        /// <summary>
        ///   Updates a medication management.
        /// </summary>
        /// <param name = "medicationManagement">
        ///   The medication management item.
        /// </param>
        public TelephoneCallResult UpdateMedicationManagement(MedicationManagement medicationManagement)
        {
            TelephoneCallResult result = new TelephoneCallResult { SuccessFlag = false };
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                // Same save, task and confirmation sequence as UpdateMedicalQuestion, applied to a
                // medication management item.
                result = dataAccess.UpdateMedicationManagement(medicationManagement);
            }
            if (!result.SuccessFlag) throw new Exception("Error saving telephone call.");
            // Same rule as the other updates: a task is created when either the users or the
            // groups list has at least one entry.
            if ((medicationManagement.AssignedUsers != null && medicationManagement.AssignedUsers.Count > 0) || (medicationManagement.AssignedGroups != null && medicationManagement.AssignedGroups.Count > 0))
            {
                ClinicalTask task = new ClinicalTask();
                task.AssignedGroups = medicationManagement.AssignedGroups;
                task.AssignedUsers = medicationManagement.AssignedUsers;
                task.DueDate = System.DateTime.Now.Date;
                const string INLINE_TEXT_COMMUNICATION = "Communication:";
                const string INLINE_TEXT_MEDICATION_MANAGEMENT = "Medication Management";
                task.Subject = INLINE_TEXT_MEDICATION_MANAGEMENT;
                task.Description = string.Concat(INLINE_TEXT_COMMUNICATION, " ", medicationManagement.Urgency);
                // Here the attached description is a fixed literal, not built from the subject
                // constant the way the other three updates build theirs.
                task.AttachedItemDescription = "MedicationManagement - Telephone";
                task.AttachedItemType = PatientItemType.Encounter;
                task.AttachedItemId = result.TemplateId;
                task.AttachedEncounterId = medicationManagement.EncounterId;
                task.AttachedPersonId = medicationManagement.PersonId;
                // An empty or null TaskPriority becomes Normal. Any other value must parse as a
                // TaskPriority name or number.
                task.Priority = StringToTaskPriority(medicationManagement.TaskPriority);
                using (IClinicalTaskingEngine engine = CreateService<IClinicalTaskingEngine>())
                {
                    task = engine.Add(task);
                }
            }
            // The confirmation replaces any pending list and is collected by the next GetSummary.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Encounter;
            ConfirmationMessage confirmationMessage = new ConfirmationMessage
            {
                ConfirmationAction = ConfirmationAction.Update,
                ItemDescription = "Medication Management",
                ItemId = medicationManagement.EncounterId,
                ItemSelectable = true
            };
            List<ConfirmationMessage> confirmations = new List<ConfirmationMessage>();
            confirmations.Add(confirmationMessage);
            Session.GetContext<ApiContext>().ConfirmationMessages = confirmations;
            return result;
        }

        /// <summary>
        ///   Returns the outgoing call detail of a given encounter and person.
        /// </summary>
        /// <param name = "personId">
        ///   The person identifier.
        /// </param>
        /// <param name = "encounterId">
        ///   The encounter identifier.
        /// </param>
        public OutgoingCall GetOutgoingCallDetail(Guid personId, Guid encounterId)
        {
            OutgoingCall detail = null;
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                // encounterId is passed first to the data access, then personId.
                detail = dataAccess.GetOutgoingCallDetail(encounterId, personId);
            }
            return detail;
        }

        /// <summary>
        ///   Updates an outgoing call.
        /// </summary>
        /// <param name = "outgoingCall">
        ///   The outgoing call item.
        /// </param>
        public TelephoneCallResult UpdateOutgoingCall(OutgoingCall outgoingCall)
        {
            TelephoneCallResult result = new TelephoneCallResult { SuccessFlag = false };
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                // Same sequence as the other updates: save, throw on failure, optional task, then
                // confirmation.
                result = dataAccess.UpdateOutgoingCall(outgoingCall);
            }
            if (!result.SuccessFlag) throw new Exception("Error saving telephone call.");
            if ((outgoingCall.AssignedUsers != null && outgoingCall.AssignedUsers.Count > 0) || (outgoingCall.AssignedGroups != null && outgoingCall.AssignedGroups.Count > 0))
            {
                ClinicalTask task = new ClinicalTask();
                task.AssignedGroups = outgoingCall.AssignedGroups;
                task.AssignedUsers = outgoingCall.AssignedUsers;
                task.DueDate = System.DateTime.Now.Date;
                const string INLINE_TEXT_COMMUNICATION = "Communication:";
                const string INLINE_TEXT_OUTGOING_CALL = "Outgoing Call";
                task.Subject = INLINE_TEXT_OUTGOING_CALL;
                task.Description = string.Concat(INLINE_TEXT_COMMUNICATION, " ", outgoingCall.Urgency);
                // Produces "Outgoing Call - Telephone" as the attached item description.
                task.AttachedItemDescription = INLINE_TEXT_OUTGOING_CALL + " - Telephone";
                task.AttachedItemType = PatientItemType.Encounter;
                task.AttachedItemId = result.TemplateId;
                task.AttachedEncounterId = outgoingCall.EncounterId;
                task.AttachedPersonId = outgoingCall.PersonId;
                task.Priority = StringToTaskPriority(outgoingCall.TaskPriority);
                using (IClinicalTaskingEngine engine = CreateService<IClinicalTaskingEngine>())
                {
                    task = engine.Add(task);
                }
            }
            // Any earlier pending confirmation list is overwritten with this single Outgoing Call
            // message.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Encounter;
            ConfirmationMessage confirmationMessage = new ConfirmationMessage
            {
                ConfirmationAction = ConfirmationAction.Update,
                ItemDescription = "Outgoing Call",
                ItemId = outgoingCall.EncounterId,
                ItemSelectable = true
            };
            List<ConfirmationMessage> confirmations = new List<ConfirmationMessage>();
            confirmations.Add(confirmationMessage);
            Session.GetContext<ApiContext>().ConfirmationMessages = confirmations;
            return result;
        }

        /// <summary>
        ///   Returns the other call detail of a given encounter and person.
        /// </summary>
        /// <param name = "personId">
        ///   The person identifier.
        /// </param>
        /// <param name = "encounterId">
        ///   The encounter identifier.
        /// </param>
        public OtherCall GetOtherCallDetail(Guid personId, Guid encounterId)
        {
            OtherCall detail = null;
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                // Argument order is encounterId, personId, reversed from the public signature.
                detail = dataAccess.GetOtherCallDetail(encounterId, personId);
            }
            return detail;
        }

        /// <summary>
        ///   Updates an other call.
        /// </summary>
        /// <param name = "otherCall">
        ///   The other call item.
        /// </param>
        public TelephoneCallResult UpdateOtherCall(OtherCall otherCall)
        {
            TelephoneCallResult result = new TelephoneCallResult { SuccessFlag = false };
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                result = dataAccess.UpdateOtherCall(otherCall);
            }
            // As in the other updates, a reported failure throws before any task or confirmation
            // is produced.
            if (!result.SuccessFlag) throw new Exception("Error saving telephone call.");
            if ((otherCall.AssignedUsers != null && otherCall.AssignedUsers.Count > 0) || (otherCall.AssignedGroups != null && otherCall.AssignedGroups.Count > 0))
            {
                ClinicalTask task = new ClinicalTask();
                task.AssignedGroups = otherCall.AssignedGroups;
                task.AssignedUsers = otherCall.AssignedUsers;
                task.DueDate = System.DateTime.Now.Date;
                const string INLINE_TEXT_COMMUNICATION = "Communication:";
                const string INLINE_TEXT_OTHER = "Other";
                // The task subject is "Other" and the attached description "Other - Telephone",
                // while the confirmation at the end is described as "Other Call".
                task.Subject = INLINE_TEXT_OTHER;
                task.Description = string.Concat(INLINE_TEXT_COMMUNICATION, " ", otherCall.Urgency);
                task.AttachedItemDescription = INLINE_TEXT_OTHER + " - Telephone";
                task.AttachedItemType = PatientItemType.Encounter;
                task.AttachedItemId = result.TemplateId;
                task.AttachedEncounterId = otherCall.EncounterId;
                task.AttachedPersonId = otherCall.PersonId;
                task.Priority = StringToTaskPriority(otherCall.TaskPriority);
                using (IClinicalTaskingEngine engine = CreateService<IClinicalTaskingEngine>())
                {
                    task = engine.Add(task);
                }
            }
            // This single message replaces whatever the session held, ready for the next
            // GetSummary.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.Encounter;
            ConfirmationMessage confirmationMessage = new ConfirmationMessage
            {
                ConfirmationAction = ConfirmationAction.Update,
                ItemDescription = "Other Call",
                ItemId = otherCall.EncounterId,
                ItemSelectable = true
            };
            List<ConfirmationMessage> confirmations = new List<ConfirmationMessage>();
            confirmations.Add(confirmationMessage);
            Session.GetContext<ApiContext>().ConfirmationMessages = confirmations;
            return result;
        }

        /// <summary>
        ///   Adds a telephone call.
        /// </summary>
        /// <param name = "telephoneCall">
        ///   The telephone call item.
        /// </param>
        public TelephoneCallResult Add(GalraNo.Contract.ClinicalChart.TelephoneCall telephoneCall)
        {
            // Unlike the Update methods, Add neither throws on a failed save nor stores a
            // confirmation. Callers must check SuccessFlag on the returned result.
            TelephoneCallResult result = new TelephoneCallResult { SuccessFlag = false };
            // TakenBy always comes from the session user, overwriting any value the caller
            // supplied on the call object.
            telephoneCall.TakenBy = Session.User.UserName;
            // The transaction id is passed to both the encounter creation and the call insert so
            // both writes share it. Commit is called only when the insert succeeds; otherwise the
            // transaction is disposed without Commit.
            using (var tx = SmartTransactionManager.Begin())
            {
                // An empty EncounterId means the call has no encounter yet. One is created first,
                // and only if the user holds the Encounter_Add operation; without it an
                // ApplicationException stops the method before anything is written.
                if (telephoneCall.EncounterId == Guid.Empty)
                {
                    if (!Session.User.OperationAllowed(Operation.Encounter_Add))
                    {
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterAddPermsDenied));
                    }
                    // The encounter takes its rendering provider from the session's ApiContext and
                    // its person, location and timestamp from the call, and is flagged as
                    // clinical.
                    PatientEncounter encounter = new PatientEncounter
                    {
                        PersonId = telephoneCall.PersonId,
                        RenderingProviderId = Session.GetContext<ApiContext>().ProviderId,
                        LocationId = telephoneCall.LocationId,
                        ClinicalIndicator = true,
                        EncounterTimestamp = telephoneCall.EncounterTimestamp
                    };

                    using (IPatientHistoryEngine historyEngine = CreateService<IPatientHistoryEngine>())
                    {
                        encounter = historyEngine.Add(telephoneCall.PersonId, encounter, false, tx.Id);
                    }

                    // A null encounter from the history engine is turned into an
                    // ApplicationException. This leaves the transaction uncommitted and the call
                    // never inserted.
                    if (encounter == null)
                    {
                        throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterNotAvailable));
                    }
                    // The new encounter id is written back onto the caller's object, so the
                    // data-access insert below links the call to it and the caller sees the id
                    // too.
                    telephoneCall.EncounterId = encounter.EncounterId;
                }
                using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
                {
                    result = dataAccess.Add(telephoneCall, tx.Id);
                }
                // With SuccessFlag false the transaction is left uncommitted and the failed result
                // is still returned, with no exception.
                if (result.SuccessFlag) tx.Commit();
            }
            return result;
        }

        /// <summary>
        ///   Gets a list of available contact details based on the encounter reason.
        /// </summary>
        /// <param name = "personId">
        ///   The person identifier.
        /// </param>
        /// <param name = "encounterId">
        ///   The encounter identifier.
        /// </param>
        /// <param name = "reason">
        ///   The encounter reason.
        /// </param>
        /// <returns>
        ///   A list of contact details.
        /// </returns>
        public IEnumerable<ContactDetail> GetContactDetails(Guid personId, Guid encounterId, string reason)
        {
            IEnumerable<ContactDetail> details;
            using (ITelephoneCallDataAccess dataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                // The data access receives encounterId, then reason, then personId, which differs
                // from this method's parameter order.
                details = dataAccess.GetContactDetails(encounterId, reason, personId);
            }
            return details;
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        ///   Converts a string priority to a task priority enumerator.
        /// </summary>
        private TaskPriority StringToTaskPriority(string priority)
        {
            // Null or empty priorities fall back to Normal. A whitespace-only string is not caught
            // here and reaches Enum.Parse.
            if (string.IsNullOrEmpty(priority)) return TaskPriority.Normal;
            // Enum.Parse is case-sensitive here and accepts member names or numeric text. "Normal"
            // maps to TaskPriority.Normal, a numeric string such as "2" converts to that value
            // even if no member has it, and unknown or blank text throws ArgumentException.
            return (TaskPriority)Enum.Parse(typeof(TaskPriority), priority);
        }

        #endregion
    }
}
