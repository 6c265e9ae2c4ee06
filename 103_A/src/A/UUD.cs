using System;
using System.Runtime.InteropServices;

using ImageGear.Vector;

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
        internal static extern int AE(IntPtr handle, ref ImGearVectEntities entityType);

        [DllImport(LibName)]
        internal static extern int AG(IntPtr arc, float radius);

        [DllImport(LibName)]
        internal static extern int AH(IntPtr textObject, byte[] text, ref float width);

        [DllImport(LibName)]
        internal static extern int AN(IntPtr handle, int index);

        [DllImport(LibName)]
        internal static extern int AO(IntPtr handle, ref ImGearVectGraphics graphics);

        [DllImport(LibName)]
        internal static extern int AP(IntPtr polyline, float a1);

        [DllImport(LibName)]
        internal static extern int AQ(IntPtr vertices, ref int vertexCount);

        [DllImport(LibName)]
        internal static extern int BI(IntPtr curve, int a1);

        [DllImport(LibName)]
        internal static extern int BN(IntPtr handle, int index, ref IntPtr view);

        [DllImport(LibName)]
        internal static extern int BO(IntPtr handle, ImGearVectGraphics value);

        [DllImport(LibName)]
        internal static extern int CF(IntPtr parentBlock, IntPtr block);

        [DllImport(LibName)]
        internal static extern int CG(IntPtr arc, float startAngle);

        [DllImport(LibName)]
        internal static extern int CO(IntPtr handle, IntPtr context, ref ImGearVectGraphics graphics);

        [DllImport(LibName)]
        internal static extern int CQ(IntPtr vertices, int lastIndex, int a2);

        [DllImport(LibName)]
        internal static extern int CR(IntPtr handle, ImGearVectorColor[] pixels);

        [DllImport(LibName)]
        internal static extern int D(ref IntPtr handle);

        [DllImport(LibName)]
        internal static extern int DH(IntPtr text, int a1, ref IntPtr style);

        [DllImport(LibName)]
        internal static extern int DN(IntPtr a0, ref IntPtr drawing);

        [DllImport(LibName)]
        internal static extern int DO(IntPtr handle, ref IntPtr content);

        [DllImport(LibName)]
        internal static extern int E(IntPtr handle, ref IntPtr result);

        [DllImport(LibName)]
        internal static extern int EG(IntPtr arc, float endAngle);

        [DllImport(LibName)]
        internal static extern int EJ(IntPtr surface, short poleCountU, short poleCountV, int a3, int a4);

        [DllImport(LibName)]
        internal static extern int EM(IntPtr view, float[] matrix);

        [DllImport(LibName)]
        internal static extern int EN(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int EO(IntPtr handle, int pointX, int pointY);

        [DllImport(LibName)]
        internal static extern int EQ(IntPtr line, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int F(IntPtr handle);

        [DllImport(LibName)]
        internal static extern int FE(IntPtr text, ref ImGearVectorMinMax bounds);

        [DllImport(LibName)]
        internal static extern int FI(IntPtr curve, int a1);

        [DllImport(LibName)]
        internal static extern int FJ(IntPtr surface, ref int poleCountU);

        [DllImport(LibName)]
        internal static extern int FN(IntPtr handle, ImGearVectEntities entityType, string entityName, ref IntPtr entity);

        [DllImport(LibName)]
        internal static extern int FO(IntPtr handle, ref IntPtr selection);

        [DllImport(LibName)]
        internal static extern int GF(IntPtr parent, ref IntPtr parentBlock);

        [DllImport(LibName)]
        internal static extern int GG(IntPtr arc, int a1);

        [DllImport(LibName)]
        internal static extern int GI(IntPtr curve, ref IntPtr points);

        [DllImport(LibName)]
        internal static extern int GJ(IntPtr surface, ref int poleCountV);

        [DllImport(LibName)]
        internal static extern int GM(IntPtr drawing, ImGearVectorColor color);

        [DllImport(LibName)]
        internal static extern int GN(IntPtr handle, string entityId, int startIndex, ref int index);

        [DllImport(LibName)]
        internal static extern int GO(IntPtr handle, ref ImGearVectorColor color);

        [DllImport(LibName)]
        internal static extern int GP(IntPtr layer, ref ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int GQ(IntPtr line, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int GR(IntPtr handle, ref int index);

        [DllImport(LibName)]
        internal static extern int H(IntPtr knots, float a1);

        [DllImport(LibName)]
        internal static extern int HJ(IntPtr surface, int a1, int weightRow, ref ImGearVectorPoint3DEx point);

        [DllImport(LibName)]
        internal static extern int HN(IntPtr handle, int index, ref IntPtr entity);

        [DllImport(LibName)]
        internal static extern int HO(IntPtr handle, ImGearVectorColor value);

        [DllImport(LibName)]
        internal static extern int HR(IntPtr handle, ref ImGearVectMeasurementUnits units, ref double factor);

        [DllImport(LibName)]
        internal static extern int IG(IntPtr arc, ImGearVectArcCloseType a1);

        [DllImport(LibName)]
        internal static extern int IH(IntPtr text, int alignment);

        [DllImport(LibName)]
        internal static extern int IJ(IntPtr surface, int a1, int poleRow, ref ImGearVectorPoint3DEx point);

        [DllImport(LibName)]
        internal static extern int IO(IntPtr handle, ref float thickness);

        [DllImport(LibName)]
        internal static extern int IR(IntPtr handle, ImGearVectMeasurementUnits value, double factor);

        [DllImport(LibName)]
        internal static extern int JJ(IntPtr surface, ref IntPtr knots);

        [DllImport(LibName)]
        internal static extern int JN(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int JO(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int KG(IntPtr style, byte[] array);

        [DllImport(LibName)]
        internal static extern int KJ(IntPtr surface, ref IntPtr knots);

        [DllImport(LibName)]
        internal static extern int KN(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int LC(IntPtr vertices, ref int vertexCount);

        [DllImport(LibName)]
        internal static extern int LJ(IntPtr surface, ref int orderU);

        [DllImport(LibName)]
        internal static extern int LM(IntPtr view, float a1, ImGearVectDir a2, int a3);

        [DllImport(LibName)]
        internal static extern int LN(IntPtr handle, int pattern, float patternLength, ref int index);

        [DllImport(LibName)]
        internal static extern int LO(IntPtr handle, ref int transparency);

        [DllImport(LibName)]
        internal static extern int MG(IntPtr style, IntPtr font);

        [DllImport(LibName)]
        internal static extern int MH(IntPtr textEntity, float a1);

        [DllImport(LibName)]
        internal static extern int MJ(IntPtr surface, ref int orderV);

        [DllImport(LibName)]
        internal static extern int MN(IntPtr handle, int index, ref IntPtr linetype);

        [DllImport(LibName)]
        internal static extern int MO(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int NN(IntPtr handle, ImGearVectFillPattern pattern, int a2, ref int index);

        [DllImport(LibName)]
        internal static extern int NO(IntPtr handle, IntPtr first, IntPtr second, int mode, ref SUD sourceBox, ref SUD targetBox, int option, int a7, byte red, byte green, byte blue);

        [DllImport(LibName)]
        internal static extern int OG(IntPtr style, float a1);

        [DllImport(LibName)]
        internal static extern int ON(IntPtr handle, int index, ref IntPtr filltype);

        [DllImport(LibName)]
        internal static extern int OO(IntPtr handle, byte[] data, int width, int height, ref SUD sourceBox, ref SUD targetBox, int option, int a7, byte red, byte green, byte blue);

        [DllImport(LibName)]
        internal static extern int PF(IntPtr polyline, ref IntPtr vertices);

        [DllImport(LibName)]
        internal static extern int PN(IntPtr handle, string hatchName, ref int index);

        [DllImport(LibName)]
        internal static extern int PO(IntPtr handle, ref GEE value);

        [DllImport(LibName)]
        internal static extern int QF(IntPtr polyline, ref IntPtr vertices);

        [DllImport(LibName)]
        internal static extern int QG(IntPtr style, float a1);

        [DllImport(LibName)]
        internal static extern int QN(IntPtr handle, string gradientName, ref int index);

        [DllImport(LibName)]
        internal static extern IntPtr QO(IntPtr handle);

        [DllImport(LibName)]
        internal static extern int RF(IntPtr polygon, ref int count);

        [DllImport(LibName)]
        internal static extern int RJ(IntPtr surface, ref int flags);

        [DllImport(LibName)]
        internal static extern int RN(IntPtr handle, ImGearVectGradientType gradientType, string gradientName, ref int index);

        [DllImport(LibName)]
        internal static extern int RO(string a0);

        [DllImport(LibName)]
        internal static extern int SF(IntPtr polygon, int count);

        [DllImport(LibName)]
        internal static extern int SG(IntPtr textObject, float a1);

        [DllImport(LibName)]
        internal static extern int SJ(IntPtr surface, int flags);

        [DllImport(LibName)]
        internal static extern int SN(IntPtr handle, string layerName, ref IntPtr layer);

        [DllImport(LibName)]
        internal static extern int SO(IntPtr handle, double value, int a2, ref double resultX, ref double resultY);

        [DllImport(LibName)]
        internal static extern int TN(IntPtr handle, int index, ref IntPtr layer);

        [DllImport(LibName)]
        internal static extern int TO(IntPtr handle, int first, int second, ref TUD box);

        [DllImport(LibName)]
        internal static extern int UE(IntPtr block, float[] matrix);

        [DllImport(LibName)]
        internal static extern int UF(IntPtr ellipse, float radius);

        [DllImport(LibName)]
        internal static extern int UG(IntPtr textObject, float a1);

        [DllImport(LibName)]
        internal static extern int UN(IntPtr handle, string layerName, ref IntPtr layer);

        [DllImport(LibName)]
        internal static extern int UO(IntPtr handle, int first, int second, int thumbX, int thumbY, int offsetLeft, int offsetTop, int a7);

        [DllImport(LibName)]
        internal static extern int VE(IntPtr block, float[] matrix);

        [DllImport(LibName)]
        internal static extern int VH(IntPtr curve, ref int pointCount);

        [DllImport(LibName)]
        internal static extern int VN(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int VO(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int WE(IntPtr block, float xOffset, float yOffset, float zOffset, int a4);

        [DllImport(LibName)]
        internal static extern int WF(IntPtr ellipse, float radius);

        [DllImport(LibName)]
        internal static extern int WH(IntPtr curve, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int WL(IntPtr view, IntPtr views);

        [DllImport(LibName)]
        internal static extern int WN(IntPtr handle, string typeface, int weight, int a3, int a4, ref IntPtr font);

        [DllImport(LibName)]
        internal static extern int WO(IntPtr entity, ref ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int XE(IntPtr a0, float scaleX, float scaleY, float a3, int a4);

        [DllImport(LibName)]
        internal static extern int XL(IntPtr drawing, ref ImGearVectorMinMax bounds);

        [DllImport(LibName)]
        internal static extern int XN(IntPtr handle, string typeface, int weight, int a3, int a4, ref IntPtr font);

        [DllImport(LibName)]
        internal static extern int XO(IntPtr handle, ref ImGearVectorColorEx background);

        [DllImport(LibName)]
        internal static extern int YE(IntPtr entity, float a1, float a2, float a3, float a4, int a5);

        [DllImport(LibName)]
        internal static extern int YF(IntPtr arc, float radius);

        [DllImport(LibName)]
        internal static extern int YG(IntPtr style, ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int YM(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int YN(IntPtr handle, int index, ref IntPtr current);

        [DllImport(LibName)]
        internal static extern int YO(IntPtr entity, int lineStyle);

        [DllImport(LibName)]
        internal static extern int ZJ(IntPtr handle, int a1, int a2);

        [DllImport(LibName)]
        internal static extern int ZM(IntPtr handle, ref IntPtr view);

        [DllImport(LibName)]
        internal static extern int ZN(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int ZO(IntPtr polyline, int a1);

        [DllImport(LibName)]
        internal static extern int ZP(IntPtr vertices, int vertexCount, ref ImGearVectorVertex vertex);

        // Called by the metafile reader (OCE).
        [DllImport(LibName)]
        internal static extern int AR(IntPtr raster, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int BF(IntPtr container, ref int count);

        [DllImport(LibName)]
        internal static extern int CE(IntPtr block, string name);

        [DllImport(LibName)]
        internal static extern int EH(IntPtr text, int index, ref IntPtr block);

        [DllImport(LibName)]
        internal static extern int FM(IntPtr drawing, ref ImGearVectorColor color);

        [DllImport(LibName)]
        internal static extern int HI(IntPtr curve, ref IntPtr knots);

        [DllImport(LibName)]
        internal static extern int HK(IntPtr raster, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int IQ(IntPtr viewport, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int JK(IntPtr raster, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int KF(IntPtr insertion, IntPtr block);

        [DllImport(LibName)]
        internal static extern int KQ(IntPtr viewport, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int LI(IntPtr curve, int order);

        [DllImport(LibName)]
        internal static extern int LK(IntPtr raster, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int MQ(IntPtr viewport, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int NK(IntPtr raster, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int OC(IntPtr vertices, int index, ImGearVectVertexData data, float value);

        [DllImport(LibName)]
        internal static extern int OQ(IntPtr viewport, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int QQ(IntPtr text, ref ImGearVectorPoint2D size);

        [DllImport(LibName)]
        internal static extern int SQ(IntPtr text, ref ImGearVectorPoint2D size);

        [DllImport(LibName)]
        internal static extern int UJ(IntPtr figure, ref IntPtr container);

        [DllImport(LibName)]
        internal static extern int UQ(IntPtr raster, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int VJ(IntPtr figure, ref int count);

        [DllImport(LibName)]
        internal static extern int VK(IntPtr viewport, IntPtr block);

        [DllImport(LibName)]
        internal static extern int WG(IntPtr block, float angle);

        [DllImport(LibName)]
        internal static extern int WJ(IntPtr figure, int count);

        [DllImport(LibName)]
        internal static extern int WQ(IntPtr raster, ref ImGearVectorPoint3D corner);

        [DllImport(LibName)]
        internal static extern int YL(IntPtr layout, ref ImGearVectorMinMax extent);

        [DllImport(LibName)]
        internal static extern int YP(IntPtr vertices, int index, ref ImGearVectorVertex vertex);

        [DllImport(LibName)]
        internal static extern int YQ(IntPtr raster, ref ImGearVectorPoint3D corner);
    }
}
