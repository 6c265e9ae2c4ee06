/*
 * Data contract of procedure screen settings. It carries a dental procedure flag, the current
 * location id and name, the current provider name, permission flags, the location list and the
 * service item categories. Its contract namespace is the ClinicalChart one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraNo.Contract.OrganizationalUnits;
using GalraNo.Contract.ProcedureMaster;


namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContract(Name = "PatientProcedureSettings", Namespace = "GalraNo.Contract.ClinicalChart")]
	public class PatientProcedureSettings : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        /// <summary>
        /// Holds members this contract does not define, so data from a sender with extra members is
        /// not lost on a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

        [DataMember]
        public bool UseDentalProc { get; set; }

        [DataMember]
        public Guid CurrentLocationId { get; set; }

        [DataMember]
        public string CurrentLocationName { get; set; }

        [DataMember]
        public string CurrentProviderName { get; set; }

        [DataMember]
        public bool ViewAllowed { get; set; }

        [DataMember]
        public bool AddAllowed { get; set; }

        [DataMember]
        public bool DeleteAllowed { get; set; }

        [DataMember]
        public bool UpdateAllowed { get; set; }

        [DataMember]
        public IEnumerable<Location> Locations { get; set; }

        [DataMember]
        public IEnumerable<ServiceCategoryMaster> ServiceItemCategories { get; set; }
    }
}
