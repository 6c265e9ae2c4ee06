/*
 * Pairs a medication search result with a provider order, forming one entry of the favorite
 * medications list that the service returns.
 */
using System.Runtime.Serialization;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.Contract.Api.MedicationMaster
{
    [DataContract(
        Name = "ProviderFavoriteMedication",
        Namespace = "GalraNo.Contract.Api.MedicationMaster")]
    public class ProviderFavoriteMedication
    {
        [DataMember]
        public SearchResultMobile Medication { get; set; }
        [DataMember]
        public ProviderOrder MedicationOrder { get; set; }
    }
}
