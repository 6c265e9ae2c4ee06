using System.Configuration;
using GalraNo.Data;

namespace GalraNo.iFX.Core
{
    /// <summary>
    /// The process's settings, from its configuration file: the main database is the connection
    /// string named "Main", opened with the SQL Server driver.
    /// </summary>
    public static class Settings
    {
        public static DatabaseDriver MainDbDriver
        {
            get { return DatabaseDriver.SqlClient; }
        }

        public static string MainDbConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["Main"].ConnectionString; }
        }

        /// <summary>
        /// The folder that dictation audio is written to (appSetting "AudioInFolder"), or null.
        /// </summary>
        public static string AudioInFolder
        {
            get { return ConfigurationManager.AppSettings["AudioInFolder"]; }
        }

        /// <summary>
        /// The folder that EHR documents are filed in (appSetting "EhrDocumentFolder"), or null.
        /// </summary>
        public static string EhrDocumentFolder
        {
            get { return ConfigurationManager.AppSettings["EhrDocumentFolder"]; }
        }

        /// <summary>
        /// The folder that EHR images are filed in (appSetting "EhrImageFolder"), or null.
        /// </summary>
        public static string EhrImageFolder
        {
            get { return ConfigurationManager.AppSettings["EhrImageFolder"]; }
        }
    }
}
