/*
 * Reads a PDF object (a dictionary, or a stream whose dictionary is used) and picks a builder by
 * comparing the name passed in with several JRD.B strings. Each builder fills one holder (TMD,
 * VMD, WMD or XMD) from dictionary entries and sets the public field A to a name string that ZMD.L
 * maps to an ImGearColorSpace. The stream branch also keeps the raw stream bytes. Disposing
 * releases the object given to the constructor.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats.PDF;

namespace A
{
    class YMD : IDisposable
    {
        public string A;
        public string B;
        public ImGearPDFBasObj C;
        ImGearPDFBasDict D;
        public TMD E = null;
        public VMD F = null;
        public WMD G = null;
        public XMD H = null;
        /// <summary>
        /// For any other object type D stays null, so the builders read nothing, although M, N and
        /// O still set A. A name matching no builder leaves every holder null and A null.
        /// </summary>
        public YMD(string A, ImGearPDFBasObj B)
        {
            C = B;
            if (B is ImGearPDFBasDict) D = B as ImGearPDFBasDict;
            else if (B is ImGearPDFBasStream) D = (B as ImGearPDFBasStream).Dict;
            if (A == JRD.B(852)) L(B is ImGearPDFBasStream ? (B as ImGearPDFBasStream).Value : null);
            else if (A == JRD.B(997)) M();
            else if (A == JRD.B(1012)) N();
            else if (A == JRD.B(1025)) O();
        }
        /// <summary>
        /// Only a stream has a separate dictionary; for a dictionary, D is the same object as C, so
        /// it is disposed once through C.
        /// </summary>
        public void Dispose()
        {
            if (C != null)
            {
                if ((C is ImGearPDFBasStream) && (D != null)) D.Dispose();
                C.Dispose();
            }
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Returns null when there is no dictionary, when the entry is not an array, or when the
        /// array does not hold exactly three numbers; [0.95 1.0 1.09] fills A, B and C in that
        /// order.
        /// </summary>
        UMD I(string A)
        {
            UMD E = null;
            if (D != null)
            {
                using (var F = D.GDB(new ImGearPDFAtom(A)))
                {
                    if (F is ImGearPDFBasArray)
                    {
                        ImGearPDFBasArray G = F as ImGearPDFBasArray;
                        double[] H = VPD.D(G);
                        if (H.Length == 3)
                        {
                            E = new UMD();
                            E.A = H[0];
                            E.B = H[1];
                            E.C = H[2];
                        }
                    }
                }
            }
            return E;
        }
        UMD J()
        {
            return I(JRD.B(1284));
        }
        UMD K()
        {
            return I(JRD.B(1305));
        }
        /// <summary>
        /// The integer entry is cast directly, so an entry of another type throws
        /// InvalidCastException. A name, or a name as the array's first element, sets A. Otherwise
        /// the integer picks a fallback: with E.A = 3, A becomes JRD.B(957), which ZMD.L maps to
        /// RGB. Values other than 1, 3 or 4 leave A null.
        /// </summary>
        void L(byte[] A)
        {
            if (D != null)
            {
                E = new TMD();
                using (var B = D.GDB(new ImGearPDFAtom(JRD.B(1361))))
                {
                    E.A = ((ImGearPDFBasInt)B).Value;
                }
                E.C = A;
                using (var B = D.GDB(new ImGearPDFAtom(JRD.B(1364))))
                {
                    if (B is ImGearPDFBasName)
                    {
                        E.B = (B as ImGearPDFBasName).Value.String;
                        this.A = E.B;
                    }
                    else if (B is ImGearPDFBasArray)
                    {
                        using (var C = (B as ImGearPDFBasArray).Get(0))
                        {
                            if (C is ImGearPDFBasName)
                            {
                                E.B = (C as ImGearPDFBasName).Value.String;
                                this.A = E.B;
                            }
                        }
                    }
                    else
                    {
                        switch (E.A)
                        {
                            case 1:
                                {
                                    this.A = JRD.B(936);
                                    break;
                                }
                            case 3:
                                {
                                    this.A = JRD.B(957);
                                    break;
                                }
                            case 4:
                                {
                                    this.A = JRD.B(976);
                                    break;
                                }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A is set even when there is no dictionary, so ZMD.M can still map it.
        /// </summary>
        void M()
        {
            if (D != null)
            {
                F = new VMD();
                F.A = J();
                F.B = K();
            }
            this.A = JRD.B(936);
        }
        void N()
        {
            if (D != null)
            {
                G = new WMD();
                G.A = J();
                G.B = K();
                // The entries fetched here are disposed as soon as their values are copied into G.
                using (var A = D.GDB(new ImGearPDFAtom(JRD.B(1326))))
                {
                    G.C = VPD.E(A);
                }
                using (var A = D.GDB(new ImGearPDFAtom(JRD.B(1337))))
                {
                    // The as cast yields null when the entry is not an array.
                    G.D = VPD.D(A as ImGearPDFBasArray);
                }
            }
            this.A = JRD.B(957);
        }
        /// <summary>
        /// A is set to the same name that selected this builder, which ZMD.L maps to CIELab.
        /// </summary>
        void O()
        {
            if (D != null)
            {
                H = new XMD();
                H.A = J();
                H.B = K();
                using (var A = D.GDB(new ImGearPDFAtom(JRD.B(1350))))
                {
                    H.C = VPD.D(A as ImGearPDFBasArray);
                }
            }
            this.A = JRD.B(1025);
        }
    };
}
