namespace A
{
  using System;

  internal partial class PZB
  {
    /// <summary>Bits the Huffman decoders look up at once (JYB.F).</summary>
    public const int A = 11;

    /// <summary>Set while the first pass of an encode only gathers symbol counts.</summary>
    public static bool C;

    /// <summary>Natural (row-major) index of each zig-zag position (T.81 figure A.6).</summary>
    public static readonly int[] D = new int[]
    {
      0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5,
      12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
      35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51,
      58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
    };

    /// <summary>Bit count (magnitude category) of every 16-bit value.</summary>
    public static readonly byte[] R = PZB.NC();

    private static byte[] NC()
    {
      byte[] table = new byte[65536];
      for (int value = 1; value < table.Length; value++)
      {
        table[value] = (byte)(table[value >> 1] + 1);
      }
      return table;
    }

    /// <summary>Reads rows of a page into the full-resolution component planes.</summary>
    public delegate void LZB(int width, PZB.IZB[] components, Array source, int offset);

    /// <summary>Writes one row of the decoded component planes into a raster row.</summary>
    public delegate void FZB(int width, int height, int row, PZB.IZB[] components, Array destination, int destinationOffset, int maxHorizontalSampling, bool transformFlag);

    /// <summary>
    /// The sample plane of one component: sampling factors A (horizontal) and B (vertical), the
    /// steps C (one block across), D (one block row down) and E (one MCU across), the row
    /// stride F, the current row offset G, the samples H (sbyte, or short above 8 bits) and the
    /// block transforms J (inverse) and K (forward).
    /// </summary>
    public class IZB
    {
      public int A;
      public int B;
      public int C;
      public int D;
      public int E;
      public int F;
      public int G;
      public Array H;
      public Action<int[], Array, int, int> J;
      public Action<int[], Array, int, int, int[]> K;
    }

    /// <summary>The coefficient scaling a scan component applies before the inverse transform.</summary>
    public class BZB
    {
      public Action<int[]> A;

      public BZB(Action<int[]> scale)
      {
        this.A = scale;
      }
    }

    /// <summary>The transform used above 8 bits of precision; it shares the integer one's scaling.</summary>
    public class EZB : PZB.CZB
    {
      public static void UB(int[] coefficients)
      {
        PZB.DZB.UB(coefficients);
      }
    }

    /// <summary>Two sample lines of a lossless component, 8 bits.</summary>
    public struct NZB
    {
      public byte[] A;
    }

    /// <summary>Two sample lines of a lossless component, above 8 bits.</summary>
    public struct OZB
    {
      public short[] A;
    }

    /// <summary>
    /// The sample planes of a frame's components: sampled planes (CB) or full-resolution ones
    /// (EB), MCU-aligned in width, one MCU row high.
    /// </summary>
    public static PZB.IZB[] CB(PZB.HYB frame, PZB.CYB mode)
    {
      return PZB.OC(frame, false);
    }

    public static PZB.IZB[] EB(PZB.HYB frame)
    {
      return PZB.OC(frame, true);
    }

    private static PZB.IZB[] OC(PZB.HYB frame, bool full)
    {
      int mcuWidth = 8 * frame.J;
      int paddedWidth = (frame.F + mcuWidth - 1) / mcuWidth * mcuWidth;
      PZB.IZB[] components = new PZB.IZB[frame.G];
      for (int i = 0; i < frame.G; i++)
      {
        PZB.IZB component = new PZB.IZB();
        component.A = full ? frame.J : frame.H[i].F;
        component.B = full ? frame.K : frame.H[i].G;
        component.F = paddedWidth * component.A / frame.J;
        component.C = 8;
        component.D = 8 * component.F;
        component.E = 8 * component.A;
        int length = component.F * (full ? frame.K : 8 * component.B);
        // Samples above 8 bits are kept as they are, so a lossless frame's first prediction, 1 << (P - 1), stands in each.
        component.H = frame.D > 8 ? (Array)System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat((short)(1 << (frame.D - 1)), length)) : new sbyte[length];
        component.J = (coefficients, target, offset, stride) =>
        {
          PZB.DZB.UB(coefficients);
          PZB.DZB.QB(coefficients, target, offset, stride);
        };
        component.K = PZB.DZB.SB;
        components[i] = component;
      }
      return components;
    }

