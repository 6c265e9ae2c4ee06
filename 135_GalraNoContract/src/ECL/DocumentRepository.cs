namespace GalraNo.Contract.ECL
{
    using System.Runtime.Serialization;

    [DataContract(Name = "DocumentRepository", Namespace = "GalraNo.Contract.ECL")]
    public enum DocumentRepository
    {
        [EnumMember]
        EHR,
        [EnumMember]
        EHRImage,
        [EnumMember]
        ICS,
        [EnumMember]
        ICSNP,
        [EnumMember]
        PATIENT,
        [EnumMember]
        IDEN,
        [EnumMember]
        GDOC,
        [EnumMember]
        AUDIO,
        [EnumMember]
        NOTE,
        [EnumMember]
        EMAIL,
        [EnumMember]
        OBSR,
        [EnumMember]
        Registration,
        [EnumMember]
        Scan,
        [EnumMember]
        MedicalRecord,
        [EnumMember]
        DemoECL,
        [EnumMember]
        IcsMetadata,
        [EnumMember]
        HLVIND,
        [EnumMember]
        FaxOut,
        [EnumMember]
        Immunization,
        [EnumMember]
        Observation,
        [EnumMember]
        MedicationRequest,
        [EnumMember]
        Allergy,
        [EnumMember]
        Result
    }
}
