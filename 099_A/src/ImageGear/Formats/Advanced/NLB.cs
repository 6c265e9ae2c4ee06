using System;
using System.IO;
using ImageGear.Formats.Common;
using ImageGear.Core;
using ImageGear.Formats;
using A;

namespace ImageGear.Formats.Advanced
{
  /// <summary>
  /// Block reader and writer like VEB, but reading also follows an outer record whose length is
  /// given separately. On write, every block gets a record header, and the first block also gets
  /// the information block. The image data stream of an MO:DCA page (ModcaFormat), as a stream over the
  /// file's source for the fax codecs.
  /// </summary>
  internal class NLB : StreamAdapter
	{
    private System.IO.Stream iStream { get { return OB; } }

    private ushort _DescribedLength;		// Length of the input buffer
    private int _ReadSpanInBuffer;			// Number of bytes read into input buffer
    private int _ReadSpanBetweenBlocks;     // Number of bytes read into input buffer
    private ushort _ActualSpanLength;			// Actual length of input buffer (limits unknown)
    private ushort _TotalSpanLength;
    private byte[] _Buffer;					// input buffer
    private long _NumPreviousBlocks;			// Number of blocks read
    private ImGearRasterPage _BufferedPage;
    private FH _StreamIO;
    private ImGearCompressions _Compression;

    //-------------------------------------Constructors------------------------


    public NLB(System.IO.Stream source, XY byteOrder, bool revOrder, int controlLength, ushort totalSpan)
      : base(source, byteOrder, false)
    {
      _ReadSpanInBuffer = 0;
      _DescribedLength = (ushort)controlLength;
      _ReadSpanBetweenBlocks = 0;
      _ActualSpanLength = _DescribedLength;
      _TotalSpanLength = totalSpan;
      _Buffer = new byte[_DescribedLength];
      _NumPreviousBlocks = 0;
    }

    public NLB(System.IO.Stream source, XY byteOrder, bool revOrder, int controlLength, ImGearRasterPage describedPage, FH streamIO, ImGearCompressions compression)
      : base(source, byteOrder, false)
    {
      _ReadSpanInBuffer = 0;
      _ReadSpanBetweenBlocks = 0;
      _DescribedLength = (ushort)controlLength;
      _ActualSpanLength = _DescribedLength;
      _Buffer = new byte[_DescribedLength];
      _NumPreviousBlocks = 0;
      _BufferedPage = describedPage;
      _Compression = compression;
      _StreamIO = streamIO;
    }

    void DecrementReadSpanBetweenBlocks()
    {
      // At an outer record boundary, a new two-byte length is read and six more bytes are skipped,
      // for eight header bytes in all. The 8 is subtracted, e.g. a stored length of 0x0108 leaves
      // 256 bytes.
      if (_ReadSpanBetweenBlocks == _TotalSpanLength)
      {
        _ReadSpanBetweenBlocks = 0;
        //ADDED TO SKIP THE w.k.
        byte b1, b2;
        b1 = (byte)iStream.ReadByte();
        b2 = (byte)iStream.ReadByte();
        _TotalSpanLength = (ushort)(((b1 << 8 | b2) - 8));
        byte[] temp = new byte[6];
        int retVal = iStream.Read(temp, 0, 6); //throw away this information
      }
    }

    /////////////////////////////////////////////////////////////////////////////
    // CWEB::ReadByte

    //		When ReadByte is called, we check the current number of bytes read.
    //		If the current number read is equal to the described length we
    //		perform a read.  The first two bytes are the indication of erased
    //		block.  The next two bytes are the length of the buffer to read

