namespace GalraNo.Contract.License
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A product a user is licensed for.
    /// </summary>
    [DataContract(Name = "LicensedUserProducts", Namespace = "GalraNo.Contract.License")]
    public class LicensedUserProducts : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public eProduct Product { get; set; }
    }
}
