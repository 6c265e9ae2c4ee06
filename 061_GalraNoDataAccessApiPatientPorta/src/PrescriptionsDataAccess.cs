/*
 * Serves patient-portal prescription renewal requests from the main database. It lists a user's
 * inbox, outbox and deleted requests, builds a detailed view of a single request, adds notes, and
 * records a response. Each public operation opens its own DatabaseClient, wraps it in a
 * ClientDatabaseConnection and loads MedicationRenewalTransaction objects through
 * MedRenewalTransCollection. The list operations map each transaction through GetPrescriptionData.
 * The detail operation maps the transaction through the private GetPrescriptionDetail and then
 * adds patient, medication and pharmacy data. The write paths insert new notes at index 0 and save
 * under an EmrUser built from the Session values.
 */
using GalraNo.Contract.Api.PatientPortal;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.GaldaRel;
using GalraNo.GaldaRel.Communications;
using GalraNo.GaldaRel.Data;
using GalraNo.GaldaRel.Medications;
using GalraNo.GaldaRel.Practice;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;

namespace GalraNo.DataAccess.Api.PatientPortal
{
    /// <summary>
    /// Api for prescription services.
    /// </summary>
    [InProcServiceBehavior]
    public class PrescriptionsDataAccess : InProcServiceBase, IPrescriptionsDataAccess
    {
        /// <summary>
        /// Gets the prescription inbox items.
        /// </summary>
        /// <param name="practiceId">The practice identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PrescriptionsSummary GetPrescriptionInboxItems(string practiceId, string userId)
        {
            // Gets one listing per renewal transaction the query returns. When the query finds
            // nothing, the caller gets a summary with an empty list, not null.
            var prescriptionsInbox = new List<PrescriptionListing>();
            // The client lives only for this using block. Everything read from it is copied into
            // PrescriptionListing objects before it is disposed, so the returned summary holds no
            // open connection.
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance,
                        Settings.MainDbDriver,
                        Settings.MainDbConnectionString))
            {
                ClientDatabaseConnection connection = new ClientDatabaseConnection(dbClient, false);
                // The practice is resolved from the session's PracticeId, and its Id is the one
                // the routing-rule and transaction queries below receive.
                GaldaRelPractice practice = new GaldaRelPractice(connection, Session.PracticeId);
                // Routing rules are loaded for the prescription message category only. They are
                // passed into the transaction query, which uses them to pick the renewal requests
                // for this user.
                UserRoutingRulesCollection userRoutingRules = new UserRoutingRulesCollection(connection, userId, practice.Id, MessageCategories.Prescription);
                // The inbox query uses the same constructor as the deleted-items query, with two
                // extra true arguments. The deleted-items list uses the form without them.
                MedRenewalTransCollection medRenewalTrans = new MedRenewalTransCollection(connection, userId, practice.Id, userRoutingRules, true, true);
                PrescriptionListing medItem = null;

                // The listings keep the enumeration order of the collection; nothing is sorted
                // here.
                foreach (MedicationRenewalTransaction renewalItem in medRenewalTrans)
                {
                    medItem = GetPrescriptionData(renewalItem);
                    prescriptionsInbox.Add(medItem);
                }
            }

