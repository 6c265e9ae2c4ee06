/*
 * Exposes two service operations that each run a stored procedure and return the patient ids for
 * next-day appointments, one filtered by an enterprise id string and one by a provider Guid. Each
 * call opens its own database client from the process settings, passes one input parameter, and
 * reads column 0 of every row into a list. Calls share no state. The nested using blocks dispose
 * the reader, then the command, then the client, even when reading throws.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Server.Core;

using Settings = GalraNo.iFX.Core.Settings;
#endregion

namespace GalraNo.DataAccess.AppFabric
{ 
    /// <summary>
    /// The ServiceContract namespace is the XML namespace of the operation messages, so client
    /// contracts need the same value.
    /// </summary>
    [ServiceContract( Namespace = "http://www.galrano.com" )]
    public interface IAppFabricPatientDataAccess
    {
        [OperationContract]
        List<Guid> GetNextDayAppointmentPatients(string enterpriseId);

        [OperationContract]
        List<Guid> GetNextDayAppointmentPatientsByProviderId(Guid providerId);
    }

    public class AppFabricPatientDataAccess : InProcServiceBase, IAppFabricPatientDataAccess
    {
        #region IAppFabricPatientDataAccess - Implementation

        /// <summary>
        /// If the procedure returns no rows, the result is an empty list, not null. A database
        /// error propagates to the caller and no list is returned.
        /// </summary>
        public List<Guid> GetNextDayAppointmentPatients(string enterpriseId)
        {
            string commandText = "ng_mobile_GetNextDayAppointmentPatients";
            List<SmartParam> parameters = new List<SmartParam>();
            parameters.Add( new SmartParam( "@pi_enterprise_id", enterpriseId, ParameterDirection.Input ) );
            List<Guid> results = new List<Guid>(); 

            using ( DatabaseClient databaseClient = new DatabaseClient( InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString ) )
            {
                using ( DBCommand command = databaseClient.CreateDBCommand( commandText, parameters.ToArray() ) )
                {
                    using ( IDataReader reader = command.ExecuteReader( CommandBehavior.Default ) )
                    {
                        while ( reader.Read() )
                        {
                            // A NULL id is kept as Guid.Empty instead of being skipped, so rows
                            // id1, NULL, id3 give [id1, Guid.Empty, id3].
                            Guid patientId = reader.IsDBNull( 0 ) ? Guid.Empty : reader.GetGuid( 0 );
                            results.Add( patientId );
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// This uses the same read loop as GetNextDayAppointmentPatients, with only the procedure
        /// name and parameter changed, so any change to row handling belongs in both methods.
        /// </summary>
        public List<Guid> GetNextDayAppointmentPatientsByProviderId(Guid providerId)
        {
            string commandText = "ng_mobile_GetNextDayAppointmentPatientsByProviderId";
            List<SmartParam> parameters = new List<SmartParam>();
            parameters.Add( new SmartParam( "@pi_provider_id", providerId, ParameterDirection.Input ) );
            List<Guid> results = new List<Guid>(); 

            using ( DatabaseClient databaseClient = new DatabaseClient( InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString ) )
            {
                using ( DBCommand command = databaseClient.CreateDBCommand( commandText, parameters.ToArray() ) )
                {
                    using ( IDataReader reader = command.ExecuteReader( CommandBehavior.Default ) )
                    {
                        while ( reader.Read() )
                        {
                            Guid patientId = reader.IsDBNull( 0 ) ? Guid.Empty : reader.GetGuid( 0 );
                            results.Add( patientId );
                        }
                    }
                }
            }

            return results;
        }

        #endregion

    }
}
