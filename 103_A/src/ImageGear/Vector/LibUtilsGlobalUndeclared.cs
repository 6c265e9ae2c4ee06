using System;
using System.Runtime.InteropServices;

namespace ImageGear.Vector
{
    /// <summary>
    /// Bindings of the native vector kernel: the store of a drawing's entities, layers, views and
    /// attributes that the object model's classes read and write through their handles. Written from
    /// their callers, with only the entry points they call.
    /// </summary>
    internal static class LibUtilsGlobalUndeclared
    {
        internal const string LibName = "igvectkernel.dll";

        [DllImport(LibName)]
        internal static extern int IGArcGetClockwise(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGArcGetCloseType(IntPtr a0, ref global::ImageGear.Vector.ImGearVectArcCloseType a1);

        [DllImport(LibName)]
        internal static extern int IGArcGetEndAngle(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGArcGetRadiusX(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGArcGetRadiusY(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGArcGetStartAngle(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGArcSetClockwise(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGArcSetCloseType(IntPtr a0, global::ImageGear.Vector.ImGearVectArcCloseType a1);

        [DllImport(LibName)]
        internal static extern int IGArcSetEndAngle(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGArcSetRadiusX(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGArcSetRadiusY(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGArcSetStartAngle(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetFlags(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetMDegree(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetMDim(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetMStep(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetNDegree(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetNDim(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetNStep(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetPoint(IntPtr a0, int a1, int a2, ref global::ImageGear.Vector.ImGearVectorPoint3D a3);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceInit(IntPtr a0, int a1, int a2, int a3, int a4);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetFlags(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetMStep(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetNStep(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetPoint(IntPtr a0, int a1, int a2, ref global::ImageGear.Vector.ImGearVectorPoint3D a3);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveAddPoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetDegree(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetFlags(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetPoint(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectorPoint3D a2);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetPointCount(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetStep(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetDegree(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetFlags(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetPoint(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectorPoint3D a2);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetStep(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetFlags(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetMDim(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetNDim(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetPoint(IntPtr a0, int a1, int a2, ref global::ImageGear.Vector.ImGearVectorPoint3D a3);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceInit(IntPtr a0, int a1, int a2);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceSetFlags(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceSetPoint(IntPtr a0, int a1, int a2, ref global::ImageGear.Vector.ImGearVectorPoint3D a3);

        [DllImport(LibName)]
        internal static extern int IGFigureGetEntityCont(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGFigureGetRegionCount(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGFigureSetRegion(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetColorAlign(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetColors(IntPtr a0, byte[] a1, int a2, int a3);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetNormals(IntPtr a0, float[] a1, int a2, int a3);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetPointCount(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetPoints(IntPtr a0, float[] a1, int a2, int a3);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetType(IntPtr a0, ref global::ImageGear.Vector.ImGearVectGeometryType a1);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetUseColors(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetUseNormals(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGGeometryInit(IntPtr a0, global::ImageGear.Vector.ImGearVectGeometryType a1, int a2, int a3, int a4, int a5);

        [DllImport(LibName)]
        internal static extern int IGGeometrySetColors(IntPtr a0, byte[] a1, int a2, int a3);

        [DllImport(LibName)]
        internal static extern int IGGeometrySetNormals(IntPtr a0, float[] a1, int a2, int a3);

        [DllImport(LibName)]
        internal static extern int IGGeometrySetPoints(IntPtr a0, float[] a1, int a2, int a3);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetDegree(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetFlags(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetKnots(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetStep(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetVertexCont(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveSetDegree(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveSetFlags(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveSetStep(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetFlags(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMDegree(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMDim(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMKnots(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMStep(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNDegree(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNDim(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNKnots(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNStep(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetPoint(IntPtr a0, int a1, int a2, ref global::ImageGear.Vector.ImGearVectorPoint3DEx a3);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceInit(IntPtr a0, int a1, int a2, int a3, int a4);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetFlags(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetMStep(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetNStep(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetPoint(IntPtr a0, int a1, int a2, ref global::ImageGear.Vector.ImGearVectorPoint3DEx a3);

        [DllImport(LibName)]
        internal static extern int IGRasterGetData(IntPtr a0, global::ImageGear.Vector.ImGearVectorColor[] a1);

        [DllImport(LibName)]
        internal static extern int IGRasterGetHeight(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGRasterGetLeftBottom(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGRasterGetLeftTop(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGRasterGetRightBottom(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGRasterGetRightTop(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGRasterGetWidth(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGRasterInit(IntPtr a0, int a1, int a2);

        [DllImport(LibName)]
        internal static extern int IGRasterSetData(IntPtr a0, global::ImageGear.Vector.ImGearVectorColor[] a1);

        [DllImport(LibName)]
        internal static extern int IGRasterSetLeftBottom(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGRasterSetLeftTop(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGRasterSetRightBottom(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGRasterSetRightTop(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGSolidGetPoint(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectorPoint3D a2);

        [DllImport(LibName)]
        internal static extern int IGSolidSetPoint(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectorPoint3D a2);

        [DllImport(LibName)]
        internal static extern int IGTextEntityCopySettings(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityDeleteTextObject(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetAlignPoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetAlignment(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetBaseLine(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetRestrictPoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetTextObject(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetTextObjectCount(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityInsertTextObject(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetAlignPoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetAlignment(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetBaseLine(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetRestrictPoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectComputeWidth(IntPtr a0, byte[] a1, ref float a2);

        [DllImport(LibName)]
        internal static extern int IGTextObjectCopySettings(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetCharBase(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetCharSpace(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetCharUp(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFlags(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFont(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFontHeight(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFontWidth(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetText(IntPtr a0, byte[] a1, int a2);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetTextColor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetCharBase(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetCharSpace(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetCharUp(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFlags(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFont(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFontHeight(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFontWidth(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetText(IntPtr a0, byte[] a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetTextColor(IntPtr a0, global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int IGViewportGetBoundary(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGViewportGetContent(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGViewportGetRotation(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGViewportGetVPMax(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGViewportGetVPMin(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGViewportGetViewMax(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGViewportGetViewMin(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetBoundary(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetContent(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetVPMax(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetVPMin(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetViewMax(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetViewMin(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

    }

}
