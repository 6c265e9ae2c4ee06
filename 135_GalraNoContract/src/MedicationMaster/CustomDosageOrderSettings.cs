namespace GalraNo.Contract.MedicationMaster
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.MedicationMaster")]
    public class CustomDosageOrderSettings
    {
        [DataMember]
        public List<string> AdminOptions { get; set; }

        [DataMember]
        public string QuantityOptions { get; set; }

        [DataMember]
        public List<string> RouteOptions { get; set; }
    }
}
