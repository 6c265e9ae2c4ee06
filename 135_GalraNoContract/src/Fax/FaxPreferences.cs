namespace GalraNo.Contract.Fax
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.Fax")]
    public class FaxPreferences
    {
        [DataMember]
        public bool EnableFaxCoverPage { get; set; }

        [DataMember]
        public bool SendFaxCoverPageByDefault { get; set; }
    }
}
