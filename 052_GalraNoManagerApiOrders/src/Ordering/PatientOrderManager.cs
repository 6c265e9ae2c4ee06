/*
 * Serves a person's lab orders, and every call is gated by one action permission. GetSummary first
 * checks that permission. It then reads the person's orders and reported result panels through two
 * data-access services, each disposed as soon as its read finishes. It builds one listing per
 * order, with a flag color taken from that order's panels, attaches the settings and writes a
 * "viewed" audit entry. GetDetail loads a single order behind the same check, and GetSettings
 * reports the permission as a flag instead of throwing. PatientResultManager reads the permission
 * position from this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Common;
using GalraNo.Contract.Orders;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Audit.Client;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using System.ServiceModel;



namespace GalraNo.Manager.Api.Orders.Ordering
{
    /// <summary>
    /// This manager class exposes all the patient order operations.
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientOrderManager : ServiceBase, IPatientOrderManager
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PatientOrderManager" /> class.
        /// </summary>
        public PatientOrderManager() : base() { }
        #endregion Constructor

        /// <summary>
        /// Internal, static and not readonly, so this one value drives the permission check in
        /// every method of both managers, and assigning it changes all later checks.
        /// </summary>
        internal static int LabPermissionID = 60;

        #region Methods
        #region public override void Dispose()
        /// <summary>
        /// Disposes the manager if it has not been disposed yet.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Base disposal runs only while Disposed is false, so calling Dispose again does
            // nothing here.
            if (!Disposed)
            {
                base.Dispose();
            }
        }
        #endregion public override void Dispose()

        #region Get
        /// <summary>
        /// Get method returns all patient orders based on PersonID.
        /// </summary>
        /// <param name="personId">PersonID of the person.</param>
        /// <returns>Collection of Patient Orders.</returns>
        public LabOrdersSummary GetSummary(Guid personId, bool converDateTime = true)
        {
            // The check comes before any data access, so a user without the permission gets an
            // ApplicationException with the localized NoViewPermission text, and no data read or
            // audit entry happens.
            if(!this.Session.User.HasPermission(PermissionType.Action, PermissionTokenType.Default, (PermPos) LabPermissionID))
            {
                throw new System.ApplicationException(GalraNo.Manager.Api.Orders.Properties.Resources.NoViewPermission);
            }  
            var orders = default(IEnumerable<PatientOrder>);
            using (var dataAccess = CreateService<IPatientOrderDataAccess>() as IPatientOrderDataAccess)
            {
                orders = dataAccess.Get(personId, converDateTime);
            }

            // Panels for the whole person are fetched once. The projection below filters them per
            // order by matching OrderID to OrderNumber, so N orders scan the full panel set N
            // times.
            var orderResults = default(IEnumerable<ReportedPanel>);
            using (var resultDataAccess = CreateService<IPatientResultDataAccess>() as IPatientResultDataAccess)
            {
                orderResults = resultDataAccess.Get(personId);
            }

            var summary = new LabOrdersSummary
                {
                    LabOrderListings = orders
                        .Select(m => new LabOrderListing()
                            {
                                OrderNumber = m.OrderNumber,
                                OrderDescription = m.OrderDescription,
                                TestStatus = m.TestStatus,
                                GalraNoStatus = m.GalraNoStatus,
                                CreateTimestamp = m.CreateTimestamp,
                                CreateTimeZoneAbbreviation = m.CreateTimeZoneAbbreviation,
                                FlagColor = GetLabOrderFlagColor(orderResults.Where(rs => rs.OrderID == m.OrderNumber))
                            })
                        .ToArray(),
                    Settings = this.GetSettings()
                };

            //  Logging
            var audit = GalraNo.Audit.Client.AuditLog.Context[this.Session.SessionId].Order;
            // The audit entry is written only after the summary has been built, so an exception
            // while building it leaves no entry. The person's name comes from a
            // ClinicalChartDataAccess created directly.
            audit.OrdersViewed(personId, new ClinicalChartDataAccess().GetPersonName(personId), "Orders Module - Mobile");

            return summary;
        }

        /// <summary>
        /// Takes the largest AbnormalFlagIndex among the given panels, maps it to an abnormal flag,
        /// then to a color, and returns that color's Name. For example, indexes 1, 3 and 2 give 3.
        /// Because the running maximum starts at 0, an empty set and negative indexes both give 0.
        /// </summary>
        public string GetLabOrderFlagColor(IEnumerable<ReportedPanel> orderPanels)
        {
            int highest = 0;
            
            foreach (ReportedPanel result in orderPanels)
            {
                if (result.AbnormalFlagIndex > highest)
                    highest = result.AbnormalFlagIndex;
            }

            return GalraNo.Contract.Orders.Convert.ToColor(GalraNo.Contract.Orders.Convert.ToAbnormalFlag(highest)).Name;
        }
 
        #endregion Get

        #region GetDetail
        /// <summary>
        /// GetDetail method returns Patient order detail.
        /// </summary>
        /// <param name="personId">PersonID of the person.</param>
        /// <param name="orderNumber">The order number.</param>
        /// <returns>
        /// The patient order.
        /// </returns>
        public PatientOrder GetDetail(Guid personId, Guid orderNumber, bool convertDateTime = true)
        {
            // GetDetail uses the same permission check as GetSummary, but it writes no audit
            // entry.
            if(!this.Session.User.HasPermission(PermissionType.Action, PermissionTokenType.Default, (PermPos) LabPermissionID))
            {
                throw new System.ApplicationException(GalraNo.Manager.Api.Orders.Properties.Resources.NoViewPermission);
            }

            var patientOrder = default(PatientOrder);

            using (var dataAccess = CreateService<IPatientOrderDataAccess>() as IPatientOrderDataAccess)
            {
                // Whatever GetOrder returns is passed back unchanged, and convertDateTime is
                // forwarded as given.
                patientOrder = dataAccess.GetOrder(personId, orderNumber, convertDateTime);                
            }
            
            return patientOrder;
        }
        #endregion GetDetail

        public PatientOrderSettings GetSettings()
        {
            // Unlike the other methods, this one never throws. When GetSummary calls it, its own
            // check has already passed, so ViewAllowed is true in a summary.
            bool viewAllowed = this.Session.User.HasPermission(PermissionType.Action, PermissionTokenType.Default, (PermPos) LabPermissionID);
            var settings = new PatientOrderSettings
            {
                ViewAllowed = viewAllowed
            };
            return settings;
        }
        #endregion Methods
   }
}