    public byte ReadByte()
    {
      // The outer record boundary is checked before the block boundary, so a record header that
      // falls between data bytes is consumed first.
      if (_ReadSpanBetweenBlocks == _TotalSpanLength)
      {
        DecrementReadSpanBetweenBlocks();
      }

      // The search scans byte by byte for 0xFE 0x92. Bytes crossed here count toward the outer
      // record only once a block has been read, which keeps the first block of a stream from
      // shifting the record count.
      if (_ReadSpanInBuffer == _ActualSpanLength || _ReadSpanInBuffer == 0)
      {
        byte nbyte = 0, mbyte = 0;
        do
        {
          nbyte = (byte)iStream.ReadByte();
          if (_ReadSpanInBuffer != 0)
            _ReadSpanBetweenBlocks++;	/* precisa no inico de uma imagem seguida de outra */
          if (_ReadSpanBetweenBlocks == _TotalSpanLength)
          {
            DecrementReadSpanBetweenBlocks();
          }

          // The second marker byte is read only after 0xFE, so a lone 0xFE is skipped as ordinary
          // data.
          if (0xfe == nbyte)
          {
            mbyte = (byte)iStream.ReadByte();
          }

          if (_ReadSpanInBuffer != 0 && 0xfe == nbyte)
            _ReadSpanBetweenBlocks++;

          if (_ReadSpanBetweenBlocks == _TotalSpanLength)
          {
            DecrementReadSpanBetweenBlocks();
          }
        }
        while (iStream.Length > iStream.Position && !(nbyte == 0xfe && mbyte == 0x92));

        // The loop also stops at the end of the stream, so the marker is checked again to tell a
        // real header from running out of data.
        if (nbyte != 0xfe || mbyte != 0x92)
        {
          //error no block header found before the end of the stream
          ImGearException.ThrowError(ImGearErrorCodes.FileReadError, "No Write Block Descriptor found before the end of the file");
        }

        byte upper, lower;

        // Each length byte counts toward the outer record, and a record boundary can fall between
        // the two bytes.
        upper = (byte)iStream.ReadByte();
        if (_ReadSpanInBuffer != 0)
          _ReadSpanBetweenBlocks++;

        if (_ReadSpanBetweenBlocks == _TotalSpanLength)
        {
          DecrementReadSpanBetweenBlocks();
        }

        lower = (byte)iStream.ReadByte();
        if (_ReadSpanInBuffer != 0)
          _ReadSpanBetweenBlocks++;

        if (_ReadSpanBetweenBlocks == _TotalSpanLength)
        {
          DecrementReadSpanBetweenBlocks();
        }

        _ReadSpanInBuffer = 0;


        _ActualSpanLength = (ushort)(upper << 8 | lower);
      }

      _ReadSpanInBuffer++;
      _ReadSpanBetweenBlocks++;
      int cByte = iStream.ReadByte();

      if (cByte == -1)
        throw new System.IO.EndOfStreamException();

      return (byte)cByte;

    }

    public void WriteDescribedBlock()
    {
      WriteDescribedBlock(false);
    }

    public void WriteDescribedBlock(bool isCMYK)
    {
      ushort sFile;

      // The record length covers the buffered data plus fixed overhead: 35 for the first block and
      // 12 afterwards, plus 4 more in CMYK mode. For example, 100 data bytes in the first block
      // give 135.
      sFile = (ushort)((_NumPreviousBlocks == 0) ? (_ReadSpanInBuffer + 35) : _ReadSpanInBuffer + 12);
      if (isCMYK)
        sFile += 4;
      iStream.WriteByte((byte)(sFile >> 8));
      iStream.WriteByte((byte)(sFile));

      const uint printParms = 0xD3EEFB00;
      byte[] tempBytes = new byte[4];
      tempBytes[0] = (byte)(printParms >> 24);
      tempBytes[1] = unchecked((byte)(printParms >> 16));
      tempBytes[2] = unchecked((byte)(printParms >> 8));
      tempBytes[3] = unchecked((byte)(printParms));
      iStream.Write(tempBytes, 0, 4);

      iStream.WriteByte(0);	// color not selected
      iStream.WriteByte(0);	//resolution not selected

      // The information block goes only before the first block and lies inside the record length
      // counted above.
      if (_NumPreviousBlocks == 0)
        IocaImageSegment.WriteInformationBlock(_BufferedPage, _StreamIO, this._Compression);

      iStream.WriteByte(0xFE);
      iStream.WriteByte(0x92);

      iStream.WriteByte((byte)(_ReadSpanInBuffer >> 8));
      iStream.WriteByte((byte)(_ReadSpanInBuffer));
      iStream.Write(_Buffer, 0, _ReadSpanInBuffer);
      _ReadSpanInBuffer = 0;
      _ReadSpanBetweenBlocks = 0;

      // The block counter is advanced after the write, so the next call uses the smaller header.
      _NumPreviousBlocks++;

      if (isCMYK)
      {
        iStream.WriteByte(0x93);
        iStream.WriteByte(0x00);
        iStream.WriteByte(0x71);
        iStream.WriteByte(0x00);
      }
    }


    /////////////////////////////////////////////////////////////////////////////
    // CWEB::Write
    public void WriteByte(byte[] buffer, int bufferOffset, int spanLength)
    {
      // The buffer is flushed only when it is exactly full. Callers must not pass more than the
      // room left.
      if (_ReadSpanInBuffer == _DescribedLength)
      {
        WriteDescribedBlock();
      }

      System.Array.Copy(buffer, bufferOffset, _Buffer, _ReadSpanInBuffer, spanLength);
      _ReadSpanInBuffer += spanLength;
    }

    public override byte UB()
    {
      return ReadByte();
    }

    public override int WB(byte[] buffer, int offset, int count)
    {
      int read = 0;
      try
      {
        for (; read < count; read++)
          buffer[offset + read] = ReadByte();
      }
      catch (EndOfStreamException)
      {
      }
      return read;
    }

    /// <summary>The codecs write a byte at a time, so a write never passes the room left in the block.</summary>
    public override void XB(byte[] buffer, int offset, int count)
    {
      WriteByte(buffer, offset, count);
    }
  }
}
