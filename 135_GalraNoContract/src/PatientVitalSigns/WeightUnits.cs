namespace GalraNo.Contract.PatientVitalSigns
{
    using System.Runtime.Serialization;

    [DataContract(Name = "WeightUnits", Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public enum WeightUnits
    {
        [EnumMember]
        KiloGrams,
        [EnumMember]
        Pounds
    }
}
