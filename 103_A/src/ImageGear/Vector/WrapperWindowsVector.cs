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
        internal static extern int add_entitycont_entity(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int add_fltcont_val(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int add_gradient_stop(IntPtr a0, float a1, global::ImageGear.Vector.ImGearVectorColorEx a2);

        [DllImport(LibName)]
        internal static extern int add_rotvect_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int adjust_view(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int clear_fltcont(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int clear_vertexcont(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int copy_entity(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int copy_layer(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int create_hatchline(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int create_vertex(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int del_gradient_stop(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int delete_hatchline(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int get_attenuate_coeff(IntPtr a0, ref float a1, ref float a2, ref float a3);

        [DllImport(LibName)]
        internal static extern int get_block_entitycont(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_block_name(IntPtr a0, byte[] a1, int a2);

        [DllImport(LibName)]
        internal static extern int get_easyline_endpt(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int get_easyline_startpt(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int get_ellipse_radiusX(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_ellipse_radiusY(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_entity_attribflags(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_entity_deleted(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_entity_drawcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int get_entity_fillcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int get_entity_filltypeIndex(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_entity_id(IntPtr a0, byte[] a1, int a2);

        [DllImport(LibName)]
        internal static extern int get_entity_layer(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_entity_linethickness(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_entity_linetypeIndex(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_entity_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_entity_minmax(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorMinMax a1);

        [DllImport(LibName)]
        internal static extern int get_entity_selected(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_entity_type(IntPtr a0, ref global::ImageGear.Vector.ImGearVectEntities a1);

        [DllImport(LibName)]
        internal static extern int get_entitycont_count(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_entitycont_entity(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int get_entitycont_index(IntPtr a0, IntPtr a1, ref int a2);

        [DllImport(LibName)]
        internal static extern int get_filltype_gradient(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_filltype_hatch(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_filltype_pattern(IntPtr a0, ref global::ImageGear.Vector.ImGearVectFillPattern a1);

        [DllImport(LibName)]
        internal static extern int get_fltcont_count(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_fltcont_val(IntPtr a0, int a1, ref float a2);

        [DllImport(LibName)]
        internal static extern int get_font_glyph(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int get_font_glyphcount(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_font_isvector(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_font_typeface(IntPtr a0, byte[] a1, int a2);

        [DllImport(LibName)]
        internal static extern int get_font_weight(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_gradient_gradientType(IntPtr a0, ref global::ImageGear.Vector.ImGearVectGradientType a1);

        [DllImport(LibName)]
        internal static extern int get_gradient_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_gradient_name(IntPtr a0, byte[] a1, int a2);

        [DllImport(LibName)]
        internal static extern int get_gradient_spreadmethod(IntPtr a0, ref global::ImageGear.Vector.ImGearVectGradientSpreadMethod a1);

        [DllImport(LibName)]
        internal static extern int get_gradient_stop(IntPtr a0, int a1, ref float a2);

        [DllImport(LibName)]
        internal static extern int get_gradient_stop_color(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectorColorEx a2);

        [DllImport(LibName)]
        internal static extern int get_gradient_stopcount(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_gradient_vector2(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1, ref global::ImageGear.Vector.ImGearVectorPoint3D a2, ref int a3);

        [DllImport(LibName)]
        internal static extern int get_gradient_vector3(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1, ref global::ImageGear.Vector.ImGearVectorPoint3D a2, ref float a3, ref int a4);

        [DllImport(LibName)]
        internal static extern int get_hatch_line(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int get_hatch_linecount(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_hatchline_angle(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_hatchline_basePoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int get_hatchline_offset(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int get_hatchline_pattern(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_insertion_blockref(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_layer_drawcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int get_layer_fillcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int get_layer_filltypeIndex(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_layer_linethickness(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_layer_linetypeIndex(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_layer_name(IntPtr a0, byte[] a1, int a2);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_ambient(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_cutoff(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_diffuse(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_direction(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_enabled(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_exponent(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_position(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_lightsrc_specular(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_linetype_pattern(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_linetype_patternLength(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_polyex_contours(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_polyex_vertexcont(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_polyline_vertexcont(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_rotvect_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_attrib(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectVertexData a2, ref float a3);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_count(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_hidden(IntPtr a0, int a1, ref int a2);

        [DllImport(LibName)]
        internal static extern int get_vertexcont_value(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectorVertex a2);

        [DllImport(LibName)]
        internal static extern int get_view_ambient(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_view_bkgnd(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColor a1);

        [DllImport(LibName)]
        internal static extern int get_view_content(IntPtr a0, ref IntPtr a1);

        [DllImport(LibName)]
        internal static extern int get_view_cullface(IntPtr a0, out global::ImageGear.Vector.ImGearVectCullFace a1);

        [DllImport(LibName)]
        internal static extern int get_view_focus(IntPtr a0, ref float a1);

        [DllImport(LibName)]
        internal static extern int get_view_lighting(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_view_lightsrc(IntPtr a0, int a1, ref IntPtr a2);

        [DllImport(LibName)]
        internal static extern int get_view_lookpoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int get_view_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int get_view_maxlights(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int get_view_minmax(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorMinMax a1);

        [DllImport(LibName)]
        internal static extern int get_view_name(IntPtr a0, byte[] a1, int a2);

        [DllImport(LibName)]
        internal static extern int get_view_showhidden(IntPtr a0, ref int a1);

        [DllImport(LibName)]
        internal static extern int init_vertexcont(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int ins_fltcont_val(IntPtr a0, int a1, float a2);

        [DllImport(LibName)]
        internal static extern int move_entity(IntPtr a0, float a1, float a2, float a3, int a4);

        [DllImport(LibName)]
        internal static extern int move_view(IntPtr a0, float a1, float a2, float a3);

        [DllImport(LibName)]
        internal static extern int project_view(IntPtr a0, float[] a1, int a2, int[] a3);

        [DllImport(LibName)]
        internal static extern int put_block_name(IntPtr a0, string a1);

        [DllImport(LibName)]
        internal static extern int put_easyline_endpt(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int put_easyline_startpt(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int put_ellipse_radiusX(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int put_ellipse_radiusY(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int put_entity_drawcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int put_entity_fillcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int put_entity_filltypeIndex(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int put_entity_id(IntPtr a0, string a1);

        [DllImport(LibName)]
        internal static extern int put_entity_layer(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int put_entity_linethickness(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int put_entity_linetypeIndex(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int put_entity_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int put_fltcont_val(IntPtr a0, int a1, float a2);

        [DllImport(LibName)]
        internal static extern int put_font_glyphcount(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int put_gradient_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int put_gradient_spreadmethod(IntPtr a0, global::ImageGear.Vector.ImGearVectGradientSpreadMethod a1);

        [DllImport(LibName)]
        internal static extern int put_gradient_stop_color(IntPtr a0, int a1, global::ImageGear.Vector.ImGearVectorColorEx a2);

        [DllImport(LibName)]
        internal static extern int put_gradient_stop_offset(IntPtr a0, int a1, float a2);

        [DllImport(LibName)]
        internal static extern int put_gradient_vector2(IntPtr a0, global::ImageGear.Vector.ImGearVectorPoint3D a1, global::ImageGear.Vector.ImGearVectorPoint3D a2, int a3);

        [DllImport(LibName)]
        internal static extern int put_gradient_vector3(IntPtr a0, global::ImageGear.Vector.ImGearVectorPoint3D a1, global::ImageGear.Vector.ImGearVectorPoint3D a2, float a3, int a4);

        [DllImport(LibName)]
        internal static extern int put_hatchline_angle(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int put_hatchline_basePoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int put_hatchline_offset(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint2D a1);

        [DllImport(LibName)]
        internal static extern int put_insertion_blockref(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int put_layer_drawcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int put_layer_fillcolor(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorColorEx a1);

        [DllImport(LibName)]
        internal static extern int put_layer_filltypeIndex(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int put_layer_linethickness(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int put_layer_linetypeIndex(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int put_layer_name(IntPtr a0, string a1);

        [DllImport(LibName)]
        internal static extern int put_polyex_contours(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int put_rotvect_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int put_view_content(IntPtr a0, IntPtr a1);

        [DllImport(LibName)]
        internal static extern int put_view_lookpoint(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorPoint3D a1);

        [DllImport(LibName)]
        internal static extern int rem_entitycont_entity(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int rem_fltcont_val(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int remove_entity_attrib(IntPtr a0, global::ImageGear.Vector.ImGearVectAttrib a1);

        [DllImport(LibName)]
        internal static extern int rotate_entity(IntPtr a0, float a1, float a2, float a3, float a4, int a5);

        [DllImport(LibName)]
        internal static extern int rotate_rotvect(IntPtr a0, float a1, float a2, float a3, float a4);

        [DllImport(LibName)]
        internal static extern int rotate_view(IntPtr a0, float a1, float a2, float a3, float a4, int a5);

        [DllImport(LibName)]
        internal static extern int scale_entity(IntPtr a0, float a1, float a2, float a3, int a4);

        [DllImport(LibName)]
        internal static extern int scale_view(IntPtr a0, float a1, float a2, float a3);

        [DllImport(LibName)]
        internal static extern int set_attenuate_coeff(IntPtr a0, float a1, float a2, float a3);

        [DllImport(LibName)]
        internal static extern int set_entity_deleted(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int set_entity_dirty(IntPtr a0);

        [DllImport(LibName)]
        internal static extern int set_entity_selected(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_ambient(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_cutoff(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_diffuse(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_direction(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_enabled(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_exponent(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_position(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int set_lightsrc_specular(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int set_vertexcont_attrib(IntPtr a0, int a1, global::ImageGear.Vector.ImGearVectVertexData a2, float a3);

        [DllImport(LibName)]
        internal static extern int set_vertexcont_hidden(IntPtr a0, int a1, int a2);

        [DllImport(LibName)]
        internal static extern int set_vertexcont_value(IntPtr a0, int a1, ref global::ImageGear.Vector.ImGearVectorVertex a2);

        [DllImport(LibName)]
        internal static extern int set_view_ambient(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int set_view_bkgnd(IntPtr a0, global::ImageGear.Vector.ImGearVectorColor a1);

        [DllImport(LibName)]
        internal static extern int set_view_cullface(IntPtr a0, global::ImageGear.Vector.ImGearVectCullFace a1);

        [DllImport(LibName)]
        internal static extern int set_view_focus(IntPtr a0, float a1);

        [DllImport(LibName)]
        internal static extern int set_view_lighting(IntPtr a0, int a1);

        [DllImport(LibName)]
        internal static extern int set_view_matrix(IntPtr a0, float[] a1);

        [DllImport(LibName)]
        internal static extern int set_view_minmax(IntPtr a0, ref global::ImageGear.Vector.ImGearVectorMinMax a1);

        [DllImport(LibName)]
        internal static extern int set_view_name(IntPtr a0, byte[] a1);

        [DllImport(LibName)]
        internal static extern int set_view_showhidden(IntPtr a0, int a1);

    }

    internal struct VKP { }
}
