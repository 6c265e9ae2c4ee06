/*
 * Bundles the switches and severity levels for one drug review: which checks run, which overrides
 * need text, and a current and a default level for each check. There is no constructor, so every
 * bool starts false and every int starts at zero, including every Check flag.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
	using System.Runtime.Serialization;

	using GalraNo.iFX.Common;

	using GalraNo.iFX.Data.Entity;
	using GalraNo.iFX.Data.Mapping;

	[DataContract(Name = "DURPreferences", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
	public class DURPreferences : IExtensibleDataObject
	{
		public ExtensionDataObject ExtensionData { get; set; }

		[DataMember]
		public bool CheckInteraction { get; set; }

		[DataMember]
		public bool CheckContraindications { get; set; }

		[DataMember]
		public bool CheckDuplicateMeds { get; set; }

        [DataMember]
		public bool IsRenew { get; set; }

        [DataMember]
		public bool IsReviewMode { get; set; }

        [DataMember]
		public bool IsCheckUDM { get; set; }

        [DataMember]
		public bool IncludeStoppedToday { get; set; }

        [DataMember]
		public bool TextRequiredForContraindication { get; set; }

        [DataMember]
		public bool TextRequiredForAllergy { get; set; }

        [DataMember]
		public bool TextRequiredForDrug { get; set; }

		[DataMember]
		public bool TextRequiredForDuplicateMedication { get; set; }

        /// <summary>
        /// Each Default level here has a counterpart without the suffix further down, and the three
        /// Use flags pair by name with the contraindication, geriatric and pediatric levels.
        /// Nothing in this class links the pairs or checks ranges, so callers must keep them
        /// consistent.
        /// </summary>
        [DataMember]
		public int ContraindicationDirectLevelDefault { get; set; }

        [DataMember]
		public int ContraindicationRelatedLevelDefault { get; set; }

        [DataMember]
		public int GeriatricPrecautionLevelDefault { get; set; }

        [DataMember]
		public int PediatricPrecautionLevelDefault { get; set; }

        [DataMember]
		public int GeriatricAge { get; set; }

        [DataMember]
		public bool UseContraindicationLevel { get; set; }

        [DataMember]
		public bool UseGeriatricPrecautionsLevel { get; set; }

        [DataMember]
		public bool UsePediatricPrecautionsLevel { get; set; }

        [DataMember]
		public int ContraindicationDirectLevel { get; set; }

        [DataMember]
		public int ContraindicationRelatedLevel { get; set; }

        [DataMember]
		public int GeriatricPrecautionLevel { get; set; }

        [DataMember]
		public int PediatricPrecautionLevel { get; set; }

		/// <summary>
		/// The medication-allergy and medication interaction levels follow the same current and
		/// default pairing, each with its own bool flag named as written.
		/// </summary>
		[DataMember]
		public int MedAllergyInteractionLevel { get; set; }

		[DataMember]
		public bool MedAllergyInterLvlDiffused { get; set; }

		[DataMember]
		public int medInteractionLevel { get; set; }

		[DataMember]
		public bool medInterLvlDefuesd { get; set; }

		[DataMember]
		public int medInteractionLevelDefault { get; set; }

		[DataMember]
		public int MedAllergyInteractionLevelDefault { get; set; }
	}
}
