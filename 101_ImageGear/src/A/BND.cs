/*
 * Maps the characters Start to End onto consecutive ids from Cid, forward with D and back with E,
 * giving -1 outside the run.
 */
namespace A
{
    //cmap -> cidrange
    internal class BND
    {
        char Start { get; set; }
        char End { get; set; }
        int Cid { get; set; }
        public BND(char A, char B, int C)
        {
            Start = A;
            End = B;
            Cid = C;
        }
        public int D(char A)
        {
            // Example: Start 'A', End 'Z' and Cid 100 give D('C') = 102 and E(102) = 'C'.
            if (Start <= A && A <= End) return Cid + (A - Start);
            else return -1;
        }
        public int E(int A)
        {
            if (Cid <= A && A <= Cid + (End - Start)) return Start + (A - Cid);
            else return -1;
        }
    }
}