            return new PrescriptionsSummary
            {
                Prescriptions = prescriptionsInbox
            };
        }

        /// <summary>
        /// Gets the prescription outbox items.
        /// </summary>
        /// <param name="practiceId">The practice identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PrescriptionsSummary GetPrescriptionOutboxItems(string practiceId, string userId)
        {
            var prescriptionsOutbox = new List<PrescriptionListing>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance,
                        Settings.MainDbDriver,
                        Settings.MainDbConnectionString))
            {
                ClientDatabaseConnection connection = new ClientDatabaseConnection(dbClient, false);
                GaldaRelPractice practice = new GaldaRelPractice(connection, Session.PracticeId);
                // The outbox takes the same prescription routing-rule collection as the inbox,
                // here named sent folders. It hands that collection to the static LoadOutbox,
                // which receives no user id directly.
                var userSentFolders = new UserRoutingRulesCollection(connection, userId, practice.Id, MessageCategories.Prescription);
                MedRenewalTransCollection medRenewalTrans = MedRenewalTransCollection.LoadOutbox(connection,
                                                                                                 practice.Id,
                                                                                                 userSentFolders);
                PrescriptionListing medItem = null;

                // Outbox items go through the same GetPrescriptionData mapping as inbox items, so
                // both lists carry identical fields.
                foreach (MedicationRenewalTransaction renewalItem in medRenewalTrans)
                {
                    medItem = GetPrescriptionData(renewalItem);
                    prescriptionsOutbox.Add(medItem);
                }
            } 
            
            return new PrescriptionsSummary
            {
                Prescriptions = prescriptionsOutbox
            };
        }

        /// <summary>
        /// Gets the prescription deleted items.
        /// </summary>
        /// <param name="practiceId">The practice identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PrescriptionsSummary GetPrescriptionDeletedItems(string practiceId, string userId)
        {
            var prescriptionsDeletedItems = new List<PrescriptionListing>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance,
                        Settings.MainDbDriver,
                        Settings.MainDbConnectionString))
            {
                ClientDatabaseConnection connection = new ClientDatabaseConnection(dbClient, false);
                GaldaRelPractice practice = new GaldaRelPractice(connection, Session.PracticeId);
                UserRoutingRulesCollection userRoutingRules = new UserRoutingRulesCollection(connection, userId, practice.Id, MessageCategories.Prescription);
                // This query is called without the inbox's extra arguments. Deleted items are
                // filtered in memory in the loop below, not by the query.
                MedRenewalTransCollection medRenewalTrans = new MedRenewalTransCollection(connection, userId, practice.Id, userRoutingRules);
                PrescriptionListing medItem = null;
                
                foreach (MedicationRenewalTransaction renewalItem in medRenewalTrans)
                {
                    // Only transactions flagged IsDeleted are kept. For example, if the query
                    // returns five transactions and two are deleted, the summary holds two
                    // listings.
                    if (renewalItem.IsDeleted)
                    {
                        medItem = GetPrescriptionData(renewalItem);
                        prescriptionsDeletedItems.Add(medItem);
                    }
                }
            } 
            
            return new PrescriptionsSummary
            {
                Prescriptions = prescriptionsDeletedItems
            };
        }

        /// <summary>
        /// Gets the prescription detail.
        /// </summary>
        /// <param name="prescriptionId">The prescription identifier.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PrescriptionDetail GetPrescriptionDetail(string prescriptionId)
        {
            // Stays null when no transaction matches the id, so callers must handle a null detail.
            PrescriptionDetail prescriptionDetail = null;

            // Any exception raised in this block is logged by the catch at the end and then
            // rethrown. This includes errors from opening the database.
            try 
            {
                using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance,
                                    Settings.MainDbDriver,
                                    Settings.MainDbConnectionString))
                {
                    ClientDatabaseConnection connection = new ClientDatabaseConnection(dbClient, false);
                    // The first lookup is by id alone. If it finds nothing, a second query with an
                    // extra true argument is tried before giving up.
                    MedRenewalTransCollection medRenewalTrans = new MedRenewalTransCollection(connection, prescriptionId);
                    MedicationRenewalTransaction medTransaction = medRenewalTrans.FirstOrDefault();
                    if (medTransaction == null)
                    {
                        medRenewalTrans = new MedRenewalTransCollection(connection, prescriptionId, true);
                        medTransaction = medRenewalTrans.FirstOrDefault();
                    }

                    // Returning inside the using still disposes the client. The method then
                    // returns null without writing anything.
                    if (medTransaction == null)
                    {
                        return prescriptionDetail;
                    }

                    // Notes must be loaded before mapping, because the private
                    // GetPrescriptionDetail builds Comments from renewalItem.Notes. LoadChildren
                    // fills the LineItems that the medication loop below reads.
                    medTransaction.LoadNotes(connection);
                    // Get line items
                    medTransaction.LoadChildren(connection);

                    // Copies the base fields. The RequestReason set inside this call is replaced a
                    // few lines below.
                    prescriptionDetail = GetPrescriptionDetail(medTransaction);

                    // Get the reason for the request note.
                    StringBuilder reasonNoteBuilder = new StringBuilder();
                    // The reason text is the local request date, a colon, a line break, the
                    // decoded reason and a blank line. Trim then drops the trailing line breaks,
                    // leaving "<local date>:" followed by the reason on the next line.
                    reasonNoteBuilder.Append(UtilityFunctions.GetLocalDateTime(medTransaction.RequestDate).ToString());
                    reasonNoteBuilder.AppendLine(":");
                    reasonNoteBuilder.AppendLine(medTransaction.getDecodedReason());
                    reasonNoteBuilder.AppendLine();

                    prescriptionDetail.RequestReason = reasonNoteBuilder.ToString().Trim();
                    prescriptionDetail.TaskDescription = medTransaction.ToString(connection);
                    // The task category id is this fixed string for every prescription detail.
                    prescriptionDetail.TaskCategoryId = "977e81e6-3d29-4b6b-ad10-e57a9bd75981";

                    // Get patient identifying information.                              
                    GaldaRelPatient patient = new GaldaRelPatient(connection, medTransaction.PatientId);
                    if (patient != null)
                    {
                        prescriptionDetail.PatientName = patient.BuildNameString();
                        // Each address line is trimmed on its own and the two are joined by a
                        // space, so an empty AddressLine2 leaves a trailing space. City, state and
                        // zip are always joined with ", ", so if all three are empty the result is
                        // ", , ".
                        prescriptionDetail.PatientAddress = patient.AddressLine1.Trim() + " " + patient.AddressLine2.Trim();
                        prescriptionDetail.PatientCityStateZip = patient.City + ", " + patient.State + ", " + patient.Zip;
                        // A missing date of birth becomes "(unknown)". Otherwise it is the short
                        // date in the server's current culture.
                        prescriptionDetail.PatientDOB = (!patient.DateOfBirth.HasValue) ? "(unknown)" : patient.DateOfBirth.Value.ToShortDateString();
                        // Phones are assigned only when they are not empty. Otherwise the
                        // PrescriptionDetail's own values are left as they are.
                        if (!string.IsNullOrEmpty(patient.HomePhone))
                        {
                            prescriptionDetail.PatientHomePhone = patient.HomePhone;
                        }
                        if (!string.IsNullOrEmpty(patient.WorkPhone))
                        {
                            prescriptionDetail.PatientWorkPhone = patient.WorkPhone;
                        }

                        //for child tasks (requests), get their full medication names
                        prescriptionDetail.MedicationRequests = new List<MedicationRequest>();
                        // The patient's medications are loaded once, and each line item is matched
                        // against them by PatientMedicationId. Deleted line items are skipped.
                        // SingleOrDefault throws if two medications share the same id.
                        PatientMedicationCollection medList = new PatientMedicationCollection(connection, patient);
                        foreach (MedicationRenewalLineItem medLineItem in medTransaction.LineItems.Where(itm => !itm.IsDeleted))
                        {
                            PatientMedication medToRequest =
                                medList.SingleOrDefault(
                                    md =>
                                        md.Id == medLineItem.PatientMedicationId);
                            // A line item whose medication is not in the patient's list is left
                            // out of MedicationRequests without any log.
                            if (medToRequest != null)
                            {
                                var medRequest = new MedicationRequest();
                                medRequest.Id = medLineItem.Id;
                                medRequest.MedicationName = medToRequest.BuildFullNameString();
                                // Approved is only a starting value. The line-item status below
                                // overwrites it for 0, Approved or Denied; any other status leaves
                                // it Approved.
                                medRequest.Status = MedicationRenewalStatus.Approved;
                                medRequest.Dose = medToRequest.BuildDoseString();
                                // The start date is empty when it is null or equals
                                // DateTime.MinValue.
                                medRequest.StartDate = (medToRequest.StartDate.HasValue && medToRequest.StartDate != DateTime.MinValue) ? medToRequest.StartDate.Value.ToShortDateString() : string.Empty;
                                medRequest.Refills = medToRequest.RxRefills;
                                medRequest.IsDeleted = medToRequest.IsDeleted;
                                medRequest.StopDate = (medToRequest.StopDate != null) ? medToRequest.StopDate : null;
                                // Naming rules: a deleted medication gets " (Inactive)".
                                // Otherwise, no stop date or a stop date now or later gives the
                                // plain name, and a stop date in the past gives " (Inactive)". For
                                // example, a stop date yesterday on an undeleted medication gives
                                // "Name (Inactive)"; a stop date tomorrow gives "Name".
                                if (medToRequest.IsDeleted)
                                    medRequest.MedicationName = medToRequest.BuildFullNameString() + " (Inactive)";
                                else if (medToRequest.StopDate == null || (medToRequest.StopDate != null && DateTime.Compare((DateTime)medToRequest.StopDate, DateTime.Now) >= 0 && medToRequest.IsDeleted == false))
                                    medRequest.MedicationName = medToRequest.BuildFullNameString();
                                else
                                    medRequest.MedicationName = medToRequest.BuildFullNameString() + " (Inactive)";
                                // The provider's first and last names are joined by one space. If
                                // either is empty, the result has a leading or trailing space.
                                medRequest.PrescribingProvider = medLineItem.ProviderFirstName + " " + medLineItem.ProviderLastName;
                                // A status of 0 is reported as Pending.
                                if (medLineItem.Status == 0)
                                {
                                    medRequest.Status = MedicationRenewalStatus.Pending;
                                }
                                else if (medLineItem.Status == MedicationRenewalItemStatus.Approved) // Approved
                                {
                                    medRequest.Status = MedicationRenewalStatus.Approved;
                                }
                                else if (medLineItem.Status == MedicationRenewalItemStatus.Denied) // Denied
                                {
                                    medRequest.Status = MedicationRenewalStatus.Denied;
                                }
                                prescriptionDetail.MedicationRequests.Add(medRequest);
                            }
                        }
                    }
                    // Get pharmacy identifying information.                              
                    IPharmacyInfo pharmacy = null;
                    try
                    {
                        // An empty PharmacyId means the request uses an alternate pharmacy, looked
                        // up by AltPharmacyId. Only the first entry is used, and if there are none
                        // the pharmacy stays null.
                        if (string.IsNullOrEmpty(medTransaction.PharmacyId))
                        {
                            PatientAlternatePharmacyCollection altPharmacyList = new PatientAlternatePharmacyCollection(connection, medTransaction.AltPharmacyId);
                            if (altPharmacyList.Count > 0)
                            {
                                pharmacy = altPharmacyList[0];
                            }
                        }
                        else
                        {
                            pharmacy = new PharmacyDefinition(connection, medTransaction.PharmacyId);
                        }
                    }
                    catch (ObjectNotFoundException nfe)
                    {
                        // ObjectNotFoundException from either lookup is logged, and the detail is
                        // returned without pharmacy fields. Other exceptions go on to the outer
                        // catch.
                        pharmacy = null;
                        // Problem retrieving its pharmacy. Pharmacy id refers to deleted pharmacy.
                        Logger.Error($"Exception: {nfe.Message} ; Stack Trace: {nfe.StackTrace}");
                    }

                    if (pharmacy != null)
                    {
                        // Replaces the PharmacyId copied from the transaction with the Id of the
                        // pharmacy found. For an alternate pharmacy this is the alternate's Id.
                        // When no pharmacy is found, the earlier value stays.
                        prescriptionDetail.PharmacyId = pharmacy.Id;
                        prescriptionDetail.PharmacyName = pharmacy.Name;
                        // Only the first address line of the pharmacy is shown.
                        prescriptionDetail.PharmacyAddress = pharmacy.Address.AddressLine1;
                        prescriptionDetail.PharmacyCityStateZip = pharmacy.Address.City + ", " + pharmacy.Address.State + ", " + pharmacy.Address.Zip;
                        if (!string.IsNullOrEmpty(pharmacy.Phone))
                        {
                            prescriptionDetail.PharmacyPhone = pharmacy.Phone;
                        }
                        if (!string.IsNullOrEmpty(pharmacy.AlternatePhone))
                        {
                            prescriptionDetail.PharmacyAlternatePhone = pharmacy.AlternatePhone;
                        }
                    }

                    //set read when
                    if (medTransaction.ReadWhen == null)
                    {
                        // The first view marks the request as read: ReadWhen is set to UTC now and
                        // saved under the session user. Later views find ReadWhen already set and
                        // skip the save. This read operation therefore writes to the database
                        // once.
                        medTransaction.ReadWhen = DateTime.UtcNow;
                        EmrUser galdaRelUser = new EmrUser();
                        galdaRelUser.Id = Session.UserId.ToString();
                        galdaRelUser.EnterpriseId = Session.EnterpriseId;
                        galdaRelUser.PracticeId = Session.PracticeId;
                        medTransaction.Save(connection, galdaRelUser);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the message and stack trace, then passes the exception on to the caller.
                Logger.Error($"Exception: {ex.Message} ; Stack Trace: {ex.StackTrace}");
                throw ex;
            }
            
            // Reached only after the client is disposed. It holds the fully built detail.
            return prescriptionDetail;
        }

        /// <summary>
        /// Adds the note.
        /// </summary>
        /// <param name="note">The note.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool AddNote(GaldaRelNote note)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance,
                        Settings.MainDbDriver,
                        Settings.MainDbConnectionString))
            {
                ClientDatabaseConnection connection = new ClientDatabaseConnection(dbClient, false);
                // The request is found by note.RequestId. If there is no match, control falls
                // through to return false and nothing is written.
                MedRenewalTransCollection medRenewalTrans = new MedRenewalTransCollection(connection, note.RequestId);
                if (medRenewalTrans.Any())
                {
                    MedicationRenewalTransaction medTransaction = medRenewalTrans.First();
                    // Existing notes are loaded first so the new note is added to them. Inserting
                    // at index 0 puts the newest note first, and the private GetPrescriptionDetail
                    // renders notes in list order.
                    medTransaction.LoadNotes(connection);

                    var galdaRelNote = new GaldaRelObjectNote();
                    galdaRelNote.ObjectId = note.RequestId;
                    galdaRelNote.Text = note.Text;
                    galdaRelNote.Type = GaldaRelObjectNoteTypes.Note;
                    galdaRelNote.CreatedByFirstName = note.CreatedByFirstName;
                    galdaRelNote.CreatedByLastName = note.CreatedByLastName;
                    medTransaction.Notes.Insert(0, galdaRelNote);
                    
                    EmrUser galdaRelUser = new EmrUser();
                    galdaRelUser.Id = Session.UserId.ToString();
                    galdaRelUser.EnterpriseId = Session.EnterpriseId;
                    galdaRelUser.PracticeId = Session.PracticeId;
                    // The result is exactly Save's return value. The EmrUser carries only the
                    // session's user id, enterprise and practice.
                    bool succeeded = medTransaction.Save(connection, galdaRelUser);
                    return succeeded;
                }
            }
            return false;
        }

        /// <summary>
        /// Responds to prescription request.
        /// </summary>
        /// <param name="requestResponse">The request response.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool RespondToRequest(RequestResponse requestResponse)
        {
            // Starts false and stays false when no transaction matches the request id.
            bool namespacedResultOK = false;
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance,
                        Settings.MainDbDriver,
                        Settings.MainDbConnectionString))
            {
                ClientDatabaseConnection connection = new ClientDatabaseConnection(dbClient, false);
                // RequestId is converted to its string form for the lookup, and notes use the same
                // form as ObjectId.
                MedRenewalTransCollection medRenewalTrans = new MedRenewalTransCollection(connection, requestResponse.RequestId.ToString());
                if (medRenewalTrans.Any())
                {
                    MedicationRenewalTransaction medTransaction = medRenewalTrans.First();
                    medTransaction.LoadNotes(connection);

                    EmrUser galdaRelUser = new EmrUser();
                    galdaRelUser.Id = Session.UserId.ToString();
                    galdaRelUser.EnterpriseId = Session.EnterpriseId;
                    galdaRelUser.PracticeId = Session.PracticeId;
                    // Forwarding and responding are exclusive. Forwarding only adds notes and
                    // reassigns the request; responding stamps the dates and sets a status on each
                    // line item.
                    if (requestResponse.IsForwarded)
                    {
                        var forwardNote = new GaldaRelObjectNote();
                        forwardNote.ObjectId = requestResponse.RequestId.ToString();
                        forwardNote.Type = GaldaRelObjectNoteTypes.Note;
                        forwardNote.CreatedByFirstName = requestResponse.ResponseNote.CreatedByFirstName;
                        forwardNote.CreatedByLastName = requestResponse.ResponseNote.CreatedByLastName;
                        // The forward note names the assignee when a name is given, else their id,
                        // else neither.
                        if (!string.IsNullOrEmpty(requestResponse.AssignedToName))
                        {
                            forwardNote.Text = string.Format("(Forwarded this item to user {0})", requestResponse.AssignedToName);
                        }
                        else if (!string.IsNullOrEmpty(requestResponse.AssignedToId))
                        {
                            forwardNote.Text = string.Format("(Forwarded this item to user with Id {0})", requestResponse.AssignedToId);
                        }
                        else
                        {
                            forwardNote.Text = string.Format("(Forwarded this item)");
                        }

                        medTransaction.Notes.Insert(0, forwardNote);

                        // Whitespace-only text adds no extra note. The extra note is inserted at 0
                        // after the forward note, so it appears above it. Both paths read
                        // ResponseNote, so it must be non-null even when forwarding.
                        if (!string.IsNullOrWhiteSpace(requestResponse.ResponseNote.Text))
                        {
                            var extraNote = new GaldaRelObjectNote();
                            extraNote.ObjectId = requestResponse.RequestId.ToString();
                            extraNote.Text = requestResponse.ResponseNote.Text;
                            extraNote.Type = GaldaRelObjectNoteTypes.Note;
                            extraNote.CreatedByFirstName = requestResponse.ResponseNote.CreatedByFirstName;
                            extraNote.CreatedByLastName = requestResponse.ResponseNote.CreatedByLastName;
                            medTransaction.Notes.Insert(0, extraNote);
                        }

                        medTransaction.AssignedTo = requestResponse.AssignedToId;
                        // Enum.Parse throws if AssignedToType is null or not an EmrPrincipalTypes
                        // name. This happens before anything is saved.
                        medTransaction.AssignedToType = (EmrPrincipalTypes)Enum.Parse(typeof(EmrPrincipalTypes), requestResponse.AssignedToType);
                        // Clearing ReadWhen makes the item unread again, and GetPrescriptionDetail
                        // sets it on the next view.
                        medTransaction.ReadWhen = null;
                    }
                    else
                    {
                        // HandledWhen and ResponseDate are both stamped from UtcNow.
                        // RenewalResponse stores the response text even when it is empty.
                        medTransaction.HandledWhen = DateTime.UtcNow;
                        medTransaction.ResponseDate = DateTime.UtcNow;
                        medTransaction.RenewalResponse = requestResponse.ResponseNote.Text;
                        if (!string.IsNullOrWhiteSpace(requestResponse.ResponseNote.Text))
                        {
                            var extraNote = new GaldaRelObjectNote();
                            extraNote.ObjectId = requestResponse.RequestId.ToString();
                            extraNote.Text = requestResponse.ResponseNote.Text;
                            extraNote.Type = GaldaRelObjectNoteTypes.Note;
                            extraNote.CreatedByFirstName = requestResponse.ResponseNote.CreatedByFirstName;
                            extraNote.CreatedByLastName = requestResponse.ResponseNote.CreatedByLastName;
                            medTransaction.Notes.Insert(0, extraNote);
                        }

                        // Line items are loaded only on this path; the forward path does not load
                        // them.
                        medTransaction.LoadChildren(connection);
                        foreach (MedicationRenewalLineItem item in medTransaction.LineItems)
                        {
                            // Every line item, deleted or not, gets a status: ids in
                            // ApprovedMedRequestIds are approved and all others are denied. For
                            // example, three items with one listed id gives one approved and two
                            // denied; an empty list denies all.
                            if (requestResponse.ApprovedMedRequestIds.Contains(item.Id))
                            {
                                item.Status = MedicationRenewalItemStatus.Approved;
                            }
                            else
                            {
                                item.Status = MedicationRenewalItemStatus.Denied;
                            }
                        }
                    }

                    // Saves after either branch. Its result becomes the starting value of the
                    // method's result.
                    namespacedResultOK = medTransaction.Save(connection, galdaRelUser);

                    if (requestResponse.AddToChart)
                    {
                        PatientChartManager pcManager = new PatientChartManager(connection);
                        // Charting receives the whole collection and the encounter id as a string.
                        // It runs whether or not Save succeeded, and its outcome does not change
                        // the returned value.
                        pcManager.ChartMedRenewal(connection, medRenewalTrans, AddToChartType.Server, requestResponse.EncounterId.ToString());
                    }

                    if (!requestResponse.IsForwarded)
                    {
                        // Export is the left operand, so it runs even when Save failed. The result
                        // is true only when both succeed, and forwarded items are never exported.
                        namespacedResultOK = medTransaction.Export(connection, galdaRelUser) && namespacedResultOK;
                    }
                }
            } 
            return namespacedResultOK;
        }

        #region Private methods

        /// <summary>
        /// Gets the prescription data.
        /// </summary>
        /// <param name="renewalItem">The renewal item.</param>
        /// <returns></returns>
        private PrescriptionListing GetPrescriptionData(MedicationRenewalTransaction renewalItem)
        {
            // Guid.Parse throws FormatException if the Id is not GUID text, which ends the whole
            // listing call.
            var medItem = new PrescriptionListing();
            medItem.Id = Guid.Parse((string)renewalItem.Id);
            medItem.PatientId = renewalItem.PatientId;
            medItem.PatientFirstName = renewalItem.PatientFirstName;
            medItem.PatientLastName = renewalItem.PatientLastName;
            // The date of birth is empty when it is null or equals DateTime.MinValue.
            medItem.PatientDOB = (renewalItem.PatientDOB.HasValue && renewalItem.PatientDOB != DateTime.MinValue) ? renewalItem.PatientDOB.Value.ToShortDateString() : string.Empty;
            // The category prefers RRCategoryName and falls back to SubCategoryName when that is
            // null or empty.
            medItem.Category = string.IsNullOrEmpty(renewalItem.RRCategoryName) ? renewalItem.SubCategoryName : renewalItem.RRCategoryName;
            medItem.RecipientName = renewalItem.RecipientName;
            // The request date is formatted as a string in the server's culture. The response,
            // handled and read times are copied as they are.
            medItem.RequestDate = (renewalItem.RequestDate.HasValue && renewalItem.RequestDate != DateTime.MinValue) ? renewalItem.RequestDate.Value.ToString() : string.Empty;
            medItem.ResponseDate = renewalItem.ResponseDate;
            medItem.HandledWhen = renewalItem.HandledWhen;
            medItem.ReadWhen = renewalItem.ReadWhen;

            return medItem;
        }

        /// <summary>
        /// Gets the prescription detail.
        /// </summary>
        /// <param name="renewalItem">The renewal item.</param>
        /// <returns></returns>
        private PrescriptionDetail GetPrescriptionDetail(MedicationRenewalTransaction renewalItem)
        {
            var medDetail = new PrescriptionDetail();
            medDetail.Id = Guid.Parse((string)renewalItem.Id);
            medDetail.PatientId = renewalItem.PatientId;
            // This is the raw PharmacyId from the transaction. The public GetPrescriptionDetail
            // overwrites it when a pharmacy is found.
            medDetail.PharmacyId = renewalItem.PharmacyId;
            medDetail.Category = string.IsNullOrEmpty(renewalItem.RRCategoryName) ? renewalItem.SubCategoryName : renewalItem.RRCategoryName;
            medDetail.RecipientName = renewalItem.RecipientName;
            // This is the raw reason. The public GetPrescriptionDetail replaces it with a text
            // that includes the date.
            medDetail.RequestReason = renewalItem.RequestReason;
            medDetail.RequestDate = renewalItem.RequestDate;
            medDetail.ResponseDate = renewalItem.ResponseDate;
            medDetail.HandledWhen = renewalItem.HandledWhen;
            medDetail.ReadWhen = renewalItem.ReadWhen;
            medDetail.IsDeleted = renewalItem.IsDeleted;

            // Comments is left unset when there are no notes.
            if (renewalItem.Notes != null && renewalItem.Notes.Any())
            {
                StringBuilder noteStringBuilder = new StringBuilder();
                foreach (GaldaRelObjectNote note in renewalItem.Notes)
                {
                    // Each note becomes its text on one line, then "[Last, First, local time]",
                    // then a blank line. The final Trim removes the trailing line breaks.
                    noteStringBuilder.Append(note.Text);
                    noteStringBuilder.AppendLine();
                    // The .Value assumes GetLocalDateTime returns a value; a null would throw
                    // InvalidOperationException and end the detail call.
                    DateTime? localDateTime = UtilityFunctions.GetLocalDateTime(note.CreateTimeStamp);
                    string localTimeString = new ServerDateTime(localDateTime.Value).ToString();
                    noteStringBuilder.Append("[" + note.CreatedByLastName + ", " + note.CreatedByFirstName + ", " + localTimeString + "]");
                    noteStringBuilder.AppendLine();
                    noteStringBuilder.AppendLine();
                }
                medDetail.Comments = noteStringBuilder.ToString().Trim();
            }
            return medDetail;
        }

        #endregion
    }
}
