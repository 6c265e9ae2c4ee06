namespace GalraNo.Contract.MedicationMaster
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "MedicationMasterSearchResult", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class MedicationMasterSearchResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string GcnSeqNo { get; set; }

        [DataMember]
        public Guid GenericMedId { get; set; }

        [DataMember]
        public string GenericMedName { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string HiclSeqNo { get; set; }

        [DataMember]
        public bool IsGenericInd { get; set; }

        [DataMember]
        public string MedDosageFormDesc { get; set; }

        [DataMember]
        public Guid MedDosageFormId { get; set; }

        [DataMember]
        public string MedId { get; set; }

        [DataMember]
        public string MedIdDesc { get; set; }

        [DataMember]
        public string MedName { get; set; }

        [DataMember]
        public Guid MedNameId { get; set; }

        [DataMember]
        public string MedRefDeaClassCode { get; set; }

        [DataMember]
        public string MedRouteDesc { get; set; }

        [DataMember]
        public Guid MedRouteId { get; set; }

        [DataMember]
        public string MedStrength { get; set; }

        [DataMember]
        public string MedStrengthUom { get; set; }

        [DataMember]
        public string NdcId { get; set; }

        [DataMember]
        public Guid ProviderOrderId { get; set; }

        [DataMember]
        public string SigDesc { get; set; }

        [DataMember]
        public string Units { get; set; }
    }
}
