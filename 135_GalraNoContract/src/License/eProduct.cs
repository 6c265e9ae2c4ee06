namespace GalraNo.Contract.License
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A licensed product.
    /// </summary>
    [DataContract(Name = "eProduct", Namespace = "GalraNo.Contract.License")]
    public enum eProduct
    {
        [EnumMember]
        Core,
        [EnumMember]
        MobileHost,
        [EnumMember]
        Scheduling
    }
}
