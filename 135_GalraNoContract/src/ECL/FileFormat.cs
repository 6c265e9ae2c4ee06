namespace GalraNo.Contract.ECL
{
    using System.Runtime.Serialization;

    [DataContract(Name = "FileFormat", Namespace = "GalraNo.Contract.ECL")]
    public enum FileFormat
    {
        [EnumMember]
        None,
        [EnumMember]
        Unknown,
        [EnumMember]
        DOC,
        [EnumMember]
        DOCX,
        [EnumMember]
        RTF,
        [EnumMember]
        JP2,
        [EnumMember]
        HED,
        [EnumMember]
        PDF,
        [EnumMember]
        PCX,
        [EnumMember]
        JPG,
        [EnumMember]
        TIF,
        [EnumMember]
        GIF,
        [EnumMember]
        BMP,
        [EnumMember]
        PNG,
        [EnumMember]
        ASC,
        [EnumMember]
        PlainText,
        [EnumMember]
        EHRICSDocumentImage,
        [EnumMember]
        Tiff300DpiLzw,
        [EnumMember]
        XMF,
        [EnumMember]
        TXF
    }
}
