using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityEasysurface class.
		/// </summary>
		public class ImGearVectorEntityEasysurface : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityEasysurface(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Initialize this entity.
			/// </summary>
			/// <param name="dimensionM"></param>
			/// <param name="dimensionN"></param>
			public void Init(int dimensionM, int dimensionN)
			{
				// Init must come before GetPoint and SetPoint; the indices are expected to lie
				// within the M and N dimensions given here.
				int ret = LibUtilsGlobalUndeclared.IGEasysurfaceInit(mHandle, dimensionM, dimensionN);
			}

			/// <summary>
			/// Gets the M dimension.
			/// </summary>
			public int MDimension
			{
				get
				{
					int dimensionM = 0;
					int ret = LibUtilsGlobalUndeclared.IGEasysurfaceGetMDim(mHandle, ref dimensionM);
					return dimensionM;
				}
			}

			/// <summary>
			/// Gets the N dimension.
			/// </summary>
			public int NDimension
			{
				get
				{
					int dimensionN = 0;
					int ret = LibUtilsGlobalUndeclared.IGEasysurfaceGetNDim(mHandle, ref dimensionN);
					return dimensionN;
				}
			}

			/// <summary>
			/// Gets the point at the specified indicies.
			/// </summary>
			/// <param name="indexM"></param>
			/// <param name="indexN"></param>
			/// <returns></returns>
			public ImGearVectorPoint3D GetPoint(int indexM, int indexN)
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				// The status is ignored, so an out-of-range index returns the default point.
				int ret = LibUtilsGlobalUndeclared.IGEasysurfaceGetPoint(mHandle, indexM, indexN, ref point);
				return point;
			}

			/// <summary>
			/// Sets a point at the specified indicies.
			/// </summary>
			/// <param name="indexM"></param>
			/// <param name="indexN"></param>
			/// <param name="point"></param>
			public void SetPoint(int indexM, int indexN, ImGearVectorPoint3D point)
			{
				int ret = LibUtilsGlobalUndeclared.IGEasysurfaceSetPoint(mHandle, indexM, indexN, ref point);
			}

			/// <summary>
			/// Gets or sets the flags.
			/// </summary>
			public int Flags
			{
				get
				{
					int flags = 0;
					int ret = LibUtilsGlobalUndeclared.IGEasysurfaceGetFlags(mHandle, ref flags);
					return flags;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGEasysurfaceSetFlags(mHandle, value);
				}
			}
		}
	}
}
