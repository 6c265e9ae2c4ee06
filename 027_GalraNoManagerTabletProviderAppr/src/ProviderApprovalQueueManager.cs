/*
 * Fetches a provider's approval queue items through an engine, then marks each listing with
 * whether the current session user may view it. GetQueueItemSummary disposes the engine before it
 * checks any permissions. It evaluates the image and lab permissions once and applies one action
 * to the pending, rejected and abnormal listings. For documents, that action calls
 * GetDocumentPermission per listing, which chooses the check from the creating application's name
 * or from the document's own permission position.
 */
using System;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.iFX.Core;
using GalraNo.Engine.Tablet.ProviderApprovalQueue;
using GalraNo.Contract.ProviderApprovalQueue;
using GalraNo.iFX.PermissionSets;

namespace GalraNo.Manager.Tablet.ProviderApprovalQueue
{
    [IntranetServiceBehavior]
    public class ProviderApprovalQueueManager : ServiceBase, Contract.Tablet.ProviderApprovalQueue.IProviderApprovalQueueManager
    {
        /// <summary>
        /// Fixed position permission ids that GetDocumentPermission checks: ROSETTA-created
        /// documents use 664, FILEMON or DOCMON documents use 662, and documents without a positive
        /// position use 663.
        /// </summary>
        private const int IDDMR_DOCUMENTS_ROSETTA = 664; 


        private const int IDDMR_DOCUMENTS_RTF = 662;
        private const int IDDMR_DOCUMENTS_UNASSIGNED = 663;

        public QueueItemSummary GetQueueItemSummary(Guid providerId, QueueItemType queueItemType)
        {           
            QueueItemSummary queueItemSummary = null;
            
            using (var engine = CreateService<IProviderApprovalQueueEngine>())
            {
                queueItemSummary = engine.GetItems(providerId, queueItemType);
            }

            // Evaluated once outside the action, so every image or lab listing reuses this result
            // instead of querying permissions per item.
            bool imagesViewAllowed = Session.User.HasPermission(PermissionType.Employee,
                                                                                     PermissionTokenType.Position, PermPos.IDDMR_QuickLinks_GeneralPunchlist_RadiologyImages);  
            bool labOrdersViewAllowed = Session.User.HasPermission(PermissionType.Employee,
                                                                   PermissionTokenType.Position, PermPos.IDDMR_QuickLinks_GeneralPunchlist_LabOrders);

            Action<Contract.Api.ProviderApprovalQueue.QueueItemListing> action = l => 
            {
                // Item types not matched here keep whatever ViewAllowed value the engine returned.
                switch (l.ItemType)
                {
                    case ItemType.document:
                        l.ViewAllowed = GetDocumentPermission(l.PermPos, l.AppCreatedBy);
                        break;

                    case ItemType.image:
                    case ItemType.imageGroup:
                        l.ViewAllowed = imagesViewAllowed;
                        break;

                    case ItemType.labResult:
                        l.ViewAllowed = labOrdersViewAllowed;
                        break;
                }
            };

            // The same action runs over all three collections, so the view rules stay identical
            // across them.
            queueItemSummary.PendingQueueListings.Update(action);
            queueItemSummary.RejectedQueueListings.Update(action);
            queueItemSummary.AbnormalQueueListings.Update(action);

            return queueItemSummary;
        }

        public bool GetDocumentPermission(int docPermPos, string appName)
        {

            if(!String.IsNullOrEmpty(appName))
            {
                // The comparisons below already ignore case, and a null or empty name skips this
                // step and then matches none of them.
                appName = appName.ToUpper();    
            }            

            // Special permission for ROSETTA
            if ((String.Compare(appName, "ROSETTA", ignoreCase: true) == 0))
            {
                return Session.User.HasPermission(PermissionType.Employee,
                                                  PermissionTokenType.Position, IDDMR_DOCUMENTS_ROSETTA);
            }

            // Special permission for FILEMON and DOCMON
            if ((String.Compare(appName, "FILEMON", ignoreCase: true) == 0) ||
               (String.Compare(appName, "DOCMON", ignoreCase: true) == 0)) 
            {
                return Session.User.HasPermission(PermissionType.Employee,
                                                  PermissionTokenType.Position, IDDMR_DOCUMENTS_RTF);
            }           

            // It has permission position
            if (docPermPos > 0)
            {
                // Uses the Top token type with the document's own position, unlike the fixed ids,
                // which are checked as Position tokens.
                return Session.User.HasPermission(PermissionType.Employee,
                                                  PermissionTokenType.Top, docPermPos);
            }

            // It doesn't have a permission position
            return Session.User.HasPermission(PermissionType.Employee,
                                              PermissionTokenType.Position, IDDMR_DOCUMENTS_UNASSIGNED);       
        
        }
    }
}
