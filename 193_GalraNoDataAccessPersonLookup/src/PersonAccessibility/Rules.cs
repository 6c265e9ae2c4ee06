using System.Runtime.Serialization;

namespace GalraNo.DataAccess.PersonAccessibility
{
    /// <summary>
    /// Which persons a look-up may return: the persons of the enterprise, marked as patients of
    /// the practice, and only the practice's patients where asked.
    /// </summary>
    [DataContract(Namespace = "GalraNo.DataAccess.PersonAccessibility")]
    public class Rules
    {
        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public bool PatientsOnly { get; set; }
    }
}
