using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityFigure class.
		/// </summary>
		public class ImGearVectorEntityFigure: ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityFigure(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Gets the region count.
			/// </summary>
			public int RegionCount
			{
				get
				{
					int count = 0;
					int ret = LibUtilsGlobalUndeclared.IGFigureGetRegionCount(mHandle, ref count);
					return count;
				}
			}

			/// <summary>
			/// Sets current region.
			/// </summary>
			/// <param name="region"></param>
			public void SetRegion(int region)
			{
				// The region index is kept inside the engine and is not checked against
				// RegionCount here.
				int ret = LibUtilsGlobalUndeclared.IGFigureSetRegion(mHandle, region);
			}

			/// <summary>
			/// Gets the entity cont.
			/// </summary>
			public ImGearVectorEntityCont GetEntityCont()
			{
				IntPtr entityCont = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGFigureGetEntityCont(mHandle, ref entityCont);
				// A zero handle means the figure has no entity container, and null is returned.
				return (entityCont == IntPtr.Zero) ? null : new ImGearVectorEntityCont(entityCont);
			}
		}
	}
}
