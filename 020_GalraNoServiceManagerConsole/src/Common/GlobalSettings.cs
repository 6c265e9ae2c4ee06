/*
 * Holds process-wide UI settings and reads application settings for the console. Colors and image
 * lists are static fields with setters, so an assignment from any caller is seen by every later
 * reader. The string settings read the appSettings section on each access and return null when the
 * key is missing. The transport setting falls back to Http instead of returning null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using GalraNo.iFX.AutoUpgrade;
using System.Configuration;

namespace GalraNo.ServiceManager.Console.Common
{
    public static class GlobalSettings
    {
        #region Private Colors

        /// <summary>
        /// Defaults for the form begin and end colors and the alternate list color; the matching
        /// setters replace them for the whole process.
        /// </summary>
        private static Color _formBeginColor = Color.White;
        private static Color _formEndColor = Color.FromArgb(192, 211, 243);
        private static Color _listAltColor = Color.White;
        #endregion

        #region Control Properties
        public static Color FormBeginColor
        {
            get { return GlobalSettings._formBeginColor; }
            set { GlobalSettings._formBeginColor = value; }
        }
        public static Color FormEndColor
        {
            get { return GlobalSettings._formEndColor; }
            set { GlobalSettings._formEndColor = value; }
        }
        public static Color ListAlternateColor
        {
            get { return GlobalSettings._listAltColor; }
            set { GlobalSettings._listAltColor = value; }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Working dirctory where Application is running
        /// </summary>
        public static string WorkingDirectory
        {
            // Keeps everything before the last backslash of the executable path, so
            // C:\Apps\Console.exe yields C:\Apps with no trailing separator; a path without a
            // backslash would make LastIndexOf return -1 and Substring throw.
            get { return Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf('\\')); }
        }
        #endregion

        #region Small and Large Image List 
        /// <summary>
        /// Both image lists start null and change only through their setters, so readers must
        /// handle null until some caller assigns them.
        /// </summary>
        static ImageList _smallImageList = null;
        public static ImageList SmallImageList
        {
            get { return _smallImageList; }
            set { _smallImageList = value; }
        }
        static ImageList _largeImageList = null;
        public static ImageList LargeImageList
        {
            get { return _largeImageList; }
            set { _largeImageList = value; }
        }
        #endregion

        public static String AutoUpgradeRepository
        {
            get
            {
                // The key check returns null for a missing entry, and the value is read fresh from
                // configuration on every get.
                if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "ProgramsRepository"))
                    return ConfigurationManager.AppSettings["ProgramsRepository"];
                return null;
            }
        }

        public static String AutoUpgradeUri
        {
            get
            {
                if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "ProductUpdatesUri"))
                    return ConfigurationManager.AppSettings["ProductUpdatesUri"];
                return null;
            }
        }

        /// <summary>
        /// Returned as the raw string, so turning it into a number is left to the caller; null
        /// means the key is absent.
        /// </summary>
        public static String LogViewerPageSize
        {
            get
            {
                if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "LogViewerPageSize"))
                    return ConfigurationManager.AppSettings["LogViewerPageSize"];
                return null;
            }
        }

        public static String LogViewerSearchResultPageSize
        {
            get
            {
                if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "LogViewerSearchResultPageSize"))
                    return ConfigurationManager.AppSettings["LogViewerSearchResultPageSize"];
                return null;
            }
        }

        public static FileTransport AutoUpgradeTransport
        {
            get
            {
                // Http is kept when the key is missing or its value names no member of
                // FileTransport.
                var ret = FileTransport.Http;
                if (ConfigurationManager.AppSettings.AllKeys.Any(k => k == "ProductUpdatesTransport"))
                {
                    var val = ConfigurationManager.AppSettings["ProductUpdatesTransport"];
                    // IsDefined compares names by exact case, so although Parse ignores case, a
                    // value differing from a member name only in case fails here and keeps Http; a
                    // numeric string also fails, since only names are checked.
                    if (Enum.IsDefined(typeof(FileTransport), val))
                        ret = (FileTransport)Enum.Parse(typeof(FileTransport), val, true);
                }

                return ret;
            }
        }

    }
}
