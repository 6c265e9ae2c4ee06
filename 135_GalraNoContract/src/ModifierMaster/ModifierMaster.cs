namespace GalraNo.Contract.ModifierMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ModifierMaster", Namespace = "GalraNo.Contract.ModifierMaster")]
    public class ModifierMaster : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string ModifierId { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
