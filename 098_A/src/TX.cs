namespace A
{
    /// <summary>
    /// Resamples DIB A into DIB B row by row: O prepares the tables, then N writes each of the F
    /// rows of B. C by D is the size of A and E by F that of B; G and H are the source columns
    /// and rows a target column and row step over; I is the channels of a pixel and K the bytes
    /// of a sample; L and M are the tables O fills.
    /// </summary>
    internal abstract class TX
    {
        protected readonly SK A;
        protected readonly SK B;
        protected readonly int C;
        protected readonly int D;
        protected readonly int E;
        protected readonly int F;
        protected readonly double G;
        protected readonly double H;
        protected readonly int I;
        protected readonly int K;
        protected int[] L;
        protected int[] M;

        protected TX(SK source, SK target)
        {
            A = source;
            B = target;
            C = source.Width;
            D = source.Height;
            E = target.Width;
            F = target.Height;
            G = (double)C / E;
            H = (double)D / F;
            I = source.ChannelCount;
            K = OP.G(source.BitsPerChannel) / 8;
        }

        protected abstract void O();

        protected abstract void N(int y);

        public void P()
        {
            O();
            for (int y = 0; y < F; y++)
            {
                N(y);
            }
        }
    }
}
