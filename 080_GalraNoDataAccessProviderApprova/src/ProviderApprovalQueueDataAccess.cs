/*
 * Runs a provider sign-off queue against the main database. It lists and searches queue items
 * through stored procedures, reads a provider's custom rules, quick comments and preferences, and
 * records accept, reject and reassign decisions. Each public method opens its own DatabaseClient
 * connection, so calls share no connection, and the user id and time zone come from Session. A
 * decision first runs UpdateItem, which sets the status in the item's own table, then
 * AddHistoryRecord, which inserts into paq_signoff_history. Comments live either as one appended
 * text block per item in signoff_queue or as separate lab_order_signoff rows, and
 * GetSignoffComments merges both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using GalraNo.Contract.ProviderApprovalQueue;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.DataAccess.ApplicationInfo;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Schema;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Data;

namespace GalraNo.DataAccess.ProviderApprovalQueue
{
    /// <summary>
    /// Provider Approval Queue data access
    /// </summary>
    [InProcServiceBehavior]
    public class ProviderApprovalQueueDataAccess : InProcServiceBase, IProviderApprovalQueueDataAccess
    {
        /// <summary>
        /// Written to signoff_status of the item tables on accept; for labs it selects the branch
        /// that stamps the sign-off columns instead.
        /// </summary>
        private const char AcceptedStatus = 'A';
        /// <summary>
        /// Written on reject; UpdateLabStatus refuses this value, so lab items can only be accepted
        /// or reassigned.
        /// </summary>
        private const char RejectedStatus = 'R';
        /// <summary>
        /// Reassign writes this status, so a reassigned item stays pending, now under another
        /// provider when a target id is given.
        /// </summary>
        private const char PendingStatus = 'P';
        /// <summary>
        /// Stored as signoff_action in the history row for a reassignment, in place of
        /// SignoffStatus.Reassigned.ToChar().
        /// </summary>
        private const char HistoryPendingStatus = 'E';

        /// <summary>
        /// Returns a list of items to sign off on for the given PCP.
        /// </summary>
        /// <param name="enterpriseId">Enterprise to filter the results by</param>
        /// <param name="practiceId">Practice to filter the results by</param>
        /// <param name="providerId">Provider to filter the results by</param>
        /// <param name="userId">User id</param>
        /// <param name="signOffStatus">Sign off statuses to filter the results by</param>
        /// <returns>A list of queue items not filtered on sign off status</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItem> GetItems(string enterpriseId, string practiceId, Guid providerId, int userId, char signOffStatus)
        {
            //determine if Labs is to be included in the approval queue
            char providerType;
            // UseLabs runs its own query on signoff_map. It returns whether labs take part for
            // this practice and sets providerType to 'E' or 'O'; both values go into the procedure
            // call below.
            var useLabsFlag = UseLabs(practiceId, out providerType);

            // Optional procedure parameters. Each one that the installed procedure declares is
            // appended as "= 0", so the same code runs against schemas with or without them. For
            // example, if only @pi_use_hie_flag exists, the command ends with " ,@pi_use_hie_flag
            // = 0".
            var versions = new[] { "@pi_use_reports_flag", "@pi_use_hie_flag" };
            // One validator serves all three command builds in this method.
            var schemaValidator = new DatabaseSchemaValidator();
            // Both branches of the version check below rebuild this command from scratch, so
            // changes to the procedure call have to be made there. The right-hand names are the
            // SmartParam names added to sqlParams.
            var command = versions
                .Where(p => schemaValidator.ValidateStoredProcSchema("ng_provider_approval_queue_mobile", p))
                .Aggregate(@"EXEC ng_provider_approval_queue_mobile @pi_enterprise_id = enterpriseId, 
                                @pi_practice_id = practiceId, 
                                @pi_provider_id = providerId, 
                                @pi_signoff_status = signoffStatus, 
                                @pi_use_documents_flag = useDocumentsFlag, 
                                @pi_use_notes_flag = useNotesFlag, 
                                @pi_use_images_flag = useImagesFlag, 
                                @pi_use_ics_flag = useIcsFlag, 
                                @pi_use_labs_flag = useLabsFlag,
                                @pi_provider_type = providerType ",
                    (current, checkParam) => current + string.Format(" ,{0} = 0", checkParam));

            // This connection serves only the SmartDataTable query at the end; UseLabs and
            // ValidateParameters open their own.
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Documents, notes, images and ICS items are always requested, and labs only when
                // the practice's signoff_map lists them. Each branch below appends the parameters
                // its own command needs.
                var sqlParams = new List<SmartParam>()
                        {
                            new SmartParam("enterpriseId", enterpriseId),
                            new SmartParam("practiceId", practiceId),
                            new SmartParam("providerId", providerId),
                            new SmartParam("signoffStatus", signOffStatus),
                            new SmartParam("useDocumentsFlag", true),
                            new SmartParam("useNotesFlag", true),
                            new SmartParam("useImagesFlag", true),
                            new SmartParam("useIcsFlag", true),
                            new SmartParam("useLabsFlag", useLabsFlag),
                            new SmartParam("providerType", providerType)
                        };

                // The application-info service supplies the database version string. new Version
                // throws on a string it cannot parse, before the queue query runs.
                using (var client = CreateService<IApplicationInfoDataAccess>())
                {
                    //Version shim to call queue procedure w/ + w/o all practices parameter
                    Version currentVersion = new Version(client.GetDbVersion());
                    // Also the name looked up in INFORMATION_SCHEMA by ValidateParameters.
                    string procName = "ng_provider_approval_queue_mobile";
                    // Passed with its leading @, because SQL Server stores procedure parameter
                    // names that way in INFORMATION_SCHEMA.PARAMETERS.
                    string paqAlltPracticesParam = "@pi_include_exclude_flag";
                    //PAQ all Practices Version
                    if ((currentVersion.CompareTo(new Version("5.8.0.0")) >= 0) && ValidateParameters(procName, paqAlltPracticesParam)){
                        
                        command = versions
                            .Where(p => schemaValidator.ValidateStoredProcSchema("ng_provider_approval_queue_mobile", p))
                            .Aggregate(@"EXEC ng_provider_approval_queue_mobile @pi_enterprise_id = enterpriseId, 
                                @pi_practice_id = practiceId, 
                                @pi_provider_id = providerId, 
                                @pi_all_practices_flag = allPracticesFlag, 
                                @pi_signoff_status = signoffStatus, 
                                @pi_use_documents_flag = useDocumentsFlag, 
                                @pi_use_notes_flag = useNotesFlag, 
                                @pi_use_images_flag = useImagesFlag, 
                                @pi_use_ics_flag = useIcsFlag, 
                                @pi_use_labs_flag = useLabsFlag,
                                @pi_provider_type = providerType,
                                @pi_include_exclude_flag = includeExcludeFlag,
                                @pi_current_user_id = userId",
                        (current, checkParam) => current + string.Format(" ,{0} = 0", checkParam));
                        
                        // The all-practices flag is always false here. The include/exclude flag is
                        // 0, and the current user id is taken from Session.UserId.
                        sqlParams.Add(new SmartParam("allPracticesFlag", false));
                        sqlParams.Add(new SmartParam("includeExcludeFlag", 0));
                        // Three extra SmartParams match the three extra named values in this
                        // branch's command.
                        sqlParams.Add(new SmartParam("userId", Session.UserId));
                        
                    } else {
                        // The older procedure signature still takes @pi_all_practices_flag, but
                        // not the include/exclude flag or the current user id.
                        command = versions
                            .Where(p => schemaValidator.ValidateStoredProcSchema("ng_provider_approval_queue_mobile", p))
                            .Aggregate(@"EXEC ng_provider_approval_queue_mobile @pi_enterprise_id = enterpriseId, 
                            @pi_practice_id = practiceId, 
                            @pi_provider_id = providerId, 
                            @pi_all_practices_flag = allPracticesFlag, 
                            @pi_signoff_status = signoffStatus, 
                            @pi_use_documents_flag = useDocumentsFlag, 
                            @pi_use_notes_flag = useNotesFlag, 
                            @pi_use_images_flag = useImagesFlag, 
                            @pi_use_ics_flag = useIcsFlag, 
                            @pi_use_labs_flag = useLabsFlag,
                            @pi_provider_type = providerType ",
                        (current, checkParam) => current + string.Format(" ,{0} = 0", checkParam));

                        // Only allPracticesFlag is added, matching the single extra name in this
                        // command.
                        sqlParams.Add(new SmartParam("allPracticesFlag", false));
                    }
                }
                
                // The command is run with the named values bound from sqlParams.
                using (var sdt = new SmartDataTable(command, database, sqlParams.ToArray()))
                {
                    // EntityHelper maps the result rows onto QueueItem objects; the Update calls
                    // below then adjust each mapped item in place.
                    var results = new EntityHelper<QueueItem>(sdt);
                    // The procedure's result shape decides how name, description and file are
                    // filled. With an "Item File" column, only an empty ItemName is filled from
                    // ItemDescription. Without that column, ItemDescription holds the file, so the
                    // values shift. For example, ItemName "X" with ItemDescription "a.pdf" becomes
                    // ItemFile "a.pdf" and ItemDescription "X". An empty result also goes to the
                    // else branch, which then has no items to change.
                    if(sdt.Count > 0 && sdt[0].InnerDataRow.Table.Columns.Contains("Item File"))
                        results.Update(qi => {
                            //If no item name is returned this means the item is a Document
                            if (String.IsNullOrEmpty(qi.ItemName))
                                qi.ItemName = qi.ItemDescription;        
                        });
                    else
                        results.Update(qi => {
                            // ItemFile must copy ItemDescription before the next line overwrites
                            // it with ItemName.
                            qi.ItemFile = qi.ItemDescription;
                            qi.ItemDescription = qi.ItemName;
                        });
                    
                    return results;
                }
            }
        }
    
        /// <summary>
        /// Returns true only when INFORMATION_SCHEMA.PARAMETERS has the named parameter on the
        /// named routine, so that SELECT 1 yields exactly 1. The first argument is a procedure name
        /// despite its label.
        /// </summary>
        private bool ValidateParameters (string tableName, string parameterName) {
          // Stays 0 unless the scalar query sets it, and any value other than 1 means false.
          decimal result = 0;
          const string checkDb = @"SELECT 1 FROM INFORMATION_SCHEMA.PARAMETERS WHERE SPECIFIC_NAME = @specificName AND PARAMETER_NAME = @parameterName";
          using (var checkDbVersion = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString)) {
            // Runs on a separate short-lived connection, so it can be called while the caller's
            // own connection is open.
            result = checkDbVersion.ExecuteScalar(checkDb, new[] { new SmartParam("@specificName", tableName), new SmartParam("@parameterName", parameterName) });
          }

          //Must return results
          if(result != 1) {
            return false;
          } else {
            return true;
          }

        }
        

        /// <summary>
        /// Searches the queue items for a given enterprise
        /// </summary>
        /// <param name="searchText">The text to search for</param>
        /// <param name="enterpriseId">The enterprise to search in</param>       
        /// <param name="practiceId">The practice id</param>
        /// <param name="providerId">The provider id</param>
        /// <param name="itemType">The type to search for</param>
        /// <param name="userId">The current user</param>
        /// <returns>Search Results</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QueueItem> SearchItems(string searchText, string enterpriseId, string practiceId, Guid providerId, int userId, int itemType)
        {
            // Assigned inside the using block and returned after the table and connection are
            // disposed.
            IEnumerable<QueueItem> results = null;
            
            // figure out provider type
            char providerType;
            // Called only for the providerType out value; the labs flag it returns is not used in
            // search.
            UseLabs(practiceId, out providerType);

            // allPracticesFlag becomes true only when the enterprise has a cached preference
            // group, the WSRM preference is on, and AllowWsrmPaq is on. SingleOrDefault throws if
            // the cache holds more than one group for the same enterprise id.
            bool allPracticesFlag = false;
            var enterprisePreference = PreferenceCache.Groups.Enterprise.SingleOrDefault(p => p.EnterpriseId == enterpriseId);
            if (enterprisePreference != null) {
                // Without the WSRM preference, AllowWsrmPaq is not read and the search stays
                // limited to the practice.
                if (enterprisePreference.Preference<bool>(EnterprisePreferenceKey.EnterprisePreferenceWSRM)) {
                    allPracticesFlag = enterprisePreference.Preference<bool>(EnterprisePreferenceKey.AllowWsrmPaq);
                }
            }

            new DatabaseSchemaValidator();
            // Unlike GetItems, the search procedure is called with a fixed set of eight
            // parameters, without checking the schema or the version. The userId argument is
            // passed straight through as the current user.
            var command = @"EXEC ng_search_provider_approval_queue_mobile 
                        @pi_searchtext = searchText,
                        @pi_searchType = itemType,
                        @pi_enterprise_id = enterpriseId, 
                        @pi_practice_id = practiceId, 
                        @pi_provider_id = providerId, 
                        @pi_provider_type = providerType,
                        @pi_all_practices_flag = allPracticesFlag,
                        @pi_current_user_id = userId";

            // One connection is used for the whole search and is closed before the results are
            // returned.
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Each name here must match a right-hand name in the command text above.
                var sqlParams = new List<SmartParam>()
                {
                    new SmartParam("searchText", searchText),
                    new SmartParam("itemType", itemType),
                    new SmartParam("enterpriseId", enterpriseId),
                    new SmartParam("practiceId", practiceId),
                    new SmartParam("providerId", providerId),
                    new SmartParam("providerType", providerType),
                    new SmartParam("allPracticesFlag", allPracticesFlag),
                    new SmartParam("userId", userId)
                };

                // Runs the search procedure with the bound values.
                using (var sdt = new SmartDataTable(command, database, sqlParams.ToArray()))
                {
                    // The search results are mapped onto QueueItem as they come, with none of the
                    // name and file adjustments that GetItems makes.
                    results = new EntityHelper<QueueItem>(sdt);
                }
            }

            // Null only if the mapping above threw, in which case the exception leaves the method
            // first.
            return results;
        }

        /// <summary>
        /// Returns the custom rules defined by the provider
        /// </summary>
        /// <param name="practiceId">Practice to filter the results by</param>
        /// <param name="userId">User id</param>
        /// <returns>Custom rules</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<CustomRule> GetCustomRules(string practiceId, int userId)
        {
            // A null or empty practice id is rejected before any connection opens; userId is not
            // checked and any value simply filters the rows.
            if (string.IsNullOrEmpty(practiceId))
            {
                throw new ArgumentException("Practice id is required");
            }

            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var sqlParams = new List<SmartParam>()
                    {
                        new SmartParam("@practiceId", practiceId),
                        new SmartParam("@userId", userId)
                    };

                // All columns are selected so that EntityHelper can map whatever CustomRule needs.
                // The filter is exact on both practice and user.
                using (var sdt = new SmartDataTable("SELECT * FROM paq_custom_rules WHERE practice_id = @practiceId AND user_id = @userId", database, sqlParams.ToArray()))
                {
                    // ToArray reads every row while the table is still open, since the using
                    // blocks dispose it right after the return.
                    return new EntityHelper<CustomRule>(sdt).ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the quick comments defined by the provider
        /// </summary>
        /// <param name="practiceId">Practice to filter the results by</param>
        /// <param name="userId">User id</param>
        /// <returns>Quick comments</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<QuickComment> GetQuickComments(string practiceId, int userId)
        {
            // Same guard as GetCustomRules: practice id is required, user id is not checked.
            if (string.IsNullOrEmpty(practiceId))
            {
                throw new ArgumentException("Practice id is required");
            }

            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var sqlParams = new List<SmartParam>()
                    {
                        new SmartParam("@practiceId", practiceId),
                        new SmartParam("@userId", userId)
                    };

                // The quick comments are filtered by both practice and user, with every column
                // selected for mapping.
                using (var sdt = new SmartDataTable("SELECT * FROM paq_quick_comments WHERE practice_id = @practiceId AND user_id = @userId", database, sqlParams.ToArray()))
                {
                    // The array is built before the table and connection are disposed.
                    return new EntityHelper<QuickComment>(sdt).ToArray();
                }
            }
        }

        /// <summary>
        /// Accepts an item in the sign off queue
        /// </summary>
        /// <param name="signoffInformation">Sign off information</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AcceptItem(SignoffInformation signoffInformation)
        {
            // The status update runs first, so an unknown item type throws before any history row
            // is written. The two steps use separate connections and no transaction scope, so if
            // the history insert fails, the status change stays.
            UpdateItem(signoffInformation, AcceptedStatus);
            AddHistoryRecord(signoffInformation, SignoffStatus.Accepted);
        }

        /// <summary>
        /// Rejects an item in the sign off queue
        /// </summary>
        /// <param name="signoffInformation">Sign off information</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void RejectItem(SignoffInformation signoffInformation)
        {
            // For a lab item, UpdateLabStatus throws on the reject status, so neither the status
            // nor the history changes.
            UpdateItem(signoffInformation, RejectedStatus);
            AddHistoryRecord(signoffInformation, SignoffStatus.Rejected);
        }

        /// <summary>
        /// Re-assigns an item in the sign off queue to another PCP
        /// </summary>
        /// <param name="signoffInformation">Sign off information</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void ReassignItem(SignoffInformation signoffInformation)
        {
            // The status is set back to pending; the owning provider changes only when
            // ReassignedProviderId is not Guid.Empty. The history row records the reassignment
            // with HistoryPendingStatus.
            UpdateItem(signoffInformation, PendingStatus);
            AddHistoryRecord(signoffInformation, SignoffStatus.Reassigned);
        }

        /// <summary>
        /// Method to update the status of the item in the Provider Approval Queue
        /// </summary>
        /// <param name="signoffInformation">Sign off information</param>
        /// <param name="statusChar">The status of the sign off</param>
        private void UpdateItem(SignoffInformation signoffInformation, char statusChar)
        {
            // Sends the update to the table that holds each item type; each case opens its own
            // connection.
            switch (signoffInformation.ItemType)
            {
                case ItemType.Document:
                    UpdateDocumentStatus(signoffInformation, statusChar);
                    break;
                case ItemType.Image:
                    UpdateImageStatus(signoffInformation, statusChar);
                    break;
                case ItemType.IcsImage:
                    UpdateIcsImageStatus(signoffInformation, statusChar);
                    break;
                case ItemType.Lab:
                    UpdateLabStatus(signoffInformation, statusChar);
                    break;
                default:
                    // Any other item type throws here, before AddHistoryRecord is reached.
                    throw new ArgumentException("Unknown PAQ item type '" + signoffInformation.ItemType + "'");
            }
        }
        
        /// <summary>
        /// Retrieves the list of comments for the queue item
        /// </summary>
        /// <param name="queueItemId">The Queue item to get the comments for</param>
        /// <returns>List of comments</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SignOffComment> GetSignoffComments(Guid queueItemId)
        {
            // Lab comment rows and parsed signoff_queue comments end up in this single list.
            var comments = new List<SignOffComment>();

            // One query collects both comment stores for the same id: the signoff_queue text
            // block, with no author or timestamp, and each lab_order_signoff row tagged 'L' with
            // its author's name. The queue row has a null create_timestamp, and SQL Server sorts
            // nulls last in DESC order, so lab comments come newest first, followed by the text
            // block. UNION also removes rows that are exact duplicates.
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var sdt = new SmartDataTable("SELECT item_type as item_type, " +
                                                "null as comment_author, " +
                                                "item_notes as signoff_comment, " +
                                                "LEN(item_notes) as comment_length, " +
                                                "null as create_timestamp, null as create_timestamp_tz " +
                                                "FROM signoff_queue " +
                                                "WHERE item_key = @itemKey " +
                                                "UNION " +
                                                "SELECT 'L' as item_type, " +
                                                "u.last_name + ', ' + u.first_name as comment_author, " +
                                                "l.signoff_comment, " +
                                                "LEN(l.signoff_comment) as comment_length, " +
                                                "l.create_timestamp, l.create_timestamp_tz " +
                                                "FROM user_mstr u, lab_order_signoff l " +
                                                "WHERE l.order_id = @orderId " +
                                                "AND u.user_id = l.created_by " +
                                                "ORDER BY create_timestamp DESC", 
                                                database,
                                                new SmartParam("@itemKey", queueItemId),
                                                new SmartParam("@orderId", queueItemId)))
            {
                foreach (var item in sdt)
                {
                    // Rows tagged 'L' each hold one lab comment; other rows hold a whole text
                    // block that may contain several comments.
                    if (item["item_type"].GetChar() == 'L')
                    {
                        //fill with comments in the lab_order_signoff table
                        DateTime localDateTime;
                        string dateTimeZone;
                        // Turns the stored server timestamp and its time-zone reference id into a
                        // local time and a zone abbreviation for display.
                        database.TimeZoneDbHelper.GetLocalizedInfo(item["create_timestamp"].GetDateTimeSafe(), item["create_timestamp_tz"].GetInt32Safe(), out localDateTime, out dateTimeZone);
                        // NoteTextLength is the SQL LEN of this single comment.
                        comments.Add(new SignOffComment { AuthorName = item["comment_author"].GetString(), CreatedDateTime = localDateTime, CreateDateTimeZoneAbbreviation = dateTimeZone, NoteText = item["signoff_comment"].GetString(), NoteTextLength = item["comment_length"].GetInt32() });
                    } else
                    {
                        //Parse the comment string and fill the note list
                        //fill with comments in the signoff_queue table
                        comments.AddRange(ParseComments(item["signoff_comment"].GetString(), item["comment_length"].GetInt32()));    
                    }
                }
            }
            // Lab comments come first, then the block's comments, which ParseComments has reversed
            // to newest first.
            return comments;
        }

        /// <summary>
        /// Adds teh sent comment in the existing comment column in the Signoff queue table
        /// </summary>
        /// <param name="itemId">item to be commented</param>
        /// <param name="signOffComment">The SignOffComment with all the sign off information</param>
        /// <param name="itemType">Item type of the sign off queue item</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddSignOffComment(Guid itemId, SignOffComment signOffComment, ItemType itemType)
        {
            // A single connection serves both the timestamp lookup and the write for either
            // comment store.
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Takes the server's current time in the session's time zone. ServerTime is
                // stored, ReferenceId is stored as the zone id, and Abbreviation goes into the
                // text block heading.
                var dateTime = new ServerDateTime(database.TimeZoneDbHelper, database.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                // Lab comments are not appended to a text block; each one becomes its own row.
                if (itemType == ItemType.Lab)
                {
                    // "WHERE 1=2" returns no rows but carries the table's columns, so NewRow gets
                    // the schema and Update inserts the added row.
                    using(var sdt = new SmartDataTable("SELECT * FROM lab_order_signoff WHERE 1=2", database))
                    {
                        //write a record into a different table for Lab order sign offs, no need to append comments to the existing comments
                        char delegateIndicator = 'N'; //Initialize to no
                        // The database column takes a 'Y'/'N' character, so the bool is mapped
                        // here.
                        if (signOffComment.DelegateIndicator)
                        {
                            delegateIndicator = 'Y'; //Overwrite only if true
                        }
                        // Every column the insert needs is set on this new row.
                        var sdr = sdt.NewRow();
                        // Each lab comment gets a new key, so repeated comments on one order never
                        // collide.
                        sdr["signoff_id"] = new SmartValue(Guid.NewGuid());
                        sdr["order_id"] = new SmartValue(itemId);
                        sdr["author_name"] = new SmartValue(signOffComment.AuthorName);
                        sdr["signoff_comment"] = new SmartValue(signOffComment.NoteText);
                        sdr["created_by"] = new SmartValue(Session.UserId);
                        sdr["create_timestamp"] = new SmartValue(dateTime.ServerTime);
                        sdr["modified_by"] = new SmartValue(Session.UserId);
                        sdr["modify_timestamp"] = new SmartValue(dateTime.ServerTime);
                        sdr["provider_id"] = new SmartValue(signOffComment.ProviderId);
                        sdr["delegate_ind"] = new SmartValue(delegateIndicator);
                        // The zone reference id goes beside each timestamp so GetSignoffComments
                        // can localize it later.
                        sdr["create_timestamp_tz"] = new SmartValue(dateTime.ReferenceId);
                        sdr["modify_timestamp_tz"] = new SmartValue(dateTime.ReferenceId);
                        sdt.Add(sdr);
                        // Writes the single added row to lab_order_signoff.
                        sdt.Update();
                    }
                    // Returning here keeps lab comments out of signoff_queue.
                    return;
                }

                //Format the new comments string 
                var commentsString = string.Format("{0}\t{1} {2}\r\n{3}", signOffComment.AuthorName,
                                                   dateTime.ServerTime.ToString("MM/dd/yyyy hh:mm tt"),
                                                   dateTime.Abbreviation,
                                                   signOffComment.NoteText);


                //Fetch the record in the table
                using (var sdt = new SmartDataTable("SELECT * FROM signoff_queue WHERE item_key = @itemKey", database, new SmartParam("@itemKey", itemId)))
                {
                // The text block built above has the shape "Author<TAB>MM/dd/yyyy hh:mm tt
                // ZONE<CR><LF>Note", which ParseComments reads back in heading/text pairs. With no
                // queue row for this item yet, one is created holding just this comment.
                if (sdt.Count == 0)
                {
                    //write a new record for the comment
                    var sdr = sdt.NewRow();
                    // item_key is the id that GetSignoffComments looks up with @itemKey.
                    sdr["item_key"] = new SmartValue(itemId);
                    sdr["user_id"] = new SmartValue(Session.UserId);
                    // The ItemType value is stored as its character code, the same code
                    // AddHistoryRecord writes.
                    sdr["item_type"] = new SmartValue(itemType.ToChar());
                    sdr["created_by"] = new SmartValue(Session.UserId); //logged in user id
                    sdr["modified_by"] = new SmartValue(Session.UserId);
                    sdr["create_timestamp"] = new SmartValue(dateTime.ServerTime);
                    sdr["modify_timestamp"] = new SmartValue(dateTime.ServerTime);
                    // The first comment makes up the whole notes text; later comments are appended
                    // in the else branch.
                    sdr["item_notes"] = new SmartValue(commentsString);
                    sdt.Add(sdr);
                }
                else
                {
                    // item_key is the lookup key, and only the first returned row is changed.
                    var sdr = sdt[0];
                    // New comments are appended after the old ones with a CRLF between, so the
                    // block runs oldest to newest. Since ParseComments pairs lines, this layout
                    // reads back correctly only when each note is a single line.
                    sdr["item_notes"] = new SmartValue(string.Format("{0}\r\n{1}", sdr["item_notes"].GetString(), commentsString));
                }
                // Writes either the inserted row or the changed notes column.
                sdt.Update();
                }
            }
        }

        /// <summary>
        /// Method to get the EMR preferences set by the user
        /// </summary>
        /// <param name="prefName">Name of the Preferneces</param>
        /// <param name="userId">The user id</param>
        /// <returns>Preferene value in string</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetEmrPref(string prefName, int userId)
        {
            // Reads one named preference. Rows for the user sort before the default row with
            // user_id -1, so a user value wins. For example, user 42 with "Y" and default "N"
            // returns "Y"; with only the default it returns "N".
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable("SELECT pl.preference_value " +
                                               "FROM preferences pr, preference_list pl " +
                                               "WHERE pr.preference_id = pl.preference_id " +
                                               "AND (pl.user_id = @userId OR pl.user_id = -1) " +
                                               "AND pr.preference_name = @prefName " +
                                               "ORDER BY CASE WHEN pl.user_id = -1 THEN 1 ELSE 0 END", database,
                                               new SmartParam("@userId", userId), new SmartParam("@prefName", prefName)))
            {
                // With no matching preference row, the method falls through and returns null.
                if (dt.Count > 0)
                {
                    // Only the first row is used, which by the ORDER BY is the user's own value
                    // when there is one.
                    return Convert.ToString(dt[0]["preference_value"]);
                }    
            }
            // Null means neither the user nor the default row defines this preference.
            return null;
        }

        /// <summary>
        /// Method to create an archive of the previous document, if the document gets viewed and edited for informatio
        /// </summary>
        /// <param name="documentId">Docimnet id</param>
        /// <param name="documentData">Document data to be archived</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void ArchivePreviousDocument(Guid documentId, byte[] documentData)
        {
            //Archive the documents in the archive table
            var archiveDocId = Guid.NewGuid();
            // Filled once the connection exists, because the time-zone reference comes from the
            // database's helper.
            var sqlParams = new List<SmartParam>();

            

            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Takes the server time in the session time zone; only its ReferenceId is used
                // below, as the archive row's modify zone.
                var dateTime = new ServerDateTime(database.TimeZoneDbHelper, database.TimeZoneDbHelper.ServerNow, Session.TimeZone);

                // The zone id is passed as a string, unlike the other methods, which pass
                // ReferenceId as is.
                sqlParams.AddRange(new[] { new SmartParam("@archive_doc_id", archiveDocId), 
                                            new SmartParam("@modified_by", Session.UserId),
                                            new SmartParam("@modify_timestamp_tz", Convert.ToString(dateTime.ReferenceId)),
                                            new SmartParam("@document_id", documentId),
                                            new SmartParam("@binarydata", documentData) });
             
                // INSERT…SELECT copies the current patient_documents row with a new archive id.
                // file_format becomes document_type, signoff_status becomes document_status, and
                // the document's last modifier and modify time become the archive's creator and
                // creation time. The session user and getdate() are the new modifier, and the
                // stored bytes are the caller's documentData. If no document matches, nothing is
                // inserted and no error is raised.
                database.ExecuteNonQuery(@"INSERT INTO patient_documents_archive (archive_doc_id, enterprise_id, practice_id, document_id, document_type, document_desc, document_status, created_by, modified_by, create_timestamp, modify_timestamp, create_timestamp_tz, modify_timestamp_tz, binarydata) SELECT @archive_doc_id,  enterprise_id, practice_id, document_id, file_format, document_desc, signoff_status, modified_by, @modified_by, modify_timestamp, getdate(), modify_timestamp_tz, @modify_timestamp_tz, @binarydata FROM patient_documents WHERE document_id = @document_id", sqlParams.ToArray());
            }


        }

        /// <summary>
        /// Update the Format (extension) of a document
        /// </summary>
        /// <param name="documentId">The document to be updated</param>
        /// <param name="formatString">In which format the file is</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void UpdateDocumentFormat(Guid documentId, string formatString)
        {
            // The list holds the two named values for the update below.
            var sqlParams = new List<SmartParam>();
            
            // Opens a connection only for this single update statement.
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                sqlParams.AddRange(new[] { new SmartParam("@file_format", formatString), 
                        new SmartParam("@document_id", documentId)});

                // ArchivePreviousDocument copies whatever file_format holds at that moment, so an
                // archive taken after this call records the new format. An unknown document id
                // updates no rows.
                database.ExecuteNonQuery(@"UPDATE patient_documents SET file_format = @file_format WHERE document_id = @document_id", sqlParams.ToArray());
            }
        }

        /// <summary>
        /// Reads the text block that AddSignOffComment builds, one comment for each heading/text
        /// pair. For example, a block with 4 lines gives two comments. The loop bound Length-1
        /// drops a trailing line that has no pair. A null or empty block gives an empty list.
        /// </summary>
        private static IEnumerable<SignOffComment> ParseComments(string commentsString, int commentLength)
        {
            var comments = new List<SignOffComment>();

            if (!string.IsNullOrEmpty(commentsString))
            {
                //Do not change comment format.
                var commentStrings = Regex.Split(commentsString, "\r\n");
                // Steps by 2 because even indexes are headings and the odd index after each is its
                // note.
                for (var index = 0; index < commentStrings.Length - 1; index += 2)
                {
                    var heading = commentStrings[index];
                    // A heading must contain a tab; without one, headingStrings[1] below throws
                    // IndexOutOfRangeException.
                    var headingStrings = heading.Split(new[] { '\t' });
                    var author = headingStrings[0];
                    DateTime dateTime;
                    var dateTimeZone = string.Empty;
                    // The date is first parsed as a whole; dateTimeZone stays empty when that
                    // succeeds.
                    if (!DateTime.TryParse(headingStrings[1], out dateTime))
                    {
                        // Try to chop off timezone abbreviation
                        // Example: headingStrings[1] = "10/20/2011 06:48 AM GMT"
                        var dateTimeStrings = Regex.Split(headingStrings[1], @"\s+").ToList();
                        // The last whitespace-separated token is taken as the zone abbreviation,
                        // and the rest, rejoined with single spaces, is parsed again. If that
                        // second parse also fails, dateTime is left as DateTime.MinValue.
                        dateTimeZone = dateTimeStrings[dateTimeStrings.Count - 1];
                        dateTimeStrings.RemoveAt(dateTimeStrings.Count - 1);
                        // Aggregate throws InvalidOperationException when the heading's date part
                        // was a single token, because removing it leaves an empty list.
                        DateTime.TryParse(dateTimeStrings.Aggregate((t1, t2) => string.Format("{0} {1}", t1, t2)), out dateTime);
                    }

                    // The note is the line right after its heading.
                    var comment = commentStrings[index + 1];

                    // NoteTextLength is the length of the whole block, not of this one note.
                    var sc = new SignOffComment { AuthorName = author, CreatedDateTime = dateTime, CreateDateTimeZoneAbbreviation = dateTimeZone, NoteText = comment, NoteTextLength = commentLength };
                    comments.Add(sc);

                }
            }
            // Comments are appended oldest first, so reversing gives newest first, matching the
            // DESC order of lab comments.
            comments.Reverse();
            return comments;
        }

        /// <summary>
        /// Decides from signoff_map whether labs are used and what provider type to send. Sorting
        /// item_type ascending puts an 'L' row before a 'P' row. For example, rows (L, …),(P, "*")
        /// give true and 'E'; (L, …),(P, "X") give true and 'O'; a single (P, …) gives false and
        /// 'E'.
        /// </summary>
        private static bool UseLabs(string practiceId, out char providerType)
        {
            // 'E' is the default and is kept whenever labs are off, even when a 'P' row exists.
            providerType = 'E';
            var useLabsFlag = false;
            const string selectAllSignoffMaps =
                "SELECT item_type, item_name " +
                "FROM signoff_map " +
                "WHERE (item_type = 'L' OR item_type = 'P') " +
                "AND practice_id = @practiceId " +
                "ORDER BY item_type ASC";

            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var sdt = new SmartDataTable(selectAllSignoffMaps, database, new SmartParam("@practiceId", practiceId)))
            {
                // Labs count only when the first sorted row is an 'L' entry; string.CompareOrdinal
                // gives an exact, culture-independent match.
                if (sdt.Count > 0 && string.CompareOrdinal(sdt[0]["item_type"].GetString(), "L") == 0)
                {
                    useLabsFlag = true;

                    // sdt[1] is read as the 'P' entry; it lands second only when exactly one 'L'
                    // row comes before it.
                    if (sdt.Count > 1)
                    {
                        var itemName = sdt[1]["item_name"].GetString();

                        // "E" or "*" in item_name gives 'E', and any other name gives 'O'.
                        providerType = itemName == "E" || itemName == "*" ? 'E' : 'O';
                    }
                }
            }

            return useLabsFlag;
        }

        /// <summary>
        /// Builds the UPDATE for patient_documents. The provider column is added only for a
        /// reassignment to a non-empty provider id, and the parameter is added with it so the
        /// command and the parameter list stay in step.
        /// </summary>
        private void UpdateDocumentStatus(SignoffInformation signoffInformation, char status)
        {
            var command = @"UPDATE patient_documents SET signoff_status = @signoffStatus, modified_by = @modifiedBy, modify_timestamp = @modifyTimeStamp ";

            var sqlParams = new List<SmartParam>();
            // A reassign with Guid.Empty still resets the status to pending but keeps the current
            // provider.
            if (signoffInformation.ReassignedProviderId != Guid.Empty && status == PendingStatus)
            {
                command += ", paq_provider_id = @paqProviderId ";
                sqlParams.Add(new SmartParam("@paqProviderId", signoffInformation.ReassignedProviderId));
            }

            // The WHERE clause is appended last, after any optional SET column.
            command += "WHERE document_id = @documentId";

            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The modify timestamp is the server time taken in the session's time zone.
                var dateTime = new ServerDateTime(database.TimeZoneDbHelper, database.TimeZoneDbHelper.ServerNow, Session.TimeZone);

                sqlParams.AddRange(new[] { new SmartParam("@signoffStatus", status),
                                           new SmartParam("@modifiedBy", Session.UserId),
                                           new SmartParam("@modifyTimeStamp", dateTime.ServerTime),
                                           new SmartParam("@documentId", signoffInformation.ItemId)
                    });

                // An item id with no matching document updates nothing and raises no error.
                database.ExecuteNonQuery(command, sqlParams.ToArray());
            }
        }

        /// <summary>
        /// Same pattern as UpdateDocumentStatus, aimed at patient_images and keyed by image_id.
        /// </summary>
        private void UpdateImageStatus(SignoffInformation signoffInformation, char status)
        {
            var command = @"UPDATE patient_images SET signoff_status = @signoffStatus, modified_by = @modifiedBy, modify_timestamp = @modifyTimeStamp ";

            var sqlParams = new List<SmartParam>();
            if (signoffInformation.ReassignedProviderId != Guid.Empty && status == PendingStatus)
            {
                command += ", paq_provider_id = @paqProviderId ";
                sqlParams.Add(new SmartParam("@paqProviderId", signoffInformation.ReassignedProviderId));
            }
            
            // Images are matched on image_id, while documents and ICS images use document_id.
            command += "WHERE image_id = @imageId";

            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // ServerTime is the value written as modify_timestamp.
                var dateTime = new ServerDateTime(database.TimeZoneDbHelper, database.TimeZoneDbHelper.ServerNow, Session.TimeZone);

                sqlParams.AddRange(new[] {  new SmartParam("@signoffStatus", status),
                                            new SmartParam("@modifiedBy", Session.UserId), 
                                            new SmartParam("@modifyTimeStamp", dateTime.ServerTime), 
                                            new SmartParam("@imageId", signoffInformation.ItemId)
                    });

                // A non-matching image id leaves the table unchanged without an error.
                database.ExecuteNonQuery(command, sqlParams.ToArray());
            }
        }

        /// <summary>
        /// Same pattern for patient_ics_images, but a reassignment sets provider_id rather than
        /// paq_provider_id.
        /// </summary>
        private void UpdateIcsImageStatus(SignoffInformation signoffInformation, char status)
        {
            var command = @"UPDATE patient_ics_images SET signoff_status = @signoffStatus, modified_by = @modifiedBy, modify_timestamp = @modifyTimeStamp ";

            var sqlParams = new List<SmartParam>();
            // The column is added only for a pending status with a non-empty target provider.
            if (signoffInformation.ReassignedProviderId != Guid.Empty && status == PendingStatus)
            {
                command += ", provider_id = @providerId ";
                sqlParams.Add(new SmartParam("@providerId", signoffInformation.ReassignedProviderId));
            }

            // ICS images are keyed by document_id.
            command += "WHERE document_id = @documentId";

            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // ServerTime becomes modify_timestamp for the ICS row.
                var dateTime = new ServerDateTime(database.TimeZoneDbHelper, database.TimeZoneDbHelper.ServerNow, Session.TimeZone);

                sqlParams.AddRange(new[] {  new SmartParam("@signoffStatus", status),
                                            new SmartParam("@modifiedBy", Session.UserId),
                                            new SmartParam("@modifyTimeStamp", dateTime.ServerTime),
                                            new SmartParam("@documentId", signoffInformation.ItemId)
                    });
                // Matching no row is not an error.
                database.ExecuteNonQuery(command, sqlParams.ToArray());
            }
        }

        /// <summary>
        /// Updates lab_nor for a lab order, keyed by order_num using the item id. The reject check
        /// throws before any connection opens.
        /// </summary>
        private void UpdateLabStatus(SignoffInformation signoffInformation, char status)
        {
            // Support for Laboratory does not include REJECTED status:

            if (status == RejectedStatus)
                throw new ArgumentException("Lab orders may not be rejected");

            // The connection also supplies the server time and zone reference for the sign-off
            // stamps.
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var dateTime = new ServerDateTime(database.TimeZoneDbHelper, database.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                string command;
                var sqlParams = new List<SmartParam>();
                // A reassignment changes only the PAQ provider and the modify stamps, not the
                // sign-off state. A reassign with Guid.Empty skips this branch and reaches the
                // else throw below, because a pending status is not the accepted status.
                if (signoffInformation.ReassignedProviderId != Guid.Empty && status == PendingStatus)
                {
                    command = @"UPDATE lab_nor SET                             
                               modified_by = @modifiedBy, 
                               modify_timestamp = @modifyDate, 
                               modify_timestamp_tz = @modifyZone, 
                               paq_provider_id = @paqProviderId
                            WHERE order_num = @orderNum";

                    sqlParams.AddRange(new[] {  new SmartParam("@modifiedBy", Session.UserId), 
                                            new SmartParam("@modifyDate", dateTime.ServerTime), 
                                            new SmartParam("@modifyZone", dateTime.ReferenceId), 
                                            new SmartParam("@paqProviderId", signoffInformation.ReassignedProviderId),
                                            new SmartParam("@orderNum", signoffInformation.ItemId)
                    });
                }
                else if (status == AcceptedStatus)
                {
                    // Accepting stamps the sign-off date, the signing user and the zone, and sets
                    // ngn_status to 'Signed-Off'.
                    command = @"UPDATE lab_nor SET
                               sign_off_date = @signoffDate, 
                               sign_off_person = @signedOffBy, 
                               ngn_status = 'Signed-Off', 
                               sign_off_date_tz = @signOffZone, 
                               modified_by = @modifiedBy, 
                               modify_timestamp = @modifyDate, 
                               modify_timestamp_tz = @modifyZone
                            WHERE order_num = @orderNum";

                    sqlParams.AddRange(new[] {  new SmartParam("@signoffDate", dateTime.ServerTime), 
                                            new SmartParam("@signedOffBy", Session.UserId), 
                                            new SmartParam("@signOffZone", dateTime.ReferenceId), 
                                            new SmartParam("@modifiedBy", Session.UserId), 
                                            new SmartParam("@modifyDate", dateTime.ServerTime), 
                                            new SmartParam("@modifyZone", dateTime.ReferenceId),
                                            new SmartParam("@orderNum", signoffInformation.ItemId)
                    });
                }
                else
                {
                    // Reached by a pending status with no target provider, or by any unexpected
                    // status character; no update runs.
                    throw new ArgumentException("Unexpected item status in lab status update '" + status + "'");
                }
                // Only one of the two commands built above reaches this point.
                database.ExecuteNonQuery(command, sqlParams.ToArray());
            }
        }

        /// <summary>
        /// Writes one paq_signoff_history row per decision. The description reads like "Accepted by
        /// " plus the user name, or "Reassigned to " plus the target provider's name.
        /// </summary>
        private void AddHistoryRecord(SignoffInformation signoffInformation, SignoffStatus signoffStatus)
        {
            // Taken from the enum's own character code; a reassignment overrides it below.
            var signoffChar = signoffStatus.ToChar();
            string signoffDescription;
            switch (signoffStatus)
            {
                case SignoffStatus.Accepted:
                case SignoffStatus.Rejected:
                    // Accept and reject share one case, and the ternary picks the verb.
                    signoffDescription = (signoffStatus == SignoffStatus.Accepted ? "Accepted by " : "Rejected by ") + signoffInformation.UserName;
                    break;
                case SignoffStatus.Reassigned:
                    signoffDescription = "Reassigned to " + signoffInformation.ReassignedToProviderName;
                    // Reassignments are logged with HistoryPendingStatus instead of the enum's own
                    // code.
                    signoffChar = HistoryPendingStatus;
                    break;
                default:
                    // Any status other than these three throws before the insert runs.
                    throw new ArgumentException("Unknown PAQ sign off status");
            }

            // Opens its own connection, separate from the one that changed the item's status.
            using (var database = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Both timestamps and both zone ids come from this one ServerDateTime, so create
                // and modify match.
                var dateTime = new ServerDateTime(database.TimeZoneDbHelper, database.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                // Enterprise, practice and the signing user come from Session. Provider, patient,
                // encounter, item details and reassigned_provider_id come from the request, and
                // the reassigned provider id is stored even on accept or reject.
                database.ExecuteNonQuery("INSERT INTO paq_signoff_history (unique_id, enterprise_id, practice_id, provider_id, person_id, " +
                                         "enc_id, item_type, item_id, item_name, item_file, item_format, signoff_user_id, signoff_action, " +
                                         "signoff_desc, reassigned_provider_id, app_created_by, created_by, modified_by, create_timestamp, " +
                                         "modify_timestamp, create_timestamp_tz, modify_timestamp_tz) " +
                                         "VALUES (@unique_id, @enterprise_id, " +
                                         "@practice_id, @provider_id, @person_id, @enc_id, @item_type, @item_id, " +
                                         "@item_name, @item_file, @item_format, @signoff_user_id, @signoff_action, " +
                                         "@signoff_desc, @reassigned_provider_id, @app_created_by, @created_by, " +
                                         "@modified_by, @create_timestamp, @modify_timestamp, @createTimestamp_tz, " +
                                         "@modifyTimestamp_tz) ",
                                         new[]
                                             {
                                                 new SmartParam("@unique_id", Guid.NewGuid()), 
                                                 new SmartParam("@enterprise_id", Session.EnterpriseId),
                                                 new SmartParam("@practice_id", Session.PracticeId), 
                                                 new SmartParam("@provider_id", signoffInformation.ProviderId),
                                                 new SmartParam("@person_id", signoffInformation.PersonId), 
                                                 new SmartParam("@enc_id", signoffInformation.EncounterId), 
                                                 new SmartParam("@item_type", signoffInformation.ItemType.ToChar()),
                                                 new SmartParam("@item_id", signoffInformation.ItemId), 
                                                 new SmartParam("@item_name", signoffInformation.ItemName),
                                                 new SmartParam("@item_file", signoffInformation.ItemFile), 
                                                 new SmartParam("@item_format", signoffInformation.ItemFormat),
                                                 new SmartParam("@signoff_user_id", Session.UserId), 
                                                 new SmartParam("@signoff_action", signoffChar),
                                                 new SmartParam("@signoff_desc", signoffDescription),
                                                 new SmartParam("@reassigned_provider_id", signoffInformation.ReassignedProviderId),
                                                 new SmartParam("@app_created_by", signoffInformation.AppCreatedBy), 
                                                 new SmartParam("@created_by", Session.UserId),
                                                 new SmartParam("@modified_by", Session.UserId),
                                                 new SmartParam("@create_timestamp", dateTime.ServerTime),
                                                 new SmartParam("@modify_timestamp", dateTime.ServerTime), 
                                                 new SmartParam("@createTimestamp_tz", dateTime.ReferenceId), 
                                                 new SmartParam("@modifyTimestamp_tz", dateTime.ReferenceId),
                                             }
                    );
            }
        }
    }
}
