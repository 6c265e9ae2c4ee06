/*
 * Data contract for a patient's procedures as PatientProcedureListing rows plus confirmation
 * messages. The listing type does not keep unknown members, so only this wrapper carries extra
 * data through a round trip.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraNo.Contract.ClinicalChart;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [DataContractAttribute(Name = "PatientProcedureSummary", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
	public class PatientProcedureSummary : IExtensibleDataObject
	{
        #region IExtensibleDataObject Members
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

		#region Constructor
		public PatientProcedureSummary()
		{
		}
		#endregion

        [DataMemberAttribute]
        public IEnumerable<PatientProcedureListing> PatientProcedureListings { get; set; }

        [DataMemberAttribute]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }
    }
}
