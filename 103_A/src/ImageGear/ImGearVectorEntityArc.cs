using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityArc class.
		/// </summary>
		public class ImGearVectorEntityArc : ImGearVectorEntity
		{
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="arcHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityArc(IntPtr arcHandle)
				: base(arcHandle)
			{
			}

			/// <summary>
			/// Gets or sets X radius.
			/// </summary>
			public float RadiusX
			{
				get
				{
					// The engine's status code is not checked, so a failed read returns this
					// initial 0.
					float radiusX = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGArcGetRadiusX(mHandle, ref radiusX);
					return radiusX;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGArcSetRadiusX(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets Y radius.
			/// </summary>
			public float RadiusY
			{
				get
				{
					float radiusY = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGArcGetRadiusY(mHandle, ref radiusY);
					return radiusY;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGArcSetRadiusY(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets the start angle.
			/// </summary>
			public float StartAngle
			{
				get
				{
					float startAngle = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGArcGetStartAngle(mHandle, ref startAngle);
					return startAngle;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGArcSetStartAngle(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets the end angle.
			/// </summary>
			public float EndAngle
			{
				get
				{
					float endAngle = 0.0f;
					int ret = LibUtilsGlobalUndeclared.IGArcGetEndAngle(mHandle, ref endAngle);
					return endAngle;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGArcSetEndAngle(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets a flag indicates clockwise or not.
			/// </summary>
			public bool Clockwise
			{
				get
				{
					int clockwise = 0;
					int ret = LibUtilsGlobalUndeclared.IGArcGetClockwise(mHandle, ref clockwise);
					return clockwise == 0 ? false : true;
				}
				set
				{
					// The engine takes -1 for true and 0 for false; the getter treats any nonzero
					// value as true.
					int cw = value ? -1 : 0;
					int ret = LibUtilsGlobalUndeclared.IGArcSetClockwise(mHandle, cw);
				}
			}

			/// <summary>
			/// Gets or sets the close type.
			/// </summary>
			public ImGearVectArcCloseType CloseType
			{
				get
				{
					// NONE is only the fallback returned if the engine does not write the value.
					ImGearVectArcCloseType type = ImGearVectArcCloseType.NONE;
					int ret = LibUtilsGlobalUndeclared.IGArcGetCloseType(mHandle, ref type);
					return type;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGArcSetCloseType(mHandle, value);
				}
			}
		}
	}
}
