namespace A
{
  internal partial class PZB
  {
    /// <summary>
    /// Bit reader and writer over the entropy-coded data of a scan: 0xFF bytes are stuffed with a
    /// zero byte; a marker ends the data (D turns negative unless it is a restart marker).
    /// </summary>
    public class JZB
    {
      private readonly FH stream;
      private uint bits;
      private int count;
      private int restart;
      private bool atMarker;
      private bool writing;
      public int D;

      public JZB(FH stream)
      {
        this.stream = stream;
      }

      /// <summary>
      /// Reading: drops the bits left before a restart marker. Writing: pads the last byte and
      /// writes the next restart marker.
      /// </summary>
      public void E()
      {
        if (this.writing)
        {
          this.H();
          this.stream.XB((ushort)(0xFFD0 + (this.restart & 7)));
          this.restart++;
          return;
        }
        this.bits = 0;
        this.count = 0;
        this.atMarker = false;
        this.D = 0;
      }

      /// <summary>
      /// Peeks the next n bits (n at most 16); past a marker zero bits are fed.
      /// </summary>
      public uint F(int n)
      {
        while (this.count < n)
        {
          uint value = 0;
          if (!this.atMarker)
          {
            try
            {
              byte b = this.stream.UB();
              if (b == 0xFF)
              {
                byte next = this.stream.UB();
                if (next == 0)
                {
                  value = 0xFF;
                }
                else
                {
                  // Leave the marker in the stream for the caller.
                  this.stream.SB(-2L, EZ.B);
                  this.atMarker = true;
                  if (next < 0xD0 || next > 0xD7)
                  {
                    this.D = -1;
                  }
                }
              }
              else
              {
                value = b;
              }
            }
            catch (System.IO.IOException)
            {
              this.atMarker = true;
              this.D = -1;
            }
          }
          this.bits = (this.bits << 8) | value;
          this.count += 8;
        }
        return (this.bits >> (this.count - n)) & (uint)((1 << n) - 1);
      }

      /// <summary>
      /// Reads the next n bits.
      /// </summary>
      public uint I(int n)
      {
        if (n == 0)
        {
          return 0;
        }
        uint value = this.F(n);
        this.count -= n;
        return value;
      }

      /// <summary>
      /// Writes the low n bits of value.
      /// </summary>
      public void G(int n, int value)
      {
        this.writing = true;
        for (int i = n - 1; i >= 0; i--)
        {
          this.bits = (this.bits << 1) | (uint)((value >> i) & 1);
          this.count++;
          if (this.count == 8)
          {
            this.PutByte((byte)this.bits);
          }
        }
      }

      /// <summary>
      /// Pads the last partial byte with one bits.
      /// </summary>
      public void H()
      {
        while (this.count != 0)
        {
          this.G(1, 1);
        }
      }

      private void PutByte(byte value)
      {
        this.stream.XB(value);
        if (value == 0xFF)
        {
          this.stream.XB((byte)0);
        }
        this.bits = 0;
        this.count = 0;
      }
    }
  }
}
