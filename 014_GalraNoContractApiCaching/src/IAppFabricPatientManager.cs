/*
 * Service contract with two operations: one returns patient Guids for an enterprise's next-day
 * appointments, and the other returns PatientEclItemPage lists grouped by Guid for one provider.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Contract;
using GalraNo.Contract.Api.Ecl;

namespace GalraNo.Contract.Api.Caching
{
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IAppFabricPatientManager : IService
    {
        [OperationContract]
        List<Guid> GetNextDayAppointmentPatients(string enterpriseId);

        [OperationContract]
        Dictionary<Guid, List<PatientEclItemPage>> CachePatientItems(Guid providerId);
    }
}
