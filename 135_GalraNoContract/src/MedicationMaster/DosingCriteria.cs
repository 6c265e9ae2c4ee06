namespace GalraNo.Contract.MedicationMaster
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// What a dosing check is run for.
    /// </summary>
    [DataContract(Name = "DosingCriteria", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class DosingCriteria : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid CustomSigId { get; set; }

        [DataMember]
        public int GcnSeqNo { get; set; }

        [DataMember]
        public int GeriatricAgeInYears { get; set; }

        [DataMember]
        public int PatientAgeInDays { get; set; }

        [DataMember]
        public int PatientAgeInYears { get; set; }

        [DataMember]
        public double PatientWeightInKg { get; set; }

        [DataMember]
        public int PediatricAgeInYears { get; set; }

        [DataMember]
        public int PoeostrId { get; set; }
    }
}
