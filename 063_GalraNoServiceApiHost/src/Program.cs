/*
 * Entry point that hands a single ApiHost instance to the service control manager to run.
 */
using System.ServiceProcess;
using System.Configuration.Install;
namespace GalraNo.Service.ApiHost
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>

        static void Main()
        {

            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
            { 
                new ApiHost()
            };
            ServiceBase.Run(ServicesToRun);
            
                
        }

    }
    /// <summary>
    /// ApiHost matches the LogLevel setting against these names as text; None has no branch.
    /// </summary>
    public enum LogLevel { None, Default, Debug };
}
