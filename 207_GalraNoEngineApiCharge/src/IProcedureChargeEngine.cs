using System;
using System.ServiceModel;

namespace GalraNo.Engine.Api.Charge
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IProcedureChargeEngine : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The code library of the procedure's first diagnosis code, or Guid.Empty.
        /// </summary>
        [OperationContract]
        Guid GetDiagnosisCodeLibId(Contract.Api.ClinicalChart.PatientProcedure patientProcedure);

        [OperationContract]
        void Add(Contract.ClinicalChart.PatientProcedure procedure, Guid smartTransactionId);

        [OperationContract]
        void Update(Contract.ClinicalChart.PatientProcedure procedure, Guid smartTransactionId);

        [OperationContract]
        void Delete(Guid personId, Guid patientProcedureId, Guid smartTransactionId);
    }
}
