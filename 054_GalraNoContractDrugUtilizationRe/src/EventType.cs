/*
 * Defines the two enums that name the kinds of review warning. Both serialize by member name,
 * because each member carries EnumMember without a Value.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
    using System.Runtime.Serialization;

    [DataContract(Name = "WarningType", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public enum WarningType
    {
        [EnumMember]
        None = 0,
        /// <summary>
        /// Each WarningType member is its own power of two, so no two members share a bit; the
        /// trailing comments give the decimal values.
        /// </summary>
        [EnumMember]
        DrugDrug = 1 << 0, // 1 
        [EnumMember]
        DrugAllergy = 1 << 1, // 2
        [EnumMember]
        DrugDuplicate = 1 << 2, //  4
        [EnumMember]
        DrugCondition = 1 << 3, // 8
        [EnumMember]
        RefillLimit = 1 << 4, // 16
        [EnumMember]
        UDMAlert = 1 << 5, // 32
        [EnumMember]
		DrugLab = 1 << 6, // 64
        [EnumMember]
		Unknown = 1 << 7, // 128
		[EnumMember]
		UDAAlert = 1 << 8, // 256
        [EnumMember]
		IneffectiveMedAlert = 1 << 9, // 512
		[EnumMember]
		PediatricPrecaution = 1 << 10, // 1024
		[EnumMember]
        GeriatricPrecaution = 1 << 11, // 2048
    }

	[DataContract(Name = "EventType", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
	public enum EventType
	{
        /// <summary>
        /// Numbered 0 to 12 in declaration order, so names shared with WarningType carry different
        /// values. DURCancelled exists only here and Unknown exists only in WarningType, so
        /// converting between the enums has to go by name, not by casting.
        /// </summary>
        [EnumMember]
        None,
        [EnumMember]
        DrugDrug,
        [EnumMember]
        DrugAllergy,
        [EnumMember]
        DrugDuplicate,
        [EnumMember]
        DrugCondition,
        [EnumMember]
        RefillLimit,
        [EnumMember]
        UDMAlert,
        [EnumMember]
        DrugLab,
        [EnumMember]
        UDAAlert,
        [EnumMember]
        IneffectiveMedAlert,
        [EnumMember]
        DURCancelled,
        [EnumMember]
        PediatricPrecaution,
        [EnumMember]
        GeriatricPrecaution
	}
}
