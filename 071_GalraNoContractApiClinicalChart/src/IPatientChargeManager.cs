/*
 * WCF service contract for a patient's charges. It offers procedure listings, encounter reads,
 * updates and deletes, setup of a new charge, and the modifier list. Add declares a
 * PatientSafetyException fault that a client may receive instead of a result.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ModifierMaster;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientChargeManager : IService
    {
        [OperationContract]
        IEnumerable<PatientProcedureListing> GetSummary(Guid personId, Boolean showAllMyRecords, Guid selectedLocationId);

        [OperationContract]
        IEnumerable<PatientProcedureListing> GetPatientProcedures(Guid personId);

        /// <summary>
        /// PatientProcedure here resolves to this namespace's subclass, which adds IsReadOnly and
        /// UnitFee. Types in the enclosing namespace are found before those brought in by using
        /// directives.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(PatientSafetyException))]
        ClinicalChartResultMobile Add(List<PatientProcedure> patientProcedures);

        [OperationContract]
        Boolean DeleteEncounter(Guid personId, Guid encounterId);

        [OperationContract]
        Boolean UpdateEncounter(PatientEncounter patientEncounter);

        [OperationContract]
        PatientEncounter GetPatientEncounter(Guid encounterId);

        [OperationContract]
        NewPatientChargeResult GetNewPatientCharge(PatientChargeNewRequest newChargeRequest);

        [OperationContract]
        IEnumerable<ModifierMaster.ModifierMaster> GetModifiers();
    }
}
