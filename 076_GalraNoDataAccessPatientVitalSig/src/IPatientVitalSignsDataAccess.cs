/*
 * Declares a WCF service contract for reading and adding a patient's vital-sign records and for
 * looking up related values by person, encounter, enterprise and practice; each member is exposed
 * as a separate service operation.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.PatientVitalSigns;

namespace GalraNo.DataAccess.PatientVitalSigns
{
	[ServiceContract(Namespace = "http://www.vendor.example")]
	public interface IPatientVitalSignsDataAccess : GalraNo.iFX.Contract.IService
	{
		/// <summary>
		/// The default for convertToLocalTime belongs to this C# signature only; WCF does not carry
		/// parameter defaults into generated client proxies.
		/// </summary>
		[OperationContract]
		IEnumerable<GalraNo.Contract.PatientVitalSigns.PatientVitalSigns> GetVitalSigns(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId, bool convertToLocalTime = true);

		[OperationContract]
		void Add(GalraNo.Contract.PatientVitalSigns.PatientVitalSigns vitalSign, Guid smartTransactionId);

		[OperationContract]
		int GetPedsAge();

		[OperationContract]
		int GetGestationalWeeks(Guid encounterId, Guid personId);

		[OperationContract]
		string GetLMP(Guid encounterId, Guid personId);
        
		[OperationContract]
		string GetMenopausalStage(Guid encounterId, Guid personId);

		[OperationContract]
		bool GetDiabeticFlag(Guid personId);

		/// <summary>
		/// Values are nullable, so a key can be present with no value.
		/// </summary>
		[OperationContract]
		Dictionary<string, double?> GetCarriedForwardHeight(Guid personId, string enterpriseId, string practiceId);

		[OperationContract]
		string GetLastMeasuredHeightDate(Guid personId, string enterpriseId, string practiceId);

		[OperationContract]
		bool Is57DBNewColumnsAllowed();
	}
}
