using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Engine.PatientOrders.Properties;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Cache;
using System.Linq;

namespace GalraNo.Engine.PatientOrders
{
    /// <summary>
    /// Represents methods used to manage Patient results.
    /// </summary>
    [InProcServiceBehavior]
    public class PatientResultEngine : InProcServiceBase, IPatientResultEngine
    {
        private static readonly string LabsViewLongDesc = "LABS_VIEW_LONG_DESC";
        private static readonly string LabsViewResultsOnly = "LABS_VIEW_RESULTS_ONLY";

        /// <summary>
        /// Gets all results for a given person.
        /// </summary>
        /// <param name="personId">The identifier of the person for current session.</param>
        /// <returns>
        /// A Generic collection of ReportedPanel items.
        /// </returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ReportedPanel> GetPersonResults(Guid personId)
        {
            // An empty person identifier is rejected before any data access is created.
            if (personId == Guid.Empty)
            {
                throw new ArgumentException(Resources.EmptyPersonGuid1);
            }

            IEnumerable<ReportedPanel> container = null;
            using (IPatientResultDataAccess svc = this.CreateService<IPatientResultDataAccess>())
            {
                container = svc.Get(personId);
            }

            return Sort(container);
        }

        /// <summary>
        /// Gets all results for given person and order.
        /// </summary>
        /// <param name="personID">The identifier of the patient.</param>
        /// <param name="orderID">The identifier of the order.</param>
        /// <returns>A Generic collection of ReportedPanel items</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ReportedPanel> GetOrderResults(Guid personID, Guid orderID)
        {
            if (orderID == Guid.Empty)
            {
                throw new ArgumentException(Resources.EmptyOrderGuid1);
            }

            // Unlike the other two operations, order results are returned unsorted and only the
            // order identifier is passed to data access.
            using (IPatientResultDataAccess svc = this.CreateService<IPatientResultDataAccess>())
            {
                return svc.GetOrderResults(orderID, true);
            }
        }

        /// <summary>
        /// Gets all patient results matching given filter.
        /// </summary>
        /// <param name="personId">The identifier of the person.</param>
        /// <param name="filter">The objet containing filter conditions.</param>
        /// <param name="matchMode">Filter conditions matching mode</param>
        /// <returns>All matching results</returns>
        /// <exception cref="ArgumentException">Thrown when personId is Guid.Empty.</exception>
        /// <exception cref="ArgumentNullException">Thrown when filter is null.</exception>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ReportedPanel> GetFilteredResults(Guid personId, ResultsFilter filter, ResultsMatchingMode matchMode)
        {
            if (personId == Guid.Empty)
            {
                throw new ArgumentException(Resources.EmptyPersonGuid1);
            }

            if (filter == null)
            {
                throw new ArgumentNullException("filter", Resources.EmptyFilterObject1);
            }

            // The filter is applied to the already sorted full result set and is then sorted again
            // by the same preference.
            IEnumerable<ReportedPanel> allResults = GetPersonResults(personId);
            IEnumerable<ReportedPanel> filteredResults = FilterResults(allResults, filter, matchMode);

            return Sort(filteredResults);
        }

        private IEnumerable<ReportedPanel> Sort(IEnumerable<ReportedPanel> resultsToSort)
        {
           // An empty collection is returned as is, before the user preference is looked up.
           if(resultsToSort.Count() == 0)
           {
               return resultsToSort;
           }

            string preferenceValue = PreferenceHelper.GetUserPreference<string>("0"
                , LabsViewLongDesc
                , string.Empty
                , string.Empty
                , Session.UserId);

            // A preference of "1" sorts by battery identifier and "2" by description. Any other
            // value, including the empty default, keeps the order returned by data access.
            if(preferenceValue == "1")
            {
                return resultsToSort.OrderBy(r => r.ObsBatteryID);
            }
            else if(preferenceValue == "2")
            {
                // The GalraNo description is used as the sort key when it has text; otherwise the
                // plain description is used.
                return resultsToSort.OrderBy(r => string.IsNullOrEmpty(r.GalraNoDescription)
                                                                          ? r.Description
                                                                          : r.GalraNoDescription);
            }

            return resultsToSort;
        }

        private IEnumerable<ReportedPanel> FilterResults(IEnumerable<ReportedPanel> resultsToFilter, ResultsFilter filter, ResultsMatchingMode matchMode)
        {
            if (resultsToFilter == null)
            {
                throw new ArgumentNullException("resultsToFilter", Resources.InternalErrorNullResultsList1);
            }

            List<ReportedPanel> matchingResults = new List<ReportedPanel>();

            for (int outerCounter = 0; outerCounter < resultsToFilter.Count(); outerCounter++)
            {
                ReportedPanel outerPanel = resultsToFilter.ElementAt(outerCounter);

                // Panels that match the filter as a whole are skipped entirely. Only the survivors
                // are cloned, so removing results never changes the collection that was passed in.
                if (!outerPanel.IsFiltered(filter, matchMode))
                {
                    ReportedPanel panelClone = outerPanel.Clone(true);
                    int innerCounter = 0;
                    int removedItemosOffset = 0;

                    // innerCounter walks the original panel's results, whose count must not change
                    // here, while removedItemosOffset indexes the clone being trimmed. For three
                    // results with the second filtered out, the clone is read at 0, then 1
                    // (removed, so the offset goes back to 0), then at 1 again, which is now the
                    // original third item.
                    while (innerCounter < outerPanel.Results.Count)
                    {
                        ReportedResult innerResult = panelClone.Results[removedItemosOffset];

                        if (innerResult.IsFiltered(filter, matchMode))
                        {
                            // The offset is stepped back before the increment below, so after a
                            // removal it still points at the item that moved into the freed slot.
                            removedItemosOffset--;

                            panelClone.Results.Remove(innerResult);
                        }

                        innerCounter++;
                        removedItemosOffset++;
                    }

                    // A panel whose results were all filtered out is dropped rather than returned
                    // empty.
                    if (panelClone.Results.Count > 0)
                    {
                        matchingResults.Add(panelClone);
                    }
                }
            }

            return matchingResults;
        }
    }    
}
