namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class TaskPriority
    {
        [DataMember]
        public string Normal { get; set; }
    }
}
