using System;
using System.Collections;
using GalraNo.iFX.Core.SharpZipLib.Core;
using Z = ICSharpCode.SharpZipLib.Zip;

namespace GalraNo.iFX.Core.SharpZipLib.Zip
{
    /// <summary>
    /// Events raised while FastZip works.
    /// </summary>
    public class FastZipEvents
    {
        public ProcessFileHandler ProcessFile;
    }

    /// <summary>
    /// Extracts zip files; the zip format itself is read by SharpZipLib.
    /// </summary>
    public class FastZip
    {
        private readonly FastZipEvents _events;

        public FastZip(FastZipEvents events)
        {
            _events = events;
        }

        public bool RestoreAttributesOnExtract { get; set; }
        public bool RestoreDateTimeOnExtract { get; set; }

        /// <summary>
        /// Extracts the entries whose names match fileFilter (a regular expression) into
        /// targetDirectory, overwriting files there.
        /// </summary>
        public void ExtractZip(string zipFileName, string targetDirectory, string fileFilter)
        {
            Z.FastZipEvents events = new Z.FastZipEvents();
            if (_events != null && _events.ProcessFile != null)
            {
                events.ProcessFile = (sender, e) =>
                {
                    ScanEventArgs args = new ScanEventArgs(e.Name);
                    _events.ProcessFile(this, args);
                    e.ContinueRunning = args.ContinueRunning;
                };
            }
            Z.FastZip zip = new Z.FastZip(events);
            zip.RestoreAttributesOnExtract = RestoreAttributesOnExtract;
            zip.RestoreDateTimeOnExtract = RestoreDateTimeOnExtract;
            zip.ExtractZip(zipFileName, targetDirectory, fileFilter);
        }
    }

    /// <summary>
    /// A zip file opened to read its entries.
    /// </summary>
    public class ZipFile : IEnumerable
    {
        private readonly Z.ZipFile _file;

        public ZipFile(string name)
        {
            _file = new Z.ZipFile(name);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (Z.ZipEntry entry in _file)
                yield return new ZipEntry(entry.Name);
        }

        public void Close()
        {
            _file.Close();
        }
    }

    /// <summary>
    /// An entry of a zip file.
    /// </summary>
    public class ZipEntry
    {
        public ZipEntry(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
