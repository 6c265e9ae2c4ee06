using System;
using System.ServiceModel;
using GalraNo.Contract.Persons;

namespace GalraNo.DataAccess.Persons
{
    /// <summary>
    /// The person row behind a patient. A transaction id of Guid.Empty reads on a connection of its own.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPersonDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        Person Get(Guid personId, Guid transactionId);

        [OperationContract]
        bool Update(Person person, int userId, Guid transactionId);
    }
}
