/*
 * Answers provider encounter queries by forwarding every argument unchanged to a data-access
 * service created for each call, then disposing that service.
 */
using System.Collections.Generic;
using System.ServiceModel;

using GalraNo.Contract.Api.Encounters;
using GalraNo.DataAccess.Api.Encounters;

using GalraNo.iFX.Server.Core;

namespace GalraNo.Manager.Api.Encounters
{
    public class EncountersManager : ServiceBase, IEncountersManager
    {
        /// <summary>
        /// Method to get the provider encounters.
        /// </summary>
        public IEnumerable<TranscriptionEncounter> GetProviderEncounters(System.Guid providerId, bool fromAppt,
            System.DateTime startDate, bool expandAppt, IEnumerable<System.Guid> encounterIds)
        {
            IEncountersDataAccess ieda = CreateService<IEncountersDataAccess>();
            // The as-cast means the service is disposed only if it implements IDisposable;
            // otherwise the cast yields null and the using block does nothing.
            using (ieda as System.IDisposable)
                return ieda.GetProviderEncounters(providerId, fromAppt, startDate, expandAppt, encounterIds);
        }


        /// <summary>
        /// Overridden Dispose method.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Checking Disposed keeps a repeated Dispose call from reaching the base class again.
            if (!Disposed)
                base.Dispose();
        }
    }
}
