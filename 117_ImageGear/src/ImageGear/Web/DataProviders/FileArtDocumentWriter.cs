/*
 * Reads and writes a single art document file, whose path is built from the root, the identifier
 * and an optional name format and must resolve inside the root. openStream opens the file in a
 * mode chosen by WriteMode and usedInTransaction and retries IOExceptions for about ten seconds.
 * closeStreamIfNeeded closes the file again unless the writer is still in a transaction. Saved
 * data is held in cachedStream until Flush copies it into the file, which happens immediately
 * outside a transaction or later at commit; Dispose drops it instead. Reads return a MemoryStream
 * copy, taken from the pending data when there is any.
 */
using System;
using System.Transactions;
using System.IO;
using System.Globalization;
using System.Threading;

namespace ImageGear.Web.DataProviders
{
    internal class FileArtDocumentWriter
    {
        /// <summary>
        /// Existing opens read-only and only if the file exists, unless the writer is in a
        /// transaction; NewOrExisting opens or creates the file read-write; New must create the
        /// file and fails if it exists.
        /// </summary>
        internal enum WriteMode
        {
            Existing,
            NewOrExisting,
            New
        }

        /// <summary>
        /// While true, the file handle stays open across calls; Flush and Dispose clear it so their
        /// closeStreamIfNeeded actually closes the file.
        /// </summary>
        private bool usedInTransaction;

        private String filename;

        private String documentIdentifier;
        private String rootPath;
        private String nameFormat;

        /// <summary>
        /// Reused on later calls, because openStream returns early when it is already set.
        /// </summary>
        private FileStream cachedFileStream;

        /// <summary>
        /// Pending data from the last save; the writer owns it and disposes it when it is replaced,
        /// flushed or discarded.
        /// </summary>
        private Stream cachedStream;

        internal FileArtDocumentWriter(String documentIdentifier, Boolean usedInTransaction, String rootPath, String nameFormat)
        {
            this.usedInTransaction = usedInTransaction;
            this.documentIdentifier = documentIdentifier;
            this.rootPath = rootPath;
            this.nameFormat = nameFormat;
        }

        /// <summary>
        /// A missing file outside a transaction yields an empty stream. Inside a transaction,
        /// openStream creates the file, so the handle exists. If the file exists but could not be
        /// opened within the retry window, the read throws.
        /// </summary>
        internal Stream ReadStream()
        {
            try
            {
                openStream(WriteMode.Existing);
                MemoryStream readMemoryStream = new MemoryStream();
                if (cachedStream != null)
                {
                    readStream(readMemoryStream, cachedStream);
                }
                else
                {
                    if (!File.Exists(filename) && cachedFileStream == null)
                    {
                        if (!usedInTransaction)
                        {
                            // Leaves an empty stream positioned at 0.
                            readMemoryStream.Write(new byte[0], 0, 0);
                            readMemoryStream.Flush();
                            readMemoryStream.Seek(0, SeekOrigin.Begin);
                            return readMemoryStream;
                        }
                    }
                    if (cachedFileStream == null)
                    {
                        throw new IOException("The art document file could not be opened for reading.");
                    }
                    readStream(readMemoryStream, cachedFileStream);
                }
                return readMemoryStream;
            }
            finally
            {
                closeStreamIfNeeded();
            }
        }

        /// <summary>
        /// Takes ownership of writeStream, which is disposed after it is flushed or when it is
        /// replaced or discarded; outside a transaction it is written to the file at once.
        /// </summary>
        internal void SaveStream(Stream writeStream)
        {
            try
            {
                openStream(WriteMode.NewOrExisting);
                if (cachedStream != null)
                {
                    cachedStream.Dispose();
                    cachedStream = null;
                }
                this.cachedStream = writeStream;
                if (!usedInTransaction)
                {
                    Flush();
                }
            }
            finally
            {
                closeStreamIfNeeded();
            }
        }

        /// <summary>
        /// Same as SaveStream, except that openStream in New mode rethrows the first IOException,
        /// for example when the file already exists.
        /// </summary>
        internal void SaveNewStream(Stream writeStream)
        {
            try
            {
                openStream(WriteMode.New);
                if (cachedStream != null)
                {
                    cachedStream.Dispose();
                    cachedStream = null;
                }
                this.cachedStream = writeStream;
                if (!usedInTransaction)
                {
                    Flush();
                }
            }
            finally
            {
                closeStreamIfNeeded();
            }
        }

        internal void Dispose()
        {
            if (cachedStream != null)
            {
                cachedStream.Dispose();
                cachedStream = null;
            }
            this.usedInTransaction = false;
            closeStreamIfNeeded();
        }

