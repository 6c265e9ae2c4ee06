namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How a custom dosage repeats.
    /// </summary>
    [DataContract(Name = "Interval", Namespace = "GalraNo.Contract.MedicationMaster")]
    public enum Interval
    {

    }
}
