namespace GalraNo.Contract.MedicationMaster
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.MedicationMaster")]
    public class Sig
    {
        [DataMember]
        public Guid CustomSigId { get; set; }

        [DataMember]
        public string SigKey { get; set; }
    }
}
