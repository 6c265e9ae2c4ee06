/*
 * Wraps a colour-space object, either a bare name or an array whose first element is a name, and
 * turns colour values into bytes. The constructor reads the name with E, then for some names keeps
 * array element 2 in C (via I) or builds a YMD from element 1 (via H). K converts rows of float
 * components to 0–255 bytes, first passing them through element 3 of the array when C is set. M
 * reports the matching ImGearColorSpace, trying C first, then the YMD, then the wrapped name.
 * Dispose releases C, the YMD and the wrapped object, which this class owns.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats.PDF;

namespace A
{
    internal sealed class ZMD : IDisposable
    {
        string A;
        ImGearPDFBasObj B;
        ImGearPDFBasObj C;
        YMD D = null;
        /// <summary>
        /// For names in neither group, C and D stay null, so K scales values directly and M maps
        /// the bare name.
        /// </summary>
        public ZMD(ImGearPDFBasObj A)
        {
            B = A;
             this.A = E(A);
            if (this.A == JRD.B(1062) || this.A == JRD.B(1083)) I(this.A);
            else if (this.A == JRD.B(852) || this.A == JRD.B(1012) || this.A == JRD.B(997) || this.A == JRD.B(1025)) H(this.A);
        }
        /// <summary>
        /// Returns an empty string for anything other than a name or an array starting with a name.
        /// Element 0 is disposed once read.
        /// </summary>
        public static string E(ImGearPDFBasObj A)
        {
            string B = "";
            if (A is ImGearPDFBasName)
            {
                B = (A as ImGearPDFBasName).Value.String;
            }
            else if (A is ImGearPDFBasArray)
            {
                using (var C = (A as ImGearPDFBasArray).Get(0))
                {
                    if (C is ImGearPDFBasName)
                    {
                        B = (C as ImGearPDFBasName).Value.String;
                    }
                }
            }
            return B;
        }
        /// <summary>
        /// Returns bytes only when element 0 equals JRD.B(852) and element 1 is a stream, the same
        /// name for which YMD keeps stream bytes; otherwise null.
        /// </summary>
        static byte[] F(ImGearPDFBasArray A)
        {
            byte[] a = null;
            using (var n = A.Get(0))
            {
                if (n is ImGearPDFBasName &&
                    (n as ImGearPDFBasName).Value.String == JRD.B(852))
                {
                    using (var s = A.Get(1))
                    {
                        if (s is ImGearPDFBasStream) a = (s as ImGearPDFBasStream).Value;
                    }
                }
            }
            return a;
        }
        /// <summary>
        /// Non-null only when the YMD was built for JRD.B(852) and so holds stream bytes.
        /// </summary>
        public byte[] G()
        {
            if (D != null && D.E != null) return D.E.C;
            else return null;
        }
        /// <summary>
        /// For a dictionary, three keys are tried in order, moving on only when the entry is
        /// ImGearPDFBasNull. Each rejected entry is disposed before the next lookup, and only an
        /// array result reaches F.
        /// </summary>
        public static byte[] G(ImGearPDFBasObj A)
        {
            byte[] a = null;
            if (A != null)
            {
                if (A is ImGearPDFBasArray)
                {
                    a = F(A as ImGearPDFBasArray);
                }
                else if (A is ImGearPDFBasDict)
                {
                    ImGearPDFBasObj B = (A as ImGearPDFBasDict).GDB(new ImGearPDFAtom(JRD.B(869)));
                    if (B is ImGearPDFBasNull) { B.Dispose(); B = (A as ImGearPDFBasDict).GDB(new ImGearPDFAtom(JRD.B(890))); }
                    if (B is ImGearPDFBasNull) { B.Dispose(); B = (A as ImGearPDFBasDict).GDB(new ImGearPDFAtom(JRD.B(913))); }
                    {
                        if (B is ImGearPDFBasArray)
                        {
                            if (B is ImGearPDFBasArray) a = F(B as ImGearPDFBasArray);
                        }
                    }
                    if (B != null) B.Dispose();
                }
            }
            return a;
        }
        public void Dispose()
        {
            if (C != null) C.Dispose();
            if (D != null) D.Dispose();
            if (B != null) B.Dispose();
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Needs at least two elements; otherwise D stays null.
        /// </summary>
        void H(string A)
        {
            if (B is ImGearPDFBasArray)
            {
                int B_Length = (B as ImGearPDFBasArray).Length;
                if (B_Length >= 2)
                {
                    // The element is disposed when this block ends, right after the YMD is built
                    // from it.
                    using (var B2 = (B as ImGearPDFBasArray).Get(1))
                    {
                        {
                            D = new YMD(A, B2);
                        }
                    }
                }
            }
        }
        void I(string A)
        {
            if (B is ImGearPDFBasArray)
            {
                var B_Arr = B as ImGearPDFBasArray;
                // C is held until Dispose, and K and M check it before anything else.
                C = B_Arr.Get(2);
            }
        }
        /// <summary>
        /// Clamps to 0–1 and rounds to nearest: 0.5 gives 127.5 + 0.5 = 128, 1.2 gives 255 and -0.3
        /// gives 0.
        /// </summary>
        byte J(double A)
        {
            if (A > 1.0) A = 1.0;
            else if (A < 0.0) A = 0.0;
            return (byte)(255.0 * A + 0.5);
        }
        /// <summary>
        /// A must be non-empty. Without C, the output has rows × length of row 0 bytes, so two rows
        /// of three components give six bytes. With C, each row goes through MND.JD first, and the
        /// output count per row is the number of entries before the first NaN in row 0's result.
        /// </summary>
        public byte[] K(float[][] A)
        {
            byte[] A_Values;
            int A_Index = 0;
            unchecked
            {
                if (C == null)
                {
                    A_Values = new byte[(A.Length) * (A[0].Length)];
                    for (int A_i = 0; A_i < A.Length; ++A_i)
                    {
                        for (int A_j = 0; A_j < A[A_i].Length; ++A_j)
                        {
                            A_Values[A_Index++] = J(A[A_i][A_j]);
                        }
                    }
                }
                else
                {
                    ImGearPDFBasArray B_Arr = B as ImGearPDFBasArray;
                    // The field B is read into B_Arr first because this local B hides it inside
                    // the block.
                    using (var B = B_Arr.Get(3))
                    {
                        float[] A_Attr = MND.JD(B.C, A[0]);
                        int Attr_Num = 0;
                        while (!float.IsNaN(A_Attr[Attr_Num])) ++Attr_Num;
                        A_Values = new byte[(A.Length) * (Attr_Num)];
                        for (int A_i = 0; A_i < A.Length; ++A_i)
                        {
                            A_Attr = MND.JD(B.C, A[A_i]);
                            for (int A_j = 0; A_j < Attr_Num; ++A_j)
                            {
                                A_Values[A_Index++] = J(A_Attr[A_j]);
                            }
                        }
                    }
                }
            }
            return A_Values;
        }
        /// <summary>
        /// Four names map to I, RGB, CMYK and CIELab; any other string, including the empty one
        /// from E, gives None.
        /// </summary>
        ImGearColorSpace L(string A)
        {
            if (A == JRD.B(936)) return new ImGearColorSpace(ImGearColorSpaceIDs.I);
            else if (A == JRD.B(957)) return new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
            else if (A == JRD.B(976)) return new ImGearColorSpace(ImGearColorSpaceIDs.CMYK);
            else if (A == JRD.B(1025)) return new ImGearColorSpace(ImGearColorSpaceIDs.CIELab);
            else return new ImGearColorSpace(ImGearColorSpaceIDs.None);
        }
        ImGearColorSpace M(ImGearPDFBasObj A)
        {
            string A_Name = E(A);
            return L(A_Name);
        }
        /// <summary>
        /// If C is set, it decides alone. When its name is JRD.B(852), a temporary YMD is built
        /// from element 1 to get the name, and arrays with fewer than two elements give None.
        /// Otherwise the YMD's A is used; for a YMD built by O, that is JRD.B(1025), giving CIELab.
        /// The wrapped object's own name is the last resort.
        /// </summary>
        public ImGearColorSpace M()
        {
            if (C != null)
            {
                string C_Name = E(C);
                if ((C_Name == JRD.B(852)) && (C is ImGearPDFBasArray))
                {
                    int C_Length = (C as ImGearPDFBasArray).Length;
                    if (C_Length >= 2)
                    {
                        using (var C_3 = (C as ImGearPDFBasArray).Get(1))
                        {
                            using (var D = new YMD(C_Name, C_3))
                            {
                                return L(D.A);
                            }
                        }
                    }
                    else return new ImGearColorSpace(ImGearColorSpaceIDs.None);
                }
                else return M(C);
            }
            if (D != null)
            {
                return L(D.A);
            }
            return M(B);
        }
    }
}
