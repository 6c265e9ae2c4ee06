namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.Orders;

    /// <summary>
    /// A lab panel (an observation battery) of an order, with its results.
    /// </summary>
    [DataContract(Name = "ReportedPanel", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ReportedPanel : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid PanelID { get; set; }

        [DataMember]
        public Guid OrderID { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string ObsBatteryID { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string GalraNoDescription { get; set; }

        [DataMember]
        public DateTime OrderCreateDateTime { get; set; }

        [DataMember]
        public string OrderCreateTimeZoneAbbreviation { get; set; }

        [DataMember]
        public DateTime? CollectionDateTime { get; set; }

        [DataMember]
        public string CollectionTimeZoneAbbreviation { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public string PanelComment { get; set; }

        [DataMember]
        public ResultStatus ResultStatus { get; set; }

        [DataMember]
        public int AbnormalFlagIndex { get; set; }

        [DataMember]
        public List<ReportedResult> Results { get; set; }

        public ReportedPanel()
        {
            Results = new List<ReportedResult>();
        }

        /// <summary>
        /// A copy of the panel with a list of results of its own, so results can be taken out of the
        /// copy without touching this panel. With deep the results are copied as well.
        /// </summary>
        public ReportedPanel Clone(bool deep)
        {
            var clone = (ReportedPanel)MemberwiseClone();
            clone.Results = deep ? Results.ConvertAll(r => r.Clone()) : new List<ReportedResult>(Results);
            return clone;
        }

        /// <summary>
        /// True when the panel falls outside the filter's date range and is left out as a whole. The
        /// panel is dated by its collection time, or by its order time when it has none.
        /// </summary>
        public bool IsFiltered(ResultsFilter filter, ResultsMatchingMode matchMode)
        {
            DateTime observed = CollectionDateTime ?? OrderCreateDateTime;
            return (filter.FromDate.HasValue && observed < filter.FromDate.Value)
                || (filter.ToDate.HasValue && observed > filter.ToDate.Value);
        }
    }
}
