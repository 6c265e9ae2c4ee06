/*
 * Data contract extending the base PatientProcedure with a read-only flag and a decimal unit fee.
 * It is named PatientProcedure under the ClinicalChart contract namespace, and
 * IPatientChargeManager.Add takes lists of it.
 */
using System.Runtime.Serialization;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.ClinicalChart
{
	[DataContractAttribute(Name = "PatientProcedure", Namespace = "GalraNo.Contract.ClinicalChart")]
	public class PatientProcedure : GalraNo.Contract.ClinicalChart.PatientProcedure
	{
        #region Constructor
		public PatientProcedure()
		{
		}
		#endregion

		#region Public Properties
        [DataMemberAttribute]
        public bool IsReadOnly { get; set; }

        [DataMemberAttribute]
        public decimal UnitFee { get; set; }

        #endregion
	}
}
