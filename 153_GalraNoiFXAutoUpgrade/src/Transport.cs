using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace GalraNo.iFX.AutoUpgrade
{
    /// <summary>
    /// How releases reach this machine: from the product-updates web site over HTTP, or from a
    /// repository folder that the Remote Manager service reads (WCF).
    /// </summary>
    public enum FileTransport
    {
        Http,
        WCF
    }

    public delegate void UpgradeProgressEventHandler(string status, string fileName, int percent, long bytes, ref bool cancel);

    /// <summary>
    /// Lists the releases of a component at a source and fetches their files. A source holds
    /// &lt;component&gt;\&lt;version&gt;\ folders, each with &lt;component&gt;.manifest.
    /// </summary>
    public abstract class Transport
    {
        internal event UpgradeProgressEventHandler Progress;

        /// <summary>Newest release first.</summary>
        public ComponentVersionInfo[] GetAvailableVersions(string uri, string componentName)
        {
            List<ComponentVersionInfo> versions = new List<ComponentVersionInfo>();
            string componentPath = Combine(uri, componentName);
            foreach (string version in ListFolders(componentPath))
            {
                string sourcePath = Combine(componentPath, version);
                ComponentManifest manifest;
                using (TextReader reader = OpenText(Combine(sourcePath, componentName + ".manifest")))
                    manifest = ComponentManifest.Load(reader);
                manifest.SourcePath = sourcePath;
                if (String.IsNullOrEmpty(manifest.ComponentName)) manifest.ComponentName = componentName;
                versions.Add(new ComponentVersionInfo
                {
                    ComponentName = componentName,
                    ReleaseVersion = manifest.ReleaseVersion,
                    SourcePath = sourcePath,
                    Manifest = manifest
                });
            }
            return versions.OrderByDescending(v => ComponentManifest.ParseVersion(v.ReleaseVersion)).ToArray();
        }

        /// <summary>
        /// Copies sourcePath\fileName into destinationFolder, as targetName when one is given.
        /// </summary>
        public void DownloadFile(string sourcePath, string destinationFolder, string fileName, string targetName)
        {
            string target = Path.Combine(destinationFolder, (String.IsNullOrEmpty(targetName) ? fileName : targetName).Replace('\\', Path.DirectorySeparatorChar));
            string folder = Path.GetDirectoryName(target);
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            bool cancel = false;
            OnProgress("Downloading", fileName, 0, 0, ref cancel);
            long bytes;
            using (Stream source = OpenRead(Combine(sourcePath, fileName)))
            using (Stream destination = System.IO.File.Create(target))
            {
                source.CopyTo(destination);
                bytes = destination.Length;
            }
            OnProgress("Downloaded", fileName, 100, bytes, ref cancel);
        }

        protected void OnProgress(string status, string fileName, int percent, long bytes, ref bool cancel)
        {
            if (Progress != null) Progress(status, fileName, percent, bytes, ref cancel);
        }

        protected abstract string Combine(string path, string name);
        protected abstract IEnumerable<string> ListFolders(string path);
        protected abstract Stream OpenRead(string path);

        private TextReader OpenText(string path)
        {
            return new StreamReader(OpenRead(path));
        }
    }

    /// <summary>
    /// Reads a source over HTTP; a folder's URL answers with its sub-folder names, one a line.
    /// </summary>
    internal class HttpTransport : Transport
    {
        protected override string Combine(string path, string name)
        {
            return path.TrimEnd('/') + "/" + name.Replace('\\', '/');
        }

        protected override IEnumerable<string> ListFolders(string path)
        {
            using (WebClient client = new WebClient())
                return client.DownloadString(path + "/").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        protected override Stream OpenRead(string path)
        {
            return new WebClient().OpenRead(path);
        }
    }

    /// <summary>
    /// Reads a source folder, a local or network path. Its paths are full ones: the Remote Manager
    /// that is handed a release's folder would resolve a relative one against its own folder.
    /// </summary>
    internal class FolderTransport : Transport
    {
        protected override string Combine(string path, string name)
        {
            return Path.GetFullPath(Path.Combine(path, name.Replace('\\', Path.DirectorySeparatorChar)));
        }

        protected override IEnumerable<string> ListFolders(string path)
        {
            if (!Directory.Exists(path)) return new string[0];
            return Directory.GetDirectories(path).Where(d => System.IO.File.Exists(Path.Combine(d, Path.GetFileName(path) + ".manifest"))).Select(Path.GetFileName);
        }

        protected override Stream OpenRead(string path)
        {
            return System.IO.File.OpenRead(path);
        }
    }
}
