/*
 * Stores a code range as low and high byte sequences and tests whether a run of input bytes falls
 * inside it.
 */
namespace A
{
    // cmap -> codespacerange
    internal class AND
    {
        byte[] StartRange;
        byte[] EndRange;
        public AND()
        {
        }
        public byte[] Start
        {
            get
            {
                return StartRange;
            }
            set
            {
                StartRange = value; 
            }
        }
        public byte[] End
        {
            get
            {
                return EndRange;
            }
            set
            {
                EndRange = value;
            }
        }
        /// <summary>
        /// Fails when the length C lies outside Start.Length to End.Length. Bytes are then checked
        /// one position at a time, not as a whole number: with Start {0x81, 0x40} and End {0x9F,
        /// 0xFC}, the input 0x85 0x30 fails because 0x30 &lt; 0x40. When C equals neither length,
        /// no bytes are compared and the result is true.
        /// </summary>
        public bool C(byte[] A, int B, int C)
        {
            if (C < Start.Length || C > End.Length) return false;
            if (End.Length == C)
            {
                int A_i = 0;
                while (A_i < End.Length)
                {
                    int A_EndI = End[A_i] & 255;
                    int A_I = A[B + A_i] & 255;
                    if (A_EndI < A_I) return false;
                    ++A_i;
                }
            }
            if (Start.Length == C)
            {
                for (int A_i = 0; A_i < Start.Length; A_i++)
                {
                    int A_StartI = Start[A_i] & 255;
                    int A_I = A[B + A_i] & 255;
                    if (A_StartI > A_I) return false;
                }
            }
            return true;
        }
    }
}
