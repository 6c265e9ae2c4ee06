using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntitySolid class.
		/// </summary>
		public class ImGearVectorEntitySolid : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntitySolid(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Gets the point at the specified index.
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			public ImGearVectorPoint3D GetPoint(int index)
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				// The status is ignored, so an invalid index returns the default point.
				int ret = LibUtilsGlobalUndeclared.IGSolidGetPoint(mHandle, index, ref point);
				return point;
			}

			/// <summary>
			/// Sets the point at the specified index.
			/// </summary>
			/// <param name="index"></param>
			/// <param name="point"></param>
			public void SetPoint(int index, ref ImGearVectorPoint3D point)
			{
				// Unlike the other SetPoint methods, this one takes the point by ref, so callers
				// must pass a variable.
				int ret = LibUtilsGlobalUndeclared.IGSolidSetPoint(mHandle, index, ref point);
			}
		}
	}
}
