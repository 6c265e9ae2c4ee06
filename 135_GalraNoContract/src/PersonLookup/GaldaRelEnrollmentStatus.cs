namespace GalraNo.Contract.PersonLookup
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.PersonLookup")]
    public enum GaldaRelEnrollmentStatus
    {
        [EnumMember]
        Any,
        [EnumMember]
        EnrolledPatient
    }
}
