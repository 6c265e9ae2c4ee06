/*
 * Merges two sources of work, approval-queue listings and clinical to-do tasks, into one list of
 * dashboard action items sorted newest first by listing time. The interface exposes this as a
 * single service operation, and the class implements it in-process with no state kept between
 * calls. Queue listings get their action type from GetPaqItemType, while every task is typed as a
 * clinical task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.Contract.Tablet.ProviderDashboard;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Formatter;
using GalraNo.iFX.Server.Core;
using ActionItemType = GalraNo.Contract.Tablet.ProviderDashboard.ActionItemType;
using ItemType = GalraNo.Contract.ProviderApprovalQueue.ItemType;

namespace GalraNo.Engine.Tablet.ProviderDashboard
{
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IProviderDashboardEngine : IService
    {
        [OperationContract]
        IEnumerable<ActionItem> CreateActionItems(
            IEnumerable<Contract.Api.ProviderApprovalQueue.QueueItemListing> queueItemListings,
            IEnumerable<ToDoTask> clinicalTasks);
    }

    [InProcServiceBehavior]
    public class ProviderDashboardEngine : InProcServiceBase, IProviderDashboardEngine, IService
    {
        #region IDisposable Members

        /// <summary>
        /// Empty because the class holds no fields or resources to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// The call runs outside a transaction scope and only transforms the in-memory inputs it
        /// receives.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ActionItem> CreateActionItems(IEnumerable<Contract.Api.ProviderApprovalQueue.QueueItemListing> queueItemListings, IEnumerable<ToDoTask> clinicalTasks)
        {
            // ToArray projects every listing at this point, so a listing with an unmapped ItemType
            // makes GetPaqItemType throw ArgumentException before any result is built.
            var queueListings = queueItemListings.Select(qi => new ActionItem
                                                                   {
                                                                       ItemId = qi.UniqueId,
                                                                       ActionItemType = GetPaqItemType(qi.ItemType),
                                                                       ListingDateTime = qi.DisplayTimestamp,
                                                                       Description = qi.DisplayString,
                                                                       AssociatedPatientName = Formatter.ToFullName(qi.PersonDetails.LastName, qi.PersonDetails.FirstName, qi.PersonDetails.MiddleName),
                                                                       AssociatedPersonId = qi.PersonId
                                                                   })
                .ToArray();
            // A task's DueDate becomes its listing time, so tasks are ranked by due date against
            // the queue timestamps. A task with no AttachedPersonId gets Guid.Empty. HasAttachment
            // is true only when AttachedItemId has non-whitespace text, so "  " gives false.
            var clinicalTaskActionItems = clinicalTasks.Select(ct => new ActionItem
                                                                         {
                                                                             ItemId = ct.UniqueId,
                                                                             ActionItemType = ActionItemType.ClinicalTask,
                                                                             ListingDateTime = ct.DueDate,
                                                                             Description = ct.Description,
                                                                             AssociatedPatientName = Formatter.ToFullName(ct.AttachedPersonLastName, ct.AttachedPersonFirstName, ct.AttachedPersonMiddleName),
                                                                             AssociatedPersonId = ct.AttachedPersonId ?? Guid.Empty,
                                                                             HasAttachment =  !string.IsNullOrWhiteSpace(ct.AttachedItemId)
                                                                         })
                .ToArray();

            // OrderByDescending is stable, so items with equal timestamps keep queue listings
            // ahead of tasks, each group in input order. For example, a listing at 10:00 and a
            // task due at 11:00 come out with the task first.
            var result = queueListings.Concat(clinicalTaskActionItems)
                                      .OrderByDescending(ai => ai.ListingDateTime)
                                      .ToArray();

            return result;
        }

        /// <summary>
        /// ReviewIn and ReviewOut both collapse to Review, OrderVerification becomes Order, and the
        /// other listed types map to the action type of the same name. Any other value throws,
        /// which fails the whole CreateActionItems call rather than skipping that one item.
        /// </summary>
        private static ActionItemType GetPaqItemType(ItemType paqItemType)
        {
            switch (paqItemType)
            {
                case ItemType.ReviewIn:
                case ItemType.ReviewOut:
                    return ActionItemType.Review;
                case ItemType.Rx:
                    return ActionItemType.Rx;
                case ItemType.Charge:
                    return ActionItemType.Charge;
                case ItemType.DataImport:
                    return ActionItemType.DataImport;
                case ItemType.OrderVerification:
                    return ActionItemType.Order;
                case ItemType.Feedback:
                    return ActionItemType.Feedback;
                default:
                    throw new ArgumentException(string.Format("Unexpected item type '{0}'", paqItemType));
            }
        }
    }
}
