using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.OrganizationalUnits;

namespace GalraNo.Contract.Api.Organization
{
    /// <summary>
    /// The enterprises, practices and locations the signed-in user may work in.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IOrganizationManager : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Enterprise> GetEnterprises();

        [OperationContract]
        Enterprise GetEnterprise(string enterpriseId);

        [OperationContract]
        IEnumerable<Practice> GetPractices(string enterpriseId);

        [OperationContract]
        Practice GetPractice(string practiceId);

        [OperationContract]
        IEnumerable<Location> GetLocations(string practiceId);

        [OperationContract]
        Location GetLocation(Guid locationId);
    }
}
