namespace GalraNo.Contract.PatientVitalSigns
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public enum WeightUnits
    {
        [EnumMember]
        KiloGrams,
        [EnumMember]
        Pounds
    }
}
