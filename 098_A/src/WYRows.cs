using System;

namespace A
{
    /// <summary>
    /// The rows of a bitonal DIB as run lists, the form the document clean-up reads and writes:
    /// element 0 holds the length of the list, then come the start and the end (one past the last
    /// pixel) of each run of ink (0) pixels, and a closing pair that starts and ends at the width.
    /// </summary>
    public sealed class WYRows
    {
        private readonly WY dib;

        internal WYRows(WY dib)
        {
            this.dib = dib;
        }

        public int[] this[int row]
        {
            get
            {
                int[] pixels = dib.F[row];
                int width = dib.Width;
                int[] runs = new int[width + 3 + (width & 1)];
                int count = 1;
                for (int x = 0; x < width; x++)
                {
                    if (pixels[x] == 0 && (x == 0 || pixels[x - 1] != 0))
                    {
                        runs[count++] = x;
                    }
                    if (pixels[x] == 0 && (x == width - 1 || pixels[x + 1] != 0))
                    {
                        runs[count++] = x + 1;
                    }
                }
                runs[count++] = width;
                runs[count++] = width;
                runs[0] = count;
                Array.Resize(ref runs, count);
                return runs;
            }
            set
            {
                int[] pixels = dib.F[row];
                int width = dib.Width;
                for (int x = 0; x < width; x++)
                {
                    pixels[x] = 1;
                }
                for (int i = 1; i + 1 < value[0]; i += 2)
                {
                    for (int x = Math.Max(0, value[i]); x < Math.Min(width, value[i + 1]); x++)
                    {
                        pixels[x] = 0;
                    }
                }
            }
        }
    }
}
