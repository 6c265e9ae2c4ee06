namespace GalraNo.Contract.DiagnosisMaster
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "DiagnosisGroups", Namespace = "GalraNo.Contract.DiagnosisMaster")]
    public class DiagnosisGroups : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisCategory> Categories { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisMaster> ChronicDiagnoses { get; set; }

        [DataMember]
        public List<DiagnosisMaster> FavoriteDiagnoses { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisCategory> Favorites { get; set; }

        [DataMember]
        public IEnumerable<DiagnosisMaster> PatientDiagnoses { get; set; }
    }
}
