namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientEquipmentReport
    {
        [DataMember]
        [Column("uniq_id")]
        public Guid UniqId { get; set; }
    }
}
