namespace A
{
    using System;
    using System.IO;
    using System.Threading;
    using ImageGear.Core;

    /// <summary>
    /// Stream adapter, specialized for buffering an input stream
    /// </summary>
    internal class LCB : FH
    {
        /// <summary>
        /// Primary underlying stream
        /// </summary>
        private System.IO.Stream stream;

        /// <summary>
        /// Seek position in the stream
        /// </summary>
        private long position = 0;

        /// <summary>
        /// Buffer for the stream
        /// </summary>
        private StreamBuffer buffer = null;

        /// <summary>
        /// Asynchronous read thread
        /// </summary>
        private ReaderWorker reader = null;

        /// <summary>
        /// Byte array for single-byte reads
        /// </summary>
        private byte[] singleByte = null;

        /// <summary>
        /// True if the stream has been disposed
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// True if the underlying stream is to be closed when the stream is disposed.
        /// </summary>
        private bool closeStream = false;

        /// <summary>
        /// Buffer read size in bytes
        /// </summary>
        private int readSize = 8192;

        /// <summary>
        /// Buffer size in bytes
        /// </summary>
        private int bufferSize = 1048576;

        private void FlushBuffer()
        {
            buffer.Flush();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stm">Underlying stream</param>
        /// <param name="disp">I/O dispatcher</param>
        /// <param name="closeFlag">True if the underlying stream is to be closed when the stream is disposed.</param>
        public LCB(System.IO.Stream stm, XY disp, bool closeFlag)
            : base(disp)
        {
            // The buffer must exist before the worker, which starts filling it as soon as Start is
            // called, so reads and seeks issued right after construction just wait. With
            // bufferSize 1048576 and readSize 8192, the first 1048576 bytes stay in memory. The
            // next reservation moves the oldest 8192 bytes to the temporary file, leaving
            // StartOffset at 8192 and the next read landing at index 1040384.
            buffer = new StreamBuffer(bufferSize);

            stream = stm;
            reader = new ReaderWorker(stream, buffer, readSize);
            reader.Start();

            singleByte = new byte[1];

            // Only this flag decides whether YB closes the source stream.
            closeStream = closeFlag;
        }

        /// <summary>
        /// At finalization, release the resources for the object. Attemtpting to use a finalized object 
        /// will result in unpredictable behavior, so don't hold onto objects that are being finalized!
        /// </summary>
        ~LCB()
        {
            //DO NOT DISPOSE OF THE UNDERLYING STREAM OBJECT! IT CAN BE REFERENCED ELSEWHERE
        }

        /// <summary>
        /// Truncate the stream.
        /// </summary>
        internal override void NB()
        {
            // Seeking first puts the position at 0. SetLength then applies to the source stream
            // itself, and Stream.SetLength throws NotSupportedException on a stream that cannot
            // both write and seek.
            SB(0, EZ.A);
            stream.SetLength(0);
        }

        /// <summary>
        /// Accessor for the underlying stream object.
        /// </summary>
        public override System.IO.Stream OB
        {
            get
            {
                if (disposed) { throw (new System.ObjectDisposedException(GetType().ToString())); }

                //Flush the caches
                TB();
                // TB is empty in this class, so the source is handed out as is, while the worker
                // thread keeps reading from it until its end.
                return (stream);
            }
        }

        /// <summary>
        /// Current position of the file
        /// </summary>
        public override long PB
        {
            get { return (position); }
            // Setting goes through SB, so it can block and is clamped to the stream length.
            set { SB(value, EZ.A); }
        }

        /// <summary>
        /// Flush the stream. Nothing is written, so there is nothing to flush.
        /// </summary>
        public override void TB()
        {
        }

        /// <summary>
        /// Writing is not supported by this stream
        /// </summary>
        /// <param name="buf">Data to write</param>
        /// <param name="offset">Offset into the array to start writing</param>
        /// <param name="count">Number of bytes to write</param>
        public override void XB(byte[] buf, int offset, int count)
        {
            // The stream is read-only; every write path throws INVALID_TYPE.
            ImGearException.ThrowError(ImGearErrorCodes.INVALID_TYPE, QDB.B(48342));
        }

        /// <summary>
        /// Length of the stream (can not be set)
        /// </summary>
        public override long QB
        {
            get
            {
                if (disposed) { throw (new System.ObjectDisposedException(GetType().ToString())); }

                // This blocks until the worker has read the source to its end, so no length is
                // returned for a source that never ends. Length is final once EndOfStream is set.
                buffer.WaitForEnd();

                return (buffer.Length);
            }
            set
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_TYPE, QDB.B(48342));
            }
        }

