/*
 * Serves the provider approval queue for the session user: it returns queue settings and
 * permissions, lists and searches queue items, and accepts, rejects or reassigns items while
 * writing audit entries. Listing calls read from the queue engine. Each returned listing then gets
 * its ViewAllowed flag, provider details and date of birth set in memory. Single-item and batch
 * operations fetch the whole summary again for the provider and pick the item by UniqueId. Accept,
 * reject and reassign each rebuild the operation permission dictionaries from the session user
 * before writing through the data access layer, so a settings object held by a caller does not
 * decide the final write. Batch and single-item paths build signoff information from ECL listings
 * or order results before calling those write methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Ecl;
using GalraNo.Contract.ECL;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.ProviderApprovalQueue;
using GalraNo.Engine.Api.ProviderApprovalQueue;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Cache;
using GalraNo.Core.Logging;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ProviderApprovalQueue;
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.iFX.PermissionSets;
using GalraNo.Engine.Api.Ecl;
using GalraNo.Contract.Api;
using AuditLog = GalraNo.Audit.Client.AuditLog;
using GalraNo.iFX.Formatter;


namespace GalraNo.Manager.Api.ProviderApprovalQueue
{
    /// <summary>
    /// Defines a Provider Approval Queue Manager.
    /// </summary>
    [IntranetServiceBehavior]
    public class ProviderApprovalQueueManager : ServiceBase, IProviderApprovalQueueManager
    {
        /// <summary>
        /// Permission positions checked under the SiteUse token by GetDocumentPermission. The
        /// application that created a document, or a missing document position, decides which one
        /// is used.
        /// </summary>
        private const int IDDMR_DOCUMENTS_ROSETTA = 664;
        private const int IDDMR_DOCUMENTS_RTF = 662;
        private const int IDDMR_DOCUMENTS_UNASSIGNED = 663;
        /// <summary>
        /// Name of the user preference read in GetSettings. The character at index 40 of its string
        /// value decides ShowTestDescription.
        /// </summary>
        private const string PaqSettings = "PAQ Settings";

        #region Constructors and Destructor

        /// <summary>
        /// The Disposed guard means a repeated Dispose call does not reach the base class again.
        /// The attribute states that the operation does not require a transaction scope.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves the Settings
        /// </summary>
        public ProviderApprovalQueueSettings GetSettings()
        {
            // AccessInformation comes from the engine first. Quick comments, custom rules, the
            // test description flag and the permission dictionaries are filled only when access is
            // allowed. A null or denied access therefore returns a settings object with just
            // AccessInformation set and null permission dictionaries, which BatchAccept,
            // BatchReject and RejectPAQItem treat as no permission.
            var providerApprovalQueueSettings = new ProviderApprovalQueueSettings();

            // The engine is opened and disposed before the data access service is created, so the
            // two services are never held at the same time.
            using (IProviderApprovalQueueEngine providerApprovalQueueEngine = CreateService<IProviderApprovalQueueEngine>())
            {
                providerApprovalQueueSettings.AccessInformation = providerApprovalQueueEngine.GetAccessInformation();
            }


            if (providerApprovalQueueSettings.AccessInformation != null && providerApprovalQueueSettings.AccessInformation.AccessAllowed)
            {
                using (IProviderApprovalQueueDataAccess providerApprovalQueueDataAccess = CreateService<IProviderApprovalQueueDataAccess>())
                {

                    // Quick comments and custom rules are both scoped by the session user's
                    // practice and user id.
                    providerApprovalQueueSettings.QuickComments = providerApprovalQueueDataAccess.GetQuickComments(Session.User.PracticeId, Session.User.UserId);

                    IEnumerable<CustomRule> customRules = providerApprovalQueueDataAccess.GetCustomRules(Session.User.PracticeId, Session.User.UserId);
                    // Keeps only rules whose ActionType is None and whose item type is one of the
                    // five listed. For example, a MedicalDocument rule with any other action type,
                    // or a rule for OutsidePatientDocument, is dropped. ToArray evaluates the
                    // filter here rather than on every later read of the settings.
                    providerApprovalQueueSettings.CustomRules = customRules.Where(cr => cr.ActionType == ActionType.None && (cr.ItemType == ItemType.MedicalDocument
                                                                || cr.ItemType == ItemType.ViewableImage || cr.ItemType == ItemType.ICSImage
                                                                || cr.ItemType == ItemType.OrderResult || cr.ItemType == ItemType.LabResult)).ToArray();
                    int testDescriptionCharacters = 0;
                    var paqSettings = PreferenceHelper.GetUserPreference<string>("0", PaqSettings, Session.User.UserId);
                    // The length check of 41 makes sure index 40 exists. A missing or shorter
                    // preference leaves the count at 0. If the character at index 40 is '3', the
                    // count is 3 and ShowTestDescription becomes true; '0' gives false.
                    if (paqSettings != null && paqSettings.Length >= 41)
                        testDescriptionCharacters = Convert.ToInt32(paqSettings[40].ToString());

                    providerApprovalQueueSettings.ShowTestDescription = (testDescriptionCharacters != 0) ? true : false;

                }

                // Runs only inside the access-allowed branch, so a denied user gets no permission
                // dictionaries at all.
                PopulateOperationPermissions(providerApprovalQueueSettings);
            }
            return providerApprovalQueueSettings;
        }

        /// <summary>
        /// Builds the three listing arrays for one provider and item type, then updates each
        /// listing in place in separate passes: view permission, then provider details and
        /// formatted date of birth. When the provider is not in the cache, only the date is
        /// formatted. The result also drives GetQueueItemById and GetQueueItemDetail, so every
        /// single-item operation pays for the full summary and its audit entry.
        /// </summary>
        public QueueItemSummary GetQueueItemSummary(Guid providerId, QueueItemType queueItemType)
        {
            QueueItemSummary providerApprovalQueueItemSummary = null;
            using (IProviderApprovalQueueEngine providerApprovalQueueEngine = CreateService<IProviderApprovalQueueEngine>())
            {

                // Each engine result is converted to an array with ToArray before the engine is
                // disposed, so later passes work on materialised arrays.
                providerApprovalQueueItemSummary = new QueueItemSummary
                {
                    PendingQueueListings = providerApprovalQueueEngine.GetPendingItems(providerId, queueItemType).ToArray(),
                    RejectedQueueListings = providerApprovalQueueEngine.GetRejectedItems(providerId, queueItemType).ToArray(),
                    AbnormalQueueListings = providerApprovalQueueEngine.GetAbnormalItems(providerId, queueItemType).ToArray()
                };
            }

            // Determine ViewAllowed field
            bool imagesViewAllowed = Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, PermPos.EnableImageViewer);
            // Both site-use permissions are read once per call and captured by the lambda.
            // Document permission depends on each listing's position and creator, so it is checked
            // inside the lambda for every listing.
            bool labOrdersViewAllowed = Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, PermPos.EnableAccessToOrdersTab);

            // Item types not named in the switch, such as OrderResult or OutsidePatientDocument,
            // keep whatever ViewAllowed value the engine returned.
            Action<QueueItemListing> permissionSetter = l =>
            {
                switch (l.ItemType)
                {
                    case ItemType.MedicalDocument:
                        l.ViewAllowed = GetDocumentPermission(l.PermPos, l.AppCreatedBy);
                        break;

                    case ItemType.ViewableImage:
                    case ItemType.ICSImage:
                        l.ViewAllowed = imagesViewAllowed;
                        break;

                    case ItemType.LabResult:
                        l.ViewAllowed = labOrdersViewAllowed;
                        break;

                }
            };

            // The same setter runs over all three arrays, so abnormal, rejected and pending
            // listings follow one permission rule.
            providerApprovalQueueItemSummary.PendingQueueListings.Update(permissionSetter);
            providerApprovalQueueItemSummary.RejectedQueueListings.Update(permissionSetter);
            providerApprovalQueueItemSummary.AbnormalQueueListings.Update(permissionSetter);

            // The provider is looked up in the in-memory ListCache. FirstOrDefault gives null for
            // an unknown id, which selects the branch that only formats dates and also skips the
            // audit entry below.
            var provider =
                ListCache.Lists.Providers.Where(p => p.ProviderId == providerId)
                         .FirstOrDefault();

            if (provider != null)
            {
                // Null or empty name parts become string.Empty, so consumers get non-null strings.
                // One ProviderDetails instance is shared by reference across every listing in all
                // three arrays.
                var details = new ProviderDetails
                {
                    Credentials = !string.IsNullOrEmpty(provider.Degree) ? provider.Degree : string.Empty,
                    FirstName = !string.IsNullOrEmpty(provider.FirstName) ? provider.FirstName : string.Empty,
                    LastName = !string.IsNullOrEmpty(provider.LastName) ? provider.LastName : string.Empty,
                    MiddleName = !string.IsNullOrEmpty(provider.MiddleName) ? provider.MiddleName : string.Empty,
                    Prefix = !string.IsNullOrEmpty(provider.SalutoryName) ? provider.SalutoryName : string.Empty
                };

                // Date formatting is folded into the same pass as provider details. The else
                // branch runs the formatting alone, so each listing's date is converted once
                // whichever branch runs. A second conversion would shorten an already formatted
                // ten-character date to empty, because FormatDate accepts only eight characters.
                Action<QueueItemListing> detailSetter = d =>
                {
                    d.ProviderDetails = details;
                    d.PersonDetails.DateOfBirth = this.FormatDate(d.PersonDetails.DateOfBirth);
                };

                providerApprovalQueueItemSummary.PendingQueueListings.Update(detailSetter);
                providerApprovalQueueItemSummary.RejectedQueueListings.Update(detailSetter);
                providerApprovalQueueItemSummary.AbnormalQueueListings.Update(detailSetter);
            }
            else
            {
                Action<QueueItemListing> formatSetter = b =>
                    b.PersonDetails.DateOfBirth = this.FormatDate(b.PersonDetails.DateOfBirth);

                providerApprovalQueueItemSummary.PendingQueueListings.Update(formatSetter);
                providerApprovalQueueItemSummary.RejectedQueueListings.Update(formatSetter);
                providerApprovalQueueItemSummary.AbnormalQueueListings.Update(formatSetter);
            }

            // A queue view is audited only when a session exists and the provider was found in the
            // cache. The provider name is passed last, first, middle.
            if((Session != null) && (provider != null))
                AuditLog.Context[Session.SessionId].Paq.QueueViewed(providerId, Formatter.ToFullName(provider.LastName, provider.FirstName, provider.MiddleName));

            return providerApprovalQueueItemSummary;
        }

        /// <summary>
        /// Runs the engine search, then applies the same permission, provider-detail and date
        /// passes as GetQueueItemSummary to one list. A null or empty result skips all passes and
        /// is returned as it came from the engine.
        /// </summary>
        public List<QueueItemListing> SearchItems(string searchText, Guid providerId, QueueItemType queueItemType)
        {
            List<QueueItemListing> items = null;
            using (IProviderApprovalQueueEngine providerApprovalQueueEngine = CreateService<IProviderApprovalQueueEngine>())
            {                
                items = providerApprovalQueueEngine.SearchItems(searchText, providerId, queueItemType);
            }

            var provider =
                ListCache.Lists.Providers.Where(p => p.ProviderId == providerId)
                         .FirstOrDefault();

            // The permission flags are read only when there is at least one item to update.
            if (items != null && items.Any())
            {
                bool imagesViewAllowed = Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, PermPos.EnableImageViewer);
                bool labOrdersViewAllowed = Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, PermPos.EnableAccessToOrdersTab);

                Action<QueueItemListing> permissionSetter = l =>
                {
                    switch (l.ItemType)
                    {
                        case ItemType.MedicalDocument:
                            l.ViewAllowed = GetDocumentPermission(l.PermPos, l.AppCreatedBy);
                            break;

                        case ItemType.ViewableImage:
                        case ItemType.ICSImage:
                            l.ViewAllowed = imagesViewAllowed;
                            break;

                        case ItemType.LabResult:
                            l.ViewAllowed = labOrdersViewAllowed;
                            break;

                    }
                };
                items.Update(permissionSetter);

                // Here provider details and date formatting are separate passes, so dates are
                // formatted whether or not the provider is cached.
                if (provider != null)
                {
                    var details = new ProviderDetails
                    {
                        Credentials = !string.IsNullOrEmpty(provider.Degree) ? provider.Degree : string.Empty,
                        FirstName = !string.IsNullOrEmpty(provider.FirstName) ? provider.FirstName : string.Empty,
                        LastName = !string.IsNullOrEmpty(provider.LastName) ? provider.LastName : string.Empty,
                        MiddleName = !string.IsNullOrEmpty(provider.MiddleName) ? provider.MiddleName : string.Empty,
                        Prefix = !string.IsNullOrEmpty(provider.SalutoryName) ? provider.SalutoryName : string.Empty
                    };

                    Action<QueueItemListing> detailSetter = d =>
                    {
                        d.ProviderDetails = details;                        
                    };
                    items.Update(detailSetter);
                }

                Action<QueueItemListing> formatSetter = b =>
                 b.PersonDetails.DateOfBirth =
                     this.FormatDate(b.PersonDetails.DateOfBirth);

                items.Update(formatSetter);
            }

            // The audit entry is written even when the search found nothing, as long as the
            // provider is cached.
            if ((Session != null) && (provider != null))
                AuditLog.Context[Session.SessionId].Paq.QueueViewed(providerId, Formatter.ToFullName(provider.LastName, provider.FirstName, provider.MiddleName));

            return items;
        }
        
        /// <summary>
        /// Loads the full summary for the given item type and returns the first listing whose
        /// UniqueId matches. It returns null when listings exist but none match, and a new empty
        /// QueueItemListing when all three arrays are empty.
        /// </summary>
        public QueueItemListing GetQueueItemById(Guid providerId, QueueItemType queueItemType, Guid itemId)
        {
            var result = new QueueItemListing();
            var listItems = new List<QueueItemListing>();
            var queueItemSummary = GetQueueItemSummary(providerId, queueItemType);
            if (queueItemSummary != null)
            {
                // Abnormal listings are concatenated first, then rejected, then pending. If an id
                // appears in more than one array, the abnormal copy is the one FirstOrDefault
                // returns.
                listItems = queueItemSummary.AbnormalQueueListings.Concat(queueItemSummary.RejectedQueueListings).Concat(queueItemSummary.PendingQueueListings).ToList();
            }
            if (listItems.Any())
            {
                result = listItems.Where(z => z.UniqueId == itemId).FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Accepts an document.
        /// </summary>
        /// <param name="signoffInformation">Signoff Information</param>
        public void AcceptDocument(GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation signoffInformation)
        {
            // Permissions are rebuilt from the session user rather than taken from a caller. The
            // check therefore applies again when the call comes through PostAccept, which already
            // checked a settings object.
            var providerApprovalQueueSettings = new ProviderApprovalQueueSettings();
            this.PopulateOperationPermissions(providerApprovalQueueSettings);

            // The call ends after a trace line, with no write and no audit, in three cases: the
            // dictionary is missing (no organisational-group permission), the item type has no
            // key, or its value is false. The caller gets no return value to tell it this
            // happened.
            if (providerApprovalQueueSettings.AcceptAllowed == null || !providerApprovalQueueSettings.AcceptAllowed.ContainsKey(signoffInformation.ItemType)
                                                || !providerApprovalQueueSettings.AcceptAllowed[signoffInformation.ItemType])
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to accept paq item of type {1}", Session.User.UserId, signoffInformation.ItemType));
                return;
            }

            // The name written with the signoff comes from the cached user entry for the session
            // user, formatted last name, first name, middle initial.
            var user = ListCache.Lists.Users.Where(u => u.UserId == Session.User.UserId).SingleOrDefault();
            var userFullName = Formatter.ToFullName(user.LastName, user.FirstName, user.MiddleInitial);
            // Copies the API contract into the data-access contract type, with UserName set from
            // the session user's name. ReassignedProviderId is not copied for accepts.
            var signoffInfo = new  GalraNo.Contract.ProviderApprovalQueue.SignoffInformation
            {
                ItemId = signoffInformation.ItemId,
                ItemType = signoffInformation.ItemType,
                UserName = userFullName,
                ProviderId = signoffInformation.ProviderId,
                PersonId = signoffInformation.PersonId,
                EncounterId = signoffInformation.EncounterId,
                ItemName = signoffInformation.ItemName,
                ItemFile = signoffInformation.ItemFile,
                ItemFormat = signoffInformation.ItemFormat,
                AppCreatedBy = signoffInformation.AppCreatedBy
            };

            // The accept is written before any audit entry. An exception from the write therefore
            // leaves no audit record for this call.
            using (IProviderApprovalQueueDataAccess providerApprovalQueueDataAccess = CreateService<IProviderApprovalQueueDataAccess>())
            {
                providerApprovalQueueDataAccess.AcceptItem(signoffInfo);
            }

            // The audit names the provider held in the session's ApiContext, which is a separate
            // value from signoffInformation.ProviderId. Only the four item types below are
            // audited. The ICS entry also passes ItemId again as its last argument.
            var context = Session.GetContext<ApiContext>();

            if (signoffInformation.ItemType == ItemType.MedicalDocument)
                AuditLog.Context[Session.SessionId].Paq.DocumentAccepted(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName));
            else if (signoffInformation.ItemType == ItemType.ViewableImage)
                AuditLog.Context[Session.SessionId].Paq.ImageAccepted(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName));
            else if (signoffInformation.ItemType == ItemType.ICSImage)
                AuditLog.Context[Session.SessionId].Paq.ICSImageAccepted(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName), signoffInformation.ItemId);
            else if (signoffInformation.ItemType == ItemType.OrderResult)
                AuditLog.Context[Session.SessionId].Paq.OrderAccepted(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName));
        }

        /// <summary>
        /// Rejects an document.
        /// </summary>
        /// <param name="signoffInformation">Signoff Information</param>
        public void RejectDocument(GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation signoffInformation)
        {
            // Follows the same flow as AcceptDocument, but uses the reject dictionary and the
            // RejectItem write. Because RejectAllowed has no OrderResult or LabResult key, rejects
            // of those types stop at the permission check.
            var providerApprovalQueueSettings = new ProviderApprovalQueueSettings();
            this.PopulateOperationPermissions(providerApprovalQueueSettings);

            if (providerApprovalQueueSettings.RejectAllowed == null || !providerApprovalQueueSettings.RejectAllowed.ContainsKey(signoffInformation.ItemType)
                                                || !providerApprovalQueueSettings.RejectAllowed[signoffInformation.ItemType])
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to reject paq item of type {1}", Session.User.UserId, signoffInformation.ItemType));
                return;
            }

            var user = ListCache.Lists.Users.Where(u => u.UserId == Session.User.UserId).SingleOrDefault();
            var userFullName = Formatter.ToFullName(user.LastName, user.FirstName, user.MiddleInitial);
            var signoffInfo = new GalraNo.Contract.ProviderApprovalQueue.SignoffInformation
            {
                ItemId = signoffInformation.ItemId,
                ItemType = signoffInformation.ItemType,
                UserName = userFullName,
                ProviderId = signoffInformation.ProviderId,
                PersonId = signoffInformation.PersonId,
                EncounterId = signoffInformation.EncounterId,
                ItemName = signoffInformation.ItemName,
                ItemFile = signoffInformation.ItemFile,
                ItemFormat = signoffInformation.ItemFormat,
                AppCreatedBy = signoffInformation.AppCreatedBy
            };

            using (IProviderApprovalQueueDataAccess providerApprovalQueueDataAccess = CreateService<IProviderApprovalQueueDataAccess>())
            {
                // Audit entries below cover documents, viewable images and ICS images. A reject of
                // any other permitted type is written without an audit entry.
                providerApprovalQueueDataAccess.RejectItem(signoffInfo);
            }

            var context = Session.GetContext<ApiContext>();

            if (signoffInformation.ItemType == ItemType.MedicalDocument)
                AuditLog.Context[Session.SessionId].Paq.DocumentRejected(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName));
            else if (signoffInformation.ItemType == ItemType.ViewableImage)
                AuditLog.Context[Session.SessionId].Paq.ImageRejected(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName));
            else if (signoffInformation.ItemType == ItemType.ICSImage)
                AuditLog.Context[Session.SessionId].Paq.ICSImageRejected(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName), signoffInformation.ItemId);
        }

        /// <summary>
        /// Reassigns an document.
        /// </summary>
        /// <param name="signoffInformation">Signoff Information</param>
        public void ReassignDocument(GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation signoffInformation)
        {
            // Follows the same flow as AcceptDocument, but uses the reassign dictionary, which
            // includes OrderResult and LabResult keys. It also needs the target provider's id and
            // display name.
            var providerApprovalQueueSettings = new ProviderApprovalQueueSettings();
            this.PopulateOperationPermissions(providerApprovalQueueSettings);

            if (providerApprovalQueueSettings.ReassignAllowed == null || !providerApprovalQueueSettings.ReassignAllowed.ContainsKey(signoffInformation.ItemType)
                                                || !providerApprovalQueueSettings.ReassignAllowed[signoffInformation.ItemType])
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to reassign paq item of type {1}", Session.User.UserId, signoffInformation.ItemType));
                return;
            }

            var user = ListCache.Lists.Users.Where(u => u.UserId == Session.User.UserId).SingleOrDefault();
            var userFullName = Formatter.ToFullName(user.LastName, user.FirstName, user.MiddleInitial);
            // The target provider is looked up in the cache by ReassignedProviderId. Its display
            // name is the formatted full name, a space and the degree, so an empty degree leaves a
            // trailing space that is stored as ReassignedToProviderName.
            var reassignedProvider = ListCache.Lists.Providers.Where(p => p.ProviderId == signoffInformation.ReassignedProviderId).SingleOrDefault();
            var reassignedProviderFullName = Formatter.ToFullName(reassignedProvider.LastName, reassignedProvider.FirstName, reassignedProvider.MiddleName) + " " + reassignedProvider.Degree;
            var signoffInfo = new GalraNo.Contract.ProviderApprovalQueue.SignoffInformation
            {
                ItemId = signoffInformation.ItemId,
                ItemType = signoffInformation.ItemType,
                UserName = userFullName,
                ProviderId = signoffInformation.ProviderId,
                PersonId = signoffInformation.PersonId,
                ReassignedProviderId = signoffInformation.ReassignedProviderId,
                ReassignedToProviderName = reassignedProviderFullName,
                EncounterId = signoffInformation.EncounterId,
                ItemName = signoffInformation.ItemName,
                ItemFile = signoffInformation.ItemFile,
                ItemFormat = signoffInformation.ItemFormat,
                AppCreatedBy = signoffInformation.AppCreatedBy
            };

            using (IProviderApprovalQueueDataAccess providerApprovalQueueDataAccess = CreateService<IProviderApprovalQueueDataAccess>())
            {
                providerApprovalQueueDataAccess.ReassignItem(signoffInfo);
            }

            var context = Session.GetContext<ApiContext>();

            // Reassignments are audited for documents, viewable images and ICS images only. Order
            // and lab reassignments are written without an audit entry.
            if (signoffInformation.ItemType == ItemType.MedicalDocument)
                AuditLog.Context[Session.SessionId].Paq.DocumentReassigned(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName));
            else if (signoffInformation.ItemType == ItemType.ViewableImage)
                AuditLog.Context[Session.SessionId].Paq.ImageReassigned(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName));
            else if (signoffInformation.ItemType == ItemType.ICSImage)
                AuditLog.Context[Session.SessionId].Paq.ICSImageReassigned(signoffInformation.PersonId, userFullName, signoffInformation.ItemId, context.Provider.ProviderId, Formatter.ToFullName(context.Provider.LastName, context.Provider.FirstName, context.Provider.MiddleName), signoffInformation.ItemId);
        }

        /// <summary>
        /// Gets signoff comments for the paq item
        /// </summary>
        /// <param name="queueItemId">Denotes the paq item for whose signoff comments, need to be retrieved</param>
        /// <returns>Collection of signoff comments</returns>
        public IEnumerable<GalraNo.Contract.ProviderApprovalQueue.SignOffComment> GetSignoffComments(Guid queueItemId)
        {
            // Comments are read for one queue item and returned after the data access is disposed.
            // RejectPAQItem and RejectItem call Any and FirstOrDefault on this result later.
            IEnumerable<GalraNo.Contract.ProviderApprovalQueue.SignOffComment> signOffComments;
            using (IProviderApprovalQueueDataAccess providerApprovalQueueDataAccess = CreateService<IProviderApprovalQueueDataAccess>())
            {
                signOffComments = providerApprovalQueueDataAccess.GetSignoffComments(queueItemId);
            }
            return signOffComments;
        }

        /// <summary>
        /// Add signoff comments for the paq item
        /// </summary>
        /// <param name="itemId">Id of the paq item</param>
        /// <param name="mobileSignOffComment">comments for paq item</param>
        /// <returns>0 upon success</returns>
        public int AddSignOffComment(Guid itemId, GalraNo.Contract.Api.ProviderApprovalQueue.SignOffComment mobileSignOffComment, ItemType itemType)
        {
            // Single requires the session user to appear exactly once in the cached user list.
            // Otherwise it throws, and the exception reaches the caller.
            var user = ListCache.Lists.Users.Where(u => u.UserId == Session.User.UserId).Single();
            var userFullName = Formatter.ToFullName(user.LastName, user.FirstName, user.MiddleInitial);
            // For lab results the length limit applies to the raw comment text only.
            var noteText = mobileSignOffComment.NoteText;
            int textLength = mobileSignOffComment.NoteText.Length;
            // For other types, the text is measured as it would look with a header line: user
            // name, tab, local time as MM/dd/yyyy hh:mm tt, a literal label, CRLF, then the text.
            // That length is added to NoteTextLength, which RejectPAQItem fills from the first
            // existing comment. For example, 3900 existing plus a 120-character formatted comment
            // gives 4020, which is refused.
            if (itemType != ItemType.LabResult)
            {
                noteText = string.Format("{0}\t{1} {2}\r\n{3}", userFullName, DateTime.Now.ToString("MM/dd/yyyy hh:mm tt"), "TMZ", mobileSignOffComment.NoteText);
                textLength = mobileSignOffComment.NoteTextLength + noteText.Length;
            }

            // Any total of 4000 or more returns 3999 instead of 0. RejectPAQItem treats a non-zero
            // status as failure and skips the reject.
            if ((textLength) >= 4000)
            {
                return 3999;
            }

            // The header built above is used only for the length check. The stored comment carries
            // the caller's NoteText, the ApiContext provider id and a false DelegateIndicator.
            var signOffComment = new GalraNo.Contract.ProviderApprovalQueue.SignOffComment
            {
                AuthorName = userFullName,
                DelegateIndicator = false,
                NoteText = mobileSignOffComment.NoteText,
                ProviderId = Session.GetContext<ApiContext>().ProviderId
            };

            using (IProviderApprovalQueueDataAccess providerApprovalQueueDataAccess = CreateService<IProviderApprovalQueueDataAccess>())
            {
                providerApprovalQueueDataAccess.AddSignOffComment(itemId, signOffComment, itemType);
            }
            // 0 means the comment was handed to the data access layer.
            return 0;
        }

        /// <summary>
        /// Gets the reassignment users.
        /// </summary>
        public IEnumerable<ReassignmentUser> GetReassignmentUsers()
        {
            // Joins cached providers to their practice links and keeps those in the session user's
            // practice that are attending, enabled for the queue and not deleted on either side.
            // Results are sorted by last, first and middle name. A provider with more than one
            // matching link appears once per link. DisplayName is the full name plus the degree,
            // trimmed so an empty degree leaves no trailing space.
            return
                (from p in ListCache.Lists.Providers
                 join pp in ListCache.Lists.ProviderPractices on p.ProviderId equals pp.ProviderId                 
                 where pp.PracticeId == Session.User.PracticeId
                       && pp.AttendingIndicator == true
                       && pp.EnablePaqIndicator == true
                       && pp.DeleteIndicator == false
                       && p.DeleteInd == false
                 orderby p.LastName, p.FirstName, p.MiddleName
                 select new { pm = p, pp = pp }).Select(b => new ReassignmentUser
                 {
                     ProviderId = b.pm.ProviderId,
                     DisplayName =
                         (Formatter.ToFullName(b.pm.LastName, b.pm.FirstName, b.pm.MiddleName) + " " + b.pm.Degree).Trim()
                 }).ToArray();
        }

        /// <summary>
        /// Gets Document permission based on Permission Position Id
        /// </summary>
        /// <param name="docPermPos">DocPermPos from iPartDocs table</param>
        /// <param name="appName">Application the scan was created in</param>
        /// <returns></returns>
        public bool GetDocumentPermission(int docPermPos, string appName)
        {
            // The application name takes precedence over the document's position: ROSETTA checks
            // one site-use permission, and FILEMON or DOCMON checks another, compared
            // case-insensitively. A null name never matches, because string.Compare with a null
            // first argument is not 0. Otherwise a position of zero or less checks the unassigned
            // site-use permission, and a positive position is checked as a Report token. For
            // example, position 17 with a null name asks for Report permission 17.
            if (!string.IsNullOrEmpty(appName))
            {
                appName = appName.ToUpper();
            }
            if (string.Compare(appName, "ROSETTA", true) == 0)
            {
                return Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, IDDMR_DOCUMENTS_ROSETTA);
            }

            else if ((string.Compare(appName, "FILEMON", true) == 0) || (string.Compare(appName, "DOCMON", true) == 0))
            {
                return Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, IDDMR_DOCUMENTS_RTF);
            }

            else if (docPermPos <= 0)
            {
                return Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.SiteUse, IDDMR_DOCUMENTS_UNASSIGNED);
            }

            else
            {
                return Session.User.HasPermission(GalraNo.iFX.PermissionSets.PermissionType.Feature, GalraNo.iFX.PermissionSets.PermissionTokenType.Report, docPermPos);
            }
        }

        /// <summary>
        /// Accepts a bulk list of PAQ items
        /// </summary>
        /// <param name="providerId">denotes the signoff provider id</param>
        /// <param name="itemIds">list of items to be accepted</param>
        public IEnumerable<CustomStatus> BatchAccept(Guid providerId, List<Guid> itemIds)
        {
            // Settings are loaded once through GetSettings and reused for every id. AcceptPAQItem
            // catches each item's exception, so the remaining ids still run. Statuses are added in
            // the order of itemIds. Each id also triggers a full summary fetch and queue-view
            // audit through GetQueueItemDetail.
            ProviderApprovalQueueSettings providerApprovalQueueSettings = GetSettings();
            List<CustomStatus> status = new List<CustomStatus>();
            CustomStatus itemStatus = null;
            foreach (var id in itemIds)
            {
                itemStatus = AcceptPAQItem(providerId, id, providerApprovalQueueSettings);
                if (itemStatus != null)
                {
                    status.Add(itemStatus);
                }
            }
            return status;
        }


        /// <summary>
        /// Rejects a bulk list of PAQ items
        /// </summary>
        /// <param name="providerId">denotes the signoff provider id</param>
        /// <param name="itemIds">list of items to be rejected</param>
        public IEnumerable<CustomStatus> BatchReject(Guid providerId, List<Guid> itemIds)
        {
            // Works the same way as BatchAccept, but each id goes through RejectItem. No comment
            // is added here, so only items that already have a signoff comment can succeed.
            ProviderApprovalQueueSettings providerApprovalQueueSettings = GetSettings();
            List<CustomStatus> status = new List<CustomStatus>();
            CustomStatus itemStatus = null;
            foreach (var id in itemIds)
            {
                itemStatus = RejectItem(providerId, id, providerApprovalQueueSettings);
                if (itemStatus != null)
                {
                    status.Add(itemStatus);
                }
            }
            return status;
        }

        /// <summary>
        /// API to Reject an item from the PAQ
        /// </summary>
        /// <param name="providerId">denotes the signoff provider id</param>
        /// <param name="itemId">Item id of the PAQ item</param>
        /// <param name="comments">Comments for reject</param>
        /// <returns>Success or failure</returns>
        public bool RejectPAQItem(Guid providerId, Guid itemId, string comments)
        {
            // Returns true only when the item is found, viewable, rejectable and not a lab result,
            // and has a comment. With empty comments, an existing signoff comment is required:
            // status is 0 if any exist, otherwise -1. With comments, the new comment is saved
            // before the reject. A lab result with comments gets the comment saved but is not
            // rejected, and the method returns false.
            bool result = false;
            int status = -1;
            ProviderApprovalQueueSettings providerApprovalQueueSettings = GetSettings();
            // Settings from GetSettings leave RejectAllowed null when access is denied, which
            // makes rejectAllowed false below.
            QueueItemListing queueItemListing = GetQueueItemDetail(providerId, itemId);

            if (queueItemListing != null)
            {
                bool rejectAllowed = (providerApprovalQueueSettings.RejectAllowed != null) && providerApprovalQueueSettings.RejectAllowed.ContainsKey(queueItemListing.ItemType)
                        && providerApprovalQueueSettings.RejectAllowed[queueItemListing.ItemType];
                if (queueItemListing.ViewAllowed)
                {
                    if (rejectAllowed)
                    {
                        IEnumerable<GalraNo.Contract.ProviderApprovalQueue.SignOffComment> signOffComments = GetSignoffComments(itemId);
                        if (string.IsNullOrEmpty(comments))
                        {
                            status = signOffComments.Any() ? 0 : -1;
                        }
                        else
                        {
                            // The first existing comment's NoteTextLength becomes the base length
                            // for AddSignOffComment's limit, or 0 when the item has no comments.
                            // For example, a base of 3950 plus a formatted comment of 60 reaches
                            // 4010, so 3999 comes back and the item is not rejected.
                            int noteTextLength = signOffComments.Any() ? signOffComments.FirstOrDefault().NoteTextLength : 0;
                            GalraNo.Contract.Api.ProviderApprovalQueue.SignOffComment mobileSignOffComment = new GalraNo.Contract.Api.ProviderApprovalQueue.SignOffComment
                            {
                                NoteText = comments,
                                NoteTextLength = noteTextLength
                            };
                            status = this.AddSignOffComment(itemId, mobileSignOffComment, queueItemListing.ItemType);

                        }
                        // Only a status of exactly 0, from existing comments or from a saved new
                        // comment, leads to the reject.
                        if (status == 0 && queueItemListing.ItemType != ItemType.LabResult)
                        {
                            var signoffInformation = CreateSignoffInformation(queueItemListing);

                            // RejectDocument checks permissions again from the session user and
                            // can still return without writing. The result is set to true either
                            // way.
                            this.RejectDocument(signoffInformation);

                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Accept a PAQ item
        /// </summary>
        /// <param name="providerId">Denotes the provider id, for which the paq item needs to be accepted</param>
        /// <param name="itemId">Id of the PAQ item, to be accepted</param>
        /// <param name="providerApprovalQueueSettings">Denotes the provider approval queue settings </param>
        /// <returns>Item status, indicating whether signoff was successful for the paq item</returns>
        private CustomStatus AcceptPAQItem(Guid providerId, Guid itemId, ProviderApprovalQueueSettings providerApprovalQueueSettings)
        {
            // The status is created at the start of the try block, so any later exception,
            // including from ECL lookups, annotation or writes, becomes a Failed status carrying
            // the exception message instead of stopping the batch.
            CustomStatus customStatus = null;
            try
            {
                customStatus = new CustomStatus();
                customStatus.UniqueId = itemId;

                QueueItemListing queueItemListing = GetQueueItemDetail(providerId, itemId);
                if (queueItemListing != null)
                {
                    bool acceptAllowed = (providerApprovalQueueSettings.AcceptAllowed != null) && providerApprovalQueueSettings.AcceptAllowed.ContainsKey(queueItemListing.ItemType)
                                && providerApprovalQueueSettings.AcceptAllowed[queueItemListing.ItemType];
                    // Both the listing's view flag and accept permission are required. A settings
                    // object whose AcceptAllowed is null, as GetSettings returns when access is
                    // denied, fails here.
                    if (queueItemListing.ViewAllowed && acceptAllowed != false)
                    {

                        // Medical documents get their signature annotation here, signed as the
                        // listing's signoff provider. Image types are annotated inside PostAccept,
                        // and other types get no annotation.
                        if (queueItemListing.ItemType == ItemType.MedicalDocument)
                        {
                            using (EclEngine eclEngine = new EclEngine(Session))
                            {
                                eclEngine.CreateEhrDocumentSignatureAnnotation(queueItemListing.SignoffProviderId, queueItemListing.UniqueId);
                            }
                        }

                        PostAccept(queueItemListing, providerApprovalQueueSettings);
                        customStatus.ItemStatus = "Success";
                    }
                    else
                    {
                        customStatus.Reason = "User not authorize to View/Accept item";
                        customStatus.ItemStatus = "Failed";
                    }
                }
                else
                {
                    customStatus.Reason = "Item not found";
                    customStatus.ItemStatus = "Failed";
                }
            }
            catch (Exception exception)
            {
                customStatus.Reason = exception.Message;
                customStatus.ItemStatus = "Failed";
            }
            return customStatus;
        }

        /// <summary>
        /// Post accept step
        /// </summary>
        /// <param name="queueItemListing">queue item which has been accepted </param>
        private void PostAccept(GalraNo.Contract.Api.ProviderApprovalQueue.QueueItemListing queueItemListing, ProviderApprovalQueueSettings settings)
        {
            // Signoff information is built before annotating, so its ECL or order lookups run
            // first. An annotation exception goes through the rethrow to AcceptPAQItem, and
            // AcceptDocument is not reached.
            var signoffInformation = CreateSignoffInformation(queueItemListing);
            try
            {
                AnnotateImages(queueItemListing);
            }
            catch (Exception)
            {
                throw;
            }
            this.AcceptDocument(signoffInformation);
        }

        /// <summary>
        /// Reject a PAQ item
        /// </summary>
        /// <param name="providerId">Denotes the provider id, for which the PAQ item needs to be rejected</param>
        /// <param name="itemId">Id of the PAQ item, to be rejected</param>
        /// <param name="providerApprovalQueueSettings">Denotes the provider approval queue settings </param>
        /// <returns>Item status, indicating whether signoff was successful for the paq item</returns>
        private CustomStatus RejectItem(Guid providerId, Guid itemId, ProviderApprovalQueueSettings providerApprovalQueueSettings)
        {
            CustomStatus customStatus = null;
            try
            {
                customStatus = new CustomStatus();
                customStatus.UniqueId = itemId;

                // Looks the item up across all item types for the provider, as AcceptPAQItem does.
                QueueItemListing queueItemListing = GetQueueItemDetail(providerId, itemId);
                if (queueItemListing != null)
                {
                    bool rejectAllowed = (providerApprovalQueueSettings.RejectAllowed != null) && providerApprovalQueueSettings.RejectAllowed.ContainsKey(queueItemListing.ItemType)
                                && providerApprovalQueueSettings.RejectAllowed[queueItemListing.ItemType];
                    if (queueItemListing.ViewAllowed && rejectAllowed != false)
                    {
                        IEnumerable<GalraNo.Contract.ProviderApprovalQueue.SignOffComment> signOffComments = GetSignoffComments(itemId);
                        // Batch reject does not add comments. An item needs an existing signoff
                        // comment, and lab results fail here with the same missing-comment reason
                        // even when comments exist.
                        if (queueItemListing.ItemType != ItemType.LabResult && signOffComments.Any())
                        {
                            var signoffInformation = CreateSignoffInformation(queueItemListing);

                            // As in RejectPAQItem, RejectDocument checks permissions again. A
                            // quiet return there still leaves the status marked Success.
                            this.RejectDocument(signoffInformation);

                            customStatus.ItemStatus = "Success";

                        }
                        else
                        {
                            customStatus.Reason = "Signoff comment is missing";
                            customStatus.ItemStatus = "Failed";
                        }
                    }
                    else
                    {
                        customStatus.Reason = "User not authorize to View/Reject item";
                        customStatus.ItemStatus = "Failed";
                    }
                }
                else
                {
                    customStatus.Reason = "Item not found";
                    customStatus.ItemStatus = "Failed";
                }
            }
            catch (Exception exception)
            {
                customStatus.Reason = exception.Message;
                customStatus.ItemStatus = "Failed";
            }
            return customStatus;
        }

        /// <summary>
        /// Gets the PAQ item detail
        /// </summary>
        /// <param name="providerId">Id of the provider</param>
        /// <param name="itemId">Id of the PAQ item</param>
        /// <returns>QueueItemListing object containing the paq item detail</returns>
        private QueueItemListing GetQueueItemDetail(Guid providerId, Guid itemId)
        {
            // Fetches the summary across all item types and returns the first listing whose
            // UniqueId matches, checking abnormal, then rejected, then pending, or returns null.
            // The returned listing already carries ViewAllowed from GetQueueItemSummary, which
            // callers use as their view check.
            IList<GalraNo.Contract.Api.ProviderApprovalQueue.QueueItemListing> listItems = new List<GalraNo.Contract.Api.ProviderApprovalQueue.QueueItemListing>();
            GalraNo.Contract.Api.ProviderApprovalQueue.QueueItemListing item = null;
            var queueItemlisting = GetQueueItemSummary(providerId, QueueItemType.All);
            if (queueItemlisting != null)
            {
                listItems = queueItemlisting.AbnormalQueueListings.Concat(queueItemlisting.RejectedQueueListings).Concat(queueItemlisting.PendingQueueListings).ToList();

            }
            if (listItems != null)
            {
                item = listItems.Where(q => q.UniqueId == itemId).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// Creates a Signoff Information.
        /// </summary>
        /// <param name="queueItemListing">The queue item listing.</param>
        /// <returns></returns>
        private GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation CreateSignoffInformation(QueueItemListing queueItemListing)
        {
            // Starts from the listing's ids and type. For four item types it then overwrites
            // ItemId and fills encounter, file, name, format and creator from a second source: the
            // ECL listing in the EHR, EHR image or ICS repository, or the order's first reported
            // panel. Any other type keeps only the four base fields.
            var signoffInformation = PopulateSignoffInformation(queueItemListing);
            switch (queueItemListing.ItemType)
            {
                case ItemType.MedicalDocument:
                    {
                        var documentItem = GetPatientEhrDocumentEclListing(queueItemListing.PersonId, queueItemListing.UniqueId);
                        this.PopulateSignoffInformation(documentItem, queueItemListing, signoffInformation);
                        break;
                    }
                case ItemType.ViewableImage:
                    {
                        var imageItem = GetPatientEhrImageEclListing(queueItemListing.PersonId, queueItemListing.UniqueId);
                        this.PopulateSignoffInformation(imageItem, queueItemListing, signoffInformation);
                        break;
                    }
                case ItemType.ICSImage:
                    {
                        var imageItem = GetPatientIcsEclListing(queueItemListing.PersonId, queueItemListing.UniqueId);
                        this.PopulateSignoffInformation(imageItem, queueItemListing, signoffInformation);
                        break;
                    }
                case ItemType.LabResult:
                    {
                        // Only the first reported panel of the order supplies the signoff fields.
                        var labItem = GetOrderResults(queueItemListing.PersonId, queueItemListing.UniqueId).FirstOrDefault();
                        PopulateSignoffInformation(labItem, signoffInformation);
                        break;
                    }
            }
            
            return signoffInformation;
        }

        /// <summary>
        /// Populates the SignoffInformation.
        /// </summary>
        /// <param name="queueItemListing">The queue item listing.</param>
        /// <returns></returns>
        private static GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation PopulateSignoffInformation(QueueItemListing queueItemListing)
        {
            // ProviderId takes the listing's signoff provider, not the provider the queue was
            // requested for.
            var signoffInformation = new GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation
            {
                ItemId = queueItemListing.UniqueId,
                ProviderId = queueItemListing.SignoffProviderId,
                PersonId = queueItemListing.PersonId,
                ItemType = queueItemListing.ItemType
            };

            return signoffInformation;
        }

        /// <summary>
        /// Populates the SignoffInformation.
        /// </summary>
        /// <param name="labItem">The lab item.</param>
        /// <param name="signoffInformation">The signoff information.</param>
        private static void PopulateSignoffInformation(GalraNo.Contract.ClinicalChart.ReportedPanel labItem, GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation signoffInformation)
        {
            // ItemId becomes the panel's OrderID. ItemFile holds the abnormal flag index converted
            // with Convert.ToString, so an index of 2 gives "2". ItemFormat is the literal "Lab",
            // and a null description becomes empty.
            signoffInformation.ItemId = labItem.OrderID;
            signoffInformation.EncounterId = labItem.EncounterId;
            signoffInformation.ItemFile = Convert.ToString(labItem.AbnormalFlagIndex);
            signoffInformation.ItemName = labItem.Description ?? string.Empty;
            signoffInformation.ItemFormat = "Lab";
            signoffInformation.AppCreatedBy = string.Empty;
        }

        /// <summary>
        /// Populates the SignoffInformation.
        /// </summary>
        /// <param name="documentItem">The document item.</param>
        /// <param name="signoffInformation">The signoff information.</param>
        private void PopulateSignoffInformation(PatientEclItemListing documentItem, GalraNo.Contract.Api.ProviderApprovalQueue.QueueItemListing queueItemListing, GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation signoffInformation)
        {
            // ItemId comes from the ECL listing. Both ItemFile and ItemName take the queue
            // listing's ItemFile, with null mapped to empty. AppCreatedBy is the session's product
            // id as text, not the listing's AppCreatedBy.
            signoffInformation.ItemId = documentItem.Id;
            signoffInformation.EncounterId = documentItem.EncounterId;
            signoffInformation.ItemFile = queueItemListing.ItemFile ?? string.Empty;
            signoffInformation.ItemName = queueItemListing.ItemFile ?? string.Empty;
            signoffInformation.ItemFormat = queueItemListing.Format ?? string.Empty;

            signoffInformation.AppCreatedBy = Session.ProductId.ToString();
        }

        /// <summary>
        /// Creates the signature annotation for image items
        /// </summary>
        /// <param name="queueItemListing">The queue item listing.</param>
        private void AnnotateImages(GalraNo.Contract.Api.ProviderApprovalQueue.QueueItemListing queueItemListing)
        {
            // Only viewable and ICS images are annotated here. The two helpers take the item and
            // provider ids in different orders, matching the engine methods they call.
            switch (queueItemListing.ItemType)
            {
                case ItemType.ViewableImage:
                    {
                        CreateEmrImageSignatureAnnotation(queueItemListing.PersonId, queueItemListing.SignoffProviderId, queueItemListing.UniqueId);
                    }
                    break;
                case ItemType.ICSImage:
                    {
                        CreateIcsImageSignatureAnnotation(queueItemListing.PersonId, queueItemListing.UniqueId, queueItemListing.SignoffProviderId);
                    }
                    break;
            }

        }

        /// <summary>
        /// Creates a Image Signature Annotation.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="itemId">The item id.</param>
        private void CreateEmrImageSignatureAnnotation(Guid personId, Guid signoffProviderId, Guid itemId)
        {
            // Each helper opens its own EclEngine on the session and disposes it after one call.
            using (EclEngine eclEngine = new EclEngine(Session))
            {
                eclEngine.CreateEmrImageSignatureAnnotation(personId, signoffProviderId, itemId);
            }
        }

        /// <summary>
        /// Creates ICS Image Signature Annotation.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="itemId">The item id.</param>
        private void CreateIcsImageSignatureAnnotation(Guid personId, Guid itemId, Guid signoffProviderId)
        {
            using (EclEngine eclEngine = new EclEngine(Session))
            {
                eclEngine.CreateIcsImageSignatureAnnotation(personId, itemId, signoffProviderId);
            }
        }

        /// <summary>
        /// Gets the Patient EHR Document ECL Listing.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="itemId">The item id.</param>
        /// <returns></returns>
        private PatientEclItemListing GetPatientEhrDocumentEclListing(Guid personId, Guid itemId)
        {
            PatientEclItemListing patientEclItemListing;
            using (EclEngine eclEngine = new EclEngine(Session))
            {
                // The three listing helpers differ only in the repository passed: EHR for
                // documents, EHRImage for viewable images and ICS for ICS images.
                patientEclItemListing = eclEngine.GetPatientEclItemListing(personId, DocumentRepository.EHR, itemId);
            }
            return patientEclItemListing;
        }

        /// <summary>
        /// Gets the Patient EHR Image ECL Listing.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="itemId">The item id.</param>
        /// <returns></returns>
        private PatientEclItemListing GetPatientEhrImageEclListing(Guid personId, Guid itemId)
        {
            PatientEclItemListing patientEclItemListing;
            using (EclEngine eclEngine = new EclEngine(Session))
            {
                patientEclItemListing = eclEngine.GetPatientEclItemListing(personId, DocumentRepository.EHRImage, itemId);
            }
            return patientEclItemListing;
        }

        /// <summary>
        /// Gets the Patient ICS ECL Listing.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="itemId">The item id.</param>
        /// <returns></returns>
        private PatientEclItemListing GetPatientIcsEclListing(Guid personId, Guid itemId)
        {
            PatientEclItemListing patientEclItemListing;
            using (EclEngine eclEngine = new EclEngine(Session))
            {
                patientEclItemListing = eclEngine.GetPatientEclItemListing(personId, DocumentRepository.ICS, itemId);
            }
            return patientEclItemListing;
        }

        /// <summary>
        /// Gets the order results 
        /// </summary>
        /// <param name="itemId">The order id.</param>
        /// <returns></returns>
        private IEnumerable<ReportedPanel> GetOrderResults(Guid providerId, Guid itemId)
        {
            IEnumerable<ReportedPanel> labResults = null;

            // Results for the order id are loaded through the patient result data access, with the
            // second argument set to true. The enumerable is returned after that service is
            // disposed.
            using (IPatientResultDataAccess patientResultDataAccess = CreateService<IPatientResultDataAccess>())
            {
                labResults = patientResultDataAccess.GetOrderResults(itemId, true);
            }

            return labResults;
        }

        /// <summary>
        /// Provider Approval Queue Mobile operation permissions
        /// </summary>
        /// <param name="providerApprovalQueueSettings"></param>
        private void PopulateOperationPermissions(ProviderApprovalQueueSettings providerApprovalQueueSettings)
        {
            // Nothing is assigned unless the user holds the organisational-group queue permission,
            // so all three dictionaries stay as they were, which is null on a new settings object.
            // Each dictionary maps an item type to one permission check.
            bool queueItemsOgAllowed = Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.ProviderApprovalQueue);
            if (queueItemsOgAllowed)
            {
                // OrderResult and LabResult share the same accept permission, and the reassign
                // dictionary below does the same.
                providerApprovalQueueSettings.AcceptAllowed = new Dictionary<ItemType, bool> 
                {
                    {ItemType.MedicalDocument, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqAcceptHealthRecordDocs)},
                    {ItemType.OutsidePatientDocument, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqAcceptOutsidePatientDocs)},
                    {ItemType.ICSImage, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqAcceptICSImages)},
                    {ItemType.ViewableImage, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqAcceptPatientImages)},
                    {ItemType.ProviderAttestations, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqAcceptPatientAttestations)},
                    {ItemType.OrderResult, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqAcceptOrders)},
                    {ItemType.LabResult, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqAcceptOrders)},
                };
                providerApprovalQueueSettings.ReassignAllowed = new Dictionary<ItemType, bool> 
                {
                    {ItemType.MedicalDocument, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqReassignHealthRecordDocs)},
                    {ItemType.OutsidePatientDocument, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqReassignOutsidePatientDocs)},
                    {ItemType.ICSImage, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqReassignICSImages)},
                    {ItemType.ViewableImage, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqReassignPatientImages)},
                    {ItemType.ProviderAttestations, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqReassignPatientAttestations)},
                    {ItemType.OrderResult, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqReassignOrders)},
                    {ItemType.LabResult, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqReassignOrders)},
                };
                // RejectAllowed has no OrderResult or LabResult key. ContainsKey checks elsewhere
                // therefore treat rejects of those types as not allowed.
                providerApprovalQueueSettings.RejectAllowed = new Dictionary<ItemType, bool> 
                {
                    {ItemType.MedicalDocument, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqRejectHealthRecordDocs)},
                    {ItemType.OutsidePatientDocument, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqRejectOutsidePatientDocs)},
                    {ItemType.ICSImage, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqRejectICSImages)},
                    {ItemType.ViewableImage, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqRejectPatientImages)},
                    {ItemType.ProviderAttestations, Session.User.HasPermission(PermissionType.OrganisationalGroup, PermissionTokenType.NA, PermPos.PaqRejectPatientAttestations)},
                };
            }
        }

        /// <summary>
        /// Rearranges an eight-character string by position into characters 4–5, then 6–7, then
        /// 0–3, separated by slashes. For example, "19840307" becomes "03/07/1984". Null, empty,
        /// whitespace-only or any length other than 8 gives string.Empty, and the characters
        /// themselves are not checked.
        /// </summary>
        private string FormatDate(string cleanDate)
        {
            if (string.IsNullOrEmpty(cleanDate))
            {
                return string.Empty;
            }
            var formattedDate = string.Empty;
            if (!string.IsNullOrWhiteSpace(cleanDate) && cleanDate.Length == 8)
            {
                formattedDate = cleanDate.Substring(4, 2) + "/" + cleanDate.Substring(6, 2) + "/" + cleanDate.Substring(0, 4);
            }
            return formattedDate;
        }

        #endregion Private Methods
    }
}
