using System;
using System.IO;
using System.Linq;

namespace GalraNo.iFX.AutoUpgrade
{
    /// <summary>
    /// Finds the releases of a component and tells whether one is newer than what is installed.
    /// Manifest is the release being considered.
    /// </summary>
    public class AutoUpgrade
    {
        public AutoUpgrade(FileTransport transport)
        {
            Transport = transport == FileTransport.Http ? (Transport)new HttpTransport() : new FolderTransport();
            Transport.Progress += OnTransportProgress;
        }

        public event UpgradeProgressEventHandler UpgradeProgress;

        public Transport Transport { get; private set; }

        public ComponentManifest Manifest { get; set; }

        /// <summary>
        /// Releases of a component in a repository folder, newest first: those under
        /// repository\component, and with searchServices also under repository\Services\component.
        /// </summary>
        public ComponentVersionInfo[] GetAvailableVersions(string repository, string componentName, bool searchServices)
        {
            FolderTransport folder = new FolderTransport();
            ComponentVersionInfo[] versions = folder.GetAvailableVersions(repository, componentName);
            if (searchServices)
                versions = versions.Concat(folder.GetAvailableVersions(Path.Combine(repository, "Services"), componentName))
                    .OrderByDescending(v => ComponentManifest.ParseVersion(v.ReleaseVersion)).ToArray();
            return versions;
        }

        /// <summary>
        /// True when Manifest is newer than the manifest saved in its ApplicationBasePath, or when
        /// that folder has none.
        /// </summary>
        public bool IsUpgradeAvailable()
        {
            string installed = Path.Combine(Manifest.ApplicationBasePath, Manifest.ComponentName + ".manifest");
            if (!System.IO.File.Exists(installed)) return true;
            return IsUpgradeAvailable(false, false, ComponentManifest.Load(installed));
        }

        /// <summary>
        /// True when Manifest is newer than the installed one; with allowSameVersion an equal
        /// version counts too, and force makes any release count.
        /// </summary>
        public bool IsUpgradeAvailable(bool force, bool allowSameVersion, ComponentManifest installed)
        {
            if (force || installed == null) return true;
            int compare = ComponentManifest.ParseVersion(Manifest.ReleaseVersion).CompareTo(ComponentManifest.ParseVersion(installed.ReleaseVersion));
            return compare > 0 || (allowSameVersion && compare == 0);
        }

        private void OnTransportProgress(string status, string fileName, int percent, long bytes, ref bool cancel)
        {
            if (UpgradeProgress != null) UpgradeProgress(status, fileName, percent, bytes, ref cancel);
        }
    }
}
