using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityGeometry class.
		/// </summary>
		public class ImGearVectorEntityGeometry : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityGeometry(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Initialize this geometry entity with the specified values.
			/// </summary>
			/// <param name="geometryType"></param>
			/// <param name="pointCount"></param>
			/// <param name="colorAlignment"></param>
			/// <param name="useNormals"></param>
			/// <param name="useColors"></param>
			public void Init(ImGearVectGeometryType geometryType, int pointCount, int colorAlignment, bool useNormals, bool useColors)
			{
				// The engine takes -1 for true and 0 for false, and the getters below read any
				// nonzero value as true.
				int ret = LibUtilsGlobalUndeclared.IGGeometryInit(mHandle, geometryType, pointCount, colorAlignment, (useNormals ? -1 : 0), (useColors ? -1 : 0));
			}

			/// <summary>
			/// Gets the type of geometry, such as triangles or quads.
			/// </summary>
			public ImGearVectGeometryType GeometryType
			{
				get
				{
					// TRIANGLES is only the fallback if the engine does not write the type.
					ImGearVectGeometryType type = ImGearVectGeometryType.TRIANGLES;
					int ret = LibUtilsGlobalUndeclared.IGGeometryGetType(mHandle, ref type);
					return type;
				}
			}

			/// <summary>
			/// Gets the number of points in this geometry.
			/// </summary>
			public int PointCount
			{
				get
				{
					int count = 0;
					int ret = LibUtilsGlobalUndeclared.IGGeometryGetPointCount(mHandle, ref count);
					return count;
				}
			}

			/// <summary>
			/// Gets a value that indicates how many points make up a single color (normal) of this ImGearVectorEntityGeometry object.
			/// </summary>
			public int ColorAlign
			{
				get
				{
					int align = 0;
					// This is the number of points that share one color or normal entry.
					int ret = LibUtilsGlobalUndeclared.IGGeometryGetColorAlign(mHandle, ref align);
					return align;
				}
			}

			/// <summary>
			/// Gets a value indicating if this ImGearVectorEntityGeometry object uses normals.
			/// </summary>
			public bool UseNormals
			{
				get
				{
					int use = 0;
					int ret = LibUtilsGlobalUndeclared.IGGeometryGetUseNormals(mHandle, ref use);
					return (use == 0) ? false : true;
				}
			}

			/// <summary>
			/// Gets value indicating if this ImGearVectorEntityGeometry object uses colors.
			/// </summary>
			public bool UseColors
			{
				get
				{
					int use = 0;
					int ret = LibUtilsGlobalUndeclared.IGGeometryGetUseColors(mHandle, ref use);
					return (use == 0) ? false : true;
				}
			}

			/// <summary>
			/// Gets the points.
			/// </summary>
			/// <param name="points">array to contain the points</param>
			/// <param name="start">the index of the first point to get</param>
			/// <param name="end">the index of the last point to get</param>
			public void GetPoints(float[] points, int start, int end)
			{
				// The caller sizes the array for points start through end. The engine writes into
				// it directly, and its length is not checked here.
				int ret = LibUtilsGlobalUndeclared.IGGeometryGetPoints(mHandle, points, start, end);
			}

			/// <summary>
			/// Sets points.
			/// </summary>
			/// <param name="points">array of points to set</param>
			/// <param name="start">the index of the first point to set</param>
			/// <param name="end">the index of the last point to set</param>
			public void SetPoints(float[] points, int start, int end)
			{
				// The array is passed to the engine without a length, so it has to cover the
				// start..end range.
				int ret = LibUtilsGlobalUndeclared.IGGeometrySetPoints(mHandle, points, start, end);
			}

			/// <summary>
			/// Gets normals.
			/// </summary>
			/// <param name="normals">array to contain the normals</param>
			/// <param name="start">the index of the first normal to get</param>
			/// <param name="end">the index of the last normal to get</param>
			public void GetNormals(float[] normals, int start, int end)
			{
				int ret = LibUtilsGlobalUndeclared.IGGeometryGetNormals(mHandle, normals, start, end);
			}

			/// <summary>
			/// Sets normals.
			/// </summary>
			/// <param name="normals">array of normals to set</param>
			/// <param name="start">the index of the first normal to set</param>
			/// <param name="end">the index of the last normal to set</param>
			public void SetNormals(float[] normals, int start, int end)
			{
				int ret = LibUtilsGlobalUndeclared.IGGeometrySetNormals(mHandle, normals, start, end);
			}

			/// <summary>
			/// Gets colors.
			/// </summary>
			/// <param name="colors">array to contain the colors</param>
			/// <param name="start">the index of the first color to get</param>
			/// <param name="end">the index of the last color to get</param>
			public void GetColors(byte[] colors, int start, int end)
			{
				// The colors are raw bytes; the buffer size depends on the range and on
				// ColorAlign.
				int ret = LibUtilsGlobalUndeclared.IGGeometryGetColors(mHandle, colors, start, end);
			}

			/// <summary>
			/// Sets colors.
			/// </summary>
			/// <param name="colors">array of colors to set</param>
			/// <param name="start">the index of the first color to set</param>
			/// <param name="end">the index of the last color to set</param>
			public void SetColors(byte[] colors, int start, int end)
			{
				int ret = LibUtilsGlobalUndeclared.IGGeometrySetColors(mHandle, colors, start, end);
			}
		}
    }
}
