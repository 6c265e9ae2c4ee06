/*
 * Copies a stream into a private backing store, either memory or a temporary file named by a new
 * GUID, and owns that copy. Disposing or finalising closes the copy and deletes any temporary
 * file. E writes the whole copy into another stream, and F makes an independent copy of the same
 * kind.
 */
using System;
using tp = System.IO;

namespace A
{
    internal class HFD : IDisposable, ICloneable
    {
        private bool disposed;
        private tp.Stream stream;
        private string name;


        /// <summary>
        /// Copying runs from the source's current position to its end in 65535-byte chunks and
        /// leaves the backing stream positioned at its end. For a FileStream source, the temp name
        /// appends the source file's name, and Name is recorded for F to reuse.
        /// </summary>
        public HFD(tp.Stream source, bool inMemory)
        {
            if (inMemory)
            {
                Stream = new tp.MemoryStream();
            }
            else
            {
                string text = Guid.NewGuid().ToString();
                tp.FileStream fileStream = source as tp.FileStream;
                if (fileStream != null)
                {
                    text += tp.Path.GetFileName(Name = fileStream.Name);
                }
                string path = tp.Path.Combine(tp.Path.GetTempPath(), text);
                Stream = new tp.FileStream(path, tp.FileMode.Create);
            }
            byte[] buffer = new byte[65535];
            int num = source.Read(buffer, 0, buffer.Length);
            while (num > 0)
            {
                Stream.Write(buffer, 0, num);
                num = source.Read(buffer, 0, buffer.Length);
            }
        }


        private HFD()
        {
        }


        ~HFD()
        {
            Release();
        }


        public tp.Stream Stream
        {
            get
            {
                return stream;
            }
            private set
            {
                stream = value;
            }
        }


        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }


        /// <summary>
        /// Resizes and rewinds the target first. A null target, or an I/O, unsupported or disposed
        /// error during that setup, returns false; otherwise the copy is written from its start and
        /// true is returned.
        /// </summary>
        public bool E(tp.Stream target)
        {
            if (target == null)
            {
                return false;
            }
            try
            {
                target.SetLength(Stream.Length);
                target.Seek(0L, tp.SeekOrigin.Begin);
            }
            catch (tp.IOException)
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
            Stream.Seek(0L, tp.SeekOrigin.Begin);
            int num3 = Stream.Read(buffer, 0, buffer.Length);
            while (num3 > 0)
            {
                target.Write(buffer, 0, num3);
                num3 = Stream.Read(buffer, 0, buffer.Length);
            }
            return true;
        }


        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }


        object ICloneable.Clone()
        {
            return F();
        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose in Clone method.")]
        public HFD F()
        {
            HFD hFD = new HFD();
            // A memory-backed copy clones into memory and a file-backed one into a new temp file.
            // The original is rewound before copying, and the clone's stream is left at its end.
            if (Stream is tp.MemoryStream)
            {
                hFD.Stream = new tp.MemoryStream();
            }
            else
            {
                string text = Guid.NewGuid().ToString();
                if (!string.IsNullOrEmpty(Name))
                {
                    text += tp.Path.GetFileName(hFD.Name = Name);
                }
                string path = tp.Path.Combine(tp.Path.GetTempPath(), text);
                hFD.Stream = new tp.FileStream(path, tp.FileMode.Create);
            }
            byte[] buffer = new byte[65535];
            Stream.Seek(0L, tp.SeekOrigin.Begin);
            int num = Stream.Read(buffer, 0, buffer.Length);
            while (num > 0)
            {
                hFD.Stream.Write(buffer, 0, num);
                num = Stream.Read(buffer, 0, buffer.Length);
            }
            return hFD;
        }


        /// <summary>
        /// The file name is read before the stream is disposed, because deletion comes after
        /// closing. Delete failures from I/O or access errors are ignored, and the disposed flag
        /// makes repeat calls do nothing.
        /// </summary>
        private void Release()
        {
            if (!disposed)
            {
                string fileName = null;
                tp.FileStream fileStream = Stream as tp.FileStream;
                if (fileStream != null)
                {
                    fileName = fileStream.Name;
                }
                if (Stream != null)
                {
                    Stream.Dispose();
                }
                if (fileName != null)
                {
                    try
                    {
                        tp.File.Delete(fileName);
                    }
                    catch (tp.IOException)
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
