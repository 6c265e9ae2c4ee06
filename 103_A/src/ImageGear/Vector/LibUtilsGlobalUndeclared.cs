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
        internal static extern int IGArcGetClockwise(IntPtr handle, ref int clockwise);

        [DllImport(LibName)]
        internal static extern int IGArcGetCloseType(IntPtr handle, ref ImGearVectArcCloseType type);

        [DllImport(LibName)]
        internal static extern int IGArcGetEndAngle(IntPtr handle, ref float endAngle);

        [DllImport(LibName)]
        internal static extern int IGArcGetRadiusX(IntPtr handle, ref float radiusX);

        [DllImport(LibName)]
        internal static extern int IGArcGetRadiusY(IntPtr handle, ref float radiusY);

        [DllImport(LibName)]
        internal static extern int IGArcGetStartAngle(IntPtr handle, ref float startAngle);

        [DllImport(LibName)]
        internal static extern int IGArcSetClockwise(IntPtr handle, int cw);

        [DllImport(LibName)]
        internal static extern int IGArcSetCloseType(IntPtr handle, ImGearVectArcCloseType value);

        [DllImport(LibName)]
        internal static extern int IGArcSetEndAngle(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGArcSetRadiusX(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGArcSetRadiusY(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGArcSetStartAngle(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetFlags(IntPtr handle, ref int flags);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetMDegree(IntPtr handle, ref int degree);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetMDim(IntPtr handle, ref int dimensionM);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetMStep(IntPtr handle, ref int step);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetNDegree(IntPtr handle, ref int degree);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetNDim(IntPtr handle, ref int dimensionN);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetNStep(IntPtr handle, ref int step);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceGetPoint(IntPtr handle, int indexM, int indexN, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceInit(IntPtr handle, int dimensionM, int dimensionN, int degreeM, int degreeN);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetFlags(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetMStep(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetNStep(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int IGBezierSurfaceSetPoint(IntPtr handle, int indexM, int indexN, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveAddPoint(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetDegree(IntPtr handle, ref int degree);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetFlags(IntPtr handle, ref int flags);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetPoint(IntPtr handle, int index, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetPointCount(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveGetStep(IntPtr handle, ref int step);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetDegree(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetFlags(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetPoint(IntPtr handle, int index, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGBeziercurveSetStep(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetFlags(IntPtr handle, ref int flags);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetMDim(IntPtr handle, ref int dimensionM);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetNDim(IntPtr handle, ref int dimensionN);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceGetPoint(IntPtr handle, int indexM, int indexN, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceInit(IntPtr handle, int dimensionM, int dimensionN);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceSetFlags(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGEasysurfaceSetPoint(IntPtr handle, int indexM, int indexN, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGFigureGetEntityCont(IntPtr handle, ref IntPtr entityCont);

        [DllImport(LibName)]
        internal static extern int IGFigureGetRegionCount(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int IGFigureSetRegion(IntPtr handle, int region);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetColorAlign(IntPtr handle, ref int align);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetColors(IntPtr handle, byte[] colors, int start, int end);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetNormals(IntPtr handle, float[] normals, int start, int end);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetPointCount(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetPoints(IntPtr handle, float[] points, int start, int end);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetType(IntPtr handle, ref ImGearVectGeometryType type);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetUseColors(IntPtr handle, ref int use);

        [DllImport(LibName)]
        internal static extern int IGGeometryGetUseNormals(IntPtr handle, ref int use);

        [DllImport(LibName)]
        internal static extern int IGGeometryInit(IntPtr handle, ImGearVectGeometryType geometryType, int pointCount, int colorAlignment, int a4, int a5);

        [DllImport(LibName)]
        internal static extern int IGGeometrySetColors(IntPtr handle, byte[] colors, int start, int end);

        [DllImport(LibName)]
        internal static extern int IGGeometrySetNormals(IntPtr handle, float[] normals, int start, int end);

        [DllImport(LibName)]
        internal static extern int IGGeometrySetPoints(IntPtr handle, float[] points, int start, int end);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetDegree(IntPtr handle, ref int degree);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetFlags(IntPtr handle, ref int flags);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetKnots(IntPtr handle, ref IntPtr knots);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetStep(IntPtr handle, ref int step);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveGetVertexCont(IntPtr handle, ref IntPtr vertexCont);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveSetDegree(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveSetFlags(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGNurbscurveSetStep(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetFlags(IntPtr handle, ref int flags);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMDegree(IntPtr handle, ref int degree);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMDim(IntPtr handle, ref int dimensionM);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMKnots(IntPtr handle, ref IntPtr mKnots);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetMStep(IntPtr handle, ref int step);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNDegree(IntPtr handle, ref int degree);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNDim(IntPtr handle, ref int dimensionN);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNKnots(IntPtr handle, ref IntPtr nKnots);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetNStep(IntPtr handle, ref int step);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceGetPoint(IntPtr handle, int indexM, int indexN, ref ImGearVectorPoint3DEx point);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceInit(IntPtr handle, int dimensionM, int dimensionN, int a3, int a4);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetFlags(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetMStep(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetNStep(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int IGNurbssurfaceSetPoint(IntPtr handle, int indexM, int indexN, ref ImGearVectorPoint3DEx point);

        [DllImport(LibName)]
        internal static extern int IGRasterGetData(IntPtr handle, ImGearVectorColor[] data);

        [DllImport(LibName)]
        internal static extern int IGRasterGetHeight(IntPtr handle, ref int height);

        [DllImport(LibName)]
        internal static extern int IGRasterGetLeftBottom(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGRasterGetLeftTop(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGRasterGetRightBottom(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGRasterGetRightTop(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGRasterGetWidth(IntPtr handle, ref int width);

        [DllImport(LibName)]
        internal static extern int IGRasterInit(IntPtr handle, int width, int height);

        [DllImport(LibName)]
        internal static extern int IGRasterSetData(IntPtr handle, ImGearVectorColor[] value);

        [DllImport(LibName)]
        internal static extern int IGRasterSetLeftBottom(IntPtr handle, ref ImGearVectorPoint3D value);

        [DllImport(LibName)]
        internal static extern int IGRasterSetLeftTop(IntPtr handle, ref ImGearVectorPoint3D value);

        [DllImport(LibName)]
        internal static extern int IGRasterSetRightBottom(IntPtr handle, ref ImGearVectorPoint3D value);

        [DllImport(LibName)]
        internal static extern int IGRasterSetRightTop(IntPtr handle, ref ImGearVectorPoint3D value);

        [DllImport(LibName)]
        internal static extern int IGSolidGetPoint(IntPtr handle, int index, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGSolidSetPoint(IntPtr handle, int index, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGTextEntityCopySettings(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGTextEntityDeleteTextObject(IntPtr handle, int index);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetAlignPoint(IntPtr handle, ref ImGearVectorPoint2D point);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetAlignment(IntPtr handle, ref int alignment);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetBaseLine(IntPtr handle, ref float baseLine);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetRestrictPoint(IntPtr handle, ref ImGearVectorPoint2D point);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetTextObject(IntPtr handle, int index, ref IntPtr textObject);

        [DllImport(LibName)]
        internal static extern int IGTextEntityGetTextObjectCount(IntPtr handle, ref int count);

        [DllImport(LibName)]
        internal static extern int IGTextEntityInsertTextObject(IntPtr handle, int index, ref IntPtr textObject);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetAlignPoint(IntPtr handle, ref ImGearVectorPoint2D value);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetAlignment(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetBaseLine(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGTextEntitySetRestrictPoint(IntPtr handle, ref ImGearVectorPoint2D value);

        [DllImport(LibName)]
        internal static extern int IGTextObjectComputeWidth(IntPtr handle, byte[] a1, ref float textWidth);

        [DllImport(LibName)]
        internal static extern int IGTextObjectCopySettings(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetCharBase(IntPtr handle, ref float charBase);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetCharSpace(IntPtr handle, ref float charSpacing);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetCharUp(IntPtr handle, ref float charUp);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFlags(IntPtr handle, ref int flags);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFont(IntPtr handle, ref IntPtr font);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFontHeight(IntPtr handle, ref float fontHeight);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetFontWidth(IntPtr handle, ref float fontWidth);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetText(IntPtr handle, byte[] text, int a2);

        [DllImport(LibName)]
        internal static extern int IGTextObjectGetTextColor(IntPtr handle, ref ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetCharBase(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetCharSpace(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetCharUp(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFlags(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFont(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFontHeight(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetFontWidth(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetText(IntPtr handle, byte[] a1);

        [DllImport(LibName)]
        internal static extern int IGTextObjectSetTextColor(IntPtr handle, ImGearVectorColorEx value);

        [DllImport(LibName)]
        internal static extern int IGViewportGetBoundary(IntPtr handle, ref IntPtr boundary);

        [DllImport(LibName)]
        internal static extern int IGViewportGetContent(IntPtr handle, ref IntPtr content);

        [DllImport(LibName)]
        internal static extern int IGViewportGetRotation(IntPtr handle, ref IntPtr rotation);

        [DllImport(LibName)]
        internal static extern int IGViewportGetVPMax(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGViewportGetVPMin(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGViewportGetViewMax(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGViewportGetViewMin(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int IGViewportSetBoundary(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetContent(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int IGViewportSetVPMax(IntPtr handle, ref ImGearVectorPoint3D maxPoint);

        [DllImport(LibName)]
        internal static extern int IGViewportSetVPMin(IntPtr handle, ref ImGearVectorPoint3D minPoint);

        [DllImport(LibName)]
        internal static extern int IGViewportSetViewMax(IntPtr handle, ref ImGearVectorPoint3D maxPoint);

        [DllImport(LibName)]
        internal static extern int IGViewportSetViewMin(IntPtr handle, ref ImGearVectorPoint3D minPoint);
    }
}
