using System;
using System.ServiceModel;
using System.Threading;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Services.ClinicalData.Tests
{
    /// <summary>
    /// A new database, and the hosting the API host starts after its licence check (LaunchHost
    /// with the host's config), run on a thread of its own as the host does.
    /// </summary>
    internal static class ClinicalHost
    {
        internal const string Base = "net.tcp://localhost:877";

        internal static void NewDatabase()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
        }

        internal static void Insert(string table, params object[] values)
        {
            var names = new string[values.Length];
            var parms = new SmartParam[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                names[i] = "@p" + i;
                parms[i] = new SmartParam(names[i], values[i]);
            }
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO " + table + " VALUES (" + string.Join(", ", names) + ")", parms);
            }
        }

        internal static void Hosted<T>(string address, Action<T> calls)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    HostHelpers.Start(new LaunchHost(null));
                    try
                    {
                        var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
                        try
                        {
                            calls(factory.CreateChannel());
                        }
                        finally
                        {
                            factory.Abort();
                        }
                    }
                    finally
                    {
                        HostHelpers.Close();
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new Exception(failure.Message, failure);
            }
        }
    }
}
