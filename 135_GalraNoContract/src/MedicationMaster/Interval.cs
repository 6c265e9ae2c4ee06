namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How a custom dosage repeats.
    /// </summary>
    [DataContract(Name = "Interval", Namespace = "GalraNo.Contract.MedicationMaster")]
    public enum Interval
    {
        /// <summary>One dose every Interval units ("every 8 hours").</summary>
        [EnumMember]
        Every,

        /// <summary>Interval doses a unit ("3 times a day").</summary>
        [EnumMember]
        Times
    }
}
