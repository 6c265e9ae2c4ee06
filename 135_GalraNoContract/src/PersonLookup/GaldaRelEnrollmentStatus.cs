namespace GalraNo.Contract.PersonLookup
{
    using System.Runtime.Serialization;

    [DataContract(Name = "GaldaRelEnrollmentStatus", Namespace = "GalraNo.Contract.PersonLookup")]
    public enum GaldaRelEnrollmentStatus
    {
        [EnumMember]
        Any,
        [EnumMember]
        EnrolledPatient
    }
}
