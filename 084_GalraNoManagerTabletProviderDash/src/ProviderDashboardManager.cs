/*
 * Assembles the tablet provider dashboard summary from two sources. Action items come from pending
 * approval-queue items and clinical to-do tasks, which the dashboard engine turns into one list.
 * Appointments are gated by the schedule module permission and shaped by practice and user
 * preferences. Each engine or data-access service comes from CreateService and is disposed by a
 * using block right after its call. GetSummary is the only public entry, and it runs both lookups
 * in sequence for the current Session user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.Api.Appointments;
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.Contract.Appointments;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.Contract.Tablet.ProviderDashboard;
using GalraNo.DataAccess.ClinicalTasking;
using GalraNo.Engine.Api.Appointments;
using GalraNo.Engine.Api.ProviderApprovalQueue;
using GalraNo.Engine.Tablet.ProviderDashboard;
using GalraNo.iFX.Cache;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using System.ServiceModel;


namespace GalraNo.Manager.Tablet.ProviderDashboard
{
    [IntranetServiceBehavior]
    public class ProviderDashboardManager : ServiceBase, IProviderDashboardManager
    {
        /// <summary>
        /// Each operation that does NOT require a transaction needs this attribute to turn off the default transaction scope.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The Disposed check stops a repeated Dispose call from reaching the base class a
            // second time.
            if (!Disposed)
            {
                base.Dispose();
            }
        }


        /// <summary>
        /// Gets the summary.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public ProviderDashboardSummary GetSummary(DateTime appointmentsDate, bool onlyAppointmentsForCurrentProvider)
        {
            // Object initializers run in written order, so action items are fetched before
            // appointments.
            ProviderDashboardSummary returnValue = new ProviderDashboardSummary()
            {
                ActionItems = GetActionItems(),
                Appointments = GetAppointments(appointmentsDate, onlyAppointmentsForCurrentProvider)
            };

            return returnValue;
        }

        /// <summary>
        /// Gets the action items.
        /// </summary>
        private IEnumerable<ActionItem> GetActionItems()
        {
            IEnumerable<QueueItemListing> approvalItems;
            using (IProviderApprovalQueueEngine approvalQueueEngine = CreateService<IProviderApprovalQueueEngine>())
            {
                // Asks the approval queue engine for pending items, with a limit of 25.
                approvalItems = approvalQueueEngine.GetPendingItemsLimit(QueueItemType.Unknown, 25);
            }

            IEnumerable<ToDoTask> toDoTasks;
            using (IClinicalTaskingDataAccess clinicalTaskingDataAccess = CreateService<IClinicalTaskingDataAccess>())
            {
                toDoTasks = clinicalTaskingDataAccess.GetTasks(null, null, false, false, true, null);
            }

            using (IProviderDashboardEngine providerDashboardEngine = CreateService<IProviderDashboardEngine>())
            {
                // Both lists are passed to the dashboard engine, which returns the action items.
                return providerDashboardEngine.CreateActionItems(approvalItems, toDoTasks);   
            }                        
        }

        /// <summary>
        /// Gets the appointments.
        /// </summary>
        /// <param name="appointmentsDate">The appointments date.</param>
        /// <param name="onlyAppointmentsForCurrentProvider">if set to <c>true</c> [only appointments for current provider].</param>
        private IEnumerable<Appointment> GetAppointments(DateTime appointmentsDate, bool onlyAppointmentsForCurrentProvider)
        {
            AppointmentsSummary returnValue = new AppointmentsSummary()
            {
                ViewAllowed = Session.User.HasPermission(PermissionType.Functional, PermissionTokenType.Module, PermPos.ScheduleModule)
            };

            // Without the schedule module permission, the caller gets an empty list rather than
            // null, so the summary still has an appointments collection.
            if (!returnValue.ViewAllowed)
                return new List<Appointment>();

            // SingleOrDefault gives null when the user's practice has no preference group and
            // throws if more than one group matches the practice id.
            PracticePreference pGroup = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == Session.User.PracticeId);
            bool viewByResource = false;

            // The resource view needs both the practice-level AppointmentResourceOn setting and
            // the user's own preference, which defaults to false.
            if (pGroup != null && pGroup.Preference<bool>(PracticePreferenceKey.AppointmentResourceOn))
                viewByResource = PreferenceHelper.GetUserPreference(false, "View Appts By Resource", Session.User.EnterpriseId, Session.User.PracticeId, Session.User.UserId);

            // The user preference defaults to true, so cancelled appointments are shown unless the
            // user has turned this off.
            bool showCancelled = PreferenceHelper.GetUserPreference(true, "Show Cancelled Appts", Session.User.UserId);

            using (IAppointmentsEngine engine = CreateService<IAppointmentsEngine>())
            {
                // The resource query receives the same date as both range bounds, which makes it a
                // single-day range.
                return viewByResource ? engine.GetAppointmentsByResource(onlyAppointmentsForCurrentProvider, appointmentsDate, appointmentsDate, showCancelled) : engine.GetAppointmentsByProvider(onlyAppointmentsForCurrentProvider, appointmentsDate, showCancelled);
            }
        }
    }
}
