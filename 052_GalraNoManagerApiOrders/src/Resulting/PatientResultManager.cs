/*
 * Serves a person's lab result panels. Each method first runs the same action permission check,
 * using the position held by PatientOrderManager. GetPatientResults returns the engine's panels as
 * they come, and GetOrderResults loads one order's panels through data access. GetFilteredResults
 * and GetTrendResults both flatten every panel's results into listing items, group them by
 * description and sort each group newest first. An item's observation time is the panel's
 * collection time when there is one, and the order's creation time otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Audit.Client;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Common.Resulting;
using GalraNo.Contract.Orders;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Engine.PatientOrders;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;



namespace GalraNo.Manager.Api.Orders.Resulting
{
    /// <summary>
    /// This manager class exposes all the patient result operations.
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientResultManager : ServiceBase, IPatientResultManager
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PatientResultManager" /> class.
        /// </summary>
        public PatientResultManager() : base() { }
        #endregion Constructor

        public IEnumerable<ReportedPanel> GetPatientResults(Guid personId)
        {
            // A missing permission throws before the engine is created.
            if(!this.Session.User.HasPermission(PermissionType.Action, PermissionTokenType.Default, (PermPos) Ordering.PatientOrderManager.LabPermissionID))
            {
                throw new System.ApplicationException(GalraNo.Manager.Api.Orders.Properties.Resources.NoViewPermission);
            }
            
            using (var engine = this.CreateService<IPatientResultEngine>() as IPatientResultEngine)
            {
                // The engine's result is returned without being reshaped or copied into a list,
                // and the engine is disposed when the method leaves the using block.
                var results = engine.GetPersonResults(personId);
                return results;
            }
        }

        public IEnumerable<ReportedPanel> GetOrderResults(Guid personId, Guid orderId)
        {
            if(!this.Session.User.HasPermission(PermissionType.Action, PermissionTokenType.Default, (PermPos) Ordering.PatientOrderManager.LabPermissionID))
            {
                throw new System.ApplicationException(GalraNo.Manager.Api.Orders.Properties.Resources.NoViewPermission);
            }

            using (var dataAccess = this.CreateService<IPatientResultDataAccess>() as IPatientResultDataAccess)
            {
                // ToList enumerates the panels while the data-access service is still open, so the
                // returned list no longer depends on it after disposal.
                List<ReportedPanel> results = dataAccess.GetOrderResults(orderId, true).ToList();
                return results;
            }
        }

        public IEnumerable<LabOrderTrendResultListing> GetFilteredResults(ResultsFilter filter, ResultsMatchingMode matchMode)
        {
              // The permission check comes first, so a null filter only throws once the user is
              // allowed, when PersonId is read below.
              if(!this.Session.User.HasPermission(PermissionType.Action, PermissionTokenType.Default, (PermPos) Ordering.PatientOrderManager.LabPermissionID))
              {
                  throw new System.ApplicationException(GalraNo.Manager.Api.Orders.Properties.Resources.NoViewPermission);
              }
            using (var engine = this.CreateService<IPatientResultEngine>() as IPatientResultEngine)
            {
                // PersonId is passed both on its own and inside the filter, and matchMode is
                // forwarded unchanged to the engine. Unlike GetTrendResults, a null result is not
                // replaced with an empty list.
                var filteredPanels = engine.GetFilteredResults(filter.PersonId, filter, matchMode);
                // Each result becomes one item carrying its panel's ID. A panel without a
                // CollectionDateTime, created at 09:00, gives its items a 09:00 time with the
                // order's time-zone abbreviation. Grouping by Description merges same-named
                // results across panels: two panels each with a "Glucose" result give one
                // "Glucose" listing with two items, newest first. The final ToList runs the query
                // before the engine is disposed.
                var result = filteredPanels.SelectMany(
                        rp => rp.Results.Select(r => new LabOrderTrendResultListingItem()
                        {
                            PanelId = rp.PanelID,
                            ObxSequence = r.ObxSequence,
                            Description = r.Description,
                            Value = r.Value,
                            FlagColor = GalraNo.Contract.Orders.Convert.ToColor(r.Flag).Name,
                            ObservationDateTime = rp.CollectionDateTime.HasValue ? rp.CollectionDateTime.Value : rp.OrderCreateDateTime,
                            ObservationTimeZoneAbbreviation = rp.CollectionDateTime.HasValue ? rp.CollectionTimeZoneAbbreviation : rp.OrderCreateTimeZoneAbbreviation,
                            Comment = r.Comment,
                            Flag = r.Flag,
                            Range = r.Range,
                            Units = r.Units
                        }))
                    .GroupBy(i => i.Description)
                    .Select(g => new LabOrderTrendResultListing()
                    {
                        ResultName = g.Key,
                        Results = g
                            .OrderByDescending(resultItem => resultItem.ObservationDateTime)
                            .ToList()
                    })
                    .ToList();

                return result;
            }
        }
    
        public IEnumerable<LabOrderTrendResultListing> GetTrendResults(Guid personId)
        {
            if(!this.Session.User.HasPermission(PermissionType.Action, PermissionTokenType.Default, (PermPos) Ordering.PatientOrderManager.LabPermissionID))
            {
                throw new System.ApplicationException(GalraNo.Manager.Api.Orders.Properties.Resources.NoViewPermission);
            }

            using (var engine = this.CreateService<IPatientResultEngine>() as IPatientResultEngine)
            {
                IEnumerable<ReportedPanel> personResults = engine.GetPersonResults(personId);
                // A null result from the engine becomes an empty list, so the method returns an
                // empty listing instead of throwing.
                if (personResults == null)
                {
                    personResults = new List<ReportedPanel>();
                }
                // The shaping here repeats GetFilteredResults, so a change to one should be made
                // in both to keep their listings consistent.
                var result = personResults
                    .SelectMany(
                        rp => rp.Results.Select(r => new LabOrderTrendResultListingItem()
                        {
                            PanelId = rp.PanelID,
                            ObxSequence = r.ObxSequence,
                            Description = r.Description,
                            Value = r.Value,
                            FlagColor = GalraNo.Contract.Orders.Convert.ToColor(r.Flag).Name,
                            ObservationDateTime = rp.CollectionDateTime.HasValue ? rp.CollectionDateTime.Value : rp.OrderCreateDateTime,
                            ObservationTimeZoneAbbreviation = rp.CollectionDateTime.HasValue ? rp.CollectionTimeZoneAbbreviation : rp.OrderCreateTimeZoneAbbreviation,
                            Comment = r.Comment,
                            Flag = r.Flag,
                            Range = r.Range,
                            Units = r.Units
                        }))
                    .GroupBy(i => i.Description)
                    .Select(g => new LabOrderTrendResultListing()
                    {
                        ResultName = g.Key,
                        Results = g
                            .OrderByDescending(resultItem => resultItem.ObservationDateTime)
                            .ToList()
                    })
                    .ToList();

                return result;
            }
        }
    }
}