        /// <summary>
        /// Wait for the length of the stream to reach the specified value
        /// </summary>
        /// <param name="endSeekPos">Final length</param>
        /// <returns>True if the sought position was reached, false if we hit EOS</returns>
        public override bool RB(long endSeekPos)
        {
            if (disposed) { throw (new System.ObjectDisposedException(GetType().ToString())); }

            // Check the to see whether the buffer is already long enough.
            if (buffer.Length >= endSeekPos)
            {
                return true;
            }
            
            // The buffer is too short. Wait for more data, and 
            // keep waiting until we reach EOF
            long endReadPos = WaitForLength(endSeekPos);

            // If this is true, the requested length is available
            if (endReadPos == endSeekPos)
            {
                // WaitForLength returns endSeekPos itself when that many bytes arrive, and the
                // full length if the source ends first. With a 100-byte source, RB(150) gets 100
                // and returns false. The position is not changed.
                return true;
            }
            return false;
        }


        /// <summary>
        /// Read a byte from the stream and advance the position
        /// </summary>
        /// <returns>The byte</returns>
        public override byte UB()
        {
            if (disposed) { throw (new System.ObjectDisposedException(GetType().ToString())); }

            // Attempt to read from memory
            lock (buffer)
            {
                if ((!buffer.IsSpilled) && ((position + 1) <= buffer.Length))
                {
                    // Direct indexing is only correct while nothing has spilled, because StartOffset
                    // is then 0 and a stream position is also the array index. After the first spill
                    // every read goes through VB, which waits for the byte and throws
                    // EndOfStreamException at the end of the stream.
                    return (buffer.Data[position++]);
                }
            }

            // Nothing available, get 1 byte from the buffer
            VB(singleByte, 0, 1);
            return (singleByte[0]);
        }

        /// <summary>
        /// Read exactly count bytes into the buffer
        /// </summary>
        /// <param name="buf">Buffer to read into</param>
        /// <param name="offset">Offset into the source to read</param>
        /// <param name="count">Count of bytes to read</param>
        public override void VB(byte[] buf, int offset, int count)
        {
            if (disposed) { throw (new System.ObjectDisposedException(GetType().ToString())); }

            int cnt = WB(buf, offset, count);
            if (cnt < count)
            {
                // The position has already moved past the bytes that were copied, so after this
                // exception it sits at the end of the stream.
                throw new System.IO.EndOfStreamException();
            }
        }


        /// <summary>
        /// Read the data from the stream and advance the position
        /// </summary>
        /// <param name="buf">Buffer to read into</param>
        /// <param name="offset">Offset into the array to start reading</param>
        /// <param name="count">Count of bytes to read</param>
        /// <returns>Count of bytes actually read</returns>
        public override int WB(byte[] buf, int offset, int count)
        {
            if (disposed) { throw (new System.ObjectDisposedException(GetType().ToString())); }

            // Verify the parameters
            if (count < 0)
            {
                // A negative count is rejected. A zero count returns 0 without moving the
                // position.
                ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE);
            }

