using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The part of a DIB a channel filter works on: the rectangle from column A and row B, C
    /// pixels wide and D rows high (the whole image when rect is null or empty); I samples a
    /// pixel, channels J to K; the largest and smallest sample of each channel in L and M, and
    /// as longs in N and O for 32-bit samples; P for signed samples.
    /// </summary>
    internal abstract class RI
    {
        public int A;
        public int B;
        public int C;
        public int D;
        public int I;
        public int J;
        public int K;
        public int[] L;
        public int[] M;
        public long[] N;
        public long[] O;
        public bool P;

        protected RI(ImGearDIB dib, int firstChannel, int channelCount, IImGearRectangle rect)
        {
            ImGearRectangle area = NCB.C(dib, rect);
            A = area.Left;
            B = area.Top;
            C = area.Width;
            D = area.Height;
            I = dib.ChannelCount;
            J = firstChannel;
            K = firstChannel + channelCount - 1;
            P = dib.Signed;
            int[] depths = dib.ChannelDepths;
            L = new int[depths.Length];
            M = new int[depths.Length];
            N = new long[depths.Length];
            O = new long[depths.Length];
            for (int channel = 0; channel < depths.Length; channel++)
            {
                int depth = depths[channel];
                N[channel] = P ? (1L << (depth - 1)) - 1 : (1L << depth) - 1;
                O[channel] = P ? -(1L << (depth - 1)) : 0;
                L[channel] = (int)N[channel];
                M[channel] = (int)O[channel];
            }
        }
    }
}
