using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.OrganizationalUnits;
using GalraNo.Core;
using GalraNo.Data;
using ListCache = GalraNo.iFX.Cache.ListCache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.OrganizationalUnits
{
    /// <summary>
    /// A practice works at the locations linked to it (practice_location_xref); the user sees the
    /// locations of the practice he is working in.
    /// </summary>
    [InProcServiceBehavior]
    public class OrganizationalUnitsEngine : InProcServiceBase, IOrganizationalUnitsEngine
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Location> GetUserLocations(string practiceId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var locations = new SmartDataTable("SELECT l.location_id, l.location_name FROM location_mstr l, practice_location_xref x " +
                "WHERE x.location_id = l.location_id AND x.practice_id = @practice_id ORDER BY l.location_name", db, new SmartParam("@practice_id", practiceId)))
            {
                // Materialized before the table is disposed.
                return locations.Select(l => new Location { LocationId = l["location_id"].GetSysGuid(), Name = l["location_name"].GetString() }).ToArray();
            }
        }

        /// <summary>
        /// Null when no location has this id.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Location GetLocation(Guid locationId)
        {
            return ListCache.Lists.Locations.Where(l => l.LocationId == locationId)
                .Select(l => new Location { LocationId = l.LocationId, Name = l.LocationName }).SingleOrDefault();
        }
    }
}
