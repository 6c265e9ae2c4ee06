namespace ImageGear.Formats.Advanced
{	

	/// <summary>
	/// Reads and writes data split into blocks, each behind the marker bytes 0xFE 0x92 and a
	/// two-byte big-endian length. Writes gather bytes into a buffer of the control length and emit
	/// them as one block.
	/// </summary>
	internal class VEB : RCB
	{
  
    //------------------------------------- Fields --------------------------

    private ushort _DescribedLngth;		  // Length of the input buffer
    private int _ReadSpanInBuffer;			// Number of bytes read into input buffer
    private int _ActualSpanLength;			  // Actual length of input buffer (limits unknown)
    private byte[] _Buffer;			    // input buffer

    //-------------------------------------Constructors------------------------

    /////////////////////////////////////////////////////////////////////////////
    // CVEB::CVEB
    public VEB(System.IO.Stream source, UCB uKernelCodec, bool revOrder, ushort controlLength)
      : base(source, uKernelCodec, revOrder)
    {
      _ReadSpanInBuffer = 0;
      _DescribedLngth = controlLength;
      _ActualSpanLength = _DescribedLngth;
      _Buffer = new byte[_DescribedLngth];
    }
    
    //------------------------------ methods ------------------------------------


    /////////////////////////////////////////////////////////////////////////////
    // CVEB::ReadByte

    //		When ReadByte is called, we check the current number of bytes read.
    //		If the current number read is equal to the described length we
    //		perform a read.  The first two bytes are the indication of erased
    //		block.  The next two bytes are the length of the buffer to read

    public override byte ReadByte()
    {
      // A count of zero or a full block means the next four stream bytes are a block header, so
      // they are consumed before any data byte is returned.
      if (_ReadSpanInBuffer == _ActualSpanLength || _ReadSpanInBuffer == 0)
      {
        // The two marker bytes are read and discarded without being checked.
        int retVal = iStream.ReadByte();
        retVal = iStream.ReadByte();
        byte upper = (byte)iStream.ReadByte();
        byte lower = (byte)iStream.ReadByte();

        // The length is big-endian, e.g. upper 0x01 and lower 0x00 give a block of 256 data bytes.
        _ActualSpanLength = upper << 8 | lower;
        _ReadSpanInBuffer = 0;
      }

      // A count past the control length skips another four-byte header and starts a new block.
      if (_ReadSpanInBuffer > _DescribedLngth)
      {
        int retVal = iStream.ReadByte();
        retVal = iStream.ReadByte();
        retVal = iStream.ReadByte();
        retVal = iStream.ReadByte();
        _ReadSpanInBuffer = 0;
      }

      _ReadSpanInBuffer++;
      int cByte = iStream.ReadByte();

      // The end of the stream surfaces as an exception, because the byte return type has no room
      // for -1.
      if (cByte == -1)
        throw new System.IO.EndOfStreamException();

      return (byte)cByte;

    }

    /////////////////////////////////////////////////////////////////////////////
    // CVEB::WriteDescribedBlock

    //////////////////////////////////////////////////////////////////////////////
    // The WriteDescribedBlock function writes out the VeB description block.

    public void WriteDescribedBlock()
    {
      WriteDescribedBlock(false);
    }

    /// <summary>
    /// Emits whatever is buffered as one block, even when the buffer is empty, which gives a
    /// zero-length block.
    /// </summary>
    public void WriteDescribedBlock(bool isCMYK)
    {
      iStream.WriteByte(0xFE);
      iStream.WriteByte(0x92);

      iStream.WriteByte((byte)(_ReadSpanInBuffer >> 8));
      iStream.WriteByte((byte)(_ReadSpanInBuffer));
      iStream.Write(_Buffer, 0, _ReadSpanInBuffer);
      _ReadSpanInBuffer = 0;

      // In CMYK mode four fixed bytes follow the block.
      if (isCMYK)
      {
        iStream.WriteByte(0x93);
        iStream.WriteByte(0x00);
        iStream.WriteByte(0x71);
        iStream.WriteByte(0x00);
      }
    }

    /////////////////////////////////////////////////////////////////////////////
    // CVEB::Write
    public override void WriteByte(byte[] buffer, int bufferOffset, int spanLength)
    {
      // The buffer is flushed only when it is exactly full, so each call must leave the count at
      // or below the control length.
      if (_ReadSpanInBuffer == _DescribedLngth) //writes described block when buffer fills
      {
        iStream.WriteByte(0xFE);
        iStream.WriteByte(0x92);

        iStream.WriteByte((byte)(_ReadSpanInBuffer >> 8));
        iStream.WriteByte((byte)(_ReadSpanInBuffer));
        iStream.Write(_Buffer, 0, _ReadSpanInBuffer);
        _ReadSpanInBuffer = 0;
      }

      // Array.Copy throws if spanLength does not fit in the rest of the buffer.
      System.Array.Copy(buffer, bufferOffset, _Buffer, _ReadSpanInBuffer, spanLength);
      _ReadSpanInBuffer += spanLength;
    }
  }
}
