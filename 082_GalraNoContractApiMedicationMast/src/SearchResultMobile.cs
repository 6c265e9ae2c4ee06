/*
 * Extends the base medication search result with a serialized integer Id and a controlled
 * substance flag for service clients.
 */
using System.Runtime.Serialization;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.Contract.Api.MedicationMaster
{
    [DataContract(
        Name = "SearchResultMobile",
        Namespace = "GalraNo.Contract.Api.MedicationMaster")]
    public class SearchResultMobile : MedicationMasterSearchResult
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public bool IsControlledSubstance { get; set; }
    }
}
