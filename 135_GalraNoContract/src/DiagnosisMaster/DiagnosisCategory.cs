namespace GalraNo.Contract.DiagnosisMaster
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.DiagnosisMaster")]
    public class DiagnosisCategory
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
