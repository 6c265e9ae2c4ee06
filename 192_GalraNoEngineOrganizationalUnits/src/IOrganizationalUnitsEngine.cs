using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.OrganizationalUnits;

namespace GalraNo.Engine.OrganizationalUnits
{
    /// <summary>
    /// The locations of the practices.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IOrganizationalUnitsEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Location> GetUserLocations(string practiceId);

        [OperationContract]
        Location GetLocation(Guid locationId);
    }
}