    /// <summary>
    /// The row reader of a frame: samples are level-shifted by 128 for the DCT processes (raw for
    /// lossless), three components go from RGB to YCbCr and four are inverted (Adobe CMYK).
    /// </summary>
    public static PZB.LZB GB(PZB.HYB frame, PZB.CYB mode)
    {
      bool raw = mode == PZB.CYB.B;
      return (width, components, source, offset) =>
      {
        int count = components.Length;
        byte[] bytes = source as byte[];
        short[] shorts = source as short[];
        int padded = components[0].F;
        for (int x = 0; x < padded; x++)
        {
          int column = x < width ? x : width - 1;
          for (int c = 0; c < count; c++)
          {
            int value = bytes != null ? bytes[offset + column * count + c] : shorts[offset + column * count + c];
            int sample = value;
            if (!raw && count == 3)
            {
              int r = bytes != null ? bytes[offset + column * 3] : shorts[offset + column * 3];
              int g = bytes != null ? bytes[offset + column * 3 + 1] : shorts[offset + column * 3 + 1];
              int b = bytes != null ? bytes[offset + column * 3 + 2] : shorts[offset + column * 3 + 2];
              double y = 0.299 * r + 0.587 * g + 0.114 * b;
              sample = (int)Math.Round(c == 0 ? y : c == 1 ? 128 + (b - y) / 1.772 : 128 + (r - y) / 1.402);
              sample = Math.Max(0, Math.Min(255, sample));
            }
            else if (count == 4)
            {
              sample = 255 - value;
            }
            if (!raw)
            {
              sample -= frame.D > 8 ? 1 << (frame.D - 1) : 128;
            }
            if (components[c].H is short[])
            {
              ((short[])components[c].H)[components[c].G + x] = (short)sample;
            }
            else
            {
              ((sbyte[])components[c].H)[components[c].G + x] = (sbyte)sample;
            }
          }
        }
      };
    }

    /// <summary>
    /// Writes one decoded row of one or three components (see QC for four): horizontally
    /// upsampled, level-shifted back by 128, YCbCr to RGB for three unless transformFlag
    /// (lossless, which codes the channels as they are) is set.
    /// </summary>
    public static void PC(int width, int height, int row, PZB.IZB[] components, Array destination, int destinationOffset, int maxHorizontalSampling, bool transformFlag)
    {
      int count = components.Length;
      byte[] target = destination as byte[];
      if (destination is short[])
      {
        // A lossless frame deeper than 8 bits keeps its samples as they are, in a 16-bit DIB.
        for (int x = 0; x < width * count; x++)
        {
          ((short[])destination)[destinationOffset + x] = ((short[])components[x % count].H)[components[x % count].G + x / count * components[x % count].A / maxHorizontalSampling];
        }
        return;
      }
      for (int x = 0; x < width; x++)
      {
        int[] samples = new int[count];
        for (int c = 0; c < count; c++)
        {
          int index = components[c].G + x * components[c].A / maxHorizontalSampling;
          int value = components[c].H is short[] ? ((short[])components[c].H)[index] : ((sbyte[])components[c].H)[index];
          samples[c] = value + 128;
        }
        if (count == 3 && !transformFlag)
        {
          double y = samples[0];
          double cb = samples[1] - 128;
          double cr = samples[2] - 128;
          samples[0] = (int)Math.Round(y + 1.402 * cr);
          samples[1] = (int)Math.Round(y - 0.344136 * cb - 0.714136 * cr);
          samples[2] = (int)Math.Round(y + 1.772 * cb);
        }
        for (int c = 0; c < count; c++)
        {
          target[destinationOffset + x * count + c] = (byte)Math.Max(0, Math.Min(255, samples[c]));
        }
      }
    }
  }
}
