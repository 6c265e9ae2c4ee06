using System;
using System.Runtime.InteropServices;

namespace ImageGear.Vector
{
    /// <summary>
    /// Bindings of the native vector kernel: the store of a drawing's entities, layers, views and
    /// attributes that the object model's classes read and write through their handles. Written from
    /// their callers, with only the entry points they call.
    /// </summary>
    internal static class WrapperWindowsVector
    {
        internal const string LibName = "igvectkernel.dll";

        [DllImport(LibName)]
        internal static extern int add_entitycont_entity(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int add_fltcont_val(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int add_gradient_stop(IntPtr handle, float offset, ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int add_rotvect_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int adjust_view(IntPtr handle);

        [DllImport(LibName)]
        internal static extern int clear_fltcont(IntPtr handle);

        [DllImport(LibName)]
        internal static extern int clear_vertexcont(IntPtr handle);

        [DllImport(LibName)]
        internal static extern int copy_entity(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int copy_layer(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int create_hatchline(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int create_vertex(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int del_gradient_stop(IntPtr handle, int index);

        [DllImport(LibName)]
        internal static extern int delete_hatchline(IntPtr handle, int index);

        [DllImport(LibName)]
        internal static extern int get_attenuate_coeff(IntPtr handle, ref float constantFactor, ref float linearFactor, ref float quadraticFactor);

        [DllImport(LibName)]
        internal static extern int get_block_entitycont(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_block_name(IntPtr handle, byte[] name, int a2);

        [DllImport(LibName)]
        internal static extern int get_easyline_endpt(IntPtr handle, ref ImGearVectorPoint3D ret);

        [DllImport(LibName)]
        internal static extern int get_easyline_startpt(IntPtr handle, ref ImGearVectorPoint3D ret);

        [DllImport(LibName)]
        internal static extern int get_ellipse_radiusX(IntPtr handle, ref float radius);

        [DllImport(LibName)]
        internal static extern int get_ellipse_radiusY(IntPtr handle, ref float radius);

        [DllImport(LibName)]
        internal static extern int get_entity_attribflags(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_entity_deleted(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_entity_drawcolor(IntPtr handle, ref ImGearVectorColorEx retval);

        [DllImport(LibName)]
        internal static extern int get_entity_fillcolor(IntPtr handle, ref ImGearVectorColorEx retval);

        [DllImport(LibName)]
        internal static extern int get_entity_filltypeIndex(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_entity_id(IntPtr handle, byte[] entityID, int a2);

        [DllImport(LibName)]
        internal static extern int get_entity_layer(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_entity_linethickness(IntPtr handle, ref float retval);

        [DllImport(LibName)]
        internal static extern int get_entity_linetypeIndex(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_entity_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int get_entity_minmax(IntPtr handle, ref ImGearVectorMinMax ret);

        [DllImport(LibName)]
        internal static extern int get_entity_selected(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_entity_type(IntPtr handle, ref ImGearVectEntities retval);

        [DllImport(LibName)]
        internal static extern int get_entitycont_count(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_entitycont_entity(IntPtr handle, int index, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_entitycont_index(IntPtr handle, IntPtr a1, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_filltype_gradient(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_filltype_hatch(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_filltype_pattern(IntPtr handle, ref ImGearVectFillPattern retval);

        [DllImport(LibName)]
        internal static extern int get_fltcont_count(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_fltcont_val(IntPtr handle, int position, ref float ret);

        [DllImport(LibName)]
        internal static extern int get_font_glyph(IntPtr handle, int index, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_font_glyphcount(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_font_isvector(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_font_typeface(IntPtr handle, byte[] typeface, int a2);

        [DllImport(LibName)]
        internal static extern int get_font_weight(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_gradient_gradientType(IntPtr retval, ref ImGearVectGradientType type);

        [DllImport(LibName)]
        internal static extern int get_gradient_matrix(IntPtr handle, float[] colorMatrix);

        [DllImport(LibName)]
        internal static extern int get_gradient_name(IntPtr handle, byte[] gradName, int a2);

        [DllImport(LibName)]
        internal static extern int get_gradient_spreadmethod(IntPtr handle, ref ImGearVectGradientSpreadMethod spreadMethod);

        [DllImport(LibName)]
        internal static extern int get_gradient_stop(IntPtr handle, int index, ref float retval);

        [DllImport(LibName)]
        internal static extern int get_gradient_stop_color(IntPtr handle, int index, ref ImGearVectorColorEx retval);

        [DllImport(LibName)]
        internal static extern int get_gradient_stopcount(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_gradient_vector2(IntPtr handle, ref ImGearVectorPoint3D gradientStart, ref ImGearVectorPoint3D gradientEnd, ref int abs);

        [DllImport(LibName)]
        internal static extern int get_gradient_vector3(IntPtr handle, ref ImGearVectorPoint3D innerPoint, ref ImGearVectorPoint3D outerCenter, ref float outerRadius, ref int abs);

        [DllImport(LibName)]
        internal static extern int get_hatch_line(IntPtr handle, int index, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_hatch_linecount(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_hatchline_angle(IntPtr handle, ref float ret);

        [DllImport(LibName)]
        internal static extern int get_hatchline_basePoint(IntPtr handle, ref ImGearVectorPoint2D ret);

        [DllImport(LibName)]
        internal static extern int get_hatchline_offset(IntPtr handle, ref ImGearVectorPoint2D ret);

        [DllImport(LibName)]
        internal static extern int get_hatchline_pattern(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_insertion_blockref(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_layer_drawcolor(IntPtr handle, ref ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int get_layer_fillcolor(IntPtr handle, ref ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int get_layer_filltypeIndex(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_layer_linethickness(IntPtr handle, ref float retval);

        [DllImport(LibName)]
        internal static extern int get_layer_linetypeIndex(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_layer_name(IntPtr handle, byte[] layerName, int a2);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_ambient(IntPtr handle, float[] dir);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_cutoff(IntPtr handle, ref float retval);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_diffuse(IntPtr handle, float[] dir);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_direction(IntPtr handle, float[] dir);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_enabled(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_exponent(IntPtr handle, ref float retval);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_position(IntPtr handle, float[] pos);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_specular(IntPtr handle, float[] dir);

        [DllImport(LibName)]
        internal static extern int get_linetype_pattern(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_linetype_patternLength(IntPtr handle, ref float retval);

        [DllImport(LibName)]
        internal static extern int get_polyex_contours(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_polyex_vertexcont(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_polyline_vertexcont(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_rotvect_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_attrib(IntPtr handle, int index, ref ImGearVectVertexData attributeType, ref float attributeValue);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_count(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_hidden(IntPtr handle, int index, ref int ret);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_value(IntPtr handle, int index, ref ImGearVectorVertex vertexValue);

        [DllImport(LibName)]
        internal static extern int get_view_ambient(IntPtr handle, float[] color);

        [DllImport(LibName)]
        internal static extern int get_view_bkgnd(IntPtr handle, ref ImGearVectorColor backgroundColor);

        [DllImport(LibName)]
        internal static extern int get_view_content(IntPtr handle, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_view_cullface(IntPtr handle, out ImGearVectCullFace retFace);

        [DllImport(LibName)]
        internal static extern int get_view_focus(IntPtr handle, ref float retval);

        [DllImport(LibName)]
        internal static extern int get_view_lighting(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_view_lightsrc(IntPtr handle, int index, ref IntPtr retval);

        [DllImport(LibName)]
        internal static extern int get_view_lookpoint(IntPtr handle, ref ImGearVectorPoint3D lookPoint);

        [DllImport(LibName)]
        internal static extern int get_view_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int get_view_maxlights(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int get_view_minmax(IntPtr handle, ref ImGearVectorMinMax bounds);

        [DllImport(LibName)]
        internal static extern int get_view_name(IntPtr handle, byte[] viewName, int a2);

        [DllImport(LibName)]
        internal static extern int get_view_showhidden(IntPtr handle, ref int retval);

        [DllImport(LibName)]
        internal static extern int init_vertexcont(IntPtr handle, int vertexCount);

        [DllImport(LibName)]
        internal static extern int ins_fltcont_val(IntPtr handle, int position, float value);

        [DllImport(LibName)]
        internal static extern int move_entity(IntPtr handle, float offsetX, float offsetY, float offsetZ, int a4);

        [DllImport(LibName)]
        internal static extern int move_view(IntPtr handle, float offsetX, float offsetY, float offsetZ);

        [DllImport(LibName)]
        internal static extern int project_view(IntPtr handle, float[] inPnts, int a2, int[] outPnts);

        [DllImport(LibName)]
        internal static extern int put_block_name(IntPtr handle, string value);

        [DllImport(LibName)]
        internal static extern int put_easyline_endpt(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int put_easyline_startpt(IntPtr handle, ref ImGearVectorPoint3D point);

        [DllImport(LibName)]
        internal static extern int put_ellipse_radiusX(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int put_ellipse_radiusY(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int put_entity_drawcolor(IntPtr handle, ref ImGearVectorColorEx value);

        [DllImport(LibName)]
        internal static extern int put_entity_fillcolor(IntPtr handle, ref ImGearVectorColorEx value);

        [DllImport(LibName)]
        internal static extern int put_entity_filltypeIndex(IntPtr handle, int index);

        [DllImport(LibName)]
        internal static extern int put_entity_id(IntPtr handle, string value);

        [DllImport(LibName)]
        internal static extern int put_entity_layer(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int put_entity_linethickness(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int put_entity_linetypeIndex(IntPtr handle, int index);

        [DllImport(LibName)]
        internal static extern int put_entity_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int put_fltcont_val(IntPtr handle, int position, float value);

        [DllImport(LibName)]
        internal static extern int put_font_glyphcount(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int put_gradient_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int put_gradient_spreadmethod(IntPtr handle, ImGearVectGradientSpreadMethod value);

        [DllImport(LibName)]
        internal static extern int put_gradient_stop_color(IntPtr handle, int index, ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int put_gradient_stop_offset(IntPtr handle, int index, float offset);

        [DllImport(LibName)]
        internal static extern int put_gradient_vector2(IntPtr handle, ImGearVectorPoint3D gradientStart, ImGearVectorPoint3D gradientEnd, int abs);

        [DllImport(LibName)]
        internal static extern int put_gradient_vector3(IntPtr handle, ImGearVectorPoint3D innerPoint, ImGearVectorPoint3D outerCenter, float outerRadius, int abs);

        [DllImport(LibName)]
        internal static extern int put_hatchline_angle(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int put_hatchline_basePoint(IntPtr handle, ref ImGearVectorPoint2D value);

        [DllImport(LibName)]
        internal static extern int put_hatchline_offset(IntPtr handle, ref ImGearVectorPoint2D value);

        [DllImport(LibName)]
        internal static extern int put_insertion_blockref(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int put_layer_drawcolor(IntPtr handle, ref ImGearVectorColorEx color);

        [DllImport(LibName)]
        internal static extern int put_layer_fillcolor(IntPtr handle, ref ImGearVectorColorEx value);

        [DllImport(LibName)]
        internal static extern int put_layer_filltypeIndex(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int put_layer_linethickness(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int put_layer_linetypeIndex(IntPtr handle, int value);

        [DllImport(LibName)]
        internal static extern int put_layer_name(IntPtr handle, string value);

        [DllImport(LibName)]
        internal static extern int put_polyex_contours(IntPtr handle, int contour);

        [DllImport(LibName)]
        internal static extern int put_rotvect_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int put_view_content(IntPtr handle, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int put_view_lookpoint(IntPtr handle, ref ImGearVectorPoint3D value);

        [DllImport(LibName)]
        internal static extern int rem_entitycont_entity(IntPtr handle, int index);

        [DllImport(LibName)]
        internal static extern int rem_fltcont_val(IntPtr handle, int position);

        [DllImport(LibName)]
        internal static extern int remove_entity_attrib(IntPtr handle, ImGearVectAttrib attributeType);

        [DllImport(LibName)]
        internal static extern int rotate_entity(IntPtr handle, float angle, float vectorX, float vectorY, float vectorZ, int a5);

        [DllImport(LibName)]
        internal static extern int rotate_rotvect(IntPtr handle, float angle, float vectorX, float vectorY, float vectorZ);

        [DllImport(LibName)]
        internal static extern int rotate_view(IntPtr handle, float angle, float vectorX, float vectorY, float vectorZ, int a5);

        [DllImport(LibName)]
        internal static extern int scale_entity(IntPtr handle, float scaleX, float scaleY, float scaleZ, int a4);

        [DllImport(LibName)]
        internal static extern int scale_view(IntPtr handle, float scaleX, float scaleY, float scaleZ);

        [DllImport(LibName)]
        internal static extern int set_attenuate_coeff(IntPtr handle, float constantFactor, float linearFactor, float quadraticFactor);

        [DllImport(LibName)]
        internal static extern int set_entity_deleted(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int set_entity_dirty(IntPtr handle);

        [DllImport(LibName)]
        internal static extern int set_entity_selected(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_ambient(IntPtr handle, float[] value);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_cutoff(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_diffuse(IntPtr handle, float[] value);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_direction(IntPtr handle, float[] value);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_enabled(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_exponent(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_position(IntPtr handle, float[] value);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_specular(IntPtr handle, float[] value);

        [DllImport(LibName)]
        internal static extern int set_vertexcont_attrib(IntPtr handle, int index, ImGearVectVertexData attributeType, float attributeValue);

        [DllImport(LibName)]
        internal static extern int set_vertexcont_hidden(IntPtr handle, int index, int a2);

        [DllImport(LibName)]
        internal static extern int set_vertexcont_value(IntPtr handle, int index, ref ImGearVectorVertex vertexValue);

        [DllImport(LibName)]
        internal static extern int set_view_ambient(IntPtr handle, float[] value);

        [DllImport(LibName)]
        internal static extern int set_view_bkgnd(IntPtr handle, ImGearVectorColor backgroundColor);

        [DllImport(LibName)]
        internal static extern int set_view_cullface(IntPtr handle, ImGearVectCullFace value);

        [DllImport(LibName)]
        internal static extern int set_view_focus(IntPtr handle, float value);

        [DllImport(LibName)]
        internal static extern int set_view_lighting(IntPtr handle, int a1);

        [DllImport(LibName)]
        internal static extern int set_view_matrix(IntPtr handle, float[] matrix);

        [DllImport(LibName)]
        internal static extern int set_view_minmax(IntPtr handle, ref ImGearVectorMinMax bounds);

        [DllImport(LibName)]
        internal static extern int set_view_name(IntPtr handle, byte[] viewNameByteArray);

        [DllImport(LibName)]
        internal static extern int set_view_showhidden(IntPtr handle, int a1);
    }
}
