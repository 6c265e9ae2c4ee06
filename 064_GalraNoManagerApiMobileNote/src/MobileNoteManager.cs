/*
 * Saves a note sent from a mobile client as a new health record document on a patient encounter.
 * SaveMobileNote first gets an encounter: it creates one when the request's encounter id is empty
 * (after a permission check) or loads the existing one. It then numbers the new document from the
 * patient's existing documents and has a generator engine build the document stream. It saves that
 * stream with categories read from a cached configuration option, re-reads the stored copy to
 * return it and writes an audit entry. Each service obtained through CreateService is used inside
 * a using block that disposes it when it implements IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.Linq;
using GalraNo.Contract.Api.MobileNote;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Contract.Api;
using GalraNo.Engine.Api.MobileNote;
using GalraNo.Engine.PatientHistory;
using GalraNo.Contract.Api.Interfaces;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.ECLPatient;
using GalraNo.iFX.Server.Core;
using GalraNo.Audit.Client;
using GalraNo.iFX.Cache;
using GalraNo.Manager.Api.MobileNote;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Server.Application;

namespace GalraNo.Manager.Api.MobileNote
{
    /// <summary>
    /// MobileNote Manager
    /// </summary>
    [IntranetServiceBehavior]
    public class MobileNoteManager : ServiceBase, IMobileNoteManager, IService
    {
        /// <summary>
        /// This prefix names saved notes and is also what existing notes are matched against when
        /// counting, so changing it would restart the numbering on encounters that already have
        /// notes.
        /// </summary>
        private const string DocumentDescription = "MobileNote";

        #region Overrides
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Keeps the base disposal from running a second time.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        public PatientDocument SaveMobileNote(MobileNoteSaveRequest mobileNoteSaveRequest)
        {
            PatientEncounter patientEncounter;
            // The id is chosen before the save so the stored document can be found again by this
            // id afterwards.
            var fileId = Guid.NewGuid();
            // An empty encounter id asks for a new encounter, and that path requires the
            // EncounterAdd operation before anything is written.
            if (mobileNoteSaveRequest.EncounterId == Guid.Empty)
            {
                if (!base.Session.User.OperationAllowed((long)SecurityOperations.EncounterAdd))
                {
                    throw new ApplicationException(
                            string.Format(CultureInfo.CurrentUICulture,
                                          Resources.ExceptionEncounterAddPermsDenied));
                }

                // The rendering provider comes from the session's API context, not from the
                // request.
                patientEncounter = new PatientEncounter()
                {
                    PersonId = mobileNoteSaveRequest.PersonId,
                    RenderingProviderId = base.Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId,
                    LocationId = mobileNoteSaveRequest.EncounterLocationId,
                    ClinicalIndicator = true,
                    EncounterTimestamp = mobileNoteSaveRequest.EncounterTimestamp
                };
                IPatientHistoryEngine mobilePatientEngine = CreateService<IPatientHistoryEngine>();
                using (mobilePatientEngine as IDisposable)
                {
                    // The engine's return value replaces the local object, so later steps use the
                    // encounter as the engine returns it, including its EncounterId, timestamp and
                    // time zone.
                    patientEncounter = mobilePatientEngine.Add(mobileNoteSaveRequest.PersonId, patientEncounter, false, Guid.Empty);
                }
            }
            else
            {
                IPatientHistoryEngine engine5 = CreateService<IPatientHistoryEngine>();
                using (engine5 as IDisposable)
                {
                    patientEncounter = engine5.GetEncounter(mobileNoteSaveRequest.EncounterId);
                }
            }

            // This check covers both branches, so an unknown encounter id stops the save before
            // any document is generated.
            if (patientEncounter == null)
            {
                throw new ApplicationException(
                        string.Format(CultureInfo.CurrentUICulture,
                                      Resources.ExceptionEncounterNotAvailable));
            }

            IEnumerable<PatientDocument> existingPatientDocuments;
            IEclPatientDataAccess eclDataAccess = CreateService<IEclPatientDataAccess>();
            using (eclDataAccess as IDisposable)
            {
                // The read happens before the save, so the count below never includes the note
                // being created.
                existingPatientDocuments = eclDataAccess.GetPatientDocuments(mobileNoteSaveRequest.PersonId);
            }

            IMobileNoteDocumentGeneratorEngine mobileNoteDocumentGeneratorEngine = CreateService<IMobileNoteDocumentGeneratorEngine>();
            PatientDocument patientDocument;
            using (mobileNoteDocumentGeneratorEngine as IDisposable)
            {
                MemoryStream documentStream = mobileNoteDocumentGeneratorEngine.PreparePhoneCallDocument(Session.User.EnterpriseId,
                                                      Session.User.PracticeId,
                                                      patientEncounter.LocationId,
                                                      Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId,
                                                      mobileNoteSaveRequest.PersonId, mobileNoteSaveRequest.Content, patientEncounter);

                // Numbering is per encounter and matches by Contains, not prefix, and null or
                // empty descriptions are skipped. For example, "MobileNote1" and "MobileNote2" on
                // this encounter give a count of 2, so the new description is "MobileNote3". A
                // note on another encounter is not counted.
                var currentEncounterDocsCount = existingPatientDocuments.Where(docs => docs.EncounterId == patientEncounter.EncounterId
                                                                                    && !String.IsNullOrEmpty(docs.Description)
                                                                                    && docs.Description.Contains(DocumentDescription)).Count();
                IEHRDocumentDataAccess ehrDocumentDataAccess = CreateService<IEHRDocumentDataAccess>();
                using (ehrDocumentDataAccess as IDisposable)
                {
                    /// create new patient document whenever a new document is saved from mobile
                    var document = new PatientDocument()
                    {
                        DocumentId = fileId,
                        EnterpriseId = Session.User.EnterpriseId,
                        PracticeId = Session.User.PracticeId,
                        EncounterId = patientEncounter.EncounterId,
                        PersonId = mobileNoteSaveRequest.PersonId,
                        AppCreatedBy = "Mobile",
                        Description = DocumentDescription + (currentEncounterDocsCount + 1),
                        EncounterTime = patientEncounter.EncounterTimestamp,
                        EncounterTimeTz = (short)patientEncounter.EncounterTimestampTimeZone,
                        Categories = GetMobileNoteCategories()
                    };
                    // Create and Save HealthRecord Document
                    ehrDocumentDataAccess.SaveEHRDocument(document, documentStream);
                }
                // Read again after the save, as the list read before it never holds the new document.
                eclDataAccess = CreateService<IEclPatientDataAccess>();
                using (eclDataAccess as IDisposable)
                {
                    // SingleOrDefault returns null when no stored document has fileId and throws
                    // if more than one does. The audit call below reads from this result.
                    patientDocument = eclDataAccess.GetPatientDocuments(mobileNoteSaveRequest.PersonId).Where(doc => doc.DocumentId == fileId).SingleOrDefault();
                }
            }

            // log document create
            AuditLog.Context[Session.SessionId].ChartSummary.
                DocumentCreated(patientDocument.PersonId,
                        new ClinicalChartDataAccess().GetPersonName(mobileNoteSaveRequest.PersonId),
                        patientDocument.DocumentId,
                        patientDocument.Description,
                        patientDocument.EncounterTime);


            // The caller gets the document as re-read from storage, not the object built for the
            // save.
            return patientDocument;
        } 
        #endregion
        #region Private Methods
        
        /// <summary>
        /// Builds the list from the comma-separated "PhoneDocumentCategories" option for the
        /// current product. For example, "Notes, Phone ,,Mobile" yields Notes, Phone and Mobile,
        /// because empty entries are dropped and each part is trimmed.
        /// </summary>
        private List<string> GetMobileNoteCategories()
        {
            // If several cached options match, FirstOrDefault keeps the first one.
            ConfigurationOption option = ListCache.Lists.ConfigOptions
                .Where(opt => opt.AppName == Session.ProductId.ToString() && opt.KeyName == "PhoneDocumentCategories")
                .FirstOrDefault();
            // With no matching option, the empty string splits into nothing, so the document is
            // saved with an empty category list.
            string value = string.Empty;
            if (option != null)
            {
                value = option.OptionValue;
            }
            var splits = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return splits.Select(category => category.Trim()).ToList();
        } 
        #endregion


    }
}
