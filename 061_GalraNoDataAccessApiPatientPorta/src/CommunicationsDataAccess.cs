/*
 * Serves the patient portal's messaging features: mailbox listings, message detail, composing and
 * sending, attachment picking, recipient search and default responses. Every public operation
 * opens its own database client from the main connection settings inside a using block, wraps it
 * in a ClientDatabaseConnection, and loads GaldaRel domain objects through it. Private helpers map
 * results into portal contract objects: GetMessageData for list rows, GetMessageDetail for a full
 * message, and three GetUsers overloads for recipient search. Practice, user and enterprise
 * identity come largely from the ambient Session, while some methods take them from their
 * arguments. SendMessage merges the request into a new, reply, forward or draft communication,
 * configures GaldaRel session globals and the document manager, then saves and optionally files
 * the message to the patient chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.PatientPortal;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.GaldaRel;
using GalraNo.GaldaRel.Communications;
using GalraNo.GaldaRel.Contracts;
using GalraNo.GaldaRel.Core;
using GalraNo.GaldaRel.Data;
using GalraNo.GaldaRel.Documents;
using GalraNo.GaldaRel.Managers;
using GalraNo.GaldaRel.Medications;
using GalraNo.GaldaRel.Practice;
using GalraNo.GaldaRel.Templates;

namespace GalraNo.DataAccess.Api.PatientPortal
{
    /// <summary>
    /// In-process service implementing ICommunicationsDataAccess; it declares no fields, so each
    /// call works only with its own connection and the shared Session values.
    /// </summary>
    [InProcServiceBehavior]
    public class CommunicationsDataAccess : InProcServiceBase, ICommunicationsDataAccess
    {
        /// <summary>
        /// Each operation here is marked so that WCF does not create a transaction scope around it.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Summary GetPatientPortalSummary()
        {
            // Builds dashboard counts for the session user: unread inbox messages and pending
            // prescription renewal items.
            Summary patientPortalSummary = new Summary
            {
                // Set to true if GaldaRel link should show like HC.  False if should NOT show and only show DXtop action link
                IsGaldaRelEnabled = true
            };

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                // Loads the lightweight communication list for the session practice and user; the
                // unread count is then computed in memory from this list.
                var comms = GaldaRelCommunicationsCollection.GetEmrPracticeItemsLightWeight(dbConn, Session.PracticeId, Session.UserId.ToString());
                // A message counts only when all three hold: not deleted, HasBeenRead false, and
                // no ReadWhen value. For example, of [deleted and unread, read, unread with
                // ReadWhen set, unread] only the last counts, giving 1.
                patientPortalSummary.InboxUnreadMessageCount = comms.Where(ms => !ms.IsDeleted && !ms.HasBeenRead && (!ms.ReadWhen.HasValue)).Count();

                // Get Inbox UnRead Requests count
                var galdaRelPractice = new GaldaRelPractice(dbConn, Session.PracticeId);
                // The routing rules for the Prescriptions category are loaded with
                // galdaRelPractice.Id, the Id of the practice record loaded from
                // Session.PracticeId, and are then passed in to filter the renewal collection.
                var userRoutingRulesCollection = new UserRoutingRulesCollection(dbConn, Session.UserId.ToString(), galdaRelPractice.Id, MessageCategories.Prescriptions);
                var medList = new MedRenewalTransCollection(dbConn, Session.UserId.ToString(), galdaRelPractice.Id, userRoutingRulesCollection, false);
                // Every entry in the renewal collection is counted; no read or unread filter is
                // applied to it here.
                patientPortalSummary.PresciptionsInboxUnreadCount = medList.Count;
            }

            // Returned after the using block has disposed the client, so the summary carries only
            // values copied out of the domain objects.
            return patientPortalSummary;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public MessagesSummary GetInboxItems(string practiceId, string userId)
        {
            // Inbox rows for the given practice and user; an empty mailbox gives a Messages list
            // with zero items, not null.
            List<MessageListing> messageListingsList = new List<MessageListing>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                // Unlike GetPatientPortalSummary, this call uses the caller's practiceId and
                // userId and passes true as the extra argument.
                var comms = GaldaRelCommunicationsCollection.GetEmrPracticeItemsLightWeight(dbConn, practiceId, userId, true);
                MessageListing item = null;
                foreach (GaldaRelCommunication commItem in comms)
                {
                    // Deleted communications are skipped; each remaining one becomes a list row
                    // through GetMessageData.
                    if (!commItem.IsDeleted)
                    {
                        item = GetMessageData(commItem);
                        messageListingsList.Add(item);
                    }
                }

            }

            return new MessagesSummary
            {
                Messages = messageListingsList
            };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public MessagesSummary GetOutboxItems(string practiceId, string userId)
        {
            // Sent items are built the same way as the inbox: deleted ones are skipped and the
            // rest are mapped through GetMessageData.
            List<MessageListing> messageListingsList = new List<MessageListing>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                // The sent-items query is scoped by the Id of the practice record loaded from
                // Session.PracticeId, together with the userId argument.
                var practice = new GaldaRelPractice(dbConn, Session.PracticeId);
                var comms = GaldaRelCommunicationsCollection.GetPracticeUserSentItems(dbConn, practice.Id, userId);
                MessageListing item = null;
                foreach (GaldaRelCommunication commItem in comms)
                {
                    if (!commItem.IsDeleted)
                    {
                        item = GetMessageData(commItem);
                        messageListingsList.Add(item);
                    }
                }
            }

            return new MessagesSummary
            {
                Messages = messageListingsList
            };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public MessagesSummary GetDraftItems(string practiceId, string userId)
        {
            // Draft rows for a user, built with the same skip-deleted mapping as the other
            // mailboxes.
            List<MessageListing> messageListingsList = new List<MessageListing>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                // Drafts are looked up by userId with the User address type only; the practice
                // takes no part in this query.
                var comms = GaldaRelCommunicationsCollection.GetDraftItems(dbConn, userId, DeliveryAddressType.User);
                MessageListing item = null;
                foreach (GaldaRelCommunication commItem in comms)
                {
                    if (!commItem.IsDeleted)
                    {
                        item = GetMessageData(commItem);
                        messageListingsList.Add(item);
                    }
                }

            }

            return new MessagesSummary
            {
                Messages = messageListingsList
            };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public MessagesSummary GetDeletedItems(string practiceId, string userId)
        {
            // Lists the deleted-items view for the session practice and the given user.
            List<MessageListing> messageListingsList = new List<MessageListing>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                var comms = GaldaRelCommunicationsCollection.GetDeletedItems(dbConn, Session.PracticeId, userId);
                MessageListing item = null;
                // No IsDeleted filter here, unlike the other mailboxes: every item the
                // deleted-items query returns is listed.
                foreach (GaldaRelCommunication commItem in comms)
                {
                    item = GetMessageData(commItem);
                    messageListingsList.Add(item);
                }

            }

            return new MessagesSummary
            {
                Messages = messageListingsList
            };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public MessagesSummary GetScheduledItems(string practiceId, string userId)
        {
            // Scheduled rows for the session practice and given user; deleted entries are skipped
            // as in the inbox.
            List<MessageListing> messageListingsList = new List<MessageListing>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                var comms = GaldaRelCommunicationsCollection.GetScheduledItems(dbConn, Session.PracticeId, userId);
                MessageListing item = null;
                foreach (GaldaRelCommunication commItem in comms)
                {
                    if (!commItem.IsDeleted)
                    {
                        item = GetMessageData(commItem);
                        messageListingsList.Add(item);
                    }
                }

            }

            return new MessagesSummary
            {
                Messages = messageListingsList
            };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public MessageDetail GetMessageDetail(string messageId)
        {
            // Loads one communication by id, maps it to a MessageDetail and records the first
            // open.
            MessageDetail message = null;
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                var comm = new GaldaRelCommunication(dbConn, messageId);

                // The detail is mapped before NotifyOpened runs, so the returned object reflects
                // the stored state before this open was recorded, such as HasBeenRead.
                message = GetMessageDetail(comm);

                //Notify open if not opened yet.  This function should be called only by inbox items.  If notification should only be applied to inbox items.
                if (!comm.ReadWhen.HasValue && (comm.SentWhen != null))
                {
                    // Only reached when ReadWhen is empty and SentWhen is set; a message without
                    // SentWhen is never notified. The opener is the session user, with enterprise
                    // and practice taken from the session.
                    EmrUser user = new EmrUser
                    {
                        Id = Session.UserId.ToString(),
                        EnterpriseId = Session.EnterpriseId,
                        PracticeId = Session.PracticeId
                    };
                    // Records the open against a User recipient using the same connection.
                    comm.NotifyOpened(dbConn, user, DeliveryAddressType.User);
                }

            }
            return message;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool SendMessage(Contract.Api.PatientPortal.NewMessage msgItem)
        {
            // The result is the value comm.Save returns; exceptions from loading, enum parsing or
            // saving propagate to the caller instead of yielding false.
            bool successStatus = false;
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                // Starting point for a brand new message: an empty recipient list and an empty
                // attachment collection for the merge below to fill.
                var comm = new GaldaRelCommunication();
                comm.ToList = new DeliveryList();
                comm.Attachments = new GaldaRelCommAttachmentsCollection();

                // One starting point is chosen, checked in this order: reply, forward, draft, else
                // new. A request flagged as both reply and draft is handled as a reply.
                if (msgItem.IsReply)
                {
                    var parentComm = new GaldaRelCommunication(dbConn, msgItem.ParentId);
                    // The composed reply replaces the blank communication, so its initial
                    // recipients and attachments come from ComposeReply.
                    comm = parentComm.ComposeReply();
                }
                else if (msgItem.IsForward)
                {
                    var parentComm = new GaldaRelCommunication(dbConn, msgItem.ParentId);
                    // As with replies, the forward replaces the blank communication and supplies
                    // its initial recipients and attachments.
                    comm = parentComm.ComposeForward();
                }
                else if (msgItem.IsDraft)
                {
                    // A draft is reloaded by the request's UniqueId; entries already flagged
                    // deleted are dropped so the merge below starts from the live recipients and
                    // attachments only.
                    comm = new GaldaRelCommunication(dbConn, msgItem.UniqueId.ToString());
                    if (comm.ToList != null)
                        comm.ToList.RemoveAll(usr => usr.IsDeleted);
                    if (comm.Attachments != null)
                        comm.Attachments.RemoveAll(att => att.IsDeleted);
                }

                //update the subject and body
                comm.Id = msgItem.UniqueId.ToString();
                // In every branch the communication Id becomes the request's UniqueId, and
                // subject, body and notification settings are overwritten from the request,
                // replacing anything carried over from a draft, reply or forward.
                comm.Subject = msgItem.Subject;
                comm.Body = msgItem.Body;
                comm.HighPriority = msgItem.HighPriority;
                comm.ReadReceiptRequested = msgItem.ReadReceiptRequested;
                comm.UnreadNotificationRequested = msgItem.UnreadNotificationRequested;
                comm.UnreadNotificationInterval = msgItem.UnreadNotificationInterval;

                // The session user acts as author for Save, AddToChart and the document manager.
                EmrUser user = new EmrUser
                {
                    Id = Session.UserId.ToString(),
                    EnterpriseId = Session.EnterpriseId,
                    PracticeId = Session.PracticeId
                };

                comm.SenderID = msgItem.SenderId;
                // SenderType arrives as text and must exactly match a DeliveryAddressType name;
                // Enum.Parse throws ArgumentException for an unknown name.
                comm.SenderType = (DeliveryAddressType)Enum.Parse(typeof(DeliveryAddressType), msgItem.SenderType);
                comm.SenderName = msgItem.SenderDisplayName;

                // PracticeID receives the session practice id, while NXPraciceID below receives
                // the Id of the practice record loaded from it.
                comm.PracticeID = Session.PracticeId;
                
                var galdaRelPractice = new GaldaRelPractice(dbConn, Session.PracticeId);
                comm.NXPraciceID = galdaRelPractice.Id;

                // Recipient merge, step one: each requested recipient whose Id is not already on
                // the list is added. For example, a draft with A and B and a request with B and C:
                // C is added and B is left as it is.
                if (msgItem.ToList != null)
                {
                    foreach(GaldaRelUser toAddress in msgItem.ToList)
                    {
                        if(!comm.ToList.Any(us => us.Id == toAddress.Id))
                        {
                            // Each new address refers back to the communication both through
                            // CommunicationsId and through Parent.
                            var deliveryAddress = new DeliveryAddress();
                            deliveryAddress.Id = toAddress.Id;
                            deliveryAddress.AddressId = toAddress.AddressId;
                            deliveryAddress.Name = toAddress.Name;
                            // Each recipient's Type text is parsed by name, so it must be a
                            // DeliveryAddressType member name such as those the GetUsers helpers
                            // write.
                            deliveryAddress.AddressType = (DeliveryAddressType)Enum.Parse(typeof (DeliveryAddressType), toAddress.Type);
                            deliveryAddress.CommunicationsId = comm.Id;
                            deliveryAddress.Parent = comm;
                            ((List<DeliveryAddress>) comm.ToList).Add(deliveryAddress);    
                        }
                    }
                }
               
                // Step two: any address whose Id is absent from the request is flagged deleted
                // rather than removed. Continuing the example, A gets IsDeleted set, leaving B and
                // C live. When the request's ToList is null, nothing is flagged.
                if (comm.ToList != null)
                {
                    foreach (DeliveryAddress toAddress in comm.ToList)
                    {
                        if (msgItem.ToList != null)
                        {
                            if (!msgItem.ToList.Any(us => us.Id == toAddress.Id))
                            {
                                toAddress.IsDeleted = true;
                            }
                        }
                    }
                }

                // Attachments follow the same two-step merge keyed on Id: add the missing ones,
                // then flag the ones the request no longer lists.
                if (msgItem.Attachments != null)
                {
                    // A reply, forward or draft may come back with no attachment collection, so
                    // one is created before adding.
                    if (comm.Attachments == null)
                        comm.Attachments = new GaldaRelCommAttachmentsCollection();
                    foreach (Attachment attachItem in msgItem.Attachments)
                    {
                        if (!comm.Attachments.Any(att => att.Id == attachItem.Id))
                        {
                            var commAttachment = new GaldaRelCommAttachment();
                            // Converts the portal attachment type to the GaldaRel type by name, so
                            // the two enums must share member names or Enum.Parse throws.
                            commAttachment.AttachmentType = (GaldaRelCommAttachmentType) Enum.Parse(typeof (GaldaRelCommAttachmentType),
                                attachItem.AttachmentType.ToString());
                            commAttachment.Id = attachItem.Id;
                            commAttachment.AttachmentId = attachItem.AttachmentId;
                            commAttachment.AttachmentName = attachItem.AttachmentName;
                            // Provider and location come from the message, not the attachment
                            // item, so all attachments added in one send share them.
                            commAttachment.ProviderId = msgItem.ProviderId;
                            commAttachment.LocationId = msgItem.LocationId;
                            commAttachment.CommId = comm.Id;
                            commAttachment.Parent = comm;
                            comm.Attachments.Add(commAttachment);

                        }
                    }
                }

                // Existing attachments missing from the request are flagged deleted; nothing is
                // flagged when the request's Attachments is null.
                if (comm.Attachments != null)
                {
                    foreach (GaldaRelCommAttachment attach in comm.Attachments)
                    {
                        if (msgItem.Attachments != null)
                        {
                            if (!msgItem.Attachments.Any(att => att.Id == attach.Id))
                            {
                                attach.IsDeleted = true;
                            }
                        }
                    }
                }

                //Set up GaldaRel Session in order to Add To Chart (works for patient not user)
                GaldaRelSessionGlobals session = GaldaRelSessionGlobals.Instance;
                // The shared singleton receives the session user, an enterprise with only EMRId
                // set and a practice with only PracticeId set; this is done before Save and
                // AddToChart run.
                session.CurrentUser = user;
                session.CurrentEnterprise = new GalraNo.GaldaRel.Practice.GaldaRelEnterprise()
                {
                    EMRId = Session.EnterpriseId
                };
                session.CurrentPractice = new GalraNo.GaldaRel.Practice.GaldaRelPractice()
                {
                    PracticeId = Session.PracticeId
                };

                // A separate session object, holding the loaded practice record and the
                // PatientPortal host type, is what gets passed to the document manager; it is not
                // the singleton configured above.
                GaldaRelSessionGlobals galdaRelSessionGlobals = new GaldaRelSessionGlobals();
                galdaRelSessionGlobals.User = new GaldaRel.Core.NGWebEntity(Session.UserId.ToString(), string.Empty);
                var galdaRelEnterprise = new GalraNo.GaldaRel.Practice.GaldaRelEnterprise();
                galdaRelEnterprise.Id = Session.EnterpriseId;
                galdaRelSessionGlobals.CurrentEnterprise = galdaRelEnterprise;
                galdaRelSessionGlobals.CurrentPractice = galdaRelPractice;
                galdaRelSessionGlobals.HostApplicationType = GaldaRelSessionGlobals.ApplicationType.PatientPortal;

                //initialize document manager
                DocmentManager.Initialize(dbConn, user, galdaRelPractice, galdaRelSessionGlobals);

                // SendNow gathers environment data and sets the delivery date one minute before
                // the current UTC time, e.g. a call at 14:30:00 UTC stores 14:29:00 UTC. Without
                // SendNow, DeliveryDate keeps the value the loaded or composed communication
                // already had.
                if (msgItem.SendNow)
                {
                    //Get the Env Data to be used
                    comm.AddScheduledItemEnvData(dbConn);
                    comm.DeliveryDate = DateTime.UtcNow.AddMinutes(-1);
                }

                // Save persists the communication together with recipients and attachments flagged
                // deleted by the merge.
                successStatus = comm.Save(dbConn, user);

                //Add the message the patient chart
                if (msgItem.AddToChart && msgItem.PatientId != Guid.Empty && msgItem.SendNow)
                {
                    // Runs only for messages sent now that carry a non-empty patient id and the
                    // AddToChart flag, and runs whatever value Save returned.
                    comm.AddToChart(dbConn, user, AddToChartType.Received);
                }

            }
            return successStatus;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public List<Attachment> GetAttachments(string practiceId, string patientId, PPCommAttachmentType attachmentType)
        {
            // Lists items of one kind that can be attached for a patient; an attachmentType that
            // no case handles returns an empty list.
            List<Attachment> attachments = new List<Attachment>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                PatientEncounterCollection encounters = null;

                // Encounters are loaded once for every kind except None; that branch never reads
                // them, so leaving encounters null is harmless there.
                if (attachmentType != PPCommAttachmentType.None)
                {
                    encounters = new PatientEncounterCollection(dbConn, patientId, practiceId);
                }

                // The per-kind cases share one mapping: type, id, name and encounter id are
                // copied, and EncounterTimestamp is filled only when the encounter id is
                // non-empty, differs from Guid.Empty's text after trimming, and matches one of the
                // patient's encounters; otherwise it stays unset.
                switch (attachmentType)
                {
                    case PPCommAttachmentType.PatientDoc:
                        // This collection takes practiceId before patientId, whereas the other
                        // collections in this switch take patientId first.
                        EMRPatientDocumentCollection retDocs = new EMRPatientDocumentCollection(dbConn, practiceId, patientId);
                        foreach (EMRPatientDocument attachItem in retDocs)
                        {
                            var attachment = new Attachment();
                            attachment.AttachmentType = attachmentType;
                            attachment.AttachmentId = attachItem.Id;
                            attachment.AttachmentName = attachItem.Name;
                            attachment.EncounterId = attachItem.EncounterId;

                            if (!string.IsNullOrEmpty(attachItem.EncounterId))
                            {
                                if (attachItem.EncounterId.Trim() != Guid.Empty.ToString())
                                {
                                    // Linear search of the patient's encounters for each item,
                                    // comparing the untrimmed encounter id by exact string
                                    // equality.
                                    var encounter = encounters.FirstOrDefault(en => en.Id == attachItem.EncounterId);
                                    if (encounter != null)
                                    {
                                        attachment.EncounterTimestamp = encounter.EncounterDateTime;
                                    }
                                }
                            }
                            attachments.Add(attachment);
                        }

                        break;

                    case PPCommAttachmentType.Image:
                        {
                            // Images are loaded for the patient within the practice and mapped the
                            // same way as documents.
                            EMRImageCollection imageCollection = new EMRImageCollection(dbConn, patientId, practiceId);
                            foreach (EMRImage attachItem in imageCollection)
                            {
                                var attachment = new Attachment();
                                attachment.AttachmentType = attachmentType;
                                attachment.AttachmentId = attachItem.Id;
                                attachment.AttachmentName = attachItem.Name;
                                attachment.EncounterId = attachItem.EncounterId;

                                if (!string.IsNullOrEmpty(attachItem.EncounterId))
                                {
                                    if (attachItem.EncounterId.Trim() != Guid.Empty.ToString())
                                    {
                                        var encounter = encounters.FirstOrDefault(en => en.Id == attachItem.EncounterId);
                                        if (encounter != null)
                                        {
                                            attachment.EncounterTimestamp = encounter.EncounterDateTime;
                                        }
                                    }
                                }

                                attachments.Add(attachment);
                            }
                            break;
                        }
                    case PPCommAttachmentType.ICSImage:
                        {
                            // The ICS image manager needs an EmrSession, which is built here from
                            // the ambient Session ids with empty names.
                            var SessionResult = new EmrSession();
                            SessionResult.User = new GalraNo.GaldaRel.Core.NGWebEntity(Session.UserId.ToString(), string.Empty);
                            SessionResult.CurrentEnterprise = new GalraNo.GaldaRel.Contracts.Enterprise(Session.EnterpriseId, string.Empty);
                            SessionResult.CurrentPractice = new GalraNo.GaldaRel.Contracts.Practice(Session.PracticeId, string.Empty);
                            ICSImageManager icsImageManager = new ICSImageManager(SessionResult);

                            List<IICSImage> icsImages = new List<GalraNo.GaldaRel.Contracts.IICSImage>(icsImageManager.FetchAllPatientICSImages(patientId));

                            foreach (IICSImage attachItem in icsImages)
                            {
                                var attachment = new Attachment();
                                attachment.AttachmentType = attachmentType;
                                // For ICS images the DocumentId, not an item Id, becomes the
                                // AttachmentId.
                                attachment.AttachmentId = attachItem.DocumentId;
                                attachment.AttachmentName = attachItem.Name;
                                attachment.EncounterId = attachItem.EncounterId;

                                if (!string.IsNullOrEmpty(attachItem.EncounterId))
                                {
                                    if (attachItem.EncounterId.Trim() != Guid.Empty.ToString())
                                    {
                                        var encounter = encounters.FirstOrDefault(en => en.Id == attachItem.EncounterId);
                                        if (encounter != null)
                                        {
                                            attachment.EncounterTimestamp = encounter.EncounterDateTime;
                                        }
                                    }
                                }

                                attachments.Add(attachment);
                            }
                            break;
                        }
                    case PPCommAttachmentType.Report:
                        {
                            // Reports are loaded for the patient within the practice and mapped
                            // with the shared encounter lookup.
                            EMRCrystalReportCollection reportCollection = new EMRCrystalReportCollection(dbConn, patientId, practiceId);
                            foreach (EMRCrystalReport attachItem in reportCollection)
                            {
                                var attachment = new Attachment();
                                attachment.AttachmentType = attachmentType;
                                attachment.AttachmentId = attachItem.Id;
                                attachment.AttachmentName = attachItem.Name;
                                attachment.EncounterId = attachItem.EncounterId;

                                if (!string.IsNullOrEmpty(attachItem.EncounterId))
                                {
                                    if (attachItem.EncounterId.Trim() != Guid.Empty.ToString())
                                    {
                                        var encounter = encounters.FirstOrDefault(en => en.Id == attachItem.EncounterId);
                                        if (encounter != null)
                                        {
                                            attachment.EncounterTimestamp = encounter.EncounterDateTime;
                                        }
                                    }
                                }

                                attachments.Add(attachment);
                            }
                            break;
                        }
                    case PPCommAttachmentType.PatientEmail:
                        {
                            // Patient emails follow the same mapping and encounter lookup as the
                            // other kinds.
                            var emailCollection = new PatientEMailCollection(dbConn, patientId, practiceId);
                            foreach (var attachItem in emailCollection)
                            {
                                var attachment = new Attachment();
                                attachment.AttachmentType = attachmentType;
                                attachment.AttachmentId = attachItem.Id;
                                attachment.AttachmentName = attachItem.Name;
                                attachment.EncounterId = attachItem.EncounterId;

                                if (!string.IsNullOrEmpty(attachItem.EncounterId))
                                {
                                    if (attachItem.EncounterId.Trim() != Guid.Empty.ToString())
                                    {
                                        var encounter = encounters.FirstOrDefault(en => en.Id == attachItem.EncounterId);
                                        if (encounter != null)
                                        {
                                            attachment.EncounterTimestamp = encounter.EncounterDateTime;
                                        }
                                    }
                                }

                                attachments.Add(attachment);
                            }
                            break;
                        }
                    case PPCommAttachmentType.PatentEducation:
                        {
                            // Patient education items follow the same mapping and encounter
                            // lookup.
                            PatientEducationCollection educationCollection = new PatientEducationCollection(dbConn, patientId, practiceId);
                            foreach (PatientEducation attachItem in educationCollection)
                            {
                                var attachment = new Attachment();
                                attachment.AttachmentType = attachmentType;
                                attachment.AttachmentId = attachItem.Id;
                                attachment.AttachmentName = attachItem.Name;
                                attachment.EncounterId = attachItem.EncounterId;

                                if (!string.IsNullOrEmpty(attachItem.EncounterId))
                                {
                                    if (attachItem.EncounterId.Trim() != Guid.Empty.ToString())
                                    {
                                        var encounter = encounters.FirstOrDefault(en => en.Id == attachItem.EncounterId);
                                        if (encounter != null)
                                        {
                                            attachment.EncounterTimestamp = encounter.EncounterDateTime;
                                        }
                                    }
                                }

                                attachments.Add(attachment);
                            }
                            break;
                        }
                    case PPCommAttachmentType.None:
                        // None lists template names loaded with a null first argument and an empty
                        // string, independent of patientId and practiceId; each gets Guid.Empty's
                        // text as EncounterId and no timestamp.
                        EMRTemplateNamesCollection templateNames = new EMRTemplateNamesCollection(dbConn, null, string.Empty);

                        foreach (EMRTemplateName attachItem in templateNames)
                        {
                            var attachment = new Attachment();
                            attachment.AttachmentType = attachmentType;
                            attachment.AttachmentId = attachItem.Id;
                            attachment.AttachmentName = attachItem.Name;
                            attachment.EncounterId = Guid.Empty.ToString();
                            attachments.Add(attachment);
                        }
                        break;
                }

            }

            return attachments;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public List<GaldaRelUser> GetSenderList(string practiceId, string userId)
        {
            // Sender identities are the online profiles of Session.UserId in the practice loaded
            // from Session.PracticeId.
            List<GaldaRelUser> userList = new List<GaldaRelUser>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                var practice = new GaldaRelPractice(dbConn, Session.PracticeId);
                var onlineProfile = new OnlineProfileData();
                GaldaRelRoutingNode[] onlineProLists = onlineProfile.FetchOnlineProfileByUserPractice(Session.UserId.ToString(), practice.Id);
                GaldaRelUser user;
                foreach (GaldaRelRoutingNode galdaRelUser in onlineProLists)
                {
                    user = new GaldaRelUser();
                    // Each routing node's Id becomes AddressId and Type is left empty; the entry's
                    // own Id is not set.
                    user.AddressId = galdaRelUser.Id;
                    user.Name = galdaRelUser.Name;
                    user.Type = string.Empty;

                    userList.Add(user);
                }
            }

            return userList;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public SearchUsersResult GetUsers(string searchText)
        {
            // Searches users, task groups and security groups of the session practice and returns
            // the three lists separately.
            SearchUsersResult result = new SearchUsersResult();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                // A null, empty or lone-asterisk search loads every user, task group and security
                // group of the session practice.
                if (string.IsNullOrEmpty(searchText) || searchText == "*")
                {
                    result.Users = GetUsers(EmrUsersCollection.LoadAll(dbConn, Session.PracticeId));
                    result.TaskGroups = GetUsers(EmrUserGroupsCollection.LoadAll(dbConn, Session.PracticeId));
                    result.SecurityGroups = GetUsers(EmrSecurityGroupsCollection.LoadAll(dbConn, Session.PracticeId));
                }
                else
                {
                    //User has entered data other than asterisk
                    searchText = searchText.Replace("*", "%");
                    // Otherwise every asterisk becomes a percent sign before searching, e.g.
                    // "sm*th*" becomes "sm%th%"; users go through Find while both group kinds go
                    // through Search.
                    result.Users = GetUsers(EmrUsersCollection.Find(dbConn, Session.PracticeId, searchText));
                    result.TaskGroups = GetUsers(EmrUserGroupsCollection.Search(dbConn, Session.PracticeId, searchText));
                    result.SecurityGroups = GetUsers(EmrSecurityGroupsCollection.Search(dbConn, Session.PracticeId, searchText));
                }
            }
            return result;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public List<DefaultResponse> GetDefaultResponses()
        {
            // Default responses for the session user and practice, returned as plain name, value
            // and id entries.
            List<DefaultResponse> defaultResponses = new List<DefaultResponse>();

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dbConn = new ClientDatabaseConnection(dbClient);
                var practice = new GaldaRelPractice(dbConn, Session.PracticeId);
                var user = new EmrUser
                {
                    Id = Session.UserId.ToString(),
                    EnterpriseId = Session.EnterpriseId,
                    PracticeId = Session.PracticeId
                };

                // The collection is loaded with the practice record and the session user; its
                // items are copied out in the order the collection yields them.
                var defResponses = new GaldaRelPracticeDefaultResponseCollection(dbConn, practice, user); 

                DefaultResponse item = null;

                foreach (GaldaRelPracticeDefaultResponse defaultResponse in defResponses)
                {
                    item = new DefaultResponse();
                    item.DefaultName = defaultResponse.Name;
                    item.DefaultValue = defaultResponse.Value;
                    item.Id = defaultResponse.Id;
                    defaultResponses.Add(item);
                }
            }

            return defaultResponses;
        }

        #region private helpers
        /// <summary>
        /// Maps non-deleted EMR users to recipient entries whose Type is the name of
        /// DeliveryAddressType.User; SendMessage later parses this name back with Enum.Parse.
        /// </summary>
        private List<GaldaRelUser> GetUsers(EmrUsersCollection usersCollection)
        {
            List<GaldaRelUser> result = new List<GaldaRelUser>();
            GaldaRelUser item = null;
            foreach(EmrUser user in usersCollection)
            {
                if(!user.IsDeleted)
                {
                    item = new GaldaRelUser();
                    item.AddressId = user.Id;
                    item.Name = user.Name;
                    item.Type = DeliveryAddressType.User.ToString();
                    result.Add(item);   
                }
            }

            return result;
        }

        /// <summary>
        /// Same mapping for task groups, typed with the DeliveryAddressType.Group name; deleted
        /// groups are dropped.
        /// </summary>
        private List<GaldaRelUser> GetUsers(EmrUserGroupsCollection usersCollection)
        {
            List<GaldaRelUser> result = new List<GaldaRelUser>();
            GaldaRelUser item = null;
            foreach (EmrUserGroup user in usersCollection)
            {
                if (!user.IsDeleted)
                {
                    item = new GaldaRelUser();
                    item.AddressId = user.Id;
                    item.Name = user.Name;
                    item.Type = DeliveryAddressType.Group.ToString();
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Security groups are enumerated as EmrUserGroup items and typed with the
        /// DeliveryAddressType.SecurityGroup name; deleted ones are dropped.
        /// </summary>
        private List<GaldaRelUser> GetUsers(EmrSecurityGroupsCollection usersCollection)
        {
            List<GaldaRelUser> result = new List<GaldaRelUser>();
            GaldaRelUser item = null;
            foreach (EmrUserGroup user in usersCollection)
            {
                if (!user.IsDeleted)
                {
                    item = new GaldaRelUser();
                    item.AddressId = user.Id;
                    item.Name = user.Name;
                    item.Type = DeliveryAddressType.SecurityGroup.ToString();
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the list row shared by every mailbox listing.
        /// </summary>
        private MessageListing GetMessageData(GaldaRelCommunication commItem)
        {
            MessageListing item = new MessageListing();
            // The communication Id must be GUID text; new Guid throws FormatException otherwise,
            // which aborts the whole listing.
            item.UniqueId = new Guid(commItem.Id);
            item.SenderId = commItem.SenderID;
            item.SenderDisplayName = commItem.SenderDisplayName;
            item.RecipientName = commItem.RecipientName;
            item.DeliveryDate = commItem.DeliveryDate;
            item.SenderDisplayName = commItem.SenderDisplayName;
            item.Subject = commItem.Subject;
            item.HighPriority = commItem.HighPriority;
            item.HasBeenRead = commItem.HasBeenRead;
            item.ReceivedWhen = commItem.ReceivedWhen;
            item.SentWhen = commItem.SentWhen;
            return item;
        }

        /// <summary>
        /// Builds the full MessageDetail used by the public GetMessageDetail, including live
        /// recipients and attachments.
        /// </summary>
        private MessageDetail GetMessageDetail(GaldaRelCommunication commItem)
        {
            MessageDetail item = new MessageDetail();
            item.UniqueId = new Guid(commItem.Id);
            item.IsDeleted = commItem.IsDeleted;
            item.EncounterId = commItem.EncounterId;
            item.PracticeId = commItem.PracticeID;

            item.SenderId = commItem.SenderID;
            item.SenderDisplayName = commItem.SenderDisplayName;
            item.SenderType = commItem.SenderType.ToString();
            item.RecipientName = commItem.RecipientName;
            item.DeliveryDate = commItem.DeliveryDate;
            // The display string is the recipient list's own ToString, or empty when there is no
            // list.
            item.ToListDisplay = commItem.ToList != null ? commItem.ToList.ToString() : string.Empty;
            item.ToList = new List<GaldaRelUser>();

            if (commItem.ToList != null)
            {
                // Single throws when there is no Patient address or more than one; the catch
                // swallows that, so PatientId stays unset instead of failing the call.
                try
                {
                    item.PatientId = commItem.ToList.Single(usr => usr.AddressType == DeliveryAddressType.Patient).AddressId;
                }
                catch (Exception)
                {
                }
                foreach (DeliveryAddress address in commItem.ToList)
                {
                    // Recipients flagged deleted are skipped, so the IsDeleted value copied below
                    // is false for every entry added.
                    if (!address.IsDeleted)
                    {
                        GaldaRelUser user = new GaldaRelUser();
                        user.Id = address.Id;
                        user.AddressId = address.AddressId;
                        user.Name = address.Name;
                        user.Type = address.AddressType.ToString();
                        user.IsDeleted = address.IsDeleted;
                        item.ToList.Add(user);
                    }
                }
            }

            item.SenderDisplayName = commItem.SenderDisplayName;
            item.Subject = commItem.Subject;
            // Body must be non-null here, since Trim is called on it; surrounding whitespace is
            // removed.
            item.Body = commItem.Body.Trim();
            item.HighPriority = commItem.HighPriority;
            item.HasBeenRead = commItem.HasBeenRead;
            item.ReadReceiptRequested = commItem.ReadReceiptRequested;
            item.UnreadNotificationRequested = commItem.UnreadNotificationRequested;
            item.UnreadNotificationInterval = commItem.UnreadNotificationInterval;
            item.ReceivedWhen = commItem.ReceivedWhen;
            item.SentWhen = commItem.SentWhen;
            item.EncounterId = commItem.EncounterId;
            // Every detail receives the same fixed TaskCategoryId constant, whatever the message.
            item.TaskCategoryId = "cf105618-c599-4f47-81a4-c5cf7a9f87da";

            // The Attachments list is created only when the message has at least one attachment;
            // otherwise it is left unassigned.
            if(commItem.Attachments != null && commItem.Attachments.Any())
            {
                item.Attachments = new List<Attachment>();
                foreach (GaldaRelCommAttachment attachItem in commItem.Attachments)
                {
                    if (!attachItem.IsDeleted)
                    {
                        var attachment = new Attachment();
                        attachment.Id = attachItem.Id;
                        attachment.AttachmentId = attachItem.AttachmentId;
                        attachment.AttachmentName = attachItem.AttachmentName;
                        // Converts the GaldaRel attachment type back to the portal type by name,
                        // the reverse of the conversion in SendMessage; both enums must share
                        // member names.
                        attachment.AttachmentType = (PPCommAttachmentType)Enum.Parse(typeof(PPCommAttachmentType), attachItem.AttachmentType.ToString());
                        attachment.IsDeleted = attachItem.IsDeleted;
                        item.Attachments.Add(attachment);
                    }
                }
            }
            
            return item;
        }
        #endregion
    }
}
