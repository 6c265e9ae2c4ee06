/*
 * Reports facts about the main database to callers of an in-process service: whether it answers a
 * query, the site identifier, the newest package and KBM version strings, and the API license key.
 * Each method builds its own DatabaseClient from the main driver and connection string in
 * Settings, runs one query, and disposes the client before returning. No state is shared between
 * calls, so they can run in any order. A missing row or NULL value gives a default instead of an
 * error.
 */
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using System;
using System.Data;
using System.ServiceModel;

namespace GalraNo.DataAccess.ApplicationInfo
{
    [InProcServiceBehavior]
    public class ApplicationInfoDataAccess : InProcServiceBase, IApplicationInfoDataAccess
    {

        /// <summary>
        /// Only query execution is inside the try; an exception from creating the client or the
        /// command still reaches the caller.
        /// </summary>
        public bool GetDatabaseStatus()
        {
            using (var smartDbConnection = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var command = smartDbConnection.CreateDBCommand("SELECT 4 * 2");
                command.CommandType = CommandType.Text;
                try
                {
                    var o = command.ExecuteScalar();
                    // A null result counts as reachable, and only DBNull gives false.
                    return !(o is DBNull);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public Guid GetSiteId()
        {
            // Guid.Empty comes back when no row matches or the stored value is NULL.
            var siteId = Guid.Empty;
            using (var smartDbConnection = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var command = smartDbConnection.CreateDBCommand("SELECT TOP 1 option_value FROM configuration_options WHERE app_name = 'NGGO' AND key_name = 'SiteID'");
                command.CommandType = CommandType.Text;

                var o = command.ExecuteScalar();

                if (o != null && !(o is DBNull))
                {
                    // A stored value that is not valid GUID text makes this constructor throw, and
                    // nothing here catches it.
                    siteId = new Guid(o.ToString());
                }
            }

            return siteId;
        }

        public string GetDbVersion()
        {
            // The default is kept when no matching row exists.
            var dbVersion = "0.0.0.0";
            using (var smartDbConnection = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver,
                Settings.MainDbConnectionString))
            {
                // Among non-deleted PKG rows, the one with the latest create_timestamp wins.
                using (var dataTable = new SmartDataTable("Select TOP 1 version from version where product_id = 'PKG' and delete_ind = 'N' order by create_timestamp desc", smartDbConnection))
                {
                    if (dataTable.Count > 0)
                    {
                        dbVersion = ((NGValue)dataTable[0][0]).GetString();
                    }
                }
            }

            return dbVersion;
        }

        public string GetKBMVersion()
        {
            var kbmVersion = "0.0.0.0";
            using (var smartDbConnection = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver,
                Settings.MainDbConnectionString))
            {
                // The row with the latest create_timestamp wins, and the column is aliased to
                // version.
                using (var dataTable = new SmartDataTable("select top 1 btu_version as version from [btu_version] order by create_timestamp desc", smartDbConnection))
                {
                    if (dataTable.Count > 0)
                    {
                        kbmVersion = ((NGValue)dataTable[0][0]).GetString();
                    }
                }
            }

            return kbmVersion;
        }

        public string GetApiLicenseKey()
        {
            // An empty string means no row matched or the value was NULL.
            var licenseKey = string.Empty;
            using (var smartDbConnection = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var command = smartDbConnection.CreateDBCommand("SELECT TOP 1 option_value FROM configuration_options WHERE app_name = 'API' AND instance_name = 'PLSR Client' AND key_name = 'LicenseKey'");
                command.CommandType = CommandType.Text;

                var o = command.ExecuteScalar();
                if (o != null && !(o is DBNull))
                {
                    licenseKey = o.ToString();
                }
            }

            return licenseKey;
        }
    }
}
