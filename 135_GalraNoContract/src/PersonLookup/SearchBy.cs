namespace GalraNo.Contract.PersonLookup
{
    using System.Runtime.Serialization;

    [DataContract(Name = "SearchBy", Namespace = "GalraNo.Contract.PersonLookup")]
    public enum SearchBy
    {
        [EnumMember]
        PersonDetails,
        [EnumMember]
        MedicalRecordNumber
    }
}
