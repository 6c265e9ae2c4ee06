/*
 * Holds the filter values for a medication search as a WCF data contract: a name, a class type,
 * and two flags that limit results to generic or brand medications.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.StandardMedicationSearch
{
    [DataContract(Namespace = "GalraNo.Contract.Api.StandardMedicationSearch", Name = "FilterCriteria")]
    public class FilterCriteria : IExtensibleDataObject
    {
        #region Implementation of IExtensibleDataObject

        /// <summary>
        /// Keeps members this contract does not define, so they survive a serialization round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #endregion

        [DataMember]
        public string MedicationName { get; set; }

        [DataMember]
        public string ClassType { get; set; }

        [DataMember]
        public bool GenericOnly { get; set; }

        [DataMember]
        public bool BrandOnly { get; set; }
    }

}
