namespace GalraNo.Contract.Erx
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "Result", Namespace = "GalraNo.Contract.Erx")]
    public class Result : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<string> Errors { get; set; }

        [DataMember]
        public bool Succeeded { get; set; }
    }
}
