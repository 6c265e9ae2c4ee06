/*
 * Answers diagnostic and information calls for the mobile host service: liveness and database
 * checks, a deliberate test exception, a combined application record, and access to the server's
 * log folder. Each operation creates its data access or license engine through CreateService
 * inside a using block, so that service is disposed before the method returns. GetApplicationInfo
 * gathers the database version and site id first, then license state, then component versions into
 * one ApplicationInformation. Logs lists every .log file under the Logs folder beside the
 * application base directory. Log compresses the first matching file in that folder and uses
 * IsInsideFolder to refuse a match that resolves outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraNo.Manager.Api.ApplicationInfo
{
    [iFX.Server.Core.IntranetServiceBehavior]
    public class ApplicationInfoManager : iFX.Server.Core.ServiceBase, Contract.Api.ApplicationInfo.IApplicationInfoManager
    {
        /// <summary>
        /// The body is empty, so disposing the manager releases nothing itself; the services used
        /// by the operations are disposed by their own using blocks.
        /// </summary>
        [iFX.Server.Core.IntranetOperationBehaviorAttribute(false)]
        public override void Dispose()
        {
        }

        /// <summary>
        /// Checks whether the Database is up and running; returns a boolean flag indicating whether it is up and running or not.
        /// </summary>
        /// <returns>bool</returns>
        [iFX.Server.Core.IntranetOperationBehaviorAttribute(false)]
        public bool GetDatabaseStatus()
        {
            // Hands the check to the data access layer and returns whatever that layer reports;
            // the service is disposed as soon as the call returns.
            using (var ds = CreateService<DataAccess.ApplicationInfo.IApplicationInfoDataAccess>()) return ds.GetDatabaseStatus();
        }

        /// <summary>
        /// Serves as a simple way to test if the connection to server is available or not. Returns true if the response was succesful.
        /// </summary>
        /// <returns>bool</returns>
        [iFX.Server.Core.IntranetOperationBehaviorAttribute(false)]
        public bool GetEmptyResponse()
        {
            // Does no work, so a true result only proves that the call reached the host and came
            // back.
            return true;
        }

        /// <summary>
        /// Throws a test exception from the host services.
        /// </summary>
        [iFX.Server.Core.IntranetOperationBehaviorAttribute(false)]
        public bool ThrowException()
        {
            // Always throws, so the bool return value is never produced; callers can use it to see
            // how a server exception reaches them.
            throw new Exception("Mobile Services : Throwing Test Exception from mobile host services.");
        }

        /// <summary>
        /// Retrieves the combined versions of application information.
        /// </summary>
        /// <returns>Contract.Api.ApplicationInfo.ApplicationInformation</returns>
        [iFX.Server.Core.IntranetOperationBehaviorAttribute(false)]
        public Contract.Api.ApplicationInfo.ApplicationInformation GetApplicationInfo()
        {
            var appInfo = new Contract.Api.ApplicationInfo.ApplicationInformation();

            // Declared outside the using block so the database version is still available after
            // the data access service is disposed, for the DB entry built later.
            var dbVer = default(string);

            using (var svc = CreateService<DataAccess.ApplicationInfo.IApplicationInfoDataAccess>())
            {
                dbVer = svc.GetDbVersion();
                appInfo.SiteID = svc.GetSiteId();
            }

            // validate license of the mobile host
            using (var ls = CreateService<Engine.License.ILicenseEngine>())
            {
                // The mobile host license is checked for every caller, with or without a session,
                // and its key and validity are copied as they are.
                var result = ls.ValidateProduct(Contract.License.eProduct.MobileHost);
                appInfo.LicenseKey = result.LicenseKey;
                appInfo.LicenseKeyValid = result.Valid;

                // Starts as true and becomes false only when a signed-in user's valid Core license
                // carries one of the four EPM details below; without a session or user it stays
                // true.
                appInfo.EpmOnly = true;

                if ((Session != null) && (Session.User != default(iFX.Contract.Common.IUser)))
                {
                    result = ls.ValidateProduct(Contract.License.eProduct.Core);

                    if (result.Valid)
                    {
                        // The four detail checks run in order and stop at the first hit. The EPM
                        // level is looked up by the user's id and the other three by the provider
                        // id from the session's ApiContext, so a user-level grant is found without
                        // reading the provider.
                        if (ls.ValidateLicenseDetailExists(
                            Contract.License.eProduct.Core,
                            Contract.License.eLimit.EpmLevel,
                            Convert.ToString(Session.User.UserId)))
                        {
                            appInfo.EpmOnly = false;
                        }
                        else if (ls.ValidateLicenseDetailExists(
                            Contract.License.eProduct.Core,
                            Contract.License.eLimit.EpmLevelProvider,
                            Convert.ToString(Session.GetContext<Contract.Api.ApiContext>().ProviderId)))
                        {
                            appInfo.EpmOnly = false;
                        }
                        else if (ls.ValidateLicenseDetailExists(
                                Contract.License.eProduct.Core,
                                Contract.License.eLimit.EpmLevelForProvider,
                                Convert.ToString(Session.GetContext<Contract.Api.ApiContext>().ProviderId)))
                        {
                            appInfo.EpmOnly = false;
                        }
                        else if (ls.ValidateLicenseDetailExists(
                                Contract.License.eProduct.Core,
                                Contract.License.eLimit.EPM,
                                Convert.ToString(Session.GetContext<Contract.Api.ApiContext>().ProviderId)))
                        {
                            appInfo.EpmOnly = false;
                        }
                    }
                }
            }

            appInfo.ReleaseVersion = Resources.MobileReleaseVersion;

            // retrieve the informational version if it exists, otherwise return the assembly version
            var attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false);
            var mobileVer = string.Empty;
            // If the executing assembly has no informational version attribute, mobileVer stays
            // empty and the Mobile entry below falls back to the assembly version number.
            if (attributes.Length > 0)
            {
                var fileAttribute = attributes[0] as System.Reflection.AssemblyInformationalVersionAttribute;
                mobileVer = fileAttribute.InformationalVersion;
            }

            // Always holds three entries in the order iFX, Mobile, DB; the iFX version is read
            // from the assembly that defines SourceApplication.
            appInfo.ComponentVersions = new Contract.Api.ApplicationInfo.ComponentVersion[]{
                new Contract.Api.ApplicationInfo.ComponentVersion() {
                    Name = "iFX",
                    Version = System.Reflection.Assembly.GetAssembly(typeof(iFX.Contract.SourceApplication)).GetName().Version.ToString(),
                },
                new Contract.Api.ApplicationInfo.ComponentVersion() {
                    Name = "Mobile",
                    Version = string.IsNullOrEmpty(mobileVer) ? System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(): mobileVer,
                },
                new Contract.Api.ApplicationInfo.ComponentVersion(){
                      Name = "DB",
                      Version = dbVer,
                },
            };

            return appInfo;
        }


        /// <summary>
        /// Get the log files available on the server
        /// </summary>
        /// <returns>List of files</returns>
        [iFX.Server.Core.IntranetOperationBehaviorAttribute(false)]
        public IEnumerable<iFX.Server.Logging.FileVersion> Logs()
        {
            // Resolves the Logs folder beside the application base directory to a full path, so
            // the prefix stripped below matches the files' full names.
            var path = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Logs"));
            var di = new System.IO.DirectoryInfo(path);
            // Searches subfolders too and gathers every match into one list.
            return di.GetFiles("*.log", System.IO.SearchOption.AllDirectories)
                .Aggregate(new List<iFX.Server.Logging.FileVersion>(), (agg, n) =>
                {
                    // Files in a folder whose name ends in Logs are listed by bare name; deeper
                    // files keep their path relative to the Logs folder, so C:\app\Logs\old\a.log
                    // becomes old\a.log.
                    var name = n.DirectoryName.EndsWith("Logs") ? n.Name : n.FullName.Replace(path + "\\", "");
                    // Each entry carries the file's version resource, last write time and size in
                    // bytes.
                    agg.Add(new iFX.Server.Logging.FileVersion(name, System.Diagnostics.FileVersionInfo.GetVersionInfo(n.FullName).FileVersion, n.LastWriteTime, n.Length));
                    return agg;
                });
        }

        /// <summary>
        /// Get the compressed log 
        /// </summary>
        /// <param name="request">
        /// Holds the name or pattern of the log file; all log files are matched when it is empty.
        /// </param>
        /// <returns>LogResponse</returns>
        [iFX.Server.Core.IntranetOperationBehaviorAttribute(false)]
        public Contract.Api.ApplicationInfo.LogResponse Log(Contract.Api.ApplicationInfo.LogRequest request)
        {
            try
            {
                // An empty or null LogName matches any .log file, and only the first file returned
                // is used.
                var fileName = string.IsNullOrEmpty(request.LogName) ? "*.log" : request.LogName;
                var logPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Logs"));
                // Searches only the top folder, unlike Logs, which also looks in subfolders.
                var logFile = System.IO.Directory.GetFiles(logPath, fileName).FirstOrDefault<string>();
                // A name with relative parts can make the match resolve somewhere else; such a
                // match gets an empty response instead of file content.
                if (logFile != null && !IsInsideFolder(logPath, logFile))
                {
                    return new Contract.Api.ApplicationInfo.LogResponse();
                }
                return new Contract.Api.ApplicationInfo.LogResponse(iFX.Core.Compression.Deflate(logFile));
            }
            catch (Exception)
            {
                // Any failure while searching or compressing gives the caller an empty response
                // instead of an error.
                return new Contract.Api.ApplicationInfo.LogResponse();
            }
        }

        private static bool IsInsideFolder(string folder, string file)
        {
            // Trims any trailing separators and then appends exactly one, so a sibling folder such
            // as Logs2 does not pass the prefix test for Logs; the comparison ignores case.
            var root = folder.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
