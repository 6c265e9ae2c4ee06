using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityRaster class.
		/// </summary>
		public class ImGearVectorEntityRaster : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityRaster(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Initializes this entity.
			/// </summary>
			/// <param name="width"></param>
			/// <param name="height"></param>
			public void Init(int width, int height)
			{
				// Init defines the size that GetData uses to allocate its buffer.
				int ret = LibUtilsGlobalUndeclared.IGRasterInit(mHandle, width, height);
			}

			/// <summary>
			/// Gets the width.
			/// </summary>
			public int Width
			{
				get
				{
					int width = 0;
					int ret = LibUtilsGlobalUndeclared.IGRasterGetWidth(mHandle, ref width);
					return width;
				}
			}

			/// <summary>
			/// Gets the height.
			/// </summary>
			public int Height
			{
				get
				{
					int height = 0;
					int ret = LibUtilsGlobalUndeclared.IGRasterGetHeight(mHandle, ref height);
					return height;
				}
			}

			/// <summary>
			/// Gets the left top point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetLeftTop()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				// The four corner points can be set independently, so nothing here keeps them
				// rectangular.
				int ret = LibUtilsGlobalUndeclared.IGRasterGetLeftTop(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets the left top point.
			/// </summary>
			/// <param name="value"></param>
			public void SetLeftTop(ImGearVectorPoint3D value)
			{
				LibUtilsGlobalUndeclared.IGRasterSetLeftTop(mHandle, ref value);
			}

			/// <summary>
			/// Gets the right top point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetRightTop()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				int ret = LibUtilsGlobalUndeclared.IGRasterGetRightTop(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets the right top point.
			/// </summary>
			/// <param name="value"></param>
			public void SetRightTop(ImGearVectorPoint3D value)
			{
				LibUtilsGlobalUndeclared.IGRasterSetRightTop(mHandle, ref value);
			}

			/// <summary>
			/// Gets the left bottom point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetLeftBottom()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				int ret = LibUtilsGlobalUndeclared.IGRasterGetLeftBottom(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets the left bottom point.
			/// </summary>
			/// <param name="value"></param>
			public void SetLeftBottom(ImGearVectorPoint3D value)
			{
				LibUtilsGlobalUndeclared.IGRasterSetLeftBottom(mHandle, ref value);
			}

			/// <summary>
			/// Gets the right bottom point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetRightBottom()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				int ret = LibUtilsGlobalUndeclared.IGRasterGetRightBottom(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets the right bottom point.
			/// </summary>
			/// <param name="value"></param>
			public void SetRightBottom(ImGearVectorPoint3D value)
			{
				int ret = LibUtilsGlobalUndeclared.IGRasterSetRightBottom(mHandle, ref value);
			}

			/// <summary>
			/// Gets the data, raster pixels, of this entity.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorColor[] GetData()
			{
				// The buffer holds Width*Height colors, read with two separate engine calls. The
				// engine fills the whole array, so Init must have been called first; a 0x0 raster
				// gives an empty array.
				ImGearVectorColor[] data = new ImGearVectorColor[Width*Height];
				int ret = LibUtilsGlobalUndeclared.IGRasterGetData(mHandle, data);
				return data;
			}

			/// <summary>
			/// Sets the data, raster pixels, of this entity.
			/// </summary>
			/// <param name="value"></param>
			public void SetData(ImGearVectorColor[] value)
			{
				// The array length is not checked against Width*Height before it is passed to the
				// engine.
				int ret = LibUtilsGlobalUndeclared.IGRasterSetData(mHandle, value);
			}
		}
	}
}
