/*
 * Keeps a private copy of a stream's bytes, either in a MemoryStream or in a temp file named with
 * a new GUID plus, for file sources, the source file's name. The constructor drains the source
 * from its current position. E writes the copy out to another stream, and F duplicates it into a
 * new instance of the same storage kind. Release, run once from Dispose or the finalizer, disposes
 * the copy and deletes any temp file.
 */
using System;
using System.IO;

namespace A
{
    internal class KDD : IDisposable, ICloneable
    {
        /// <summary>
        /// Set by Release, so disposal and deletion of the temp file happen at most once.
        /// </summary>
        private bool disposed;
        private Stream stream;
        /// <summary>
        /// Full path of the source FileStream, set only when the source was one; F uses it to name
        /// the clone's temp file.
        /// </summary>
        private string name;

        public KDD(Stream source, bool inMemory)
        {
            if (inMemory)
            {
                stream = new MemoryStream();
            }
            else
            {
                string s = Guid.NewGuid().ToString();
                FileStream fs = source as FileStream;
                if (fs != null)
                {
                    s += Path.GetFileName(name = fs.Name);
                }

                string path = Path.Combine(Path.GetTempPath(), s);
                stream = new FileStream(path, FileMode.Create);
            }
            byte[] buffer = new byte[65535];

            // Copies in 65535-byte chunks until Read returns 0. The copy's position is left at its
            // end, so readers of Stream must seek first.
            int read = source.Read(buffer, 0, buffer.Length);
            while (read > 0)
            {
                stream.Write(buffer, 0, read);
                read = source.Read(buffer, 0, buffer.Length);
            }
        }

        /// <summary>
        /// Used only by F, which assigns stream itself.
        /// </summary>
        private KDD()
        {
        }

        ~KDD()
        {
            Release();
        }

        public Stream Stream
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
        /// Resizes and rewinds target first, so older target content past this copy's length is cut
        /// off. Returns false for a null target or a failed resize or seek; errors during the write
        /// itself propagate.
        /// </summary>
        public bool E(Stream target)
        {
            if (target == null)
            {
                return false;
            }

            try
            {
                target.SetLength(stream.Length);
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
            // Rewinding makes the copy independent of where earlier reads left the position.
            stream.Seek(0, SeekOrigin.Begin);

            int read = stream.Read(buffer, 0, buffer.Length);
            while (read > 0)
            {
                target.Write(buffer, 0, read);
                read = stream.Read(buffer, 0, buffer.Length);
            }

            return true;
        }
        #region IDisposable Members

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return F();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose in Clone method.")]
        public KDD F()
        {
            KDD cl = new KDD();
            // A memory-backed copy clones to memory and a file-backed one to a new temp file; name
            // is carried over only in the file case.
            if (stream is MemoryStream)
            {
                cl.stream = new MemoryStream();
            }
            else
            {
                string s = Guid.NewGuid().ToString();
                if (!string.IsNullOrEmpty(name))
                {
                    s += Path.GetFileName(cl.name = name);
                }

                string path = Path.Combine(Path.GetTempPath(), s);
                cl.stream = new FileStream(path, FileMode.Create);
            }
            byte[] buffer = new byte[65535];

            stream.Seek(0, SeekOrigin.Begin);
            int read = stream.Read(buffer, 0, buffer.Length);
            while (read > 0)
            {
                cl.stream.Write(buffer, 0, read);
                read = stream.Read(buffer, 0, buffer.Length);
            }
            return cl;
        }
        #endregion ICloneable Members

        private void Release()
        {
            if (!disposed)
            {
                // The file name is captured before disposing, and the stream is closed before the
                // delete so the file is no longer held open. A failed delete is ignored and leaves
                // the file behind.
                string fileName = null;
                FileStream fs = stream as FileStream;
                if (fs != null)
                {
                    fileName = fs.Name;
                }

                if (stream != null)
                {
                    stream.Dispose();
                }
                if (fileName != null)
                {
                    try
                    {
                        System.IO.File.Delete(fileName);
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
