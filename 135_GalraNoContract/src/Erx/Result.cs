namespace GalraNo.Contract.Erx
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.Erx")]
    public class Result
    {
        [DataMember]
        public List<string> Errors { get; set; }

        [DataMember]
        public bool Succeeded { get; set; }
    }
}