            // See whether the requested data is already in memory
            long endReadPos = position + count;
            lock (buffer)
            {
                if ((!buffer.IsSpilled) && (endReadPos <= buffer.Length))
                {
                    // Same rule as in UB: the array index equals the stream position only while
                    // nothing has spilled.
                    System.Array.Copy(buffer.Data, (int)position, buf, offset, count);
                    position += (int)count;
                    return (int)count;
                }
            }


            // The requested bytes aren't available, wait for them.
            endReadPos = WaitForLength(endReadPos);

            // Copy the bytes from the buffer to the external array, and advance the seek pointer.
            int len = (int)(endReadPos - position);

            // len can be less than count when the source ended first. With 100 bytes in total,
            // position 90 and count 20, WaitForLength returns 100 and len is 10. It is never
            // negative because SB clamps the position to the available length. The lock is the one
            // the worker holds while ReserveWrite may spill, so this copy does not run during a
            // spill's shift of the array.
            lock (buffer)
            {
                buffer.Read(position, buf, offset, len);
            }

            // Advance the seek pointer
            position += len;
            return len;
        }

        /// <summary>
        /// Seek to the specified position and return the current position.
        /// </summary>
        /// <param name="seekPos">Seek offset</param>
        /// <param name="forigin">Origin used for seek offset</param>
        /// <returns>Current position in the stream</returns>
        public override long SB(
            long seekPos, 
            EZ forigin)
        {
            // EZ.C measures from QB, which blocks until the whole source has been read. EZ.B
            // measures from the current position, and any other value from zero. The target is
            // clamped to what exists: seeking to 600 in a 500-byte stream leaves the position at
            // 500. A negative target throws from WaitForLength without moving the position.
            if (disposed) { throw (new System.ObjectDisposedException(GetType().ToString())); }

            // Canonicalize the seek to an absolute value
            long endSeekPos = forigin == EZ.C ? QB + seekPos : forigin == EZ.B ? position + seekPos : seekPos;


            // Wait until we download sufficient data to give this position to 
            // the client.
            position = WaitForLength(endSeekPos);

            return (position);
        }

        /// <summary>
        /// Cleanup inner objects when the file is disposed.
        /// </summary>
        protected override void YB(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Close the underlying stream only if we own it
                        if (closeStream && (stream != null ))
                        {
                            stream.Close();
                        }
                        stream = null;
                        if (buffer != null)
                        {
                            // Disposing the buffer closes and deletes the temporary file, so bytes
                            // below StartOffset can no longer be read.
                            lock (buffer)
                            {
                                reader.Stop();
                                buffer.Dispose();
                            }
                        }
                    }
                    disposed = true;
                }
                finally
                {
                    // This is in finally so the base class runs its cleanup even if closing the
                    // source throws.
                    base.YB(disposing);
                }
            }
        }

        /// <summary>
        /// Check whether the buffer holds at least minLen bytes or has reached the end of the stream
        /// </summary>
        /// <param name="minLen">Minimum length expected</param>
        /// <returns>True if no more waiting is needed</returns>
        private bool IsAvailable(long minLen)
        {
            if (minLen <= buffer.Length)
            {
                return true;
            }
            else if (buffer.EndOfStream)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the avaiable length in the buffer
        /// </summary>
        /// <param name="minLen">Minimum acceptable length</param>
        /// <returns>Available length</returns>
        private long AvailableLength(long minLen)
        {
            // Returns exactly minLen when it is buffered. At the end of the source it returns the
            // shorter total length instead.
            if (minLen <= buffer.Length)
            {
                // The user requested a length we can satisfy.
                return (minLen);
            }
            else if (buffer.EndOfStream)
            {
                // The user requested a length we can't satisfy, but we reached eof, so what we have is what he gets.
                return (buffer.Length);
            }
            else
            {
                // The user requested more data than we can get and we didn't hit eof.
                ImGearException.ThrowError(ImGearErrorCodes.INTERNAL_FAILURE, QDB.B(49199));
                return (0);
            }
        }

        /// <summary>
        /// Wait until the length of the buffer is at least minLen bytes long, returns the amount of data available.
        /// </summary>
        /// <param name="minLen">Minimum length of the buffer</param>
        /// <returns>Amount of data available (less than or equal to minLen)</returns>
        private long WaitForLength(long minLen)
        {
            if (minLen < 0)
            {
                // A negative length throws here, so a seek before zero fails instead of clamping.
                ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE);
            }

            // Wait until we get the data in the buffer or we reach eof
            while (!IsAvailable(minLen))
            {
                // dataEvent is set after each commit, so each pass waits for one more read by the
                // worker and then checks again.
                buffer.WaitForData();
            }

            // Check if we have sufficient data, clamp it down if we reached EOF and have to terminate the data early.
            return (AvailableLength(minLen));
        }

        /// <summary>
        /// Implementation of memory buffer
        /// </summary>
        private class StreamBuffer : System.IDisposable
        {
            /// <summary>
            /// Memory buffer
            /// </summary>
            private MemoryBuffer memory;

            /// <summary>
            /// Disk buffer
            /// </summary>
            private DiskBuffer disk;

            /// <summary>
            /// Buffer filling event
            /// </summary>
            private System.Threading.AutoResetEvent dataEvent;

            /// <summary>
            /// End of stream event
            /// </summary>
            private System.Threading.ManualResetEvent endEvent;

            /// <summary>
            /// End of file state
            /// </summary>
            private bool endOfStream = false;

            /// <summary>
            /// Total length
            /// </summary>
            private long length = 0;

            /// <summary>
            /// True if the stream has been disposed
            /// </summary>
            private bool disposed;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="BufSize">Initial size of the memory stream buffer in bytes</param>
            public StreamBuffer(int BufSize)
            {
                // Positions below memory.StartOffset live in the disk file and positions from
                // StartOffset up to Length live in memory.
                memory = new MemoryBuffer(BufSize);

                disk = new DiskBuffer();

                // dataEvent resets after releasing one wait, so WaitForLength must loop and
                // re-check. endEvent stays set once the end is reached, so every later WaitForEnd
                // returns at once.
                dataEvent = new System.Threading.AutoResetEvent(false);

                endEvent = new System.Threading.ManualResetEvent(false);
            }

            /// <summary>
            /// System Destructor
            /// </summary>
            ~StreamBuffer()
            {
                // Dispose(false) does nothing here; DiskBuffer has its own finalizer for the
                // temporary file.
                Dispose(false);
            }

            /// <summary>
            /// Dispose of an object
            /// </summary>
            public void Dispose()
            {
                Dispose(true);

                System.GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Implementation of the dispose pattern
            /// </summary>
            /// <param name="disposing">True when the buffer is being disposed., False when
            /// called by the destructor</param>
            private void Dispose(bool disposing)
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        // Dispose the managed object
                        if (disk != null)
                        {
                            disk.Dispose();
                        }
                        disk = null;
                        dataEvent.Close();
                        endEvent.Close();

                    }
                }
                disposed = true;
            }

            /// <summary>
            /// Get the latest length of the buffer
            /// </summary>
            public long Length
            {
                // Counts every committed byte, including those moved to disk, and only grows.
                get { return (length); }
            }

            /// <summary>
            /// Wait for more data to be written into the stream
            /// </summary>
            public void WaitForData()
            {
                System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { dataEvent, endEvent });
            }

            /// <summary>
            /// Wait for the stream to stop receiving data
            /// </summary>
            public void WaitForEnd()
            {
                // Try without the wait first
                if (endOfStream)
                {
                    return;
                }

                endEvent.WaitOne();
            }

            /// <summary>
            /// End of stream state. The reader sets this when the buffer has been completed.
            /// </summary>
            public bool EndOfStream
            {
                get { return (endOfStream); }

                set
                {
                    endOfStream = value;
                    endEvent.Set();
                }
            }

            /// <summary>
            /// Read length bytes from the read buffer and copy them to the dest buffer,
            /// size of the buffer must be verified to be at least the length specified.
            /// Will throw an error if the whole length is not copied from the source
            /// </summary>
            /// <param name="filePos">Position to read from</param>
            /// <param name="dest">Destination for the bytes</param>
            /// <param name="index">Position in the destination buffer to start copying at</param>
            /// <param name="length">Number of bytes to copy</param>
            public void Read(
                long filePos, 
                byte[] dest, 
                int index, 
                int length)
            {
                int srclen = 0;
                if (filePos < memory.StartOffset)
                {
                    // The disk file holds exactly the first StartOffset bytes of the stream, in
                    // stream order, so a range that crosses StartOffset gets a short count here
                    // and the rest comes from memory. With StartOffset 8192, reading 400 bytes at
                    // 8000 takes 192 bytes from disk and 208 from memory index 0.
                    srclen = disk.Read(filePos, dest, index, length);
                }

                int memlen = 0;
                if (srclen < length)
                {
                    memlen = memory.Read(
                        (int)filePos + srclen, 
                        dest, 
                        index + srclen, 
                        length - srclen);
                }

                int totalLen = srclen + memlen;

                if (totalLen < length)
                {
                    // Callers must wait for the bytes first; a short copy here means the range was
                    // not buffered.
                    ImGearException.ThrowError(ImGearErrorCodes.INTERNAL_FAILURE);
                }
            }

            /// <summary>
            /// Accessor for the data array of the memory buffer
            /// </summary>
            public byte[] Data
            {
                get { return (memory.Data); }
            }

            /// <summary>
            /// Makes room in the memory buffer for the next write. If the memory buffer
            /// can not hold the bytes, older data is moved to the temporary disk buffer.
            /// </summary>
            /// <param name="bytesToWrite">Number of bytes to append to the buffer</param>
            /// <returns>Write position</returns>
            public int ReserveWrite(int bytesToWrite)
            {
                // The spill moves exactly bytesToWrite of the oldest bytes, which frees at least
                // bytesToWrite. It needs Count to be at least bytesToWrite. An overflow means
                // Count is greater than the array length minus bytesToWrite, which guarantees this
                // while bytesToWrite is at most half the array (8192 of 1048576 here).
                if (memory.WouldOverflow(bytesToWrite))
                {
                    // Not enough space in the memory buffer. Move
                    // data into the disk buffer.
                    memory.SpillTo(disk.WriteStream, bytesToWrite);
                }

                // The returned index is where the worker's next stream.Read writes.
                return (memory.Count);
            }

            /// <summary>
            /// Set the number of bytes last written to the memory buffer by the reader.
            /// </summary>
            /// <param name="bytesWritten">Number of bytes written</param>
            public void CommitWrite(int bytesWritten)
            {
                // Called with the count the worker actually got, which may be less than reserved,
                // or 0 at the end.
                memory.Advance(bytesWritten);

                length += bytesWritten;

                dataEvent.Set();
            }

            /// <summary>
            /// True if part of the data has been moved to the disk buffer.
            /// </summary>
            public bool IsSpilled
            {
                get
                {
                    // StartOffset only grows, so once this is true it stays true and the fast
                    // paths in UB and WB stay off for good.
                    if (memory.StartOffset > 0)
                    {
                        return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Nothing to flush; the reader thread fills the buffer.
            /// </summary>
            public void Flush()
            {
                return;
            }

            /// <summary>
            /// Implements the memory buffer
            /// </summary>
            private class MemoryBuffer
            {
                /// <summary>
                /// Data buffer
                /// </summary>
                private byte[] data;

                /// <summary>
                /// Number of bytes in the buffer
                /// </summary>
                private int count;

                /// <summary>
                /// Offset of valid memory buffer in the stream
                /// </summary>
                private long startOffset;

                /// <summary>
                /// Constructor - specifies default buffer size.
                /// </summary>
                /// <param name="bufSize">Default buffer size (in bytes)</param>
                public MemoryBuffer(int bufSize)
                {
                    data = new byte[bufSize];
                }

                /// <summary>
                /// Accessor for buffer length
                /// </summary>
                public int Count
                {
                    get { return (count); }
                }

                /// <summary>
                /// Read length bytes from the read buffer, size of the buffer must be verified to be at least
                /// the length specified.
                /// </summary>
                /// <param name="offset">Offset of the bytes in the stream</param>
                /// <param name="buf">Destination for the bytes</param>
                /// <param name="index">Position in the destination buffer to start copying at</param>
                /// <param name="len">Number of bytes to copy</param>
                /// <returns>Number of bytes copied</returns>
                public int Read(
                    long offset, 
                    byte[] buf, 
                    int index, 
                    int len)
                {
                    // Do necessary bounds checking and data copying
                    long relativeOffset = offset - startOffset;
                    // offset is a stream position, and subtracting StartOffset turns it into an
                    // array index. Returns 0 when the position is at or past the buffered end.
                    int lenx = (int)System.Math.Min(count - relativeOffset, len);
                    if (lenx <= 0)
                    {
                        return (0);
                    }

                    System.Array.Copy(data, (int)relativeOffset, buf, index, lenx);

                    return (lenx);
                }

                /// <summary>
                /// Accessor for the data array
                /// </summary>
                public byte[] Data
                {
                    get { return (data); }
                }

                /// <summary>
                /// Accessor for the starting stream offset of the valid memory buffer
                /// </summary>
                public long StartOffset
                {
                    get { return (startOffset); }
                }

                /// <summary>
                /// Copies the first cnt bytes of the memory buffer to the disk buffer (stream parameter),
                /// then moves the remaining bytes to the start of the memory buffer.
                /// </summary>
                /// <param name="stm">Temporary disk buffer stream</param>
                /// <param name="cnt">Count of bytes to move</param>
                public void SpillTo(
                    System.IO.Stream stm, 
                    int cnt)
                {
                    // write all the bytes
                    stm.Write(data, 0, cnt);

                    // realign buffer start
                    System.Array.Copy(data, cnt, data, 0, count - cnt);
                    // Array.Copy handles the overlapping move within one array. Example: count
                    // 1044480 with cnt 8192 leaves count 1036288, and startOffset grows by 8192.
                    count -= cnt;
                    startOffset += cnt;
                }

                /// <summary>
                /// See if the requested length can fit in the buffer
                /// </summary>
                /// <param name="BytesWritten">Requested buffer space</param>
                /// <returns>True if the requested length does not fit</returns>
                public bool WouldOverflow(int BytesWritten)
                {
                    // Example: 1044480 + 8192 = 1052672, which is more than 1048576, so the next
                    // reservation spills.
                    if (count + BytesWritten > data.Length)
                    {
                        return true;
                    }

                    return false;
                }

                /// <summary>
                /// Adjusts the end of the valid data in the buffer
                /// </summary>
                /// <param name="cnt">Count of bytes written into the buffer</param>
                public void Advance(int cnt)
                {
                    count = count + cnt;
                }
            }

            /// <summary>
            /// Implement disk buffer
            /// </summary>
            private class DiskBuffer : System.IDisposable
            {
                /// <summary>
                /// Name of buffer file
                /// </summary>
                private string fileName;

                /// <summary>
                /// Write buffer stream
                /// </summary>
                private System.IO.Stream writeStream;

                /// <summary>
                /// Read buffer stream
                /// </summary>
                private System.IO.Stream readStream;

                /// <summary>
                /// True when the buffer is disposed.
                /// </summary>
                private bool disposed;

                /// <summary>
                /// Constructor
                /// </summary>
                public DiskBuffer()
                {
                }

                /// <summary>
                /// Destructor
                /// </summary>
                ~DiskBuffer()
                {
                    Dispose(false);
                }

                /// <summary>
                /// Dispose of an object
                /// </summary>
                public void Dispose()
                {
                    Dispose(true);

                    System.GC.SuppressFinalize(this);
                }

                /// <summary>
                /// Implementation of the dispose pattern
                /// </summary>
                /// <param name="disposing">True when the buffer is being disposed., False when
                /// called by the destructor</param>
                protected void Dispose(bool disposing)
                {
                    if (!disposed)
                    {
                        if (writeStream != null)
                        {
                            // Both streams are closed before File.Delete, which fails on Windows
                            // while the file is open without delete sharing. The same cleanup runs
                            // from Dispose and from the finalizer.
                            writeStream.Close();
                        }
                        writeStream = null;
                        if (readStream != null)
                        {
                            readStream.Close();
                        }
                        readStream = null;
                        if (fileName != null)
                        {
                            System.IO.File.Delete(fileName);
                        }
                        fileName = null;
                    }

                    disposed = true;
                }

                /// <summary>
                /// Flush the write stream
                /// </summary>
                public void Flush()
                {
                    if (disposed)
                    {
                        throw new System.ObjectDisposedException(GetType().ToString());
                    }

                    if (writeStream != null)
                    {
                        writeStream.Flush();
                    }
                }

                /// <summary>
                /// See whether the length is available
                /// </summary>
                /// <param name="check">Desired length</param>
                /// <returns>True if the write stream's length is larger than check, false if we don't
                /// know</returns>
                public bool IsLongerThan(int check)
                {
                    if (disposed)
                    {
                        throw new System.ObjectDisposedException(GetType().ToString());
                    }

                    if (writeStream == null)
                    {
                        return false;
                    }

                    return (writeStream.Length > check);
                }

                /// <summary>
                /// Read bytes from the seek stream and advance its position
                /// </summary>
                /// <param name="filePos">Position to read from</param>
                /// <param name="dest">Destination for the bytes</param>
                /// <param name="index">Position in the destination buffer to start copying at</param>
                /// <param name="len">Number of bytes to copy</param>
                /// <returns>Number of bytes read</returns>
                public int Read(
                    long filePos, 
                    byte[] dest, 
                    int index, 
                    int len)
                {
                    if (disposed)
                    {
                        throw new System.ObjectDisposedException(GetType().ToString());
                    }

                    // Reopen as file stream, readonly
                    if (readStream == null)
                    {
                        // This might not be opened exclusively.
                        readStream = new System.IO.FileStream(
                            fileName,
                            FileMode.Open, 
                            FileAccess.Read, 
                            FileShare.ReadWrite);
                    }

                    // Flush the write stream so the requested bytes are on disk.
                    if (readStream.Length < (filePos + len))
                    {
                        // FileStream buffers writes, so spilled bytes may not yet be visible to
                        // the separate read stream. Flushing when the file looks too short makes
                        // them readable.
                        Flush();
                    }

                    // Read the data and advance the read stream
                    readStream.Seek(filePos, System.IO.SeekOrigin.Begin);

                    // The read stream shares ReadWrite because the write stream keeps write
                    // access, and the write stream shares Read so that open succeeds. Read returns
                    // fewer than len bytes at the end of the spilled data, which StreamBuffer.Read
                    // relies on.
                    int ret = readStream.Read(dest, index, len);

                    return ret;
                }

                /// <summary>
                /// Accessor for the write stream. Initializes stream on first access.
                /// </summary>
                public System.IO.Stream WriteStream
                {
                    get
                    {
                        if (disposed)
                        {
                            throw new System.ObjectDisposedException(GetType().ToString());
                        }

                        if (writeStream == null)
                        {
                            // Create the stream if it doesn't exist.
                            fileName = System.IO.Path.GetTempFileName();
                            // The file is created on the first spill only, so a stream that never
                            // spills never touches the disk. Path.GetTempFileName creates an empty
                            // file, which FileMode.Create truncates again.
                            writeStream = new System.IO.FileStream(
                                fileName,
                                FileMode.Create,
                                FileAccess.ReadWrite,
                                FileShare.Read);
                        }

                        return (writeStream);
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronous I/O worker
        /// </summary>
        private class ReaderWorker
        {
            /// <summary>
            /// Underlying stream object
            /// </summary>
            private System.IO.Stream stream;

            /// <summary>
            /// Buffer read size in bytes
            /// </summary>
            private int readSize;

            /// <summary>
            /// Total bytes read
            /// </summary>
            private long totalRead;

            /// <summary>
            /// Reader thread
            /// </summary>
            private System.Threading.Thread thread;

            /// <summary>
            /// Buffer object to write into
            /// </summary>
            private StreamBuffer buffer;

            /// <summary>
            /// True once the owner has asked the worker to stop
            /// </summary>
            private bool stopped;

            /// <summary>
            /// Ask the reader thread to stop. Call while holding the buffer lock.
            /// </summary>
            public void Stop()
            {
                stopped = true;
            }

            /// <summary>
            /// Constructor - builds the worker
            /// </summary>
            /// <param name="stm">Underlying stream</param>
            /// <param name="buf">Buffer object for reads</param>
            /// <param name="bufReadSize">Number of bytes to read at a time</param>
            public ReaderWorker(
                System.IO.Stream stm, 
                StreamBuffer buf, 
                int bufReadSize)
            {
                stream = stm;
                buffer = buf;
                readSize = bufReadSize;

                thread = new System.Threading.Thread(new ThreadStart(Run));
            }

            /// <summary>
            /// Start the reader thread
            /// </summary>
            public void Start()
            {
                thread.Start();
            }

            /// <summary>
            /// Implementation of the reader thread
            /// </summary>
            private void Run()
            {
                int cnt = 0;

                // Captured once because MemoryBuffer never replaces its array. Spills shift data
                // inside that same array, so buf stays the live array.
                byte[] buf = buffer.Data;
                int offset = 0;
                bool EOS = false;

                while (!EOS)
                {
                    // Reserve room in the buffer for the next read.
                    lock (buffer)
                    {
                        if (stopped)
                        {
                            return;
                        }
                        offset = buffer.ReserveWrite(readSize);
                    }

                    // Try to read the bytes from the stream
                    try
                    {
                        // The read runs outside the lock, so consumers can copy while the source
                        // blocks. ReserveWrite has already made readSize bytes free at offset.
                        // Stream.Read returns 0 only at the end of the stream.
                        cnt = stream.Read(buf, offset, readSize);
                    }
                    catch (System.Net.WebException e)
                    {
                        if (e.Status == System.Net.WebExceptionStatus.ConnectionClosed)
                        {
                            // This happens if the connection drops while the stream is open
                            cnt = 0; // EOS
                        }
                        else
                        {
                            cnt = 0;
                        }
                    }
                    catch (System.Exception)
                    {
                        // Any other read failure ends the stream so waiting readers are released.
                        cnt = 0;
                    }

                    lock (buffer)
                    {
                        if (stopped)
                        {
                            return;
                        }

                        // Notify the buffer that we read some data and it is
                        // ready to be consumed.
                        buffer.CommitWrite(cnt);

                        // We reached EOS or exception
                        if (cnt == 0)
                        {
                            // Notify the buffer that we reached EOS so it can
                            // terminate its end seek. Also set the thread's EOS local
                            // variable so we end this thread.
                            EOS = true;
                            // This is set after CommitWrite, so Length is already final when the
                            // end becomes visible.
                            buffer.EndOfStream = true;
                        }

                        totalRead += cnt;
                    }
                }
            }
        }
    }
}
