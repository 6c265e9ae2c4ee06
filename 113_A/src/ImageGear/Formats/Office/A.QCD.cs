/*
 * Keeps its own copy of a stream's bytes, either in a MemoryStream or in a new file in the temp
 * directory. E writes the copy out to another stream, and F makes an independent copy in the same
 * kind of storage. Dispose or the finalizer closes the stream and deletes any temp file, through a
 * Release that acts only once.
 */
#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ImageGear.Formats.Office
{
    internal class QCD : IDisposable, ICloneable
    {
        /// <summary>
        /// Set by Release; a second Release, from a repeated Dispose or from the finalizer, does
        /// nothing.
        /// </summary>
        private bool disposed = false;

        private QCD()
        {
        }

        /// <summary>
        /// Copies from the source's current position until Read returns 0. The source is neither
        /// rewound nor closed, and Stream is left positioned at its end.
        /// </summary>
        public QCD(Stream source, bool inMemory)
        {
            if (inMemory)
                Stream = new MemoryStream();
            else
            {
                // The temp name is a fresh GUID, with the source file's name appended when the
                // source is a FileStream: a source named report.docx gives a name ending in
                // report.docx. FileMode.Create overwrites any file with that name.
                string fileName = Guid.NewGuid().ToString();
                var fileStream = source as FileStream;

                if (fileStream != null)
                    fileName += Path.GetFileName(Name = fileStream.Name);

                string path = Path.Combine(Path.GetTempPath(), fileName);
                Stream = new FileStream(path, FileMode.Create);
            }

            byte[] buffer = new byte[65535];
            int count = source.Read(buffer, 0, buffer.Length);

            while (count > 0)
            {
                Stream.Write(buffer, 0, count);
                count = source.Read(buffer, 0, buffer.Length);
            }
        }

        ~QCD()
        {
            Release();
        }

        public Stream Stream
        {
            get; private set;
        }

        public string Name
        {
            get; private set;
        }

        /// <summary>
        /// Returns false for a null target, or when resizing or seeking the target throws an IO,
        /// not-supported or disposed exception; errors during the copy itself propagate. The target
        /// is first set to the held length, so no old bytes remain past the end.
        /// </summary>
        public bool E(Stream target)
        {
            if (target == null)
                return false;

            try
            {
                target.SetLength(Stream.Length);
                target.Seek(0, SeekOrigin.Begin);
            }
            catch (IOException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }

            byte[] buffer = new byte[65535];
            // Reading starts from the beginning whatever position earlier calls left, and it ends
            // with Stream at its end.
            Stream.Seek(0, SeekOrigin.Begin);
            int count = Stream.Read(buffer, 0, buffer.Length);

            while (count > 0)
            {
                target.Write(buffer, 0, count);
                count = Stream.Read(buffer, 0, buffer.Length);
            }

            return true;
        }

        public void Dispose()
        {
            Release();
            // Stops the finalizer from running Release again.
            GC.SuppressFinalize(this);
        }

        object ICloneable.Clone()
        {
            return F();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose in Clone method.")]
        public QCD F()
        {
            var copy = new QCD();

            if (Stream is MemoryStream)
                copy.Stream = new MemoryStream();
            else
            {
                string fileName = Guid.NewGuid().ToString();

                if (!string.IsNullOrEmpty(Name))
                    fileName += Path.GetFileName(copy.Name = Name);

                string path = Path.Combine(Path.GetTempPath(), fileName);
                copy.Stream = new FileStream(path, FileMode.Create);
            }

            byte[] buffer = new byte[65535];
            Stream.Seek(0, SeekOrigin.Begin);
            int count = Stream.Read(buffer, 0, buffer.Length);

            while (count > 0)
            {
                copy.Stream.Write(buffer, 0, count);
                count = Stream.Read(buffer, 0, buffer.Length);
            }

            return copy;
        }

        /// <summary>
        /// The file name is read before the stream is disposed, and the file is deleted afterwards.
        /// Delete failures from IO or access errors are ignored, which leaves the file in place.
        /// </summary>
        private void Release()
        {
            if (!disposed)
            {
                string fileName = null;
                var fileStream = Stream as FileStream;

                if (fileStream != null)
                    fileName = fileStream.Name;

                Stream.Dispose();

                if (fileName != null)
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }

                disposed = true;
            }
        }
    }
}
