/*
 * Serves a patient's electronic content library: item listings for EHR documents, ICS documents
 * and EHR images, the content of each page, profile photos, image storage and signature
 * annotations. Reads of chart items first ask PersonRules whether the chart is an enterprise
 * chart. That flag decides whether the data-access queries filter by the session user's enterprise
 * and practice. Page content comes from FetchFile, which retrieves the stored file through
 * FileMover and converts the requested page for its repository; GetEclItemPage adds summary
 * metadata and a rendering provider from the cached provider list. Signature methods build an
 * "Electronically Signed By" string from the logged-in user and the sign-off provider. The image
 * versions pass it to an annotation helper; the EHR document version inserts it as a TX Text
 * Control field and saves the file back. The session from the constructor is the only instance
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using FreeImageAPI;
using GalraNo.Contract.Api.Ecl;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Contract.ImageProcessor;
using GalraNo.Contract.Vault;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.ECLPatient;
using GalraNo.DataAccess.FileVault;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.DataAccess.PersonPhoto;
using GalraNo.DataAccess.ProviderApprovalQueue;
using GalraNo.Engine.ImageProcessor;
using GalraNo.Engine.PatientHistory;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;
using GalraNo.iFX.Formatter;
using GalraNo.iFX.Server.SessionManagement;
using TXTextControl;
using LoadSettings = TXTextControl.LoadSettings;
using ServerTextControl = TXTextControl.ServerTextControl;
using StreamType = TXTextControl.StreamType;

namespace GalraNo.Engine.Api.Ecl
{
    /// <summary>
    /// Apart from _session, no state is kept between calls; each method creates and disposes its
    /// own data-access and file objects, so the parallel tasks in GetPatientEclItemListings share
    /// only the read-only session and the static lock.
    /// </summary>
    public class EclEngine : IEclEngine, IService
    {
        #region Fields

        /// <summary>
        /// Feature permission positions that GetDocumentPermission checks, chosen by the creating
        /// application's name; the unassigned one applies when a document has no positive
        /// permission position of its own.
        /// </summary>
        private const int IDDMR_DOCUMENTS_ROSETTA = 664;
        private const int IDDMR_DOCUMENTS_RTF = 662;
        private const int IDDMR_DOCUMENTS_UNASSIGNED = 663;
        private const int PERM_POS_FAX_DOCUMENT = 42;
        private const int PERM_POS_FAX_IMAGE = 675;
        /// <summary>
        /// Composite format slot {0} receives the logged-in user's formatted name. The server
        /// date/time is appended after a space, e.g. "Electronically Signed By: Doe, Jane 01/02/2020
        /// 10:00".
        /// </summary>
        private const string ProviderSignoffText = "Electronically Signed By: {0}";
        /// <summary>
        /// Appended after a space only when the signer's name differs from the sign-off provider's.
        /// {0} gets the provider's full name, including the whole middle name.
        /// </summary>
        private const string OnBehalfOfSignoffText = "on behalf of {0}";
        /// <summary>
        /// Caller's session; its User supplies the enterprise, practice and user ids for every
        /// query, the stamps on stored images and the permission checks.
        /// </summary>
        private readonly Session _session;
        
        /// <summary>
        /// Static, so one lock is shared by every instance and thread in the process. FetchFile
        /// holds it only around ApplyEHRAnnotation for JP2 input.
        /// </summary>
        private static object locker = new object();
        private static object locker2 = new object();
        
        #endregion

        /// <summary>
        /// Only stores the session; nothing is opened here.
        /// </summary>
        public EclEngine(Session Session)
        {
            _session = Session;
        }

        #region Public Methods
        /// <summary>
        /// Builds listings of every item in the requested repositories for one patient, loading
        /// each repository on its own task. Throws ArgumentException when no repository types are
        /// given. Duplicate types are collapsed, so passing EHR twice loads it once. Repository
        /// values other than EHR, ICS and EHRImage add no task and contribute nothing. A repository
        /// whose task fails is logged and left out, and the other repositories are still returned.
        /// </summary>
        public IEnumerable<PatientEclItemListing> GetPatientEclItemListings(Guid personId, IEnumerable<DocumentRepository> eclTypes)
        {
            var itemListings = new List<PatientEclItemListing>();
            // Enumerates the caller's sequence once, so Any and Distinct below don't run a lazy
            // source twice.
            IList<DocumentRepository> docRepositories = eclTypes as IList<DocumentRepository> ?? eclTypes.ToList();
            if (!docRepositories.Any())
            {
                throw new ArgumentException("No DocumentRepository types supplied.");
            }

			//Determine Enterprise-ness of the chart
            bool enterpriseChart;
	        using (var personAccessibilityService = new PersonRules())
	        {
		        // True selects the queries that take only the person id; false makes the EHR
		        // document and image queries filter by the session's enterprise and practice.
		        enterpriseChart = personAccessibilityService.IsEnterpriseChart(_session.User.EnterpriseId, personId);
	        }
	        IEnumerable<PatientEncounter> patientEncounters;
			// Loaded once before any task starts and captured by all of them; the mappers only
			// read it.
			using (var patientEncounterService = new EncounterHistoryDataAccess())
			{
				// GetHistory takes a nullable flag; a definite value is always passed here.
				bool? isEnterpriseChart = enterpriseChart;
				patientEncounters = patientEncounterService.GetHistory(personId, _session.User.EnterpriseId, _session.User.PracticeId, isEnterpriseChart);
			}

			// Execute each document retrieval task on its own thread.
	        var getDocumentEclTasks = new List<Task<IEnumerable<PatientEclItemListing>>>();
            // Distinct keeps the first occurrence of each type, so tasks start in the order the
            // types were first given.
            foreach (var type in docRepositories.Distinct())
            {
	            switch (type)
	            {
					// Retrieve EHR Documents...
					case DocumentRepository.EHR:
						// Each task opens its own ECLPatientDataAccess, so no connection is shared
						// between threads. ToList runs the query before the using block disposes
						// the service.
						getDocumentEclTasks.Add(Task<IEnumerable<PatientEclItemListing>>.Factory.StartNew(
				        () =>
				        {
					        IEnumerable<PatientDocument> documents;
					        using (var esvc = new ECLPatientDataAccess(_session.User.EnterpriseId, _session.User.PracticeId, _session.User.UserId.ToString()))
					        {
						        // Enterprise charts read the person's documents without a practice
						        // filter; other charts are limited to the session's enterprise and
						        // practice.
						        documents = enterpriseChart
							        ? esvc.GetPatientDocuments(personId).ToList()
							        : esvc.GetPatientDocuments(personId, _session.User.EnterpriseId, _session.User.PracticeId).ToList();
					        }
					        // Maps to listings inside the task, so the provider lookups for this
					        // repository also run off the calling thread.
					        IEnumerable<PatientEclItemListing> returnList = this.GetEclListingsForEhrDocuments(documents, patientEncounters);
					        return returnList;
				        }));
				        break;
					case DocumentRepository.ICS:
						getDocumentEclTasks.Add(Task<IEnumerable<PatientEclItemListing>>.Factory.StartNew(
				        () =>
				        {
					        IEnumerable<PatientIcsDocument> documents;
					        using (var esvc = new ECLPatientDataAccess(_session.User.EnterpriseId, _session.User.PracticeId, _session.User.UserId.ToString()))
					        {
						        // The ICS query takes the enterprise flag as an argument instead
						        // of the code choosing between overloads.
						        documents = esvc.GetPatientIcsDocuments(personId, enterpriseChart).ToList();
					        }
					        return this.GetEclListingsForIcsDocuments(documents, patientEncounters);
				        }));
				        break;
					case DocumentRepository.EHRImage:
						getDocumentEclTasks.Add(Task<IEnumerable<PatientEclItemListing>>.Factory.StartNew(
				        () =>
				        {
					        List<PatientImage> images;
					        using (var esvc = new ECLPatientDataAccess(_session.User.EnterpriseId, _session.User.PracticeId, _session.User.UserId.ToString()))
					        {
						        // Same enterprise or practice choice as for EHR documents.
						        images = enterpriseChart
							        ? esvc.GetPatientImages(personId).ToList()
							        : esvc.GetPatientImages(personId, _session.User.EnterpriseId, _session.User.PracticeId).ToList();
					        }
					        // Returns the mapped listings as the task's result; an empty image
					        // list gives an empty listing.
					        IEnumerable<PatientEclItemListing> returnList = this.GetEclListingsForEhrImages(images, patientEncounters);
					        return returnList;
				        }));
				        break;
				}
            }

			// Wait for all tasks to complete...
			try
			{
				// WaitAll waits for every task, even when some fail, and then throws one
				// AggregateException. The collection loop below therefore sees every task in a
				// final state.
				Task.WaitAll(getDocumentEclTasks.ToArray());
			}
			catch (AggregateException ae)
			{
				// Logs the aggregate's message plus the first inner exception's message, and does
				// not rethrow.
				string errorMessage = ae.Message;
				if (ae.InnerException != null)
				{
					errorMessage += Environment.NewLine;
					errorMessage += ae.InnerException.Message;
				}
				Logger.Error(errorMessage);
			}

			// Collect all non-null results in one list...
	        foreach (Task<IEnumerable<PatientEclItemListing>> task in getDocumentEclTasks)
	        {
		        // Faulted or canceled tasks are skipped; reading Result on them would throw again.
		        if (task.Status == TaskStatus.RanToCompletion && task.Result != null)
		        {
					itemListings.AddRange(task.Result);
		        }
	        }
            // Items are grouped by repository in task order; within a group they keep the data
            // layer's order.
            return itemListings;
        }

        /// <summary>
        /// Builds the listing for one item by loading that item alone and passing a one-element
        /// array to the same mapper the batch listing uses. Returns null for any repository other
        /// than EHR, ICS and EHRImage. Computes the enterprise flag and the encounter history the
        /// same way as GetPatientEclItemListings.
        /// </summary>
        public PatientEclItemListing GetPatientEclItemListing(Guid personId, DocumentRepository documentRepository, Guid itemId)
        {
            // Calculate which whose chart we are working with...
            bool enterpriseChart;
            using (var personAccessibilityService = new PersonRules())
            {
                enterpriseChart = personAccessibilityService.IsEnterpriseChart(_session.User.EnterpriseId, personId);
            }

            // Locate patient's encounters...
            IEnumerable<PatientEncounter> patientEncounters;
            using (var patientEncounterService = new EncounterHistoryDataAccess())
            {
                bool? isEnterpriseChart = enterpriseChart;
                patientEncounters = patientEncounterService.GetHistory(personId, _session.User.EnterpriseId, _session.User.PracticeId, isEnterpriseChart);
            }

            // Build the listing for the requested item...
            PatientEclItemListing returnValue;
            switch (documentRepository)
            {
                case DocumentRepository.EHR:
                    // Each item fetch repeats its own enterprise-chart lookup, separate from the
                    // one above.
                    PatientDocument eDoc = GetPatientEhrDocument(personId, itemId);
                    // FirstOrDefault takes the single mapped listing.
                    returnValue = GetEclListingsForEhrDocuments(new[] {eDoc}, patientEncounters).FirstOrDefault();
                    break;
                case DocumentRepository.ICS:
                    PatientIcsDocument iDoc = GetPatientIcsImage(personId, itemId);
                    returnValue = GetEclListingsForIcsDocuments(new[] {iDoc}, patientEncounters).FirstOrDefault();
                    break;
                case DocumentRepository.EHRImage:
                    PatientImage img = GetPatientEhrImage(personId, itemId);
                    returnValue = GetEclListingsForEhrImages(new[] {img}, patientEncounters).FirstOrDefault();
                    break;
                default:
                    return null;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns one document's metadata by id, without a practice filter for enterprise charts
        /// and filtered by the session's enterprise and practice otherwise. GetEclItemPage throws
        /// when this yields null.
        /// </summary>
        public PatientDocument GetPatientEhrDocument(Guid personId, Guid documentId)
        {
            bool enterpriseChart;
            using (var personAccessibilityService = new PersonRules())
            {
                enterpriseChart = personAccessibilityService.IsEnterpriseChart(_session.User.EnterpriseId, personId);
            }
            using (var dataService = new ECLPatientDataAccess(_session.User.EnterpriseId, _session.User.PracticeId, _session.User.UserId.ToString()))
            {
                return enterpriseChart
                           ? dataService.GetPatientDocument(personId, documentId)
                           : dataService.GetPatientDocument(personId, _session.User.EnterpriseId, _session.User.PracticeId, documentId );
            }
        }

        /// <summary>
        /// Fetches pages PageFrom to PageTo as JPG and replaces each page's bytes with a thumbnail
        /// sized width by height. FileBytes is then cleared, so only the thumbnail travels back.
        /// Any exception is logged and not rethrown. The result is then null if fetching failed, or
        /// the fetched list with thumbnails set on the pages processed before the error.
        /// </summary>
        public IEnumerable<PatientEclItemPage> GetPatientEclItemPagesThumbnails(Guid personId, Guid itemId, DocumentRepository DocumentRepositoryType, int PageFrom, int PageTo, int width, int height)
        {
            IEnumerable<PatientEclItemPage> itemPagesThumbnails = null;
            try
            {
                // JPG is requested so the thumbnail builder always gets image bytes, whatever the
                // repository.
                itemPagesThumbnails = GetPatientEclItemPages(personId, itemId, DocumentRepositoryType, PageFrom, PageTo, FileFormat.JPG);
                var imageProcessor = new GalraNo.Engine.ImageProcessor.ImageProcessor();
                foreach (PatientEclItemPage item in itemPagesThumbnails)
                {
                    item.ImageThumbnail = imageProcessor.GetDocumentThumbnail(item.FileBytes, width, height);
                    item.FileBytes = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }

            return itemPagesThumbnails;
        }

	    /// <summary>
	    /// Fetches pages one at a time from PageFrom up to PageTo. It stops early once the counter
	    /// passes the TotalPages reported by the last page fetched; 99999 is only the bound until a
	    /// page has been fetched. Example: PageFrom 1 and PageTo 10 on a 3-page item fetch pages 1,
	    /// 2 and 3; after page 3 the bound is 3, so counter 4 ends the loop. PageFrom greater than
	    /// PageTo returns an empty list.
	    /// </summary>
	    public IEnumerable<PatientEclItemPage> GetPatientEclItemPages(Guid personId, Guid itemId, DocumentRepository DocumentRepositoryType, int PageFrom, int PageTo, FileFormat fileFormat = FileFormat.JPG)
        {
            var itemPages = new List<PatientEclItemPage>();
            var totalPagesToFetch = 99999;
            for (int pageCounter = PageFrom; pageCounter <= PageTo && pageCounter <= totalPagesToFetch; pageCounter++)
            {
                PatientEclItemPage eclItemPage = GetEclItemPage(personId, itemId, DocumentRepositoryType, pageCounter, fileFormat);
                // GetEclItemPage returns null when ICS or EHR image metadata is missing. Such a
                // page is skipped and does not update the bound, so later pages up to PageTo are
                // still tried.
                if (eclItemPage != null)
                {
                    totalPagesToFetch = eclItemPage.TotalPages;
                    // Stamps the requested id, page number and repository onto the page,
                    // overwriting what GetEclItemPage set.
                    eclItemPage.Id = itemId;
                    eclItemPage.CurrentPage = pageCounter;
                    eclItemPage.ItemType = DocumentRepositoryType;
                    eclItemPage.ItemTypeDescription = Enum.GetName(typeof (DocumentRepository), DocumentRepositoryType);
                    itemPages.Add(eclItemPage);
                }
            }
            return itemPages;
        }

        /// <summary>
        /// Returns one page's bytes together with a summary listing. For EHR documents the metadata
        /// is loaded before the file, and missing metadata throws. For ICS and EHR images it is
        /// loaded after the file has been fetched and converted, and missing metadata returns null.
        /// Rendering provider fields are filled last. fileFormat only affects how EHR documents are
        /// converted; the fetch request itself always names JPG content.
        /// </summary>
        public PatientEclItemPage GetEclItemPage(Guid personId, Guid itemId, DocumentRepository itemType, int pageNumber, FileFormat fileFormat = FileFormat.JPG)
        {
            Logger.Trace($"GetEclItemPage - Begin (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");
            PatientDocument eDoc = null;

            // Create our return object
            var pageDetail = new PatientEclItemPage
            {
                ViewAllowed = true,
                ItemType = itemType,
                PersonId = personId,
                FaxAllowed = true
            };
            
            // Get data from the DB if we are dealing with an EHR document
            if (itemType == DocumentRepository.EHR)
            {
                Logger.Trace($"GetEclItemPage - Get EHR Document Metedata (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");

                // Fetch the document...
                eDoc = GetPatientEhrDocument(personId, itemId);

                // Validate...
                if (eDoc != null)
                {
                    // Time-zone abbreviations are left empty. TotalPages is filled later from the
                    // converted file instead of the metadata.
                    pageDetail.SummaryDetail = new PatientEclItemListing
                    {
                        EncounterId = eDoc.EncounterId,
                        Categories = eDoc.Categories,
                        Description = eDoc.Description,
                        Id = eDoc.DocumentId,
                        ItemType = DocumentRepository.EHR,
                        ItemTypeDescription = Enum.GetName(typeof (DocumentRepository), DocumentRepository.EHR),
                        EncounterDateTime = eDoc.EncounterTime,
                        EncounterTimeZoneAbbreviation = string.Empty,
                        CreateTimestamp = eDoc.CreateTimeStamp,
                        CreateTimeZoneAbbreviation = string.Empty
                    };
                }
                else
                {
                    Logger.Error($"GetEclItemPage - Failed to get EHR Document Metadata (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");
                    throw new Exception($"GetEclItemPage - Failed to get EHR Document Metadata (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");
                }
                
            }

            // The request carries the item id, repository and page number as FrameNbr; FetchFile
            // passes these to FileMover and the converter.
            if (pageDetail.ViewAllowed)
            {
                // Get the file...
                var request = new FetchRequest
                {
                    EntityId = itemId,
                    repository = itemType,
                    FrameNbr = pageNumber,
                    ContentFormat = FileFormat.JPG
                };

                // Get the source file...
                Logger.Trace($"GetEclItemPage - Fetching source file (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");
                // FetchFile logs and rethrows retrieval and conversion errors, so those exceptions
                // leave this method and reach the caller.
                NGFileInfo ngFileInfo = this.FetchFile(request, fileFormat);
                if (ngFileInfo == null)
                {
                    Logger.Error($"GetEclItemPage - Fetched file is NULL (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");
                    throw new Exception($"GetEclItemPage - Fetched file is NULL (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");
                }
                else
                {
                    Logger.Trace($"GetEclItemPage - Fetched file successfully (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");    
                }
                

                
                // TotalPages comes from the converter's output, not the database.
                // GetPatientEclItemPages uses it to decide how many pages to fetch.
                pageDetail.TotalPages = ngFileInfo.TotalPages;

                pageDetail.CurrentPage = pageNumber;

                // Rewinds the converted stream before copying it into FileBytes. The stream is
                // closed afterwards because this method holds the only reference to the stream
                // FetchFile created.
                ngFileInfo.FileByteStream.Position = 0;

                using (MemoryStream ms = new MemoryStream())
                {
                    ngFileInfo.FileByteStream.CopyTo(ms);
                    pageDetail.FileBytes = ms.ToArray();
                }

                Logger.Trace($"GetEclItemPage - Disposing ngFileInfo.FileByteStream (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {itemType}, Id: {itemId}, PageNum: {pageNumber}");    
                ngFileInfo.FileByteStream.Close();
                ngFileInfo.FileByteStream.Dispose();
            }

            // Get data from the DB if we are dealing with an ICS document
            if (itemType == DocumentRepository.ICS)
            {
                // Fetched after the page content, so a missing record costs one retrieval and
                // conversion before null is returned.
                PatientIcsDocument icsDoc = GetPatientIcsImage(personId, itemId);

                if (icsDoc == null)
                {
                    return null;
                }

                // Description falls back to MasterDescription when the document's own description
                // is empty. RenderingProviderId is taken from the document and drives the provider
                // lookup below.
                pageDetail.SummaryDetail = new PatientEclItemListing
                {
                    Id = icsDoc.IcsPatientDocumentId,
                    Categories = icsDoc.Categories,
                    EncounterDateTime = icsDoc.EncounterTime,
                    EncounterId = icsDoc.EncounterId,
                    Description = (string.IsNullOrEmpty(icsDoc.Description)) ? icsDoc.MasterDescription : icsDoc.Description,
                    ItemType = DocumentRepository.ICS,
                    ItemTypeDescription = Enum.GetName(typeof (DocumentRepository), DocumentRepository.ICS),
                    ViewAllowed = true,
                    RenderingProviderId = icsDoc.ProviderId,
                    IcsDateOfService = icsDoc.IcsDateOfService,
                    EncounterTimeZoneAbbreviation = string.Empty,
                    CreateTimestamp = icsDoc.CreateTimestamp,
                    CreateTimeZoneAbbreviation = string.Empty   
                };
            }

            // Get data from the DB if we are dealing with an EHR image
            if (itemType == DocumentRepository.EHRImage)
            {
                // Same order as ICS: the image record is read after its content, and a missing
                // record returns null.
                PatientImage ehrImage = GetPatientEhrImage(personId, itemId);
                if (ehrImage == null)
                {
                    return null;
                }

                // CreateTimestamp takes the encounter time, because this summary is built without
                // the image's create time.
                pageDetail.SummaryDetail = new PatientEclItemListing
                {
                    Id = ehrImage.Id,
                    TotalPages = ehrImage.TotalPages,
                    EncounterId = ehrImage.EncounterId,
                    Categories = ehrImage.Categories,
                    Description = ehrImage.Description,
                    ItemType = DocumentRepository.EHRImage,
                    ItemTypeDescription = Enum.GetName(typeof (DocumentRepository), DocumentRepository.EHRImage),
                    ViewAllowed = true,
                    EncounterDateTime = ehrImage.EncounterTime,
                    EncounterTimeZoneAbbreviation = string.Empty,
                    CreateTimestamp = ehrImage.EncounterTime,
                    CreateTimeZoneAbbreviation = string.Empty
                };
            }

            // Calculate our rendering provider...
            if (pageDetail.SummaryDetail != null)
            {
                // Copies the converted page count over any count from metadata, and resets the
                // provider fields to empty strings. They stay empty when no provider is found.
                pageDetail.SummaryDetail.TotalPages = pageDetail.TotalPages;
                pageDetail.SummaryDetail.RenderingProviderFirstName = string.Empty;
                pageDetail.SummaryDetail.RenderingProviderLastName = string.Empty;
                pageDetail.SummaryDetail.RenderingProviderMiddleName = string.Empty;
                pageDetail.SummaryDetail.RenderingProviderFullName = string.Empty;
                pageDetail.SummaryDetail.RenderingProviderDescription = string.Empty;
                pageDetail.SummaryDetail.Degree = string.Empty;
                pageDetail.SummaryDetail.SaluatoryName = string.Empty;

                // Get the document provider id if we are dealing with an ICS document...
                if (pageDetail.ItemType == DocumentRepository.ICS && pageDetail.SummaryDetail.RenderingProviderId != Guid.Empty)
                {
                    // SingleOrDefault throws if the cached list holds the same provider id twice;
                    // no match leaves the empty defaults.
                    Provider provider = ListCache.Lists.Providers.Where(p => p.ProviderId == pageDetail.SummaryDetail.RenderingProviderId).SingleOrDefault();

                    if (provider != null)
                    {
                        string docProvFullName = Formatter.ToFullName(provider.LastName, provider.FirstName, provider.MiddleName);
                        pageDetail.SummaryDetail.RenderingProviderFirstName = provider.FirstName;
                        pageDetail.SummaryDetail.RenderingProviderLastName = provider.LastName;
                        pageDetail.SummaryDetail.RenderingProviderMiddleName = provider.MiddleName;
                        pageDetail.SummaryDetail.RenderingProviderFullName = docProvFullName;
                        pageDetail.SummaryDetail.RenderingProviderDescription = provider.Description;
                        pageDetail.SummaryDetail.Degree = provider.Degree;
                        pageDetail.SummaryDetail.SaluatoryName = provider.SalutoryName;
                    }
                }
                    // If we find the encounter number, get the rendering provider...
                else if (pageDetail.SummaryDetail.EncounterId != Guid.Empty)
                {
                    using (var getEncounterService = new PatientHistoryEngine())
                    {
                        // This method has no encounter history, so the encounter is loaded by id,
                        // once for each page fetched.
                        PatientEncounter encounter = getEncounterService.GetEncounter(pageDetail.SummaryDetail.EncounterId);

                        if (encounter != null)
                        {
                            // The encounter's provider id is recorded even when that provider is
                            // missing from the cache; the name fields then stay empty.
                            pageDetail.SummaryDetail.RenderingProviderId = encounter.RenderingProviderId;
                            Provider provider = ListCache.Lists.Providers.Where(p => p.ProviderId == encounter.RenderingProviderId).SingleOrDefault();

                            if (provider != null)
                            {
                                string providerName = Formatter.ToFullName(provider.LastName, provider.FirstName, provider.MiddleName);
                                pageDetail.SummaryDetail.RenderingProviderFirstName = provider.FirstName;
                                pageDetail.SummaryDetail.RenderingProviderLastName = provider.LastName;
                                pageDetail.SummaryDetail.RenderingProviderMiddleName = provider.MiddleName;
                                pageDetail.SummaryDetail.RenderingProviderFullName = providerName;
                                pageDetail.SummaryDetail.RenderingProviderDescription = provider.Description;
                                pageDetail.SummaryDetail.Degree = provider.Degree;
                                pageDetail.SummaryDetail.SaluatoryName = provider.SalutoryName;
                            }
                        }   
                    }
                }
            }

            return pageDetail;
        }

        /// <summary>
        /// Returns the ICS document record for imageId. The enterprise flag is passed into the
        /// query rather than choosing a different overload.
        /// </summary>
        public PatientIcsDocument GetPatientIcsImage(Guid personId, Guid imageId)
        {
            bool enterpriseChart;
            using (var personAccessibilityService = new PersonRules())
            {
                enterpriseChart = personAccessibilityService.IsEnterpriseChart(_session.User.EnterpriseId, personId);
            }
            using (var dataService = new ECLPatientDataAccess(_session.User.EnterpriseId, _session.User.PracticeId, _session.User.UserId.ToString()))
            {
                return dataService.GetPatientIcsDocument(personId, enterpriseChart, imageId);
            }
        }

        /// <summary>
        /// Returns one EHR image's record, without a practice filter for enterprise charts and
        /// filtered by the session's enterprise and practice otherwise.
        /// </summary>
        public PatientImage GetPatientEhrImage(Guid personId, Guid imageId)
        {
            bool enterpriseChart;
            using (var personAccessibilityService = new PersonRules())
            {
                enterpriseChart = personAccessibilityService.IsEnterpriseChart(_session.User.EnterpriseId, personId);
            }
            using (var dataService = new ECLPatientDataAccess(_session.User.EnterpriseId, _session.User.PracticeId, _session.User.UserId.ToString()))
            {
                return enterpriseChart
                           ? dataService.GetPatientImage(personId, imageId)
                           : dataService.GetPatientImage(personId, _session.User.EnterpriseId, _session.User.PracticeId, imageId);
            }
        }

        /// <summary>
        /// Fetches page 1, then keeps fetching until the latest page's TotalPages is used up. Each
        /// result is a new PatientEclItemPage holding the fetched page's fields and the counter as
        /// CurrentPage. Only page 1 uses fileFormat; later pages are always requested as JPG. An
        /// EHR document requested as RTF yields only its first item. Example: a 3-page image gives
        /// pages 1, 2 and 3; after adding page 3 the counter is 4 and the loop test fails.
        /// </summary>
        public IEnumerable<PatientEclItemPage> GetPatientEclItemPages(Guid personId, Guid itemId, DocumentRepository DocumentRepositoryType, FileFormat fileFormat)
        {

            var itemPages = new List<PatientEclItemPage>();
            var pageNumberToGet = 1;
            var ePage = GetEclItemPage(personId, itemId, DocumentRepositoryType, pageNumberToGet, fileFormat);

            // A null first page, such as a missing ICS or image record, gives an empty list.
            while (ePage != null && pageNumberToGet <= ePage.TotalPages)
            {
                PatientEclItemPage copiedEclItemPage = new PatientEclItemPage();
                copiedEclItemPage.Id = itemId;
                copiedEclItemPage.CurrentPage = pageNumberToGet;
                copiedEclItemPage.TotalPages = ePage.TotalPages;
                copiedEclItemPage.ViewAllowed = ePage.ViewAllowed;
                copiedEclItemPage.FaxAllowed = ePage.FaxAllowed;
                copiedEclItemPage.PersonId = ePage.PersonId;
                copiedEclItemPage.ItemType = DocumentRepositoryType;
                copiedEclItemPage.ItemTypeDescription = Enum.GetName(typeof(DocumentRepository), DocumentRepositoryType);
                copiedEclItemPage.FileBytes = ePage.FileBytes;
                // The summary object is shared by reference, not cloned, so every copied page
                // points at the summary of the page it came from.
                copiedEclItemPage.SummaryDetail = ePage.SummaryDetail;

                itemPages.Add(copiedEclItemPage);
                pageNumberToGet++;

                // Break the loop...
                if (DocumentRepositoryType == DocumentRepository.EHR && fileFormat == FileFormat.RTF)
                {
                    break;
                }

                // Fetches the next page only while one remains. Otherwise ePage stays as it is and
                // the loop test ends the loop, because the counter now exceeds TotalPages.
                if (ePage.TotalPages >= pageNumberToGet)
                {
                    ePage = GetEclItemPage(personId, itemId, DocumentRepositoryType, pageNumberToGet, FileFormat.JPG);
                }
            }

            return itemPages;
        }

        /// <summary>
        /// Returns the stored photo string for the person as given by the photo data access; the
        /// empty initial value is always overwritten by that call.
        /// </summary>
        public string GetProfilePhoto(Guid personId)
        {
            string profilePhoto = String.Empty;
            using (var svc = new PersonPhotoDataAccess(_session))
            {
                profilePhoto = svc.GetProfilePhoto(personId);
            }
            return profilePhoto;
        }

        /// <summary>
        /// Returns the data access's success flag; exceptions from PutProfilePhoto are not caught
        /// here.
        /// </summary>
        public bool StorePatientProfilePhoto(Guid personId, string profilePhoto)
        {
            bool success = false;
            using (var svc = new PersonPhotoDataAccess(_session))
            {
                success = svc.PutProfilePhoto(personId, profilePhoto);
            }
            return success;
        }

        /// <summary>
        /// Stamps the session's enterprise, practice and user id (as both creator and modifier)
        /// onto the caller's request, overwriting any values it held, then stores it through
        /// FileMover. Any exception from Store is caught and reported as false.
        /// </summary>
        public bool StorePatientEhrImage(StoreImageRequest storeImageRequest)
        {
            bool success = true;
            var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

            storeImageRequest.EnterpriseId = _session.User.EnterpriseId;
            storeImageRequest.PracticeId = _session.User.PracticeId;
            storeImageRequest.ModifiedBy = _session.User.UserId;
            storeImageRequest.CreatedBy = _session.User.UserId;

            // FileMover is disposed even when Store throws, because the catch sits inside its
            // using block.
            using (var fm = new FileMover())
            {
                try
                {
                    success = fm.Store(storeImageRequest);
                }
                catch (Exception)
                {
                    success = false;
                }
            }

            database.Dispose();
            return success;
        }

        /// <summary>
        /// Writes page 1 of the EHR image as a JPG to a temp file and builds the sign-off text.
        /// SignatureAnnotationHelper then turns the image and text into an annotation preference
        /// string, which is saved against imageId. Throws InvalidOperationException when the page
        /// can't be found. Single throws unless the sign-off provider and the session user each
        /// appear exactly once in the cached lists.
        /// </summary>
        public void CreateEmrImageSignatureAnnotation(Guid personId, Guid signOffProviderId, Guid imageId)
        {
            // The range 1 to 1 fetches only the first page, with its annotations already applied
            // by FetchFile.
            PatientEclItemPage ePage = GetPatientEclItemPages(personId, imageId, DocumentRepository.EHRImage, 1, 1, FileFormat.JPG).FirstOrDefault();

            if (ePage == null)
            {
                throw new InvalidOperationException("Unable to locate requested EHR Image for Signature Annotation.");
            }

            // GetTempFileName creates an empty file. It is reopened with FileMode.Create and
            // filled with the page bytes because the helper takes a file path.
            string tempFile = Path.GetTempFileName();
            using (BinaryWriter tempFileWriter = new BinaryWriter(File.Open(tempFile, FileMode.Create)))
            {
                tempFileWriter.Write(ePage.FileBytes);
            }

            using (var svc = new ECLPatientDataAccess { Session = _session })
            {
                AnnotationPreferences annotationPrefs = svc.GetAnnotationPreferences();
                // Server date and time, not this machine's clock, go into the signature text.
                string serverDateTime = svc.GetServerDateTime();
                // The provider's full name keeps the whole middle name; it is used only in the "on
                // behalf of" suffix.
                Provider signOffProvider = ListCache.Lists.Providers.Where(p => p.ProviderId == signOffProviderId).Single();
                string signOffProviderFullName = Formatter.ToFullName(signOffProvider.LastName, signOffProvider.FirstName, signOffProvider.MiddleName);
                User loggedInUser = ListCache.Lists.Users.Where(u => u.UserId == _session.User.UserId).Single();
                // The user's name is formatted last-first-middle initial, in the order of the
                // provider's name above. Both feed the comparison below.
                string loggedInUserName = Formatter.ToFullName(loggedInUser.LastName, loggedInUser.FirstName, loggedInUser.MiddleInitial);
                string signOffString = string.Format(ProviderSignoffText, loggedInUserName) + " " + serverDateTime;

                // The user's record holds only a middle initial, so the provider's name is compared
                // with its middle name cut to the initial. Case is ignored. Any other difference in
                // the formatted names adds the "on behalf of" suffix.
                if (string.Compare(Formatter.ToFullName(signOffProvider.LastName, signOffProvider.FirstName, string.IsNullOrEmpty(signOffProvider.MiddleName) ? null : signOffProvider.MiddleName.Substring(0, 1)), loggedInUserName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // Example: user Jane M. Doe signs for provider Jane Marie Doe. The provider is
                    // compared with middle name M, the names match, and the text stays
                    // "Electronically Signed By:" plus the user's name and the server time. For
                    // provider John Doe the suffix "on behalf of" and his full name is added.
                    signOffString += " " + string.Format(OnBehalfOfSignoffText, signOffProviderFullName);
                }

                string annotationPrefString;
                using (var imgProcessor = new SignatureAnnotationHelper())
                {
                    // The helper reads the image from the temp file and combines it with the
                    // user's annotation preferences and the sign-off text.
                    annotationPrefString = imgProcessor.GetEmrSignaturePreferenceString(tempFile, annotationPrefs, signOffString);
                }

                // The resulting string is stored against the image id only; the image file itself
                // is not rewritten.
                svc.AddEmrImageSignatureAnnotation(imageId, annotationPrefString);
            }
        }

        /// <summary>
        /// Follows the same sign-off flow as CreateEmrImageSignatureAnnotation. Here the helper
        /// returns an annotation blob, which is stored against the ICS document's first page id.
        /// </summary>
        public void CreateIcsImageSignatureAnnotation(Guid personId, Guid icsImageId, Guid signOffProviderId)
        {
            PatientEclItemPage ePage = GetPatientEclItemPages(personId, icsImageId, DocumentRepository.ICS, 1, 1, FileFormat.JPG).FirstOrDefault();
            // Loaded for PageOneId, the page the annotation blob is attached to.
            PatientIcsDocument icsImage = GetPatientIcsImage(personId, icsImageId);

            if (ePage == null)
            {
                throw new InvalidOperationException("Unable to locate requested EHR Image for Signature Annotation.");
            }

            string tempFile = Path.GetTempFileName();
            using (BinaryWriter tempFileWriter = new BinaryWriter(File.Open(tempFile, FileMode.Create)))
            {
                tempFileWriter.Write(ePage.FileBytes);
            }

            using (var svc = new ECLPatientDataAccess { Session = _session })
            {
                AnnotationPreferences annotationPrefs = svc.GetAnnotationPreferences();
                string serverDateTime = svc.GetServerDateTime();
                Provider signOffProvider = ListCache.Lists.Providers.Where(p => p.ProviderId == signOffProviderId).Single();
                string signOffProviderFullName = Formatter.ToFullName(signOffProvider.LastName, signOffProvider.FirstName, signOffProvider.MiddleName);
                User loggedInUser = ListCache.Lists.Users.Where(u => u.UserId == _session.User.UserId).Single();
                string loggedInUserName = Formatter.ToFullName(loggedInUser.LastName, loggedInUser.FirstName, loggedInUser.MiddleInitial);
                string signOffString = string.Format(ProviderSignoffText, loggedInUserName) + " " + serverDateTime;

                // Same name comparison as for EHR images: the provider's middle name is cut to its
                // initial and case is ignored.
                if (string.Compare(Formatter.ToFullName(signOffProvider.LastName, signOffProvider.FirstName, string.IsNullOrEmpty(signOffProvider.MiddleName) ? null : signOffProvider.MiddleName.Substring(0, 1)), loggedInUserName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    signOffString += " " + string.Format(OnBehalfOfSignoffText, signOffProviderFullName);
                }

                byte[] signatureAnnotationsBlob;
                using (var imgProcessor = new SignatureAnnotationHelper())
                {
                    // Returns bytes rather than a string; they are stored as given.
                    signatureAnnotationsBlob = imgProcessor.GetIcsImageSignatureAnnotationsBlob(tempFile, annotationPrefs, signOffString);
                }

                svc.AddIcsImageSignatureAnnotation(icsImageId, icsImage.PageOneId, signatureAnnotationsBlob);
            }
        }

        /// <summary>
        /// Appends an electronic signature field to the end of an EHR document and saves it over
        /// the retrieved file. Returns false without saving in these cases: a HED document when
        /// Save As RTF is off, a HED conversion or load that fails, a format that can't be opened,
        /// or a document that already holds a SIGNATURE or ESIGNATURE field. Returns true once
        /// saved. The user's EMR preferences decide whether the result is saved as RTF and whether
        /// the previous file is archived first.
        /// </summary>
        public bool CreateEhrDocumentSignatureAnnotation(Guid signOffProviderId, Guid documentId)
        {
            Logger.Trace("CreateEhrDocumentSignatureAnnotation: Creating document annotation for document_id " + documentId);

            NGFileInfo ngFile;
            using (var fm = new FileMover())
            {
                // FrameNbr 0 and no conversion: the stored file itself is retrieved. Its FileName
                // is the path the text control loads from and later saves back to.
                ngFile = fm.Retrieve(new FetchRequest() {repository = DocumentRepository.EHR, EntityId = documentId, FrameNbr = 0});
            }

            bool saveAsRtf = false;
            bool archive = true;

            using (var svc = new ProviderApprovalQueueDataAccess())
            {
                // Preferences come back as strings. Only exactly "1" turns RTF saving on and only
                // exactly "0" turns archiving off; any other value keeps the defaults, which are
                // no RTF and archive.
                if (svc.GetEmrPref("Save As RTF", _session.User.UserId) == "1")
                {
                    saveAsRtf = true;
                }

                if (svc.GetEmrPref("Archive Doc Copy", _session.User.UserId) == "0")
                {
                    archive = false;
                }
            }

            using (var textControl = new ServerTextControl())
            {
                bool load;
                StreamType streamType;

                // Convert our annotation into a valid text control stream...
                if (ngFile.BinaryType == FileFormat.HED)
                {
                    if (!saveAsRtf)
                    {
                        Logger.Error("CreateEmrDocumentSignatureAnnotation: Save as RTF not set, and it's an HED document");
                        return false;
                    }

                    try
                    {
                        // Convert to RTF then open the RTF...
                        var fileInfo = new EHRDocumentPageConversionInfo
                        {
                            InputFileStream = ngFile.FileByteStream,
                            InputFileFormat = FileFormat.HED
                        };
                        var imgProcessor = new GalraNo.Engine.ImageProcessor.ImageProcessor();
                        // The returned path is opened as RTF next; the original HED file path is
                        // still where the result is saved.
                        string rtfFilePath = imgProcessor.GetTempFilePath(fileInfo);

                        // Open the converted RTF...
                        load = this.OpenDocumentTxText(rtfFilePath, FileFormat.RTF, textControl, out streamType);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("CreateEmrDocumentSignatureAnnotation: Exception opening HED as RTF. Message:" + ex.Message);
                        return false;
                    }
                }
                else
                {
                    // Loads the retrieved file directly from its path in its stored format.
                    load = OpenDocumentTxText(ngFile.FileName, ngFile.BinaryType, textControl, out streamType);
                }

                // load is false for any format other than RTF, DOC, XMF and TXF, and when Load
                // throws.
                if (!load)
                {
                    Logger.Error("CreateEmrDocumentSignatureAnnotation: Unrecognized format '" + Enum.GetName(typeof (FileFormat), ngFile.BinaryType) + "' for this file.");
                    return false;
                }

                // Validate there isn't a signature here for some reason...
                bool hasSignature = textControl.ApplicationFields.Cast<object>()
                    .Where(control => control.GetType() == typeof(ApplicationField))
                    .Select(control => (ApplicationField)control)
                    .Where(appField => appField.Parameters.Length > 1 && appField.Parameters[1] != null && (RemoveQuotes(appField.Parameters[1]) == "SIGNATURE" || RemoveQuotes(appField.Parameters[1]) == "ESIGNATURE"))
                    .Any();

                // Cannot complete if we've found a prior signature...
                if (hasSignature)
                {
                    return false;
                }

                string serverDateTime;
                // Only the server time is needed from this service, so it is disposed before the
                // text is edited.
                using (var eSvc = new ECLPatientDataAccess { Session = _session })
                {
                    serverDateTime = eSvc.GetServerDateTime();
                }
                // Single throws unless the sign-off provider and the session user each appear
                // exactly once in the cached lists; nothing has been saved at that point.
                Provider signOffProvider = ListCache.Lists.Providers.Where(p => p.ProviderId == signOffProviderId).Single();
                string signOffProviderFullName = Formatter.ToFullName(signOffProvider.LastName, signOffProvider.FirstName, signOffProvider.MiddleName);
                User loggedInUser = ListCache.Lists.Users.Where(u => u.UserId == _session.User.UserId).Single();
                string loggedInUserName = Formatter.ToFullName(loggedInUser.LastName, loggedInUser.FirstName, loggedInUser.MiddleInitial);
                string signOffString = string.Format(ProviderSignoffText, loggedInUserName) + " " + serverDateTime;

                // Same comparison as the image methods: the provider's middle name is cut to its
                // initial, case is ignored, and any remaining difference adds the "on behalf of"
                // suffix.
                if (string.Compare(Formatter.ToFullName(signOffProvider.LastName, signOffProvider.FirstName, string.IsNullOrEmpty(signOffProvider.MiddleName) ? null : signOffProvider.MiddleName.Substring(0, 1)), loggedInUserName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    signOffString += " " + string.Format(OnBehalfOfSignoffText, signOffProviderFullName);
                }

                // Append the signature field at the end of the document...
                textControl.Select(textControl.TextChars.Count, 0);
                textControl.Selection.Text = "\r\n";
                TextField signatureField = CreateSignatureField(signOffString);
                // Added at the current selection, which is now after the new line break.
                textControl.ApplicationFields.Add((ApplicationField)signatureField);

                // Save doc... The file is written over, so the retrieved stream on it is closed first.
                ngFile.FileByteStream.Dispose();
                // Passing the HED flag makes SaveDocument switch the format to RTF and record the
                // change, because the loaded text came from the RTF conversion.
                this.SaveDocument(streamType, textControl, ngFile.FileName, saveAsRtf, archive, documentId, ngFile.BinaryType == FileFormat.HED);
                Logger.Trace("CreateEmrDocumentSignatureAnnotation: Successfully saved annotation ('" + signOffString + "')");
            }

            return true;
        }

        /// <summary>
        /// Whether the session user may view a document: by the application that created it
        /// (ROSETTA, FILEMON, DOCMON), else by its permission position, else as unassigned.
        /// </summary>
        public bool GetDocumentPermission(int docPermPos, string appName)
        {
            // Application names are compared without regard to case. Example: "docmon" with any
            // docPermPos checks the RTF documents position. "OTHER" with docPermPos 0 checks the
            // unassigned position, and with 57 checks Report position 57.
            if (string.Compare(appName, "ROSETTA", true) == 0)
            {
                return _session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, IDDMR_DOCUMENTS_ROSETTA);
            }
            if (string.Compare(appName, "FILEMON", true) == 0 || string.Compare(appName, "DOCMON", true) == 0)
            {
                return _session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, IDDMR_DOCUMENTS_RTF);
            }
            if (docPermPos <= 0)
            {
                return _session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, IDDMR_DOCUMENTS_UNASSIGNED);
            }
            // A positive document position is checked as a Report token, while the three constants
            // are Feature tokens.
            return _session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.Report, docPermPos);
        }
            
        #endregion

        /// <summary>
        /// Retrieves the stored file for the request and converts the requested page. ICS pages get
        /// their annotations applied. EHR documents become RTF or an image depending on fileFormat.
        /// EHR images get their annotations applied. Returns a new NGFileInfo with the retrieved
        /// metadata, the converter's TotalPages and an in-memory stream of the converted bytes,
        /// which the caller must dispose. Retrieval failures and conversion failures, including
        /// repositories with no conversion, are logged and rethrown.
        /// </summary>
        private NGFileInfo FetchFile(FetchRequest request, FileFormat fileFormat = FileFormat.JPG)
        {
            Logger.Trace($"Fetching File (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
            NGFileInfo _ngFileInfo;
            NGFileInfo convertedFileInfo = new NGFileInfo();

            using (var fileMover = new FileMover())
            {
				try
				{
					Logger.Trace($"Fetching File - Retrieving the file (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
					// A null result or a null stream counts as failure and is thrown, then logged
					// again and rethrown by the catch below.
					_ngFileInfo = fileMover.Retrieve(request);

					if (_ngFileInfo == null || _ngFileInfo.FileByteStream == null)
					{
						Logger.Error($"Fetching File Failed (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
						throw new Exception("Unable to locate the requested document file.");
					}
				}
				catch (Exception ex)
				{
					Logger.Error($"Fetching File Failed (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
					Logger.Error(ex.ToString());
					throw;
				}

                EHRDocumentPageConversionInfo conversionInput = new EHRDocumentPageConversionInfo();
                EclConversionStreamOutput conversionOutput = null;

                try
                {
					Logger.Trace($"Fetching File Start Conversion (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
					conversionInput.EntityID = request.EntityId;
                    conversionInput.InputFileFormat = _ngFileInfo.BinaryType;
                    conversionInput.OutputFileFormat = request.ContentFormat;
                    conversionInput.PageNumber = request.FrameNbr;
                    // Copies into a MemoryStream so the retrieved stream can be released at once
                    // and the converter gets a stream positioned at 0.
                    conversionInput.InputFileStream = new MemoryStream();
                
                    _ngFileInfo.FileByteStream.CopyTo(conversionInput.InputFileStream);
                    conversionInput.InputFileStream.Position = 0;
                    // Nulled after disposal, so nothing later in this method reads the closed
                    // stream.
                    _ngFileInfo.FileByteStream.Dispose();
                    _ngFileInfo.FileByteStream = null;

                    var imageProcessor = new GalraNo.Engine.ImageProcessor.ImageProcessor();

                    // Process our image...
                    switch (request.repository)
                    {
                        case DocumentRepository.ICS:
							Logger.Trace($"Fetching File - Converting ICS to JPG (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
							// ICS pages always go through ApplyICSAnnotation; fileFormat plays no
							// part here.
							conversionOutput = imageProcessor.ApplyICSAnnotation(conversionInput);
	                        Logger.Trace($"Fetching File - Converting ICS to JPG complete (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
							break;
                        case DocumentRepository.EHR:
                            Logger.Trace($"Fetching File - Converting EHR Document to {fileFormat} (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
                            // This is the only branch that uses fileFormat: RTF picks
                            // ConvertDocumentPageToRTF, and any other value picks
                            // ConvertDocumentPageToImage.
                            conversionOutput = (fileFormat == FileFormat.RTF) ? imageProcessor.ConvertDocumentPageToRTF(conversionInput) : imageProcessor.ConvertDocumentPageToImage(conversionInput);
                            Logger.Trace($"Fetching File - Converting EHR Document to {fileFormat} complete (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
                            // Relabels the binary type to the requested format, so the returned
                            // info describes the converted bytes rather than the stored file.
                            _ngFileInfo.BinaryType = fileFormat;
                            break;
                        case DocumentRepository.EHRImage:
                            Logger.Trace($"Fetching File - Converting EHR Image to JPG (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
                            if (conversionInput.InputFileFormat == FileFormat.JP2)
                            {
								Logger.Trace($"Fetching File - Converting EHR Image to JPG - *IS JP2* Entering LOCK (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
								// JP2 annotation runs under the static lock, so only one JP2
								// conversion runs at a time in the whole process, including across
								// parallel listing tasks. Other input formats convert without
								// taking it.
								lock (locker)
								{
									Logger.Trace($"Fetching File - Converting EHR Image to JPG - *IS JP2* (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
									conversionOutput = imageProcessor.ApplyEHRAnnotation(conversionInput);
								}
							}
							else
	                        {
								Logger.Trace($"Fetching File - Converting EHR Image to JPG - *IS {conversionInput.InputFileFormat}* (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
								conversionOutput = imageProcessor.ApplyEHRAnnotation(conversionInput);
							}
	                        Logger.Trace($"Fetching File - Converting EHR Image to JPG complete (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
							break;
                        // These repositories leave conversionOutput null, which the check below
                        // turns into an exception.
                        case DocumentRepository.DemoECL:
                            break;
                        case DocumentRepository.IcsMetadata:
                            break;
                        case DocumentRepository.ICSNP:
                            break;
                        case DocumentRepository.HLVIND:
                            break;
                        case DocumentRepository.FaxOut:
                            break;
                    }
                    
                    // Create a new NGFileInfo
                    Logger.Trace($"Fetching File copying converted stream to return type (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
                    // Metadata is copied from the retrieved file. Length is the stored file's
                    // length, not the size of the converted bytes.
                    if (conversionOutput != null)
                    {
                        convertedFileInfo.AppId = _ngFileInfo.AppId;
                        convertedFileInfo.BasePath = _ngFileInfo.BasePath;
                        convertedFileInfo.BinaryDescription = _ngFileInfo.BinaryDescription;
                        convertedFileInfo.BinaryType = _ngFileInfo.BinaryType;
                        convertedFileInfo.EnterpriseId = _ngFileInfo.EnterpriseId;
                        convertedFileInfo.FileKey = _ngFileInfo.FileKey;
                        convertedFileInfo.FileName = _ngFileInfo.FileName;
                        convertedFileInfo.Length = _ngFileInfo.Length;
                        convertedFileInfo.PracticeId = _ngFileInfo.PracticeId;
                        convertedFileInfo.SourceFilePath = _ngFileInfo.SourceFilePath;

                        Logger.Trace("convertedFileInfo.TotalPages = conversionOutput.TotalPages;");
                        convertedFileInfo.TotalPages = conversionOutput.TotalPages;
                        byte[] convertedBytes;
                        // The converter's stream is copied into a byte array because the finally
                        // block disposes it; the returned MemoryStream wraps the copy.
                        using (MemoryStream ms = new MemoryStream())
                        {
                            Logger.Trace("conversionOutput.OutputStream.CopyTo(ms);");
                            conversionOutput.OutputStream.CopyTo(ms);
                            Logger.Trace("convertedBytes = ms.ToArray();");
                            convertedBytes = ms.ToArray();
                        }
                        Logger.Trace("convertedFileInfo.FileByteStream = new MemoryStream(convertedBytes);");
                        convertedFileInfo.FileByteStream = new MemoryStream(convertedBytes);
						Logger.Trace($"Fetching File converted successfully (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
					}
					else
					{
						Logger.Error($"Fetching File - Conversion output was NULL (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
						throw new Exception($"Fetching File - Conversion output was NULL (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
					}
                }
                catch (Exception ex)
                {
					Logger.Error($"Fetching File failed during conversion (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
					Logger.Error(ex.ToString());
                    throw;
                }
                finally
                {
                    Logger.Trace("finaly block if (conversionInput.InputFileStream != null)");
                    // Runs on success and failure alike. The input copy and the converter's output
                    // are always disposed here, and only the returned copy survives.
                    if (conversionInput.InputFileStream != null)
                    {
                        conversionInput.InputFileStream.Dispose();
                    }
                    Logger.Trace("finaly block if (conversionInput.InputFileStream != null)");
                    if (conversionOutput != null && conversionOutput.OutputStream != null)
                    {
                        conversionOutput.OutputStream.Dispose();
                    }
                }
            }

	        Logger.Trace($"Fetching File - Success! (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: {request.repository}, Id: {request.EntityId}, PageNum: {request.FrameNbr}");
			return convertedFileInfo;
        }

        /// <summary>
        /// Maps each EHR document to a listing. Provider fields are filled from the encounter's
        /// rendering provider when the document's encounter is in patientEncounters and that
        /// provider is in the cache; otherwise they are empty strings and Guid.Empty. Null or empty
        /// input gives an empty list. For EHR items IcsDateOfService repeats the encounter time.
        /// ToList runs the mapping before the method returns.
        /// </summary>
        private IEnumerable<PatientEclItemListing> GetEclListingsForEhrDocuments(IEnumerable<PatientDocument> patientDocuments, IEnumerable<PatientEncounter> patientEncounters)
        {
            var itemListing = new List<PatientEclItemListing>();
            if (patientDocuments != null && patientDocuments.Any())
            {
                var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                
                itemListing = patientDocuments.Select(doc =>
                {
                    DateTime createTimestamp = doc.CreateTimeStamp;
                    string createTimezoneAbbreviation = string.Empty;
                    DateTime modifyTimestamp = doc.ModifyTimeStamp;
                    string modifyTimeZoneAbbreviation = string.Empty;
                    DateTime? encounterDateTime = doc.EncounterTime;
                    string encounterTimezoneAbbreviation = string.Empty;

                    // A linear search for each document, so the work grows with the number of
                    // documents times the number of encounters.
                    PatientEncounter encounter = patientEncounters.FirstOrDefault(e => e.EncounterId == doc.EncounterId);
                    Provider renderingProvider = null;

                    if (encounter != null && encounter.RenderingProviderId != Guid.Empty)
                    {
                        renderingProvider = ListCache.Lists.Providers.FirstOrDefault(p => p.ProviderId == encounter.RenderingProviderId);
                    }

                    return new PatientEclItemListing
                    {
                        Id = doc.DocumentId,
                        Categories = doc.Categories,
                        CreateTimestamp = createTimestamp,
                        CreateTimeZoneAbbreviation = createTimezoneAbbreviation,
                        ModifyTimestamp = modifyTimestamp,
                        ModifyTimeZoneAbbreviation = modifyTimeZoneAbbreviation,
                        Description = doc.Description,
                        EncounterDateTime = encounterDateTime,
                        EncounterTimeZoneAbbreviation = encounterTimezoneAbbreviation,
                        EncounterId = doc.EncounterId,
                        IcsDateOfService = encounterDateTime,
                        ItemType = DocumentRepository.EHR,
                        ItemTypeDescription = Enum.GetName(typeof(DocumentRepository), DocumentRepository.EHR),
                        RenderingProviderDescription = (renderingProvider != null) ? renderingProvider.Description : string.Empty,
                        RenderingProviderFirstName = (renderingProvider != null) ? renderingProvider.FirstName : string.Empty,
                        RenderingProviderFullName = (renderingProvider != null) ? Formatter.ToFullName(renderingProvider.LastName, renderingProvider.FirstName, renderingProvider.MiddleName) : string.Empty,
                        RenderingProviderId = (renderingProvider != null) ? renderingProvider.ProviderId : Guid.Empty,
                        RenderingProviderLastName = (renderingProvider != null) ? renderingProvider.LastName : string.Empty,
                        RenderingProviderMiddleName = (renderingProvider != null) ? renderingProvider.MiddleName : string.Empty,
                        SaluatoryName = (renderingProvider != null) ? renderingProvider.SalutoryName : string.Empty,
                        Degree = (renderingProvider != null) ? renderingProvider.Degree : string.Empty,
                        TotalPages = doc.TotalPages
                    };
                }).ToList();
                
                database.Dispose();
            }

            return itemListing;
        }

        /// <summary>
        /// Maps ICS documents to listings. The document's own ProviderId takes priority, and the
        /// encounter's rendering provider is used only when that id is empty. Description is always
        /// MasterDescription, while GetEclItemPage prefers the document's own description.
        /// TotalPages comes from PageCount. Null or empty input gives an empty list.
        /// </summary>
        private IEnumerable<PatientEclItemListing> GetEclListingsForIcsDocuments(IEnumerable<PatientIcsDocument> patientDocuments, IEnumerable<PatientEncounter> patientEncounters)
        {
            List<PatientEclItemListing> itemListing = new List<PatientEclItemListing>();
            if (patientDocuments != null && patientDocuments.Any())
            {
                var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                
                itemListing = patientDocuments.Select(doc =>
                {
                    DateTime createTimestamp = doc.CreateTimestamp;
                    string createTimezoneAbbreviation = string.Empty;
                    DateTime modifyTimestamp = doc.ModifyTimestamp;
                    string modifyTimeZoneAbbreviation = string.Empty;
                    DateTime? encounterDateTime = doc.EncounterTime;
                    string encounterTimezoneAbbreviation = string.Empty;

                    Provider renderingProvider = null;

                    // A provider id that is set but missing from the cache leaves the provider
                    // empty; the encounter is not tried in that case.
                    if (doc.ProviderId != Guid.Empty)
                    {
                        renderingProvider = ListCache.Lists.Providers.FirstOrDefault(p => p.ProviderId == doc.ProviderId);
                    }
                    else
                    {
                        PatientEncounter encounter = patientEncounters.FirstOrDefault(e => e.EncounterId == doc.EncounterId);
                        if (encounter != null && encounter.RenderingProviderId != Guid.Empty)
                        {
                            renderingProvider = ListCache.Lists.Providers.FirstOrDefault(p => p.ProviderId == encounter.RenderingProviderId);
                        }
                    }

                    return new PatientEclItemListing
                    {
                        Id = doc.IcsPatientDocumentId,
                        Categories = doc.Categories,
                        CreateTimestamp = createTimestamp,
                        CreateTimeZoneAbbreviation = createTimezoneAbbreviation,
                        ModifyTimestamp = modifyTimestamp,
                        ModifyTimeZoneAbbreviation = modifyTimeZoneAbbreviation,
                        Description = doc.MasterDescription,
                        EncounterDateTime = encounterDateTime,
                        EncounterTimeZoneAbbreviation = encounterTimezoneAbbreviation,
                        EncounterId = doc.EncounterId,
                        IcsDateOfService = doc.IcsDateOfService,
                        ItemType = DocumentRepository.ICS,
                        ItemTypeDescription = Enum.GetName(typeof(DocumentRepository), DocumentRepository.ICS),
                        RenderingProviderDescription = (renderingProvider != null) ? renderingProvider.Description : string.Empty,
                        RenderingProviderFirstName = (renderingProvider != null) ? renderingProvider.FirstName : string.Empty,
                        RenderingProviderFullName = (renderingProvider != null) ? Formatter.ToFullName(renderingProvider.LastName, renderingProvider.FirstName, renderingProvider.MiddleName) : string.Empty,
                        RenderingProviderId = (renderingProvider != null) ? renderingProvider.ProviderId : Guid.Empty,
                        RenderingProviderLastName = (renderingProvider != null) ? renderingProvider.LastName : string.Empty,
                        RenderingProviderMiddleName = (renderingProvider != null) ? renderingProvider.MiddleName : string.Empty,
                        SaluatoryName = (renderingProvider != null) ? renderingProvider.SalutoryName : string.Empty,
                        Degree = (renderingProvider != null) ? renderingProvider.Degree : string.Empty,
                        TotalPages = doc.PageCount
                    };
                }).ToList();

                database.Dispose();
            }
            return itemListing;
        }

        /// <summary>
        /// Maps EHR images to listings with the encounter's rendering provider. A null encounter
        /// list is accepted and simply leaves the provider fields empty. Null or empty input gives
        /// an empty list.
        /// </summary>
        private IEnumerable<PatientEclItemListing> GetEclListingsForEhrImages(IEnumerable<PatientImage> patientImages, IEnumerable<PatientEncounter> patientEncounters)
        {
            List<PatientEclItemListing> itemListing = new List<PatientEclItemListing>();
            if (patientImages != null && patientImages.Any())
            {
                var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

                itemListing = patientImages.Select(img =>
                {
                    DateTime createTimestamp = img.CreateTimestamp;
                    string createTimezoneAbbreviation = string.Empty;
                    DateTime modifyTimestamp = img.ModifyTimestamp;
                    string modifyTimeZoneAbbreviation = string.Empty;
                    DateTime? encounterDateTime = img.EncounterTime;
                    string encounterTimezoneAbbreviation = string.Empty;

                    Provider renderingProvider = null;

                    if (patientEncounters != null)
                    {
                        PatientEncounter encounter = patientEncounters.FirstOrDefault(e => e.EncounterId == img.EncounterId);
                        if (encounter != null && encounter.RenderingProviderId != Guid.Empty)
                        {
                            renderingProvider = ListCache.Lists.Providers.FirstOrDefault(p => p.ProviderId == encounter.RenderingProviderId);
                        }
                    }
                    return new PatientEclItemListing
                    {
                        Id = img.Id,
                        Categories = img.Categories,
                        CreateTimestamp = createTimestamp,
                        CreateTimeZoneAbbreviation = createTimezoneAbbreviation,
                        ModifyTimestamp = modifyTimestamp,
                        ModifyTimeZoneAbbreviation = modifyTimeZoneAbbreviation,
                        Description = img.Description,
                        EncounterDateTime = encounterDateTime,
                        EncounterTimeZoneAbbreviation = encounterTimezoneAbbreviation,
                        EncounterId = img.EncounterId,
                        IcsDateOfService = encounterDateTime,
                        ItemType = DocumentRepository.EHRImage,
                        ItemTypeDescription = Enum.GetName(typeof(DocumentRepository), DocumentRepository.EHRImage),
                        RenderingProviderDescription = (renderingProvider != null) ? renderingProvider.Description : string.Empty,
                        RenderingProviderFirstName = (renderingProvider != null) ? renderingProvider.FirstName : string.Empty,
                        RenderingProviderFullName = (renderingProvider != null) ? Formatter.ToFullName(renderingProvider.LastName, renderingProvider.FirstName, renderingProvider.MiddleName) : string.Empty,
                        RenderingProviderId = (renderingProvider != null) ? renderingProvider.ProviderId : Guid.Empty,
                        RenderingProviderLastName = (renderingProvider != null) ? renderingProvider.LastName : string.Empty,
                        RenderingProviderMiddleName = (renderingProvider != null) ? renderingProvider.MiddleName : string.Empty,
                        SaluatoryName = (renderingProvider != null) ? renderingProvider.SalutoryName : string.Empty,
                        Degree = (renderingProvider != null) ? renderingProvider.Degree : string.Empty,
                        TotalPages = img.TotalPages
                    };
                }).ToList();

                database.Dispose();
            }
            return itemListing;
        }

        /// <summary>
        /// Maps the file format to a TX Text Control stream type, creates the control and loads the
        /// file with XML application fields, so existing fields appear in ApplicationFields.
        /// Returns false for unmapped formats, leaving sType as StreamType.All and the control not
        /// created. Also returns false when Load throws, with sType then holding the mapped type.
        /// The caller passes sType on to SaveDocument.
        /// </summary>
        private bool OpenDocumentTxText(string filePath, FileFormat ngFormat, ServerTextControl txText, out StreamType sType)
        {
            sType = StreamType.All;

            switch (ngFormat)
            {
                case FileFormat.RTF:
                    sType = StreamType.RichTextFormat;
                    break;
                case FileFormat.DOC:
                    sType = StreamType.MSWord;
                    break;
                case FileFormat.XMF:
                    sType = StreamType.WordprocessingML;
                    break;
                case FileFormat.TXF:
                    sType = StreamType.PlainText;
                    break;
                default:
                    return false;
            }

            txText.Create();

            var loadSettings = new LoadSettings
            {
                ApplicationFieldFormat = ApplicationFieldFormat.FormatXML
            };

            try
            {
                txText.Load(filePath, sType, loadSettings);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips one pair of surrounding double quotes. Example: "\"SIGNATURE\"" becomes
        /// SIGNATURE. A lone quote, an empty string, or text quoted on only one side comes back
        /// unchanged.
        /// </summary>
        private static string RemoveQuotes(string value)
        {
            int length = value.Length;
            if (length <= 1 || value[0] != '"' || value[length - 1] != '"') return value;
            return value.Substring(1, length - 2);
        }

        /// <summary>
        /// Builds a REF application field whose visible text is the sign-off string. Its parameters
        /// are NG_MACRO, SIGNATURE and a new GUID, and all but the first are wrapped in double
        /// quotes. The stored second parameter is therefore "\"SIGNATURE\"", which RemoveQuotes
        /// undoes during the prior-signature check. Failures are logged and rethrown as
        /// FaultException.
        /// </summary>
        private static TextField CreateSignatureField(string text)
        {
            try
            {
                var fieldparam = new[]
                {
                    "NG_MACRO",
                    "SIGNATURE",
                    Guid.NewGuid().ToString()
                };

                // Quote each paramater...
                for (int i = 1; i < fieldparam.Length; i++)
                {
                    fieldparam[i] = string.Format("\"{0}\"", fieldparam[i]);
                }

                ApplicationField field = new ApplicationField(ApplicationFieldFormat.FormatXML,
                                                              "REF",
                                                              text,
                                                              fieldparam);

                field.Name = string.Empty;
                return field;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                throw new FaultException("NGTXTextField: CreateGalraNoField() - Could not create GalraNo defined field.");
            }
        }

        /// <summary>
        /// If archiving is on, archives the file's current bytes, then saves the control over the
        /// same path. The stream type becomes RTF, and the stored format is updated to "RTF", when
        /// the source was HED or not RTF and either Save As RTF is on or the text was plain.
        /// Example: a DOC with Save As RTF off saves back as DOC. A TXF always becomes RTF. An RTF
        /// document stays RTF without a format update.
        /// </summary>
        private void SaveDocument(StreamType sType, ServerTextControl txText, string filePath, bool saveAsRtf, bool archive, Guid documentId, bool originalIsHighEdit)
        {
            if (archive)
            {
                // Read before the save, so the archive holds the content as it was before signing.
                // This needs the file still on disk at the path, which the caller closes its
                // stream on first.
                byte[] fileRtf = File.ReadAllBytes(filePath);
                using (var svc = new ProviderApprovalQueueDataAccess { Session = _session })
                {
                    svc.ArchivePreviousDocument(documentId, fileRtf);
                }
            }

            if (originalIsHighEdit || sType != StreamType.RichTextFormat)
            {
                if (saveAsRtf || sType == StreamType.PlainText)
                {
                    sType = StreamType.RichTextFormat;
                    using (var svc = new ProviderApprovalQueueDataAccess())
                    {
                        svc.UpdateDocumentFormat(documentId, "RTF");
                    }
                }
            }

            txText.Save(filePath, sType);
        }

        /// <summary>
        /// Decodes the input stream with FreeImage and writes it as a good-quality JPEG to a
        /// GUID-named file in a TempFiles folder under the application base directory, creating the
        /// folder if needed. Returns that path with TotalPages 1, and the file is left for the
        /// caller to use. Throws FaultException if the folder or path can't be prepared, and
        /// Exception if the stream doesn't decode.
        /// </summary>
        private ConversionOutput ConvertJp2ToJpg(EHRDocumentPageConversionInfo fileInfo)
        {
            string jpgTempFile;

            try
            {
                string tempDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFiles");
                if (!Directory.Exists(tempDirectory))
                {
                    Directory.CreateDirectory(tempDirectory);
                }
                jpgTempFile = Path.Combine(tempDirectory, Guid.NewGuid().ToString());
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                throw new FaultException(ex.Message);
            }

            FIBITMAP dib = new FIBITMAP();

            // If the current image is not empty, unload that image
            if (!dib.IsNull)
            {
                FreeImage.Unload(dib);
            }

            // Load the image and if it loads, save it as JPEG
            dib = FreeImage.LoadFromStream(fileInfo.InputFileStream);
            // A null handle means FreeImage could not decode the stream.
            if (dib.IsNull == true)
            {
                Logger.Error("Loading image failed. Aborting.");
                throw new Exception("Failed to load image!");
            }

            FreeImage.Save(FREE_IMAGE_FORMAT.FIF_JPEG, dib, jpgTempFile, FREE_IMAGE_SAVE_FLAGS.JPEG_QUALITYGOOD);

            // Unloads the current image if we need to...
            if (!dib.IsNull)
            {
                FreeImage.Unload(dib);
            }
            // Unload frees the native bitmap; SetNull then clears the handle.
            dib.SetNull();

            ConversionOutput outputData = new ConversionOutput
            {
                OutputFormat = FileFormat.JPG,
                OutputFilePath = jpgTempFile,
                TotalPages = 1
            };
            
            return outputData;
        }

        /// <summary>
        /// Nothing to release here; each method disposes the objects it opens.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
