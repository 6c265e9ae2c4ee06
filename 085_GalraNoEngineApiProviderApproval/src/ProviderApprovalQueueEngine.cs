/*
 * Builds provider approval queue listings for the user, enterprise and practice held in the
 * current session. GetAccessInformation checks the system preference and the user's cached
 * provider link, and a listing method whose check fails returns an empty result (SearchItems
 * returns null). When access is allowed, queue rows come from IProviderApprovalQueueDataAccess by
 * status flag and are narrowed by item type. Each row becomes a QueueItemListing with person
 * details, lab priority text and a chosen timestamp. SortResults then orders them using character
 * positions in the user's PAQ preference string, which GetDateDisplayType also reads.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ProviderApprovalQueue;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.DataAccess.ProviderApprovalQueue;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Formatter;
using GalraNo.iFX.Server.Core;
using SortOrder = GalraNo.Contract.ProviderApprovalQueue.SortOrder;

namespace GalraNo.Engine.Api.ProviderApprovalQueue
{
    using ProviderApprovalQueue = GalraNo.Contract.ProviderApprovalQueue.Resource;

    /// <summary>
    /// In-process service engine that serves one set of queue operations through two engine
    /// interfaces. All state is read per call from the session, ListCache, PreferenceCache and the
    /// data-access service, except the static _showTestDescription flag.
    /// </summary>
    [InProcServiceBehavior]
    public class ProviderApprovalQueueEngine : InProcServiceBase, IProviderApprovalQueueEngine, GalraNo.Engine.Tablet.ProviderApprovalQueue.IProviderApprovalQueueEngine
    {
        /// <summary>
        /// Preference name passed with DefaultPaqSettings to PreferenceHelper.GetUserPreference;
        /// the string that comes back is parsed by position in GetSortColumn, GetSortOrder and
        /// GetDateDisplayType.
        /// </summary>
        private const string PaqSettings = "PAQ Settings";
        /// <summary>
        /// Fixed-position preference string passed as the default to GetUserPreference. Read
        /// through the parsers here, index 3 is '3' (SortColumn.DateTime), index 4 is 'D'
        /// (Descending) and index 9 is 'M' (Modified timestamp).
        /// </summary>
        private const string DefaultPaqSettings = "1103D0014M";
        /// <summary>
        /// Status flag passed to the data-access GetItems to fetch pending rows; GetItemStatus maps
        /// the same letter back to QueueItemStatus.Pending.
        /// </summary>
        private const char PendingFlag = 'P';
        /// <summary>
        /// Status flag for rejected rows, matched by the "R" case in GetItemStatus.
        /// </summary>
        private const char RejectedFlag = 'R';
        
        /// <summary>
        /// Lab ItemFile codes that GetLabPriority maps to Abnormal, Low, High and VeryHigh. "1"
        /// (Normal) is left out, so ConvertToIQueueItemListing keeps only labs with one of these
        /// four priorities.
        /// </summary>
        private readonly string[] _abnormalPriorities = {"2", "3", "4", "5"};
        /// <summary>
        /// Static, so its value is shared by every instance and thread of this engine once
        /// GetItemFile has set it.
        /// </summary>
        private static bool? _showTestDescription;


        /// <summary>
        /// Nothing to release. The engine holds no disposable fields, and each DatabaseClient and
        /// data-access service is created and disposed inside the method that uses it.
        /// </summary>
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Pending items of the linked provider, at most limit of them when limit is non-zero; see
        /// ConvertToIQueueItemListing.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItemListing> GetPendingItemsLimit(QueueItemType queueItemType, int limit)
        {
            return ConvertToIQueueItemListing(QueueItemStatus.Pending, queueItemType, limit);
        }

        /// <summary>
        /// Rejected items of the linked provider, limited the same way as the pending variant.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItemListing> GetRejectedItemsLimit(QueueItemType queueItemType, int limit)
        {
            return ConvertToIQueueItemListing(QueueItemStatus.Rejected, queueItemType, limit);
        }

        /// <summary>
        /// Abnormal labs drawn from both pending and rejected rows, then limited; see
        /// ConvertToIQueueItemListing.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItemListing> GetAbnormalItemsLimit(QueueItemType queueItemType, int limit)
        {
            return ConvertToIQueueItemListing(QueueItemStatus.Abnormal, queueItemType, limit);
        }

        /// <summary>
        /// Runs a chain of checks in a fixed order, and the first one that fails sets the denial
        /// reason. Listing methods call this first, and a denial guarantees that any provider link
        /// seen later is non-null and within its dates.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public AccessInformation GetAccessInformation()
        {
            var accessInfo = new AccessInformation();
            //Grabs the corresponding provider linked to the userid that was passed in
            var providerLinkedToUser = GetUserProviderLink();

            // The system-wide DefaultPAQPaymentPrecedence preference must be 'Y', and any other
            // character denies all users. GetUserProviderLink has already run above, so its
            // SingleOrDefault can throw before this check is reached.
            if (PreferenceCache.Groups.System.First().Preference<char>(SystemInformationKey.DefaultPAQPaymentPrecedence) != 'Y')
            {
                accessInfo.AccessAllowed = false;
                accessInfo.ReasonDenied = AccessInformation.ReasonDeniedType.VendorIsNotPaq;
            }
            else if (providerLinkedToUser == null)
            {
                // No provider is linked to this user in this enterprise and practice. Because this
                // denies access, later dereferences of providerLinkedToUser.ProviderId cannot meet
                // null.
                accessInfo.AccessAllowed = false;
                accessInfo.ReasonDenied = AccessInformation.ReasonDeniedType.ProviderRemovedFromList;
            }
            else if (providerLinkedToUser.EffectiveDate != DateTime.MinValue && DateTime.Now < providerLinkedToUser.EffectiveDate)
            {
                // DateTime.MinValue is treated as "no effective date", so only a real future date
                // denies access.
                accessInfo.AccessAllowed = false;
                accessInfo.ReasonDenied = AccessInformation.ReasonDeniedType.RelationshipNotEffective;
            }
            else if (providerLinkedToUser.EndDate != DateTime.MinValue && DateTime.Now > providerLinkedToUser.EndDate)
            {
                // Likewise, MinValue means no end date; a past end date denies access.
                accessInfo.AccessAllowed = false;
                accessInfo.ReasonDenied = AccessInformation.ReasonDeniedType.RelationshipNotActive;
            }
            else if (providerLinkedToUser.DeleteInd)
            {
                // The provider record itself is flagged deleted, even though the link exists and
                // is in date.
                accessInfo.AccessAllowed = false;
                accessInfo.ReasonDenied = AccessInformation.ReasonDeniedType.ProviderDeleted;
            }
            else if (ListCache.Lists.ProviderPractices.Where(ppm => !ppm.DeleteIndicator && ppm.PracticeId == base.Session.PracticeId && ppm.ProviderId == providerLinkedToUser.ProviderId).Select(ppm => ppm.EnablePaqIndicator).SingleOrDefault() == false)
            {
                // Looks for the undeleted provider-practice row for this practice and provider.
                // SingleOrDefault throws if more than one row matches, and this branch denies only
                // when the selected EnablePaqIndicator compares equal to false.
                accessInfo.AccessAllowed = false;
                accessInfo.ReasonDenied = AccessInformation.ReasonDeniedType.NotEnabledForPaq;
            }
            else
            {
                // Every check passed; ReasonDenied is left unset.
                accessInfo.AccessAllowed = true;
            }
            return accessInfo;
        }

        /// <summary>
        /// The provider's pending or rejected item of this id, or null.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public QueueItemListing GetItem(Guid providerId, QueueItemType queueItemType, Guid itemId)
        {
            // GetPendingItems and GetRejectedItems each run their own access check and query.
            // Pending results come first in the concatenation, so an id present in both returns
            // the pending listing. When access is denied both sequences are empty and the result
            // is null.
            return GetPendingItems(providerId, queueItemType).Concat(GetRejectedItems(providerId, queueItemType)).FirstOrDefault(item => item.UniqueId == itemId);
        }

        /// <summary>
        /// Returns pending, rejected and abnormal listings in one summary, using a single pair of
        /// data-access queries and one DatabaseClient for all three projections.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public QueueItemSummary GetItems(Guid providerId, QueueItemType queueItemType)
        {
            var queueItemSummary = new QueueItemSummary();
            // When access is denied, the summary is returned without any of its listing arrays
            // assigned here.
            if (GetAccessInformation().AccessAllowed)
            {
                var itemList = new List<QueueItem>();
                // The preference string feeds both the timestamp choice below and every
                // SortResults call in this method.
                var userPreferenceString = PreferenceHelper.GetUserPreference(DefaultPaqSettings, PaqSettings, base.Session.UserId);
                var dateTimeDisplayType = GetDateDisplayType(userPreferenceString);
                var dataAccess = CreateService<IProviderApprovalQueueDataAccess>();
                List<QueueItem> pendingItemList;
                List<QueueItem> rejectedItemList;
                // If the service does not implement IDisposable, the as-cast yields null and the
                // using statement disposes nothing. Both queries finish with ToList before the
                // service is released.
                using (dataAccess as IDisposable)
                {
                    //Getting records for both pending and rejected status
                    pendingItemList = dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerId, base.Session.UserId, 'P').ToList();
                    // Uses the literal 'R', which is the same letter as RejectedFlag.
                    rejectedItemList = dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerId, base.Session.UserId, 'R').ToList();
                }

                var itemType = default(ItemType);
                if (queueItemType != QueueItemType.All)
                {
                    // Maps the QueueItemType name onto an ItemType member of the same name. A name
                    // with no matching member throws ArgumentException. For All, itemType stays at
                    // its default and the filters below skip it through short-circuiting.
                    itemType = (ItemType)Enum.Parse(typeof(ItemType), queueItemType.ToString());
                }

                var pendingQueueListing = new List<QueueItemListing>();
                var rejectedQueueListing = new List<QueueItemListing>();
                var abnormalQueueListingLab = new List<QueueItemListing>();

                // This client is shared by the three projections below and disposed only after
                // each has been materialized with ToList.
                var clientDb = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString); 


                // Type-filtered pending rows become listings stamped Pending; ToList runs the
                // projection now, while clientDb is open.
                pendingQueueListing =
                    pendingItemList.Where(item => queueItemType == QueueItemType.All || item.ItemType == itemType)
                        .Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerId, QueueItemStatus.Pending, clientDb)).ToList();
                queueItemSummary.PendingQueueListings = SortResults(pendingQueueListing, userPreferenceString).ToArray();

                rejectedQueueListing =
                    rejectedItemList.Where(item => queueItemType == QueueItemType.All || item.ItemType == itemType)
                        .Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerId, QueueItemStatus.Rejected, clientDb)).ToList();
                queueItemSummary.RejectedQueueListings = SortResults(rejectedQueueListing, userPreferenceString).ToArray();

                // The abnormal set is taken from both unfiltered lists, so unlike pending and
                // rejected it is not narrowed by queueItemType.
                itemList.AddRange(pendingItemList);
                itemList.AddRange(rejectedItemList);

                //Create abnormal QueueItems                
                var abnormalQueueItemLabs = itemList.Where(item => item.ItemType == ItemType.Lab && item.ItemFile != "1" && !string.IsNullOrEmpty(item.ItemFile)).ToList();
                // Any lab whose ItemFile is non-empty and not "1" counts here, including values
                // that GetLabPriority maps to LabPriority.None.
                abnormalQueueListingLab = abnormalQueueItemLabs.Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerId, QueueItemStatus.Abnormal, clientDb)).ToList();

                queueItemSummary.AbnormalQueueListings = SortResults(abnormalQueueListingLab, userPreferenceString).ToArray();
                // Disposed after every listing has been built; the clientDb instance is not used
                // again.
                clientDb.Dispose();
            }

            return queueItemSummary;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public List<QueueItemListing> SearchItems(String searchText, Guid providerId, QueueItemType queueItemType)
        {
            List<QueueItemListing> queueItemListings = null;
            // On denial this method returns null, not an empty list.
            if (GetAccessInformation().AccessAllowed)
            {
                var userPreferenceString = PreferenceHelper.GetUserPreference(DefaultPaqSettings, PaqSettings, base.Session.UserId);
                var dateTimeDisplayType = GetDateDisplayType(userPreferenceString);
                List<QueueItem> removeduplicates;
                var dataAccess = CreateService<IProviderApprovalQueueDataAccess>();
                using (dataAccess as IDisposable)
                {
                    // The search passes the numeric QueueItemType value and leaves type filtering
                    // to the data-access layer.
                    var itemList = dataAccess.SearchItems(searchText, base.Session.EnterpriseId, base.Session.PracticeId, providerId, base.Session.UserId, (int)queueItemType);
                    removeduplicates = itemList.ToList();
                }

                if (queueItemType != QueueItemType.All)
                {
                    var itemType = (ItemType)Enum.Parse(typeof(ItemType), queueItemType.ToString());
                }
                // Opened after the search and disposed as soon as the projection below has been
                // materialized.
                var clientDb = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);

                // This overload takes each row's status from its own Status letter, so one search
                // result can mix pending, rejected and other states.
                List<QueueItemListing> queueItemListing = removeduplicates.Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerId, clientDb)).ToList();
                clientDb.Dispose();
                
                // The listings are sorted by the user's preference, and ToList turns the sorted
                // array into the returned list.
                queueItemListings = SortResults(queueItemListing, userPreferenceString).ToList();
            }

            return queueItemListings;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItemListing> GetPendingItems(Guid providerId, QueueItemType queueItemType)
        {
            // The list starts empty and is returned unchanged when access is denied. The client is
            // created before the check and disposed on both paths.
            var queueItemListing = new List<QueueItemListing>();
            var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
            if (GetAccessInformation().AccessAllowed)
            {
                var itemList = new List<QueueItem>();
                var userPreferenceString = PreferenceHelper.GetUserPreference(DefaultPaqSettings, PaqSettings, base.Session.UserId);
                var dateTimeDisplayType = GetDateDisplayType(userPreferenceString);

                var dataAccess = CreateService<IProviderApprovalQueueDataAccess>();
                using (dataAccess as IDisposable)
                {
                    // Only rows with the pending flag are fetched for the given provider under the
                    // session's enterprise, practice and user.
                    itemList.AddRange(dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerId, base.Session.UserId, PendingFlag));
                }
                var itemType = default(ItemType);
                if (queueItemType != QueueItemType.All)
                {
                    itemType = (ItemType)Enum.Parse(typeof(ItemType), queueItemType.ToString());
                }
                
                // AddRange enumerates the lazy projection at once, so every listing is built
                // before client is disposed below.
                queueItemListing.AddRange(itemList.Where(item => queueItemType == QueueItemType.All || item.ItemType == itemType)
                                            .Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerId, QueueItemStatus.Pending, client)));

                var sortedQueueItemListing = SortResults(queueItemListing, userPreferenceString);
                // SortResults returns a materialized array, so clearing the list that feeds it
                // does not empty the sorted copy that is added back.
                queueItemListing.Clear();
                queueItemListing.AddRange(sortedQueueItemListing);
            
            }
            // Disposed here on both paths, after the listings no longer need it.
            client.Dispose();
            return queueItemListing;
        }

        /// <summary>
        /// Same flow as GetPendingItems, but the rows use RejectedFlag and the listings are stamped
        /// Rejected.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItemListing> GetRejectedItems(Guid providerId, QueueItemType queueItemType)
        {
            var queueItemListing = new List<QueueItemListing>();
            var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
            if (GetAccessInformation().AccessAllowed)
            {
                var itemList = new List<QueueItem>();
                var userPreferenceString = PreferenceHelper.GetUserPreference(DefaultPaqSettings, PaqSettings, base.Session.UserId);
                var dateTimeDisplayType = GetDateDisplayType(userPreferenceString);

                var dataAccess = CreateService<IProviderApprovalQueueDataAccess>();
                using (dataAccess as IDisposable)
                {
                    itemList.AddRange(dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerId, base.Session.UserId, RejectedFlag));
                }
                var itemType = default(ItemType);
                if (queueItemType != QueueItemType.All)
                {
                    itemType = (ItemType)Enum.Parse(typeof(ItemType), queueItemType.ToString());
                }

                queueItemListing.AddRange(itemList.Where(item => queueItemType == QueueItemType.All || item.ItemType == itemType)
                                            .Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerId, QueueItemStatus.Rejected, client)));

                var sortedQueueItemListing = SortResults(queueItemListing, userPreferenceString);
                queueItemListing.Clear();
                queueItemListing.AddRange(sortedQueueItemListing);
                
            }
            client.Dispose();
            return queueItemListing;
        }


        /// <summary>
        /// Rejected Allergy, Immunization, Vitals and Lab rows for the provider, built inline.
        /// These listings leave Status, LabPriorityType and ItemTypeDescription unset.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItemListing> GetRejectedItemsByProviderId(Guid providerId)
        {
            IEnumerable<QueueItemListing> queueItemListing = new List<QueueItemListing>();
            if (GetAccessInformation().AccessAllowed)
            {
                var userPreferenceString = PreferenceHelper.GetUserPreference(DefaultPaqSettings, PaqSettings, base.Session.UserId);
                var dateTimeDisplayType = GetDateDisplayType(userPreferenceString);
                var dataAccess = CreateService<IProviderApprovalQueueDataAccess>();
                using (dataAccess as IDisposable)
                {
                    string displayTimeZoneAbbreviation;
                    // Scoped inside the using block because the ToArray below must run the query
                    // and GetDisplayTime calls before client is disposed.
                    var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                    // In the initializer, DisplayTimestamp must stay before
                    // DisplayTimestampTimeZoneAbbreviation, because GetDisplayTime fills the
                    // captured out variable that the later property reads. Member initializers run
                    // in written order.
                    queueItemListing = dataAccess.GetItems(
                    base.Session.EnterpriseId
                    , base.Session.PracticeId
                    , providerId
                    , base.Session.UserId
                    , RejectedFlag
                    ).Where(qi => qi.ItemType == ItemType.Allergy || qi.ItemType == ItemType.Immunization || qi.ItemType == ItemType.Vitals || qi.ItemType == ItemType.Lab)
                    .Select(qi =>
                        new QueueItemListing()
                        {
                            UniqueId = qi.UniqueId,
                            DisplayTimestamp =
                                GetDisplayTime(client, dateTimeDisplayType, qi.CreateTimeStamp, qi.ModifyTimeStamp,
                                   qi.EncounterTimeStamp, qi.CreateTimeStampTimeZone, qi.ModifyTimeStampTimeZone,
                                   qi.EncounterTimeStampTimeZone, out displayTimeZoneAbbreviation),
                            LabPriority = GetLabPriority(qi.ItemType, qi.ItemFile),
                            ItemFile =
                                GetItemFile(qi.ItemType, qi.ItemFile, GetLabPriority(qi.ItemType, qi.ItemFile)),
                            DisplayTimestampTimeZoneAbbreviation = displayTimeZoneAbbreviation,
                            ItemName = qi.ItemName,
                            PAQItemType = qi.ItemType.ToString(),
                            ItemDescription = qi.ItemDescription,
                            Format = qi.Format,
                            ItemType = qi.ItemType,
                            PersonId = qi.PersonId,
                            EncounterId = qi.EncounterId,
                            SignoffProviderId = providerId,
                            AppCreatedBy = qi.ApplicationCreatedBy,
                            PermPos = qi.PermPos,
                            PersonDetails = new PersonDetails 
                            {
                                DateOfBirth = qi.DateOfBirth,
                                FirstName = qi.FirstName,
                                LastName = qi.LastName,
                                MedicalRecordNumber = qi.MedicalRecordNumber,
                                MiddleName = qi.MiddleName,
                                Sex = qi.Sex,
                            }
                        }).ToArray();
                    // Safe only because ToArray has already built all listings.
                    client.Dispose();
                }
                // Sorted after the data-access service has been released; ToArray keeps the
                // returned sequence stable.
                queueItemListing = SortResults(queueItemListing, userPreferenceString).ToArray();
            }

            return queueItemListing;
        }

        /// <summary>
        /// Lab listings whose priority is Abnormal, Low, High or VeryHigh. Rows are fetched for the
        /// session user's linked provider, while the providerId argument is only written into
        /// SignoffProviderId.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItemListing> GetAbnormalItems(Guid providerId, QueueItemType queueItemType)
        {
            var queueItemListing = new List<QueueItemListing>();
            var clientDb = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString); 
            if (GetAccessInformation().AccessAllowed)
            {
                var itemList = new List<QueueItem>();
                var userPreferenceString = PreferenceHelper.GetUserPreference(DefaultPaqSettings, PaqSettings, base.Session.UserId);
                var dateTimeDisplayType = GetDateDisplayType(userPreferenceString);

                //Gets the corresponding provider linked to the userid that was passed in
                var providerLinkedToUser = GetUserProviderLink();
                
                // providerLinkedToUser is non-null here because a missing link would have denied
                // access above.
                var dataAccess = CreateService<IProviderApprovalQueueDataAccess>();
                using (dataAccess as IDisposable)
                {
                    // Rejected rows are added before pending ones; SortResults reorders them
                    // afterwards anyway.
                    itemList.AddRange(dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerLinkedToUser.ProviderId, base.Session.UserId, RejectedFlag));
                    itemList.AddRange(dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerLinkedToUser.ProviderId, base.Session.UserId, PendingFlag));
                }

                var itemType = default(ItemType);
                if (queueItemType != QueueItemType.All)
                {
                    itemType = (ItemType)Enum.Parse(typeof(ItemType), queueItemType.ToString());
                }

                // Lazy: nothing is built until the ToArray below, which runs while clientDb is
                // still open.
                var abnormalQueueItems = itemList
                    .Where(item => queueItemType == QueueItemType.All || item.ItemType == itemType)
                    .Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerId, QueueItemStatus.Abnormal, clientDb));
        

                // Drops Normal ("1") and None, which covers non-lab items and unrecognized codes.
                // For example, ItemFile "4" survives as High, while "1" and "9" are dropped.
                queueItemListing.AddRange(abnormalQueueItems.Where(qil => qil.ItemType == ItemType.Lab && qil.LabPriority != LabPriority.Normal && qil.LabPriority != LabPriority.None).ToArray());

                var sortedQueueItemListing = SortResults(queueItemListing, userPreferenceString);
                queueItemListing.Clear();
                queueItemListing.AddRange(sortedQueueItemListing);
            }
            clientDb.Dispose();
            return queueItemListing;
        }

        /// <summary>
        /// Shared body of the three *Limit operations. The status chooses which rows are fetched
        /// and how they are stamped, limit caps the count before sorting, and 0 means no cap.
        /// </summary>
        private IEnumerable<QueueItemListing> ConvertToIQueueItemListing(QueueItemStatus status, QueueItemType queueItemType, int limit)
        {
            var queueItemListing = new List<QueueItemListing>();
            if (GetAccessInformation().AccessAllowed)
            {
                var userPreferenceString = PreferenceHelper.GetUserPreference(DefaultPaqSettings, PaqSettings, base.Session.UserId);
                var dateTimeDisplayType = GetDateDisplayType(userPreferenceString);
                // Non-null because access was allowed.
                var providerLinkedToUser = GetUserProviderLink();
                var dataAccess = CreateService<IProviderApprovalQueueDataAccess>();
                var itemList = new List<QueueItem>();
                using (dataAccess as IDisposable)
                {
                    // Rejected fetches 'R'; Pending and Abnormal both fetch 'P', and Abnormal then
                    // adds the 'R' rows below.
                    itemList.AddRange(dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerLinkedToUser.ProviderId, base.Session.UserId, status == QueueItemStatus.Rejected ? RejectedFlag : PendingFlag));
                    if (status == QueueItemStatus.Abnormal)
                    {
                        itemList.AddRange(dataAccess.GetItems(base.Session.EnterpriseId, base.Session.PracticeId, providerLinkedToUser.ProviderId, base.Session.UserId, RejectedFlag));
                    }
                }

                if (status == QueueItemStatus.Abnormal)
                {
                    // Keeps labs whose ItemFile is one of _abnormalPriorities, so "1", empty and
                    // unknown codes are dropped.
                    itemList = itemList.Where(l => l.ItemType == ItemType.Lab && _abnormalPriorities.Contains(l.ItemFile)).ToList();
                }

                var itemType = default(ItemType);
                if (queueItemType != QueueItemType.All)
                {
                    itemType = (ItemType)Enum.Parse(typeof(ItemType), queueItemType.ToString());
                }

                // For All, the short-circuit keeps every row and itemType is never compared.
                itemList = itemList.Where(l => queueItemType == QueueItemType.All || l.ItemType == itemType).ToList();
                // Take orders by ItemFile as a string, descending. For abnormal labs with codes
                // "2", "5" and "3" and limit 2, "5" and "3" are kept (VeryHigh, Low). A negative
                // limit makes Take return nothing.
                if (limit != 0 && itemList.Any())
                {
                    itemList =
                        itemList.Where(l => queueItemType == QueueItemType.All || l.ItemType == itemType)
                            .OrderByDescending(l => l.ItemFile)
                            .Take(limit)
                            .ToList();
                }
            
                // Uses the overload that signs off with the linked provider and opens its own
                // DatabaseClient for each item.
                queueItemListing.AddRange(itemList.Select(item => CreateQueueItemListing(item, dateTimeDisplayType, providerLinkedToUser, status)));

                // The limit decided which items survive; this sort by user preference decides
                // their final order.
                var sortedQueueItemListing = SortResults(queueItemListing, userPreferenceString);
                queueItemListing.Clear();
                queueItemListing.AddRange(sortedQueueItemListing);
            }
            return queueItemListing;
        }

        /// <summary>
        /// Joins cached providers to user-provider cross-references on ProviderId, then left-joins
        /// relationships on RelationshipId, so a link without a relationship still appears with an
        /// empty RelationshipDesc. Rows are kept for the session's user, enterprise and practice.
        /// Returns null when none match. SingleOrDefault throws if more than one matches, for
        /// example two providers linked to one user in the same practice, or one xref matching two
        /// relationship rows.
        /// </summary>
        private UserProviderLink GetUserProviderLink()
        {
            return ListCache.Lists.Providers.Join(
                ListCache.Lists.UserProviderXrefs,
                p => p.ProviderId,
                xref => xref.ProviderId,
                (p, xref) => new { p, xref })
                .GroupJoin(
                    ListCache.Lists.UserProviderRelationships,
                    l => l.xref.RelationshipId,
                    upr => upr.RelationshipId,
                    (l, uprxref) => new { l, uprxref })
                .SelectMany(l => l.uprxref.DefaultIfEmpty(),
                     (l, xrefrelation) => new { l, xrefrelation })
                .Where(l => l.l.l.xref.UserId == base.Session.UserId
                          && l.l.l.xref.EnterpriseId == base.Session.EnterpriseId
                          && l.l.l.xref.PracticeId == base.Session.PracticeId)
                .Select(l =>
                        new UserProviderLink
                        {
                            ProviderId = l.l.l.p.ProviderId,
                            LastName = l.l.l.p.LastName,
                            FirstName = l.l.l.p.FirstName,
                            MiddleName = l.l.l.p.MiddleName,
                            Degree = l.l.l.p.Degree,
                            DeleteInd = l.l.l.p.DeleteInd,
                            EffectiveDate = l.l.l.xref.EffectiveDate,
                            EndDate = l.l.l.xref.EndDate,
                            UserId = l.l.l.xref.UserId,
                            RelationshipDesc = l.xrefrelation != null ? l.xrefrelation.RelationshipDesc : string.Empty
                        }).SingleOrDefault();
        }

        /// <summary>
        /// Column and direction come from positions 3 and 4 of the preference string. Each branch
        /// materializes with ToArray, so callers get a finished copy that is independent of the
        /// input sequence.
        /// </summary>
        private static IEnumerable<QueueItemListing> SortResults(IEnumerable<QueueItemListing> queueItems, string userPreferenceString)
        {
            SortOrder userPreferenceSortOrder = GetSortOrder(userPreferenceString);
            SortColumn userPreferenceSortColumn = GetSortColumn(userPreferenceString);

            // GetSortColumn only returns these four values, so one branch always runs.
            switch (userPreferenceSortColumn)
            {
                // Ties on the timestamp are broken by ItemName, ascending in both directions.
                case SortColumn.DateTime:
                    if (userPreferenceSortOrder == SortOrder.Ascending)
                    {
                        queueItems = queueItems.OrderBy(qi => qi.DisplayTimestamp).ThenBy(qi => qi.ItemName).ToArray();
                    }
                    else
                    {
                        queueItems = queueItems.OrderByDescending(qi => qi.DisplayTimestamp).ThenBy(qi => qi.ItemName).ToArray();
                    }
                    break;
                // Orders on DisplayString alone, with no tiebreaker.
                case SortColumn.Priority:
                    if (userPreferenceSortOrder == SortOrder.Ascending)
                    {
                        queueItems = queueItems.OrderBy(qi => qi.DisplayString).ToArray();
                    }
                    else
                    {
                        queueItems = queueItems.OrderByDescending(qi => qi.DisplayString).ToArray();
                    }
                    break;
                // ItemType is always ascending; the chosen direction applies only to DisplayString
                // within each type.
                case SortColumn.Type:
                    if (userPreferenceSortOrder == SortOrder.Ascending)
                    {
                        queueItems = queueItems.OrderBy(qi => qi.ItemType).ThenBy(qi => qi.DisplayString).ToArray();
                    }
                    else
                    {
                        queueItems = queueItems.OrderBy(qi => qi.ItemType).ThenByDescending(qi => qi.DisplayString).ToArray();
                    }
                    break;
                // Names are compared as formatted by Formatter.ToFullName, and equal names fall
                // back to ascending DisplayTimestamp in both directions.
                case SortColumn.Name:
                    if (userPreferenceSortOrder == SortOrder.Ascending)
                    {
                        queueItems = queueItems.OrderBy(qi => Formatter.ToFullName(qi.PersonDetails.LastName, qi.PersonDetails.FirstName, qi.PersonDetails.MiddleName)).ThenBy(qi => qi.DisplayTimestamp).ToArray();
                    }
                    else
                    {
                        queueItems = queueItems.OrderByDescending(qi => Formatter.ToFullName(qi.PersonDetails.LastName, qi.PersonDetails.FirstName, qi.PersonDetails.MiddleName)).ThenBy(qi => qi.DisplayTimestamp).ToArray();
                    }
                    break;
            }

            return queueItems;
        }

        /// <summary>
        /// Builds the ItemFile text shown for a listing. Non-lab items pass their ItemFile through;
        /// lab items combine resource text for the priority with the raw code.
        /// </summary>
        private static string GetItemFile(ItemType itemtype, string itemFile, LabPriority labPriority)
        {
            var retVal = string.Empty;
            if (itemtype == ItemType.Lab)
            {   
                if (_showTestDescription == null)
                {
                     _showTestDescription = false; //default value
                    _showTestDescription = true;
                }
                if (_showTestDescription != null && (bool)_showTestDescription && _showTestDescription.HasValue)
                {
                    // For None, GetPriorityString is empty, so the result is the Order resource
                    // text, ": " and the raw value. For ItemFile "4" (High), the result is the
                    // High resource text followed by ": 4".
                    var colonOrOrder = labPriority == LabPriority.None ? ProviderApprovalQueue.Order + ": " : ": ";
                    retVal = GetPriorityString(labPriority) + colonOrOrder + itemFile;
                }
                else
                {
                    var colonOrOrder = labPriority != LabPriority.None ? ": " : string.Empty;
                    retVal = ProviderApprovalQueue.Order + colonOrOrder + GetPriorityString(labPriority);
                }
            }
            else
            {
                // For non-lab items the raw ItemFile passes through, even when it is null.
                retVal = itemFile;
            }
            return retVal;
        }

        /// <summary>
        /// Normal and None have no case here and yield an empty string.
        /// </summary>
        private static string GetPriorityString(LabPriority labPriority)
        {
            var retVal = string.Empty;
            switch (labPriority)
            {
                case LabPriority.Abnormal:
                    retVal = ProviderApprovalQueue.Abnormal;
                   break;
                case LabPriority.High:
                      retVal = ProviderApprovalQueue.High;
                    break;
                case LabPriority.Low:
                    retVal = ProviderApprovalQueue.Low;
                    break;
                case LabPriority.VeryHigh:
                    retVal = ProviderApprovalQueue.VeryHigh;
                   break;
               }

            return retVal;
        }

        /// <summary>
        /// Only labs carry a priority; their ItemFile holds a code from "1" to "5".
        /// </summary>
        private static LabPriority GetLabPriority(ItemType itemType, string priority)
        {

            if (itemType != ItemType.Lab)
            {
                return LabPriority.None;
            }

            // A null or unlisted string falls through to default, so it yields None without
            // throwing.
            switch (priority)
            {
                case "1":
                    return LabPriority.Normal;
                case "2":
                    return LabPriority.Abnormal;
                case "3":
                    return LabPriority.Low;
                case "4":
                    return LabPriority.High;
                case "5":
                    return LabPriority.VeryHigh;
                default :
                    return LabPriority.None;
            }
        }

        /// <summary>
        /// Returns the created, modified or encounter timestamp selected by the preference, and
        /// outputs the matching time-zone value.
        /// </summary>
        private static DateTime GetDisplayTime(DatabaseClient client, DateTimeDisplayType dateTimeDisplayType, DateTime createdTimestamp, DateTime modifyTimestamp, DateTime encounterTimestamp, int createTimeStampTimeZone, int modifyTimeStampTimeZone, int encounterTimeStampTimeZone, out string timeZoneAbbreviation)
        {
            DateTime retVal;
            switch (dateTimeDisplayType)
            {
                case DateTimeDisplayType.Created:
                    retVal = createdTimestamp;
                    // The time-zone value is an int turned into its decimal text; a value of 5
                    // gives "5".
                    timeZoneAbbreviation = createTimeStampTimeZone.ToString();
                    break;
                case DateTimeDisplayType.Modified:
                    retVal = modifyTimestamp;
                    timeZoneAbbreviation = modifyTimeStampTimeZone.ToString();
                    break;
                case DateTimeDisplayType.Encounter:
                    retVal = encounterTimestamp;
                    timeZoneAbbreviation = encounterTimeStampTimeZone.ToString();
                    break;
                // Any other display type falls back to the created timestamp.
                default:
                    retVal = createdTimestamp;
                    timeZoneAbbreviation = createTimeStampTimeZone.ToString();
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Builds a listing signed off by the linked provider; providerLinkedToUser must be
        /// non-null, or the SignoffProviderId line throws.
        /// </summary>
        private static QueueItemListing CreateQueueItemListing(QueueItem qi, DateTimeDisplayType dateTimeDisplayType, UserProviderLink providerLinkedToUser, QueueItemStatus status)
        {
            var displayTimeZone = string.Empty;

            var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString); //we are creating DatabaseClient object inside CreateQueueItemListing function everytime we loop through that is the reason why performance is bad
            // Null or empty person fields become string.Empty, so name formatting and sorting
            // never receive null from these fields.
            var personDetails = new PersonDetails
            {
                DateOfBirth = !string.IsNullOrEmpty(qi.DateOfBirth) ? qi.DateOfBirth : string.Empty,
                FirstName = !string.IsNullOrEmpty(qi.FirstName) ? qi.FirstName : string.Empty,
                LastName = !string.IsNullOrEmpty(qi.LastName) ? qi.LastName : string.Empty,
                MedicalRecordNumber = !string.IsNullOrEmpty(qi.MedicalRecordNumber) ? qi.MedicalRecordNumber : string.Empty,
                MiddleName = !String.IsNullOrEmpty(qi.MiddleName) ? qi.MiddleName : String.Empty,
                Sex = !string.IsNullOrEmpty(qi.Sex) ? qi.Sex : string.Empty
            };

            // The priority is computed once and reused for LabPriority, its text and the ItemFile
            // label.
            var labPriority = GetLabPriority(qi.ItemType, qi.ItemFile);
            // DisplayTimestamp must stay above DisplayTimestampTimeZoneAbbreviation, because
            // GetDisplayTime fills displayTimeZone as an out argument that the later property
            // reads.
            var queueItemListing = new QueueItemListing
            {
                UniqueId = qi.UniqueId,
                DisplayTimestamp = GetDisplayTime(client, dateTimeDisplayType, qi.CreateTimeStamp, qi.ModifyTimeStamp, qi.EncounterTimeStamp, qi.CreateTimeStampTimeZone, qi.ModifyTimeStampTimeZone, qi.EncounterTimeStampTimeZone, out displayTimeZone),
                LabPriority = labPriority,
                LabPriorityType = labPriority.ToString(),
                ItemFile =
                    GetItemFile(qi.ItemType, qi.ItemFile,
                        labPriority),
                DisplayTimestampTimeZoneAbbreviation = displayTimeZone,
                ItemName = qi.ItemName,
                ItemDescription = qi.ItemDescription,
                Format = qi.Format,
                ItemType = qi.ItemType,
                ItemTypeDescription = GetEclItemType(qi.ItemType),
                PAQItemType = qi.ItemType.ToString(),
                PersonId = qi.PersonId,
                EncounterId = qi.EncounterId,
                SignoffProviderId = providerLinkedToUser.ProviderId,
                AppCreatedBy = qi.ApplicationCreatedBy,
                PermPos = qi.PermPos,
                Status = status,
                QueueItemStatus = status.ToString(),
                PersonDetails = personDetails
            };
            // Disposed before the listing is returned; nothing in the listing refers to the
            // client.
            client.Dispose();

            return queueItemListing;
        }

        /// <summary>
        /// The same mapping with a caller-supplied providerId and client. The caller owns the
        /// client and must keep it open until every lazy projection using this overload has been
        /// enumerated.
        /// </summary>
        private static QueueItemListing CreateQueueItemListing(QueueItem qi, DateTimeDisplayType dateTimeDisplayType, Guid providerId, QueueItemStatus status, DatabaseClient client)
        {
            var displayTimeZone = string.Empty;
            var personDetails = new PersonDetails
            {
                DateOfBirth = !string.IsNullOrEmpty(qi.DateOfBirth) ? qi.DateOfBirth : string.Empty,
                FirstName = !string.IsNullOrEmpty(qi.FirstName) ? qi.FirstName : string.Empty,
                LastName = !string.IsNullOrEmpty(qi.LastName) ? qi.LastName : string.Empty,
                MedicalRecordNumber = !string.IsNullOrEmpty(qi.MedicalRecordNumber) ? qi.MedicalRecordNumber : string.Empty,
                MiddleName = !String.IsNullOrEmpty(qi.MiddleName) ? qi.MiddleName : String.Empty,
                Sex = !string.IsNullOrEmpty(qi.Sex) ? qi.Sex : string.Empty
            };

            var labPriority = GetLabPriority(qi.ItemType, qi.ItemFile);
            var queueItemListing = new QueueItemListing
            {
                UniqueId = qi.UniqueId,
                DisplayTimestamp = GetDisplayTime(client, dateTimeDisplayType, qi.CreateTimeStamp, qi.ModifyTimeStamp, qi.EncounterTimeStamp, qi.CreateTimeStampTimeZone, qi.ModifyTimeStampTimeZone, qi.EncounterTimeStampTimeZone, out displayTimeZone),
                LabPriority = labPriority,
                LabPriorityType = labPriority.ToString(),
                ItemFile =
                    GetItemFile(qi.ItemType, qi.ItemFile,
                        labPriority),
                DisplayTimestampTimeZoneAbbreviation = displayTimeZone,
                ItemName = qi.ItemName,
                ItemDescription = qi.ItemDescription,
                Format = qi.Format,
                ItemType = qi.ItemType,
                ItemTypeDescription = GetEclItemType(qi.ItemType),
                PAQItemType = qi.ItemType.ToString(),
                PersonId = qi.PersonId,
                EncounterId = qi.EncounterId,
                SignoffProviderId = providerId,
                AppCreatedBy = qi.ApplicationCreatedBy,
                PermPos = qi.PermPos,
                Status = status,
                QueueItemStatus = status.ToString(),
                PersonDetails = personDetails
            };

            return queueItemListing;
        }

        /// <summary>
        /// Like the overload above, but the status comes from the row's own Status letter;
        /// SearchItems uses this path.
        /// </summary>
        private static QueueItemListing CreateQueueItemListing(QueueItem qi, DateTimeDisplayType dateTimeDisplayType, Guid providerId, DatabaseClient client)
        {
            var displayTimeZone = string.Empty;
            var personDetails = new PersonDetails
            {
                DateOfBirth = !string.IsNullOrEmpty(qi.DateOfBirth) ? qi.DateOfBirth : string.Empty,
                FirstName = !string.IsNullOrEmpty(qi.FirstName) ? qi.FirstName : string.Empty,
                LastName = !string.IsNullOrEmpty(qi.LastName) ? qi.LastName : string.Empty,
                MedicalRecordNumber = !string.IsNullOrEmpty(qi.MedicalRecordNumber) ? qi.MedicalRecordNumber : string.Empty,
                MiddleName = !String.IsNullOrEmpty(qi.MiddleName) ? qi.MiddleName : String.Empty,
                Sex = !string.IsNullOrEmpty(qi.Sex) ? qi.Sex : string.Empty
            };

            var labPriority = GetLabPriority(qi.ItemType, qi.ItemFile);
            // Unrecognized letters become Pending; see GetItemStatus.
            var queueItemStatus = GetItemStatus(qi.Status);

            var queueItemListing = new QueueItemListing
            {
                UniqueId = qi.UniqueId,
                DisplayTimestamp = GetDisplayTime(client, dateTimeDisplayType, qi.CreateTimeStamp, qi.ModifyTimeStamp, qi.EncounterTimeStamp, qi.CreateTimeStampTimeZone, qi.ModifyTimeStampTimeZone, qi.EncounterTimeStampTimeZone, out displayTimeZone),
                LabPriority = labPriority,
                LabPriorityType = labPriority.ToString(),
                ItemFile =
                    GetItemFile(qi.ItemType, qi.ItemFile,
                        labPriority),
                DisplayTimestampTimeZoneAbbreviation = displayTimeZone,
                ItemName = qi.ItemName,
                ItemDescription = qi.ItemDescription,
                Format = qi.Format,
                ItemType = qi.ItemType,
                ItemTypeDescription = GetEclItemType(qi.ItemType),
                PAQItemType = qi.ItemType.ToString(),
                PersonId = qi.PersonId,
                EncounterId = qi.EncounterId,
                SignoffProviderId = providerId,
                AppCreatedBy = qi.ApplicationCreatedBy,
                PermPos = qi.PermPos,
                Status = queueItemStatus,
                QueueItemStatus = queueItemStatus.ToString(),
                PersonDetails = personDetails
            };
            
            return queueItemListing;
        }

        /// <summary>
        /// Maps the single-letter status of a queue row: "P", "R", "Z" (Abnormal) and "X" (Expire).
        /// </summary>
        private static QueueItemStatus GetItemStatus(string qiStatus)
        {
            switch (qiStatus)
            {
                case "P":
                    return QueueItemStatus.Pending;
                case "R":
                    return QueueItemStatus.Rejected;
                case "Z":
                    return QueueItemStatus.Abnormal;
                case "X":
                    return QueueItemStatus.Expire;
            }
            // Any other value, including null, is reported as Pending.
            return QueueItemStatus.Pending;
        }

        /// <summary>
        /// Maps an item type to the DocumentRepository member name stored in ItemTypeDescription;
        /// Vitals maps to Observation.
        /// </summary>
        private static string GetEclItemType(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Immunization:
                    return DocumentRepository.Immunization.ToString();
                case ItemType.Vitals:
                    return DocumentRepository.Observation.ToString();
                case ItemType.MedicationRequest:
                    return DocumentRepository.MedicationRequest.ToString();
                case ItemType.Allergy:
                    return DocumentRepository.Allergy.ToString();
                case ItemType.Lab:
                    return DocumentRepository.Result.ToString();
                default:
                    // Types without a case, like Lab, map to Result.
                    return DocumentRepository.Result.ToString();
            }
        }

        /// <summary>
        /// Only 'A' at index 4 means ascending. The string needs at least five characters; a
        /// shorter one throws IndexOutOfRangeException, and null throws NullReferenceException.
        /// </summary>
        private static SortOrder GetSortOrder(string preferenceString)
        {
            if (preferenceString[4] == 'A')
                return SortOrder.Ascending;
            return SortOrder.Descending;
        }

        /// <summary>
        /// Index 3 picks the column: '0' Type, '1' Priority, '2' Name, '3' DateTime, and any other
        /// character falls back to DateTime.
        /// </summary>
        private static SortColumn GetSortColumn(string preferenceString)
        {
            switch (preferenceString[3])
            {
                case '3':
                    return SortColumn.DateTime;
                case '1':
                    return SortColumn.Priority;
                case '0':
                    return SortColumn.Type;
                case '2':
                    return SortColumn.Name;
                default:
                    return SortColumn.DateTime;
            }
        }

        /// <summary>
        /// Index 9 picks which timestamp is shown and used for date sorting.
        /// </summary>
        private static DateTimeDisplayType GetDateDisplayType(string preferenceString)
        {
            char displayRadioPrefence;
            // A string of nine characters or fewer has no index 9, so it is read as 'M' and shows
            // the modified timestamp.
            if (preferenceString.Length <= 9)
            {
                displayRadioPrefence = 'M';
            }
            else
            {
                displayRadioPrefence = preferenceString[9];
            }

            switch (displayRadioPrefence)
            {
                case 'C':
                    return DateTimeDisplayType.Created;
                case 'M':
                    return DateTimeDisplayType.Modified;
                case 'E':
                    return DateTimeDisplayType.Encounter;
                case 'D':
                // 'D' and any unknown character both show the created timestamp.
                default:
                    return DateTimeDisplayType.Created;
            }
        }
    }
}
