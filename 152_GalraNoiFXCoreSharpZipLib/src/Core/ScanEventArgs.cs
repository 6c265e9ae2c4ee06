using System;

namespace GalraNo.iFX.Core.SharpZipLib.Core
{
    /// <summary>
    /// A file met while a zip is processed; clearing ContinueRunning stops the run.
    /// </summary>
    public class ScanEventArgs : EventArgs
    {
        public ScanEventArgs(string name)
        {
            Name = name;
            ContinueRunning = true;
        }

        public string Name { get; private set; }
        public bool ContinueRunning { get; set; }
    }

    public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
}