        /// <summary>
        /// With nothing pending, this only leaves transaction mode and closes the file. Otherwise
        /// it overwrites the file with the pending data, truncating it to that data's length.
        /// </summary>
        internal void Flush()
        {
            if (cachedStream == null)
            {
                this.usedInTransaction = false;
                closeStreamIfNeeded();
                return;
            }
            if (cachedFileStream == null)
            {
                throw new IOException("The art document file could not be opened for writing.");
            }
            readStream(cachedFileStream, cachedStream);
            cachedStream.Dispose();
            cachedStream = null;
            this.usedInTransaction = false;
            closeStreamIfNeeded();
        }

        /// <summary>
        /// The destination is the first argument: it is truncated and then filled from the source's
        /// start in 256-byte chunks. Both streams must be seekable, and the destination is left at
        /// position 0 so it can be read directly.
        /// </summary>
        private static void readStream(Stream writeStream, Stream readStream)
        {
            readStream.Seek(0, SeekOrigin.Begin);
            writeStream.Seek(0, SeekOrigin.Begin);
            writeStream.SetLength(0);

            const int bufferSize = 256;
            byte[] buffer = new byte[bufferSize];
            int bytesRead = readStream.Read(buffer, 0, bufferSize);
            while (bytesRead > 0)
            {
                writeStream.Write(buffer, 0, bytesRead);
                bytesRead = readStream.Read(buffer, 0, bufferSize);
            }
            writeStream.Flush();
            writeStream.Seek(0, SeekOrigin.Begin);
            readStream.Flush();
        }

        private void openStream(WriteMode writeMode)
        {
            // rootPath needs at least two characters. A root starting with two separators on
            // Windows, such as \\srv\art\, is joined to the identifier by plain concatenation
            // without the name format, so it needs its trailing separator. Otherwise a format such
            // as {0}.art turns doc1 into doc1.art before Path.Combine.
            String p1 = rootPath;
            char ch0 = p1[0];
            char ch1 = p1[1];
            bool networkPath = (ch0 == Path.DirectorySeparatorChar || ch0 == Path.AltDirectorySeparatorChar)
                && ch0 != Path.VolumeSeparatorChar && ch1 == Path.DirectorySeparatorChar;

            if (networkPath)
            {
                this.filename = p1 + documentIdentifier;
            }
            else if (!String.IsNullOrEmpty(nameFormat))
            {
                String name = String.Format(CultureInfo.InvariantCulture, nameFormat, documentIdentifier);
                this.filename = Path.Combine(p1, name);
            }
            else
            {
                this.filename = Path.Combine(p1, documentIdentifier);
            }

            // Checked on every call, even when the file is already open.
            if (!isWithinRoot(p1, this.filename))
            {
                throw new ArgumentException("The document identifier does not resolve to a file inside the art documents root folder.");
            }

            if (cachedFileStream != null)
            {
                return;
            }

            // Retries for about ten seconds with a one-second pause after each IOException. If
            // time runs out, cachedFileStream stays null and the callers throw.
            DateTime localStart = DateTime.Now;
            DateTime localEnd = DateTime.Now;
            TimeSpan localSpan = localEnd - localStart;
            while (localSpan.Seconds < 10)
            {
                try
                {
                    // Write modes and transactional reads lock the file exclusively
                    // (FileShare.None), so a competing writer gets an IOException and retries.
                    if (usedInTransaction || writeMode != WriteMode.Existing)
                    {
                        if (writeMode != WriteMode.New)
                        {
                            cachedFileStream = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                        }
                        else
                        {
                            cachedFileStream = new FileStream(filename, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                        }
                        if (cachedFileStream != null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // A plain read of a missing file returns with no handle; an existing file
                        // is opened read-only and still allows other readers.
                        if (File.Exists(filename))
                        {
                            cachedFileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                            if (cachedFileStream != null)
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                catch (IOException ex)
                {
                    Thread.Sleep(1000);
                    if (writeMode == WriteMode.New)
                    {
                        throw ex;
                    }
                }
                localEnd = DateTime.Now;
                localSpan = localEnd - localStart;
            }
        }

        /// <summary>
        /// Both paths are expanded with GetFullPath, and the root gets a trailing separator so that
        /// C:\art does not match C:\artwork\x. The path must be strictly longer, so the root itself
        /// is rejected, and case is ignored. For example, the identifier ..\x under C:\art resolves
        /// to C:\x and fails.
        /// </summary>
        private static bool isWithinRoot(String root, String path)
        {
            String fullRoot = Path.GetFullPath(root);
            if (!fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                && !fullRoot.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                fullRoot += Path.DirectorySeparatorChar;
            }
            String fullPath = Path.GetFullPath(path);
            return fullPath.Length > fullRoot.Length
                && fullPath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Inside a transaction the handle is kept open until Flush or Dispose.
        /// </summary>
        private void closeStreamIfNeeded()
        {
            if (usedInTransaction || cachedFileStream == null)
            {
                return;
            }

            cachedFileStream.Close();
            cachedFileStream = null;
        }
    }
}
