namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The pregnantNow code of an obstetric history; callers carry it as its number or name.
    /// </summary>
    [DataContract(Name = "PregnancyStatus", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum PregnancyStatus
    {

    }
}
