namespace GalraNo.Contract.PatientVitalSigns
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientVitalSignsSettings", Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public class PatientVitalSignsSettings : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public double BMIThresholdObese { get; set; }

        [DataMember]
        public double BMIThresholdOverWeight { get; set; }

        [DataMember]
        public double BMIThresholdUnderWeight { get; set; }

        [DataMember]
        public int BPDiabeticDiastolicMax { get; set; }

        [DataMember]
        public int BPDiabeticSystolicMax { get; set; }

        [DataMember]
        public int BPDiastolicMax { get; set; }

        [DataMember]
        public int BPDiastolicRangeMax { get; set; }

        [DataMember]
        public int BPDiastolicRangeMin { get; set; }

        [DataMember]
        public int BPSystolicMax { get; set; }

        [DataMember]
        public int BPSystolicRangeMax { get; set; }

        [DataMember]
        public int BPSystolicRangeMin { get; set; }

        [DataMember]
        public int PulseMax { get; set; }

        [DataMember]
        public int PulseMin { get; set; }

        [DataMember]
        public int PulseOxRestThreshold { get; set; }

        [DataMember]
        public int RespirationMax { get; set; }

        [DataMember]
        public int RespirationMin { get; set; }

        [DataMember]
        public double TemperatureThresholdC { get; set; }

        [DataMember]
        public double TemperatureThresholdF { get; set; }

        [DataMember]
        public double WaistHipRatioThresholsFemale { get; set; }

        [DataMember]
        public double WaistHipRatioThresholsMale { get; set; }
    }
}
