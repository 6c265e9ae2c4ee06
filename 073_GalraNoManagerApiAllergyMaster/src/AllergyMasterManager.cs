/*
 * Serves allergy master data to callers. Search and base-ingredient lookups each open their own
 * data-access service and dispose it when the call returns. Reaction and severity lists are read
 * from the shared in-memory list cache and copied into contract objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.AllergyMaster;
using GalraNo.DataAccess.AllergyMaster;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;
using System.ServiceModel;

namespace GalraNo.Manager.Api.AllergyMaster
{
    using AllergyMaster = GalraNo.Contract.AllergyMaster.AllergyMaster;
    using AllergyReaction = GalraNo.Contract.AllergyMaster.AllergyReaction;

    [IntranetServiceBehavior]
    public class AllergyMasterManager : ServiceBase, IAllergyMasterManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Checking Disposed first keeps a second Dispose call from reaching the base disposal
            // again.
            if (!Disposed)
                base.Dispose();
        }
   
        public IEnumerable<AllergyMaster> Search(string searchPhrase, bool startWith)
        {
            using (IAllergyMasterDataAccess service = CreateService<IAllergyMasterDataAccess>())
            {
                return service.Search(searchPhrase, startWith);
            }
        }

        public IEnumerable<AllergyMaster> GetBaseIngredients(AllergyMaster allergyMaster)
        {
            using (IAllergyMasterDataAccess service = CreateService<IAllergyMasterDataAccess>())
            {
                return service.GetBaseIngredients(allergyMaster);
            }
        }

        public IEnumerable<AllergyReaction> GetReactions()
        {
            // Only rows whose DeleteIndicator is 'N' are kept, so the mapped DeleteIndicator is
            // always false. ToArray gives callers a fixed copy rather than a query over the cache.
            return ListCache.Lists.AllergyReactions.Where(ar => ar.DeleteIndicator.Equals('N')).Select(ar => new AllergyReaction()
            {
                Id = ar.Id,
                Description = ar.Description,
                DeleteIndicator = ar.DeleteIndicator == 'Y'
            }).ToArray();
        }

        public IEnumerable<AllergySeverity> GetSeverities()
        {
            // Severities come from the general code table, matched on the AllergySeverity code
            // type's string name. Deleted rows are not filtered out here, so DeleteIndicator can
            // be true.
            return ListCache.Lists.CodeTables.Where(ct => ct.CodeType == CodeTables.CodeTypes.AllergySeverity.ToString()).Select(ct => new AllergySeverity()
            {
                Code = ct.Code,
                Description = ct.Description,
                DeleteIndicator = ct.DeleteIndicator == 'Y'
            }).ToArray();
        }
    }
}
