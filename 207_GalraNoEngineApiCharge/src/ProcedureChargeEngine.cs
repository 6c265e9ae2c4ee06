using System;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.Api.Charge
{
    /// <summary>
    /// Keeps a patient's procedures, each one a charge with its units and amount
    /// (patient_procedure), through the procedure data access.
    /// </summary>
    [InProcServiceBehavior]
    public class ProcedureChargeEngine : InProcServiceBase, IProcedureChargeEngine
    {
        public Guid GetDiagnosisCodeLibId(Contract.Api.ClinicalChart.PatientProcedure patientProcedure)
        {
            if (string.IsNullOrEmpty(patientProcedure.DiagnosisCodeId1))
            {
                return Guid.Empty;
            }
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return dbClient.ExecuteSmartValue("SELECT diagnosis_code_lib_id FROM diagnosis_code_mstr WHERE diagnosis_code_id = @diagnosisCodeId",
                                                  new SmartParam("@diagnosisCodeId", patientProcedure.DiagnosisCodeId1)).GetSysGuidSafe();
            }
        }

        public void Add(Contract.ClinicalChart.PatientProcedure procedure, Guid smartTransactionId)
        {
            using (var dataAccess = CreateService<IPatientProcedureDataAccess>())
            {
                dataAccess.Add(procedure, smartTransactionId);
            }
        }

        public void Update(Contract.ClinicalChart.PatientProcedure procedure, Guid smartTransactionId)
        {
            using (var dataAccess = CreateService<IPatientProcedureDataAccess>())
            {
                dataAccess.Update(procedure, smartTransactionId);
            }
        }

        public void Delete(Guid personId, Guid patientProcedureId, Guid smartTransactionId)
        {
            using (var dataAccess = CreateService<IPatientProcedureDataAccess>())
            {
                dataAccess.Delete(personId, patientProcedureId, smartTransactionId);
            }
        }
    }
}
