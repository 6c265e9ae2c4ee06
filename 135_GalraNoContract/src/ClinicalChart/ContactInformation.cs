namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "ContactInformation", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ContactInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("alt_phone")]
        public string AltPhone { get; set; }

        [DataMember]
        [Column("alt_phone_ext")]
        public string AltPhoneExt { get; set; }

        [DataMember]
        [Column("cell_phone")]
        public string CellPhone { get; set; }

        [DataMember]
        [Column("day_phone")]
        public string DayPhone { get; set; }

        [DataMember]
        [Column("day_phone_ext")]
        public string DayPhoneExt { get; set; }

        [DataMember]
        [Column("email_address")]
        public string EmailAddress { get; set; }

        [DataMember]
        [Column("home_phone")]
        public string HomePhone { get; set; }
    }
}
