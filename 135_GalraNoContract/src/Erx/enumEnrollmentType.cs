namespace GalraNo.Contract.Erx
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The e-prescribing network and message version a prescriber is enrolled with.
    /// </summary>
    [DataContract(Name = "enumEnrollmentType", Namespace = "GalraNo.Contract.Erx")]
    public enum enumEnrollmentType
    {
        [EnumMember]
        eNEW_CROP,
        [EnumMember]
        eSURESCRIPTS_9_0,
        [EnumMember]
        eSURESCRIPTS_10_6,
        [EnumMember]
        eSURESCRIPTS_CANADA,
        [EnumMember]
        SureScripts,
        [EnumMember]
        ERxNet,
        [EnumMember]
        Standard,
        [EnumMember]
        Conformant,
        [EnumMember]
        Pilot
    }
}
