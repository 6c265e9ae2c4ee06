/*
 * Describes one medication class as an id and a description, tagged with the column names they map
 * to, and sent as a WCF data contract.
 */
using System.Runtime.Serialization;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.StandardMedicationSearch
{
    [DataContract(Name = "MedicationClassType", Namespace = "GalraNo.Contract.Api.StandardMedicationSearch")]
    public class MedicationClassType : IExtensibleDataObject
    {
        #region Implementation of IExtensibleDataObject

        /// <summary>
        /// Keeps members this contract does not define across a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #endregion

        [Column("hic3")]
        [DataMember]
        public string MedClassTypeId { get; set; }

        [Column("hic3_desc")]
        [DataMember]
        public string MedClassTypeDesc { get; set; }


    }
}
