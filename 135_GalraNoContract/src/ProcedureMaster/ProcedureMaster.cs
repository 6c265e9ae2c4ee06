namespace GalraNo.Contract.ProcedureMaster
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ProcedureMaster")]
    public class ProcedureMaster
    {
        [DataMember]
        public string CPT4CodeId { get; set; }

        [DataMember]
        public string ServiceItemDescription { get; set; }

        [DataMember]
        public string ServiceItemId { get; set; }
    }
}
