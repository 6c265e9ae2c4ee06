using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Bindings of the native vector kernel: it makes and frees a drawing's handle, adds, finds and
    /// lists its entities, layers, line and fill types, views and render settings, and renders,
    /// crops, resizes and rotates it. Written from the callers, with only the entry points they call.
    /// </summary>
    internal static class UUD
    {
        internal const string LibName = "igvectkernel.dll";

        /// <summary>The locator of the kernel's library; callers hand it the folder they are given.</summary>
        internal static NW C = new NW("igvectkernel", ".dll");

        /// <summary>
        /// The licence information handed to the kernel (RO) and to the native format libraries. No
        /// key is made for it, so it stays empty, which no check accepts.
        /// </summary>
        internal static string B = string.Empty;

        /// <summary>A box by its corners: left A, top B, right C, bottom D, all inclusive.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct TUD
        {
            public IntPtr A;
            public IntPtr B;
            public IntPtr C;
            public IntPtr D;
        }

        /// <summary>A box by left A, top B, width C and height D.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SUD
        {
            public IntPtr A;
            public IntPtr B;
            public IntPtr C;
            public IntPtr D;
        }

        /// <summary>
        /// The kernel's raster callbacks, which a native format library calls while it reads a
        /// drawing: create (TR) makes a raster of the given size for an entity, fill (UR) copies
        /// size bytes of pixels into it, destroy (WR) and delete (VR) release it.
        /// </summary>
        internal delegate int OUD(IntPtr raster, int width, int height);
        internal delegate int PUD(IntPtr raster, IntPtr data, int size);
        internal delegate int RUD(IntPtr raster);
        internal delegate int QUD(IntPtr raster);

        [DllImport(LibName)]
        internal static extern int TR(IntPtr raster, int width, int height);

        [DllImport(LibName)]
        internal static extern int UR(IntPtr raster, IntPtr data, int size);

        [DllImport(LibName)]
        internal static extern int WR(IntPtr raster);

        [DllImport(LibName)]
        internal static extern int VR(IntPtr raster);

        [DllImport(LibName)]
        internal static extern int AE(IntPtr a0, ref ImageGear.Vector.ImGearVectEntities a1);

        [DllImport(LibName)]
        internal static extern int AG(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int AN(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int AO(IntPtr a0, ref global::ImageGear.Vector.ImGearVectGraphics a1);

        [DllImport(LibName)]
        internal static extern int AQ(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int BN(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int BO(IntPtr a0, global::ImageGear.Vector.ImGearVectGraphics a1);

        [DllImport(LibName)]
        internal static extern int CF(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int CG(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int CO(IntPtr a0, IntPtr a1, ref global::ImageGear.Vector.ImGearVectGraphics a2);

        [DllImport(LibName)]
        internal static extern int CR(IntPtr a0, global::ImageGear.Vector.ImGearVectorColor[] a1);

        [DllImport(LibName)]
        internal static extern int D(ref IntPtr a0);

        [DllImport(LibName)]
        internal static extern int DH(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int DN(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int DO(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int E(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int EG(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int EJ(IntPtr a0, short a1, short a2, int a3, int a4);

        [DllImport(LibName)]
        internal static extern int EM(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int EN(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int EO(IntPtr a0, int a1, int a2);

        [DllImport(LibName)]
        internal static extern int EQ(IntPtr a0, ref ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int F(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int FE(IntPtr a0, ref ImageGear.Vector.ImGearVectorMinMax a1);

        [DllImport(LibName)]
        internal static extern int FJ(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int FN(IntPtr a0, global::ImageGear.Vector.ImGearVectEntities a1, string a2, ref IntPtr a3);

        [DllImport(LibName)]
        internal static extern int FO(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int GF(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int GG(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int GJ(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int GM(IntPtr a0, ImageGear.Vector.ImGearVectorColor a1);

        [DllImport(LibName)]
        internal static extern int GN(IntPtr a0, string a1, int a2, ref int a3);

        [DllImport(LibName)]
        internal static extern int GO(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColor a1);

        [DllImport(LibName)]
        internal static extern int GP(IntPtr a0, ref ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int GQ(IntPtr a0, ref ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int GR(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int H(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int HJ(IntPtr a0, int a1, int a2, ref ImageGear.Vector.ImGearVectorPoint3DEx a3);

        [DllImport(LibName)]
        internal static extern int HN(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int HO(IntPtr a0, global::ImageGear.Vector.ImGearVectorColor a1);

        [DllImport(LibName)]
        internal static extern int HR(IntPtr a0, ref global::ImageGear.Vector.ImGearVectMeasurementUnits a1, ref double a2);

        [DllImport(LibName)]
        internal static extern int IH(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IJ(IntPtr a0, int a1, int a2, ref ImageGear.Vector.ImGearVectorPoint3DEx a3);

        [DllImport(LibName)]
        internal static extern int IO(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IR(IntPtr a0, global::ImageGear.Vector.ImGearVectMeasurementUnits a1, double a2);

        [DllImport(LibName)]
        internal static extern int JJ(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int JN(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int JO(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int KG(IntPtr a0, byte[] a1);

        [DllImport(LibName)]
        internal static extern int KJ(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int KN(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int LJ(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int LM(IntPtr a0, float a1, ImageGear.Vector.ImGearVectDir a2, int a3);

        [DllImport(LibName)]
        internal static extern int LN(IntPtr a0, int a1, float a2, ref int a3);

        [DllImport(LibName)]
        internal static extern int LO(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int MG(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int MJ(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int MN(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int MO(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int NN(IntPtr a0, global::ImageGear.Vector.ImGearVectFillPattern a1, int a2, ref int a3);

        [DllImport(LibName)]
        internal static extern int NO(IntPtr a0, IntPtr a1, IntPtr a2, int a3, ref A.UUD.SUD a4, ref A.UUD.SUD a5, int a6, int a7, byte a8, byte a9, byte a10);

        [DllImport(LibName)]
        internal static extern int OG(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int ON(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int OO(IntPtr a0, byte[] a1, int a2, int a3, ref A.UUD.SUD a4, ref A.UUD.SUD a5, int a6, int a7, byte a8, byte a9, byte a10);

        [DllImport(LibName)]
        internal static extern int PF(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int PN(IntPtr a0, string a1, ref int a2);

        [DllImport(LibName)]
        internal static extern int PO(IntPtr a0, ref global::A.GEE a1);

        [DllImport(LibName)]
        internal static extern int QG(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int QN(IntPtr a0, string a1, ref int a2);

        [DllImport(LibName)]
        internal static extern IntPtr QO(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int RJ(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int RN(IntPtr a0, global::ImageGear.Vector.ImGearVectGradientType a1, string a2, ref int a3);

        [DllImport(LibName)]
        internal static extern int RO(string a0);

        [DllImport(LibName)]
        internal static extern int SJ(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int SN(IntPtr a0, string a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int SO(IntPtr a0, double a1, int a2, ref double a3, ref double a4);

        [DllImport(LibName)]
        internal static extern int TN(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int TO(IntPtr a0, int a1, int a2, ref A.UUD.TUD a3);

        [DllImport(LibName)]
        internal static extern int UE(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int UF(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int UN(IntPtr a0, string a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int UO(IntPtr a0, int a1, int a2, int a3, int a4, int a5, int a6, int a7);

        [DllImport(LibName)]
        internal static extern int VE(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int VN(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int VO(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int WE(IntPtr a0, float a1, float a2, float a3, int a4);

        [DllImport(LibName)]
        internal static extern int WF(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int WL(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int WN(IntPtr a0, string a1, int a2, int a3, int a4, ref IntPtr a5);

        [DllImport(LibName)]
        internal static extern int WO(IntPtr a0, ref ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int XL(IntPtr a0, ref ImageGear.Vector.ImGearVectorMinMax a1);

        [DllImport(LibName)]
        internal static extern int XN(IntPtr a0, string a1, int a2, int a3, int a4, ref IntPtr a5);

        [DllImport(LibName)]
        internal static extern int XO(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int YE(IntPtr a0, float a1, float a2, float a3, float a4, int a5);

        [DllImport(LibName)]
        internal static extern int YF(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int YG(IntPtr a0, ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int YM(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int YN(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int YO(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int ZJ(IntPtr a0, int a1, int a2);

        [DllImport(LibName)]
        internal static extern int ZM(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int ZN(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int ZP(IntPtr a0, int a1, ref ImageGear.Vector.ImGearVectorVertex a2);

    }

    internal struct VKP { }
}
