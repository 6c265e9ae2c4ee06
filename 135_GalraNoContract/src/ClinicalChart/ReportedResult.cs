namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.Contract.Orders;

    /// <summary>
    /// One observation (result) of a lab panel.
    /// </summary>
    [DataContract(Name = "ReportedResult", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ReportedResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid PanelID { get; set; }

        [DataMember]
        public string ObservationID { get; set; }

        [DataMember]
        public int ObxSequence { get; set; }

        [DataMember]
        public int DisplaySequence { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ClinicalName { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Flag { get; set; }

        [DataMember]
        public string Units { get; set; }

        [DataMember]
        public string Range { get; set; }

        [DataMember]
        public DateTime ObsDateTime { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public ResultStatus ResultStatus { get; set; }

        public ReportedResult Clone()
        {
            return (ReportedResult)MemberwiseClone();
        }

        /// <summary>
        /// True when the result is left out by the filter's conditions: its name must contain the
        /// filter's description, and with AbnormalOnly its flag must be abnormal. With All every set
        /// condition must hold, with Any one of them; a filter with no condition keeps every result.
        /// </summary>
        public bool IsFiltered(ResultsFilter filter, ResultsMatchingMode matchMode)
        {
            var checks = new System.Collections.Generic.List<bool>();
            if (!string.IsNullOrEmpty(filter.Description))
            {
                string name = ClinicalName ?? Description ?? string.Empty;
                checks.Add(name.IndexOf(filter.Description, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (filter.AbnormalOnly)
            {
                checks.Add(Orders.Convert.ToAbnormalFlagIndex(Flag) > 0);
            }
            if (checks.Count == 0)
            {
                return false;
            }
            return matchMode == ResultsMatchingMode.All ? checks.Contains(false) : !checks.Contains(true);
        }
    }
}
