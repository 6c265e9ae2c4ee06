/*
 * Declares a WCF contract for patient procedures. It covers settings, a location-keyed quick-pick
 * list, a person's summary and single detail, add, delete and update calls, and creation of a
 * new-procedure source. Add, Delete and Update declare PatientSafetyException as a typed fault,
 * and the read calls declare none.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ProcedureMaster;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;

namespace GalraNo.Contract.Api.ClinicalChart
{
     [ServiceContract(Namespace = "http://www.galrano.com")]
     public interface IPatientProcedureManager : IService
     {
          #region Settings

          [OperationContract]
          PatientProcedureSettings GetSettings();

          #endregion Settings

          #region Summary

          /// <summary>
          /// Keyed by location rather than person. ProcedureMaster is qualified because its
          /// namespace has the same name as the type.
          /// </summary>
          [OperationContract]
          IEnumerable<ProcedureMaster.ProcedureMaster> GetQuickPickSummary(Guid locationId);

          [OperationContract]
          PatientProcedureSummary GetSummary(Guid personId);

          #endregion Summary

          #region Detail

          [OperationContract]
          PatientProcedure GetDetail(Guid personId, Guid uniqId);

          #endregion Detail

          #region New

          [OperationContract]
          [FaultContract(typeof(PatientSafetyException))]
          ClinicalChartResultMobile Add(PatientProcedure patientProcedure);

		   #endregion New

		   #region Delete

		   /// <summary>
		   /// Delete and Update report success only as a bool, unlike Add, which returns
		   /// ClinicalChartResultMobile.
		   /// </summary>
		   [OperationContract]
		   [FaultContract(typeof(PatientSafetyException))]
		   bool Delete(Guid personId, Guid patientProcedureId);

		   #endregion Delete

		   #region Update

          [OperationContract]
          [FaultContract(typeof(PatientSafetyException))]
          bool Update(PatientProcedure patientProcedure);

		  #endregion

          #region source for a single procedure

          /// <summary>
          /// Uses a request and result pair of types instead of plain parameters.
          /// </summary>
          [OperationContract]
          PatientProcedureNewResult GetNewPatientProcedure(PatientProcedureNewRequest newPatientProcedureRequest);

          #endregion
     }
}
