/*
 * Fills the local auto-upgrade repository with the component releases the user selected, while a
 * borderless dialog shows progress. Loading the form queues HidrateRepository on a thread-pool
 * thread. That method walks three steps (RemoteHost releases, plugin component releases under
 * Services, then the product compatibility matrix) and calls DownloadToLocalRepository for each
 * selected version. Progress reaches OnProgress from the AutoUpgrade progress event, from direct
 * calls and from the zip extraction callback. OnProgress updates the controls through SetText,
 * SetProgressBar and CloseWindow, which marshal to the UI thread. The form closes with OK on
 * success, or with Cancel on an unhandled error, which is also reported through DisplayLoadError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using GalraNo.iFX.AutoUpgrade;
using GalraNo.iFX.Core.SharpZipLib;
using GalraNo.iFX.Core.SharpZipLib.Zip;
using GalraNo.iFX.Core.SharpZipLib.Core;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.BL.Console;

namespace GalraNo.ServiceManager.Console.Dialogs
{
    public partial class HydrateLocalRepositoryForm : Form
    {
        /// <summary>
        /// Signatures used to re-enter SetText, SetProgressBar and CloseWindow through
        /// Control.Invoke when they are called off the UI thread.
        /// </summary>
        private delegate void SetTextCallback(Label label, String text);
        private delegate void SetProgressBarCallback(Int32 value);
        private delegate void SetCloseWindowCallback(DialogResult result);

        /// <summary>
        /// Backing field for DisplayLoadError; the explicit add/remove accessors combine handlers
        /// into it, and it is raised only from HidrateRepository's failure path.
        /// </summary>
        private EventHandler<GalraNo.ServiceManager.Console.Controls.DisplayLoadErrorArgs> _displayLoadError;
        /// <summary>
        /// Denominator of the unzip percentage: set to the manifest's file count when a zipped
        /// package is prepared, and reset to 0 after each download.
        /// </summary>
        private Int32 _zipTotalFilesCount;
        /// <summary>
        /// Number of files reported so far by ZipProcessFile; it rises after each report and is
        /// reset to 0 together with the total.
        /// </summary>
        private Int32 _zipProcessedFilesCount;
        public event EventHandler<GalraNo.ServiceManager.Console.Controls.DisplayLoadErrorArgs> DisplayLoadError
        { add { _displayLoadError = (EventHandler<GalraNo.ServiceManager.Console.Controls.DisplayLoadErrorArgs>)System.Delegate.Combine(_displayLoadError, value); } remove { _displayLoadError = (EventHandler<GalraNo.ServiceManager.Console.Controls.DisplayLoadErrorArgs>)System.Delegate.Remove(_displayLoadError, value); } }

        public HydrateLocalRepositoryForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts the hydration on a thread-pool thread so the dialog can paint and stay
        /// responsive; every control update from that work goes through the Invoke helpers.
        /// </summary>
        private void HidrateLocalRepositoryForm_Load(Object sender, EventArgs e)
        {
            ThreadPool.QueueUserWorkItem(HidrateRepository);
        }

        /// <summary>
        /// Brings one component version into the folder
        /// repository[\componentType]\component\version. A new folder is always filled, and an
        /// existing one is refilled only when IsUpgradeAvailable says so. Files come either from a
        /// downloaded zip, extracted entry by entry, or from one download per manifest file.
        /// Afterwards a local manifest describing an unzipped copy is written.
        /// </summary>
        private void DownloadToLocalRepository(ComponentVersionInfo versionInfo, String componentType, AutoUpgrade upgrade)
        {
            Boolean cancel = false;
            Boolean download = false;
            String downloadPath = String.Empty;

            upgrade.Manifest = versionInfo.Manifest; //Must set before download

            //1.0.1 bug when component type is null got drive root for path
            if (String.IsNullOrEmpty(componentType))
            {
                // An empty type, as passed for RemoteHost, places the version directly under the
                // repository root, e.g. Repo\GalraNo.ServiceManager.Service.RemoteHost\version.
                downloadPath = System.IO.Path.Combine(GlobalSettings.AutoUpgradeRepository, versionInfo.ComponentName, versionInfo.ReleaseVersion);
            }
            else
            {
                downloadPath = System.IO.Path.Combine(GlobalSettings.AutoUpgradeRepository, componentType, versionInfo.ComponentName, versionInfo.ReleaseVersion);
            }
            // Throws InvalidDataException if the component name or version holds segments such as
            // .. that resolve outside the repository; the exception ends the whole hydration.
            EnsureInsideFolder(GlobalSettings.AutoUpgradeRepository, downloadPath);

            // The ProcessFile callback routes extraction progress through ZipProcessFile to the
            // progress bar.
            FastZip zipfile = new FastZip(new FastZipEvents()
            {
                ProcessFile = ZipProcessFile
            });

            String zipFile = String.Empty;
            if (upgrade.Manifest.ZippedPackage)
            {
                zipFile = EnsureInsideFolder(downloadPath, System.IO.Path.Combine(downloadPath, versionInfo.ComponentName + ".zip"));
                zipfile.RestoreAttributesOnExtract = true;
                zipfile.RestoreDateTimeOnExtract = true;
                this._zipTotalFilesCount = upgrade.Manifest.ManifestFiles.Count; ;
            }

            // An existing folder may already be current: pointing the manifest's base path at it
            // lets IsUpgradeAvailable decide whether to refresh it. A missing folder is created
            // and always filled.
            if (Directory.Exists(downloadPath))
            {
                // See if update is neccessary
                upgrade.Manifest.ApplicationBasePath = downloadPath;
                if (upgrade.IsUpgradeAvailable())
                {
                    download = true;
                }
            }
            else
            {
                Directory.CreateDirectory(downloadPath);
                download = true;
            }

            if (download)
            {
                if (upgrade.Manifest.ZippedPackage)
                {
                    // A stale zip left in the same path is removed before the new one is
                    // downloaded.
                    if (System.IO.File.Exists(zipFile))
                    {
                        System.IO.File.Delete(zipFile);
                    }
                    upgrade.Transport.DownloadFile(versionInfo.SourcePath, downloadPath, versionInfo.ComponentName + ".zip", String.Empty);
                    GalraNo.iFX.Core.SharpZipLib.Zip.ZipFile archive = new GalraNo.iFX.Core.SharpZipLib.Zip.ZipFile(zipFile);
                    try
                    {
                        // Every entry name is validated before anything is extracted, so one entry
                        // resolving outside the folder aborts the download with no file written
                        // from the archive. The archive is closed in finally so its file handle is
                        // released before extraction and later deletion.
                        foreach (GalraNo.iFX.Core.SharpZipLib.Zip.ZipEntry entry in archive)
                        {
                            EnsureInsideFolder(downloadPath, System.IO.Path.Combine(downloadPath, entry.Name));
                        }
                    }
                    finally
                    {
                        archive.Close();
                    }
                    OnProgress("Unzipping package", versionInfo.ComponentName + ".zip", 0, 0, ref cancel);
                }

                // Each manifest file is validated, then fetched on its own; for a zip, each call
                // extracts only the entry that matches that file.
                foreach (GalraNo.iFX.AutoUpgrade.File file in versionInfo.Manifest.ManifestFiles)
                {
                    EnsureInsideFolder(downloadPath, System.IO.Path.Combine(downloadPath, file.Name));
                    if (upgrade.Manifest.ZippedPackage)
                    {
                        // Zip entry names use forward slashes, so a manifest name like bin\a.dll
                        // becomes bin/a.dll before it is used as the extraction filter.
                        String name = file.Name.Replace(@"\", "/");
                        zipfile.ExtractZip(zipFile, downloadPath, name);
                    }
                    else
                    {
                        upgrade.Transport.DownloadFile(versionInfo.SourcePath, downloadPath, file.Name, String.Empty);
                    }
                }

                //patch for service manager which will use autoupgrade external process
                if (!System.IO.File.Exists(System.IO.Path.Combine(downloadPath, "GalraNo.iFX.AutoUpgrade.App.exe")))
                    try { upgrade.Transport.DownloadFile(versionInfo.SourcePath, downloadPath, "GalraNo.iFX.AutoUpgrade.App.exe", String.Empty); }
                    catch (System.Net.WebException) { }
                    catch (System.IO.FileNotFoundException) { }
                //patch for service manager which will use autoupgrade external process
                if (!System.IO.File.Exists(System.IO.Path.Combine(downloadPath, "GalraNo.iFX.AutoUpgrade.dll")))
                    try { upgrade.Transport.DownloadFile(versionInfo.SourcePath, downloadPath, "GalraNo.iFX.AutoUpgrade.dll", String.Empty); }
                    catch (System.Net.WebException) { }
                    catch (System.IO.FileNotFoundException) { }
                //patch for service manager which will use autoupgrade external process
                if (!System.IO.File.Exists(System.IO.Path.Combine(downloadPath, "GalraNo.iFX.Core.SharpZipLib.dll")))
                    try { upgrade.Transport.DownloadFile(versionInfo.SourcePath, downloadPath, "GalraNo.iFX.Core.SharpZipLib.dll", String.Empty); }
                    catch (System.Net.WebException) { }
                    catch (System.IO.FileNotFoundException) { }
                //add the releasenotes if it doesnt exist.  We want this on the clinet workstation
                if (!System.IO.File.Exists(System.IO.Path.Combine(downloadPath, "ReleaseNotes.htm")))
                    try { upgrade.Transport.DownloadFile(versionInfo.SourcePath, downloadPath, "ReleaseNotes.htm", String.Empty); }
                    catch (System.Net.WebException) { }
                    catch (System.IO.FileNotFoundException) { }

                // Clearing the counters makes the next version's unzip progress start from 0.
                _zipTotalFilesCount = 0;
                _zipProcessedFilesCount = 0;
                if (upgrade.Manifest.ZippedPackage)
                {
                    if (System.IO.File.Exists(zipFile))
                    {
                        // Clearing the attributes first lets Delete succeed even if the zip is
                        // marked read-only.
                        System.IO.File.SetAttributes(zipFile, FileAttributes.Normal);
                        System.IO.File.Delete(zipFile);
                    }
                }

                upgrade.Manifest.ZippedPackage = false; //turn off the zipped package in the local copy.
                upgrade.Manifest.UpgradeFiles.Clear(); //remove any upgrade files from the manifest in the local copy.

                //logic needs protection to 1st delete the current file and then save it.
                String manifestName = EnsureInsideFolder(downloadPath, System.IO.Path.Combine(downloadPath, versionInfo.ComponentName + ".manifest"));
                if (System.IO.File.Exists(manifestName))
                {
                    System.IO.File.Delete(manifestName);
                }
                upgrade.Manifest.Save(manifestName);
            }
        }

        /// <summary>
        /// Runs on the thread-pool thread. A version is downloaded only when SelectedVersions
        /// contains the pair (component name, release version), so a null SelectedVersions
        /// downloads nothing. WebException and FileNotFoundException are skipped per plugin
        /// component and for the matrix. Any other exception, and any failure in the RemoteHost
        /// step, lands in the outer catch, which closes the dialog with Cancel.
        /// </summary>
        public void HidrateRepository(Object stateInfo)
        {
            try
            {
                int stepTotal = 3;
                int stepCurrent = 0;
                FileTransport trans = GlobalSettings.AutoUpgradeTransport;

                GalraNo.iFX.AutoUpgrade.AutoUpgrade upgrade = new AutoUpgrade(trans);
                upgrade.UpgradeProgress += new UpgradeProgressEventHandler(OnProgress);
                Boolean cancel = false;
                stepCurrent++;
                SetText(this.lbl_stepsStatus, String.Format("Step {0} of {1}: {2}", stepCurrent, stepTotal, "Downloading RemoteHost releases"));
                OnProgress("Starting download", "RemoteHost", 0, 0, ref cancel);

                String components = "GalraNo.ServiceManager.Service.RemoteHost";

                // RemoteHost versions are listed at the upgrade URI itself; plugin components are
                // listed under its Services sub-path and stored under a Services folder.
                ComponentVersionInfo[] versions = upgrade.Transport.GetAvailableVersions(GlobalSettings.AutoUpgradeUri, components);
                foreach (ComponentVersionInfo version in versions)
                {
                    if (ServiceManagerBO.Instance.SelectedVersions != null && ServiceManagerBO.Instance.SelectedVersions.Contains(new KeyValuePair<string, string>(components, version.ReleaseVersion)))
                    {
                        DownloadToLocalRepository(version, "", upgrade);
                        Thread.Sleep(500);
                    }
                }

                stepCurrent++;
                SetText(this.lbl_stepsStatus, String.Format("Step {0} of {1}: {2}", stepCurrent, stepTotal, "Downloading Plugin Components"));
                OnProgress("Starting download", "Plugin Components", 0, 0, ref cancel);
                IEnumerable<ComponentData> installableComponents = ServiceManagerBO.Instance.GetAllInstallableComponents();

                foreach (ComponentData componentData in installableComponents)
                {
                    if (componentData.Plugin != null)
                    {
                        foreach (IPluginComponent component in componentData.Plugin.PluginComponents)
                        {
                            if (!String.IsNullOrEmpty(component.ComponentName))
                            {
                                components = component.ComponentName;
                                try
                                {
                                    versions = upgrade.Transport.GetAvailableVersions(GlobalSettings.AutoUpgradeUri + "/Services", components);

                                    foreach (ComponentVersionInfo version in versions)
                                    {
                                        // The status text is the component name followed directly
                                        // by the version, with no separator.
                                        OnProgress("Starting download", components + version.ReleaseVersion, 0, 0, ref cancel);
                                        if (ServiceManagerBO.Instance.SelectedVersions != null && ServiceManagerBO.Instance.SelectedVersions.Contains(new KeyValuePair<string, string>(components, version.ReleaseVersion)))
                                        {
                                            DownloadToLocalRepository(version, "Services", upgrade);
                                            Thread.Sleep(500);
                                        }
                                    }
                                }
                                catch (System.Net.WebException) { }
                                catch (System.IO.FileNotFoundException) { }
                            }
                        }
                    }
                }

                try
                {
                    stepCurrent++;
                    SetText(this.lbl_stepsStatus, String.Format("Step {0} of {1}: {2}", stepCurrent, stepTotal, "Downloading Product Compatibility Settings"));
                    OnProgress("Starting download", "ProductCompatabilityMatrix", 0, 0, ref cancel);

                    // The matrix is downloaded into the repository root and then copied over any
                    // copy beside the executable. If either step throws one of the two caught
                    // exceptions, the Finished update is skipped, but the dialog still closes with
                    // OK.
                    upgrade.Transport.DownloadFile(GlobalSettings.AutoUpgradeUri, GlobalSettings.AutoUpgradeRepository, "ProductCompatibilityMatrix.xml", String.Empty);
                    //added copy process to do the final copy at login.
                    //afterwe copy it to local work station.
                    System.IO.File.Copy(System.IO.Path.Combine(GlobalSettings.AutoUpgradeRepository, "ProductCompatibilityMatrix.xml"),
                              System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductCompatibilityMatrix.xml"), true);
                    OnProgress("Finished", String.Empty, 100, 0, ref cancel);
                }
                catch (System.Net.WebException) { }
                catch (System.IO.FileNotFoundException) { }

                SetText(this.lbl_stepsStatus, "Repository Resfresh Complete");

                // Keeps the completion message visible for two seconds before the dialog closes.
                Thread.Sleep(2000);
                CloseWindow(DialogResult.OK);
            }
            catch (Exception ex)
            {
                // CloseWindow blocks until the UI thread has handled the close, so error handlers
                // start after the dialog is closed. BeginInvoke runs each of them on a thread-pool
                // thread, not on the UI thread.
                CloseWindow(DialogResult.Cancel);
                if (_displayLoadError != null)
                {
                    // Each handler is started on its own because BeginInvoke on a multicast delegate
                    // throws ArgumentException when more than one handler is subscribed.
                    foreach (EventHandler<GalraNo.ServiceManager.Console.Controls.DisplayLoadErrorArgs> handler in _displayLoadError.GetInvocationList())
                        handler.BeginInvoke(this, new GalraNo.ServiceManager.Console.Controls.DisplayLoadErrorArgs("The Auto Upgrade of the local repository has failed.", ex), null, null);
                }
            }
        }

        private void SetText(Label label, String text)
        {
            // Called from the worker thread; Invoke marshals back to the UI thread and blocks
            // until the label is set. The form, whose thread Invoke runs on, decides: a label whose
            // handle the worker made first would send each call back through Invoke without end.
            if (this.InvokeRequired)
            {
                SetTextCallback callback = new SetTextCallback(SetText);
                this.Invoke(callback, new Object[] { label, text });
            }
            else
            {
                label.Text = text;
            }
        }

        /// <summary>
        /// Uses the same marshalling as SetText, for the progress bar. The value must already lie
        /// in 0..100, the bar's default Minimum..Maximum, because ProgressBar.Value throws outside
        /// that range.
        /// </summary>
        private void SetProgressBar(Int32 value)
        {
            if (this.InvokeRequired)
            {
                SetProgressBarCallback callback = new SetProgressBarCallback(SetProgressBar);
                this.Invoke(callback, new Object[] { value });
            }
            else
            {
                pbrProgress.Value = value;
            }
        }

        /// <summary>
        /// Marshals to the UI thread, where DialogResult is set before Close so the code that
        /// showed the dialog receives that result.
        /// </summary>
        private void CloseWindow(DialogResult result)
        {
            if (this.InvokeRequired)
            {
                SetCloseWindowCallback callback = new SetCloseWindowCallback(CloseWindow);
                this.Invoke(callback, new Object[] { result });
            }
            else
            {
                this.DialogResult = result;
                this.Close();
            }
        }

        /// <summary>
        /// Matches the AutoUpgrade progress callback shape and is also called directly. The title
        /// shows strProgressString and the status label shows strCurrentFile; both updates are
        /// skipped while the status label already shows strProgressString. blnCancel is never set,
        /// so the upgrade is never asked to cancel.
        /// </summary>
        public void OnProgress(String strProgressString, String strCurrentFile, Int32 intProgressPercent, Int64 lngTimeRemaining, ref Boolean blnCancel)
        {
            if (lblStatus.Text != strProgressString)
            {
                SetText(lblTitle, strProgressString);
            }

            if (lblStatus.Text != strProgressString)
            {
                SetText(lblStatus, strCurrentFile);
            }

            // Percentages outside 0..100, such as -1 or 150, are ignored rather than passed to the
            // bar, and an unchanged value causes no Invoke.
            if (pbrProgress.Value != intProgressPercent && (intProgressPercent >= 0 & intProgressPercent <= 100))
            {
                SetProgressBar(intProgressPercent);
            }
            
        }

        /// <summary>
        /// Resolves both paths to full form and throws InvalidDataException unless path lies below
        /// baseFolder. It returns path unchanged, so callers can wrap the very expression they
        /// check. Backslashes are first turned into the platform separator.
        /// </summary>
        private static String EnsureInsideFolder(String baseFolder, String path)
        {
            // The appended separator rejects sibling prefixes. With base C:\Repo, C:\Repo2\x does
            // not start with C:\Repo\ and fails, and C:\Repo\a\..\..\x resolves to C:\x and fails
            // too; the base folder itself is rejected as well. The comparison ignores case.
            String root = System.IO.Path.GetFullPath((baseFolder + "\\").Replace('\\', System.IO.Path.DirectorySeparatorChar));
            String full = System.IO.Path.GetFullPath(path.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(String.Format("The path '{0}' lies outside '{1}'.", path, root));
            }
            return path;
        }

        /// <summary>
        /// Extraction callback for each processed file. It reports processed / total * 100 before
        /// the count rises, so with 12 files the fourth call shows 3/12 = 25. The status label's
        /// own text is passed back as the current file, so only the title and bar can change.
        /// </summary>
        private void ZipProcessFile(Object sender, ScanEventArgs args)
        {
            Boolean block = false;
            int overallprogress = (int)((float)_zipProcessedFilesCount / (float)_zipTotalFilesCount * 100);
            OnProgress("Unzipping package...", lblStatus.Text, overallprogress, 0, ref block);
            _zipProcessedFilesCount++;
        }
    }
}
