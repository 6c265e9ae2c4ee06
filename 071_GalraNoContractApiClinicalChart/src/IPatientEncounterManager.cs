/*
 * WCF service contract for a patient's encounters. It offers settings, encounter listings,
 * single-encounter reads, and recording a medication or allergy review against an encounter.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;

namespace GalraNo.Contract.Api.ClinicalChart
{
	[ServiceContract(Namespace = "http://www.galrano.com")]
	public interface IPatientEncounterManager : IService
	{
		[OperationContract]
		PatientEncounterSettings GetSettings(System.Guid personId);

		/// <summary>
		/// The true default for convertToLocalTime is a C# optional parameter. Service metadata
		/// carries no default values, so clients built from that metadata must pass the flag
		/// themselves.
		/// </summary>
		[OperationContract]
        IEnumerable<PatientEncounterListing> GetEncounters(Guid personId, bool unlockedOnly, bool convertToLocalTime = true);

		[OperationContract]
        PatientEncounter GetEncounter(Guid encounterId, bool convertToLocalTime = true);

		[OperationContract]
        void ReviewMedication(Guid personId, Guid encounterId, MedicationReviewType medReviewType);

		[OperationContract]
        void ReviewAllergy(Guid personId, Guid encounterId, bool noAllergies);
	}
}
