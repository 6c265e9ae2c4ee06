/*
 * Holds the tables of a character map. Code-space ranges (AND) decide whether a byte run is a
 * valid code, one- and two-byte codes map to strings, and ids map to strings and back, either
 * directly or through BND character ranges. T, U, V and W fill the tables, X merges another map's
 * ranges and code tables in, and Q and R read them. S packs bytes big-endian into the integer
 * codes used as keys. An identity map skips the tables in Q and returns the code itself as a
 * character.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace A
{
    class CND
    {
        public int WMode { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public int Type { get; set; }
        public string Registry { get; set; }
        public string Ordering { get; set; }
        public int Supplement { get; set; }

        public bool IsIdentity { get; set; }
#pragma warning disable 0649
        /// <summary>
        /// Code-space ranges, searched in order by Y.
        /// </summary>
        List<AND> A = new List<AND>();
        /// <summary>
        /// Strings for one-byte codes; C holds the two-byte codes, both keyed by the value from S.
        /// </summary>
        Dictionary<int, string> B = new Dictionary<int, string>();
        Dictionary<int, string> C = new Dictionary<int, string>();
        /// <summary>
        /// Id to string, and E below is its reverse; U always adds to both.
        /// </summary>
        Dictionary<int, string> D = new Dictionary<int, string>();
        Dictionary<string, int> E = new Dictionary<string, int>();
        List<BND> F = new List<BND>();
        static string G = JRD.B(1493);
        /// <summary>
        /// Stays -1 until T receives a string equal to G, then holds that string's packed code.
        /// </summary>
        int H = -1;
#pragma warning restore 0649
        public CND()
        {
            IsIdentity = false;
        }
        /// <summary>
        /// Only a name equal to JRD.B(1476) makes the map an identity map; the tables start empty
        /// either way.
        /// </summary>
        public CND(string A)
        {
            if (A == JRD.B(1476))
            {
                IsIdentity = true;
            }
        }
        public string Q(byte[] A, int B, int C)
        {
            return Q(S(A, B, C), C);
        }
        /// <summary>
        /// B is the code's byte length. A code missing from its table throws KeyNotFoundException,
        /// and lengths other than 1 or 2 give null.
        /// </summary>
        public string Q(int A, int B)
        {
            string C = null;
            if (IsIdentity)
            {
                C = new string((char)A, 1);
            }
            else
                if(B == 1) C = this.B[A];
                else if(B == 2) C = this.C[A];
            return C;
        }
        /// <summary>
        /// The direct table wins; otherwise the BND ranges are tried in the order added, and the
        /// first match is returned as a one-character string.
        /// </summary>
        public string R(int A)
        {
            if (D.ContainsKey(A))
            {
                return D[A];
            }
            else
            {
                foreach (BND B in F)
                {
                    int C = B.E(A);
                    if (C != -1)
                    {
                        return char.ToString((char)C);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The bytes must first fall in a code-space range. The packed code is then read as one
        /// character and looked up by string in E, falling back to the BND ranges; e.g. 0x00 0x41
        /// packs to 0x41 and is looked up as "A".
        /// </summary>
        public int R(byte[] A, int B, int C)
        {
            if (Y(A, B, C))
            {
                int D = S(A, B, C);
                {
                    StringBuilder E = new StringBuilder();
                    E.Append((char)D);
                    if (this.E.ContainsKey(E.ToString()))
                    {
                        return this.E[E.ToString()];
                    }
                    else
                    {
                        foreach (BND F in this.F)
                        {
                            int G = F.D((char)D);
                            if (G != -1)
                            {
                                return G;
                            }
                        }
                    }
                }
                return -1;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Example: {0x12, 0x34} gives 0x1234. When C exceeds 4, the left shifts push the earlier
        /// bytes out, so only the last four remain.
        /// </summary>
        int S(byte[] A, int B, int C)
        {
            int D = 0;
            unchecked
            {
                for (int E = 0; E < C; E++)
                {
                    D <<= 8;
                    D |= (A[B + E] + 256) % 256;
                }
                return D;
            }
        }
        /// <summary>
        /// H is set before the length check, so it is recorded even when the length is rejected. A
        /// duplicate code throws ArgumentException from Add.
        /// </summary>
        public void T(byte[] A, string B)
        {
            int C = A.Length;
            int D = S(A, 0, C);
            if (G.Equals(B))
            {
                H = D;
            }
            unchecked
            {
                if (C == 1)
                {
                    this.B.Add(D, B);
                }
                else if (C == 2)
                {
                    this.C.Add(D, B);
                }
                else
                {
                    throw new System.IO.IOException(JRD.B(1383) + A.Length);
                }
            }
        }
        /// <summary>
        /// A duplicate id or string throws ArgumentException; if only the second Add fails, D keeps
        /// its new entry.
        /// </summary>
        public void U(int A, string B)
        {
            D.Add(A, B);
            E.Add(B, A);
        }
        public void V(char A, char B, int C)
        {
            F.Add(new BND(A, B, C));
        }
        public void W(AND A)
        {
            this.A.Add(A);
        }
        /// <summary>
        /// Merges only the code-space ranges and the one- and two-byte tables; D, E and F are not
        /// copied. A duplicate code throws partway through, leaving the entries added so far.
        /// </summary>
        public void X(CND A)
        {
            this.A.AddRange(A.A);
            foreach (int i in A.B.Keys)
            {
                B.Add(i, A.B[i]);
            }
            foreach (int i in A.C.Keys)
            {
                C.Add(i, A.C[i]);
            }
        }
        public bool Y(byte[] A)
        {
            return Y(A, 0, A.Length);
        }
        /// <summary>
        /// True as soon as any non-null range accepts the bytes; with no ranges the result is
        /// false.
        /// </summary>
        public bool Y(byte[] A, int B, int C)
        {
            foreach (AND a in this.A)
            {
                if (a != null)
                {
                    if (a.C(A, B, C))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
