/*
 * Exposes patient portal operations as a service. Every operation except Dispose opens a
 * data-access or engine service through CreateService inside a using block, makes one or two
 * calls, and disposes the service before returning. Mailbox and sender-list reads key their
 * queries by the session user's PracticeId and UserId, with the UserId passed as a string.
 * RespondToRequest and SendMessage can add to a patient chart: they first check operation 891 on
 * the session user, then look up today's unlocked encounter through the patient history engine and
 * copy its id onto the request before passing it to the prescriptions or communications store.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Globalization;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.Api.PatientPortal;
using GalraNo.DataAccess.Api.PatientPortal;
using GalraNo.Contract.Api;
using GalraNo.DataAccess;
using GalraNo.Contract.ClinicalChart;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.Engine.PatientHistory;

namespace GalraNo.Manager.Api.PatientPortal
{
    /// <summary>
    ///  Manager for the patient portal: reads message and prescription mailboxes,
    ///  sends messages and responds to requests for the current user's practice
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientPortalManager : ServiceBase, IPatientPortalManager
    {
        #region "Disposable"

        /// <summary>
        /// Dispose all Unmanage and manage resources 
        /// </summary>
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

        #endregion

        #region "Message Inbox"

        /// <summary>
        /// Get Patient Portal Summary
        /// </summary>
        public Summary GetPatientPortalSummary()
        {
            // The summary comes from the communications store, and its GaldaRel flag is then
            // filled in from a separate person-rules service. The result therefore combines two
            // sources, each opened and disposed in turn.
            Summary pSummary = null;
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                pSummary = _service.GetPatientPortalSummary();
            }
            using (DataAccess.PersonAccessibility.IPersonRules _service = CreateService<DataAccess.PersonAccessibility.IPersonRules>())
            {
                // Overwrites any IsGaldaRelEnabled value the communications store set on the
                // summary.
                pSummary.IsGaldaRelEnabled = _service.IsGaldaRelEnabled();
            }
            return pSummary;
        }

        /// <summary>
        /// Get Inbox Items
        /// </summary>
        public MessagesSummary GetInboxItems()
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // The caller passes no ids; both the practice and the user come from the session.
                return _service.GetInboxItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Outbox Items
        /// </summary>
        public MessagesSummary GetOutboxItems()
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // Uses the same session-derived practice and user keys as the inbox read.
                return _service.GetOutboxItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Draft Items
        /// </summary>
        public MessagesSummary GetDraftItems()
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // Uses the same session keys as the other mailbox reads.
                return _service.GetDraftItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Deleted Items
        /// </summary>
        public MessagesSummary GetDeletedItems()
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // Uses the same session keys as the other mailbox reads.
                return _service.GetDeletedItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Scheduled Items
        /// </summary>
        public MessagesSummary GetScheduledItems()
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // Returning from inside the using block still disposes the service before the
                // result reaches the caller.
                return _service.GetScheduledItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Message detail for given message id
        /// </summary>
        public MessageDetail GetMessageDetail(string messageId)
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // Only the message id is passed on; no session practice or user is added here.
                return _service.GetMessageDetail(messageId);
            }
        }

        #endregion

        #region "Prescription Inbox"

        /// <summary>
        /// Get Prescriptions Inbox Items
        /// </summary>
        public PrescriptionsSummary GetPrescriptionInboxItems()
        {
            using (IPrescriptionsDataAccess _service = CreateService<IPrescriptionsDataAccess>())
            {
                // Prescription mailboxes use the prescriptions store but the same session keys as
                // the message mailboxes.
                return _service.GetPrescriptionInboxItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Prescriptions Outbox Items
        /// </summary>
        public PrescriptionsSummary GetPrescriptionOutboxItems()
        {
            using (IPrescriptionsDataAccess _service = CreateService<IPrescriptionsDataAccess>())
            {
                return _service.GetPrescriptionOutboxItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Prescriptions Deleted Items
        /// </summary>
        public PrescriptionsSummary GetPrescriptionDeletedItems()
        {
            using (IPrescriptionsDataAccess _service = CreateService<IPrescriptionsDataAccess>())
            {
                return _service.GetPrescriptionDeletedItems(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }

        /// <summary>
        /// Get Prescription detail for given prescription id
        /// </summary>
        public PrescriptionDetail GetPrescriptionDetail(string prescriptionId)
        {
            using (IPrescriptionsDataAccess _service = CreateService<IPrescriptionsDataAccess>())
            {
                // As with messages, only the id goes to the store.
                return _service.GetPrescriptionDetail(prescriptionId);
            }
        }

        /// <summary>
        /// Add Prescription Note
        /// </summary>
        public bool AddPrescriptionNote(GaldaRelNote pNote)
        {
            using (IPrescriptionsDataAccess _service = CreateService<IPrescriptionsDataAccess>())
            {
                // The note is passed through unchanged, and the store's boolean result is returned
                // as is.
                return _service.AddNote(pNote);
            }
        }

        /// <summary>
        /// Respond To Request
        /// </summary>
        public bool RespondToRequest(RequestResponse requestResponse)
        {
            // Chart work happens only when the caller asks for it; otherwise the response goes
            // straight to the prescriptions store further down.
            if (requestResponse.AddToChart)
            {
                // The permission check runs before any service is opened. A user without operation
                // 891 gets an ApplicationException, and nothing is stored.
                if (!base.Session.User.OperationAllowed(891L))
                {
                    throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, "You do not have permission to add patient encounters.", new object[0]));
                }
                else
                {
                    using (IPatientHistoryEngine _service = CreateService<IPatientHistoryEngine>())
                    {
                        // Provider and location come from the session's ApiContext, not from the
                        // request. The true and Guid.Empty arguments are passed as they stand.
                        PatientEncounter encounter = _service.GetUnlockedEncounterForToday(requestResponse.PatientId, base.Session.GetContext<ApiContext>().ProviderId, base.Session.GetContext<ApiContext>().LocationId, true, Guid.Empty);
                        // When no encounter is returned, EncounterId keeps whatever value the
                        // caller set.
                        if (encounter != null)
                            requestResponse.EncounterId = encounter.EncounterId;
                    }
                }
            }

            using (IPrescriptionsDataAccess _service = CreateService<IPrescriptionsDataAccess>())
            {
                // The encounter id found above travels to the store inside requestResponse, and
                // the store's result is returned directly.
                return _service.RespondToRequest(requestResponse);
            }
        }

        #endregion

        #region "Compose New Message"

        /// <summary>
        /// Send New Message
        /// </summary>
        public bool SendMessage(NewMessage msgItem)
        {
            // Unlike RespondToRequest, the chart lookup is also skipped when PatientId is
            // Guid.Empty. For example, a message with AddToChart true but no patient goes straight
            // to sending without a permission check.
            if (msgItem.AddToChart && msgItem.PatientId != Guid.Empty)
            {
                if (!base.Session.User.OperationAllowed(891L))
                {
                    // Throwing here means the message is not sent at all, not sent without a chart
                    // entry.
                    throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, "You do not have permission to add patient encounters.", new object[0]));
                }
                else
                {
                    using (IPatientHistoryEngine _service = CreateService<IPatientHistoryEngine>())
                    {
                        // The encounter is looked up with the session's provider and location, the
                        // same ones written onto the message just below.
                        PatientEncounter encounter = _service.GetUnlockedEncounterForToday(msgItem.PatientId, base.Session.GetContext<ApiContext>().ProviderId, base.Session.GetContext<ApiContext>().LocationId, true, Guid.Empty);
                        if (encounter != null)
                            msgItem.EncounterId = encounter.EncounterId;
                    }
                }
            }
            // ProviderId and LocationId are always overwritten from the session context as
            // strings. This happens whatever the caller supplied and whether or not AddToChart was
            // set.
            msgItem.ProviderId = base.Session.GetContext<ApiContext>().ProviderId.ToString();
            msgItem.LocationId = base.Session.GetContext<ApiContext>().LocationId.ToString();

            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // The store's boolean result is returned unchanged.
                return _service.SendMessage(msgItem);
            }
        }

        #endregion

        #region "Benefits and Support"

        /// <summary>
        ///  Get Attachments for given patient
        /// </summary>
        public List<Attachment> GetAttachments(string patientId, PPCommAttachmentType attachmentType)
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // The practice comes from the session, while the patient id and attachment type
                // come from the caller.
                return _service.GetAttachments(base.Session.User.PracticeId, patientId, attachmentType);
            }
        }
        #endregion

        #region "Sender List"
        /// <summary>
        /// Get Sender List
        /// </summary>
        public List<GaldaRelUser> GetSenderList()
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // The sender list uses the same session keys as the mailboxes.
                return _service.GetSenderList(base.Session.User.PracticeId, base.Session.User.UserId.ToString());
            }
        }
        #endregion

        #region "Default Responses"
        /// <summary>
        /// Get Default Responses
        /// </summary>
        public List<DefaultResponse> GetDefaultResponses()
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // No session values are passed; the store decides which default responses apply.
                return _service.GetDefaultResponses();
            }
        }
        #endregion

        #region "Search Users"
        /// <summary>
        /// Get users using filter
        /// </summary>
        public SearchUsersResult GetUsers(string searchText)
        {
            using (ICommunicationsDataAccess _service = CreateService<ICommunicationsDataAccess>())
            {
                // searchText is forwarded unchanged, so any filtering or empty-text handling
                // happens in the store.
                return _service.GetUsers(searchText);
            }
        }
        #endregion
    }
}
