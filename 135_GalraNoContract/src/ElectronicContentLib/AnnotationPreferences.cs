namespace GalraNo.Contract.ElectronicContentLib
{
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "AnnotationPreferences", Namespace = "GalraNo.Contract.ElectronicContentLib")]
    public class AnnotationPreferences : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("annotation_color")]
        public string AnnotationColor { get; set; }

        [DataMember]
        [Column("annotation_font")]
        public string AnnotationFont { get; set; }

        [DataMember]
        [Column("annotation_font_size")]
        public string AnnotationFontSize { get; set; }

        [DataMember]
        [Column("default_watermark_text")]
        public string DefaultWatermarkText { get; set; }

        [DataMember]
        [Column("default_watermark_text_ind")]
        public string DefaultWatermarkTextIndicator { get; set; }

        [DataMember]
        [Column("disable_signature_warning_ind")]
        public string DisableSignatureWarningIndicator { get; set; }

        [DataMember]
        [Column("single_click_signature_ind")]
        public string SingleClickSignatureIndicator { get; set; }

        [DataMember]
        [Column("spool_each_page_ind")]
        public string SpoolEachPageIndicator { get; set; }
    }
}
