/*
 * Describes one warning raised by a review: its kind, severity, texts and monograph, and whether
 * it is required, acknowledged or displayed. WarningType and EventType are separate enums with
 * different numbering, so each must be set on its own.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
    using System.Runtime.Serialization;

    using GalraNo.iFX.Common;
    using GalraNo.iFX.Data.Entity;
    using GalraNo.iFX.Data.Mapping;

    [DataContract(Name = "DrugInteractionProblem", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public class DrugInteractionProblem : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
		public bool IsRequired { get; set; }

        [DataMember]
		public bool Acknowledged { get; set; }

        [DataMember]
		public bool Display { get; set; }

        [DataMember]
		public int SeverityLevel { get; set; }

        [DataMember]
		public string SeverityDescription { get; set; }

        [DataMember]
		public string Description { get; set; }

        [DataMember]
		public string Cause { get; set; }

        [DataMember]
		public string Warning { get; set; }

        [DataMember]
		public string WarningDetail { get; set; }

        /// <summary>
        /// Uses the bit-valued WarningType, while EventType below counts up from zero; for example,
        /// DrugLab is 64 in WarningType and 7 in EventType.
        /// </summary>
        [DataMember]
		public WarningType WarningType { get; set; }

        [DataMember]
		public EventType EventType { get; set; }

		[DataMember]
		public string CauseText { get; set; }

		[DataMember]
		public string OverrideText { get; set; }

        [DataMember]
		public int CreatedBy { get; set; }

        [DataMember]
		public string MonographTitle { get; set; }

        [DataMember]
		public string MonographText { get; set; }

#pragma warning disable
        /// <summary>
        /// Sets every string to empty except SeverityDescription, which stays null, so readers of a
        /// new instance need a null check only for that member. Both enums are set to None, which
        /// is 0 in each, and ExtensionData stays null.
        /// </summary>
        public DrugInteractionProblem()
#pragma warning restore
        {
			IsRequired = false;
			Acknowledged = false;
			Display = false;
			SeverityLevel = 0;
			Description = string.Empty;
			Cause = string.Empty;
			Warning = string.Empty;
			WarningDetail = string.Empty;
			WarningType = WarningType.None;
			EventType = EventType.None;
			CauseText = string.Empty;
			OverrideText = string.Empty;
			CreatedBy = 0;
			MonographTitle = string.Empty;
			MonographText = string.Empty;
        }
    }
}
