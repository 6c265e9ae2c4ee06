using System;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Appointments;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Appointments
{
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IEventsDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The practice's event of this id, or null.
        /// </summary>
        [OperationContract]
        Event Get(Guid eventId);
    }

    [InProcServiceBehavior]
    public class EventsDataAccess : InProcServiceBase, IEventsDataAccess
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public Event Get(Guid eventId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var data = new SmartDataTable(
                "SELECT * FROM events WHERE practice_id = @practice_id AND event_id = @event_id",
                dbClient,
                new SmartParam("@practice_id", Session.PracticeId),
                new SmartParam("@event_id", eventId)))
            {
                return new EntityHelper<Event>(data).FirstOrDefault();
            }
        }
    }
}
