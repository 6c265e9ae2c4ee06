using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityBeziercurve class.
		/// </summary>
		public class ImGearVectorEntityBeziercurve : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityBeziercurve(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Gets the count of points.
			/// </summary>
			public int PointCount
			{
				get
				{
					int count = 0;
					int ret = LibUtilsGlobalUndeclared.IGBeziercurveGetPointCount(mHandle, ref count);
					return count;
				}
			}

			/// <summary>
			/// Adds a point.
			/// </summary>
			/// <param name="point"></param>
			public void AddPoint(ImGearVectorPoint3D point)
			{
				int ret = LibUtilsGlobalUndeclared.IGBeziercurveAddPoint(mHandle, ref point);
			}

			/// <summary>
			/// Gets the point at the specified index.
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			public ImGearVectorPoint3D GetPoint(int index)
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				int ret = LibUtilsGlobalUndeclared.IGBeziercurveGetPoint(mHandle, index, ref point);
				return point;
			}

			/// <summary>
			/// Sets the point at the specified index.
			/// </summary>
			/// <param name="index"></param>
			/// <param name="point"></param>
			public void SetPoint(int index, ImGearVectorPoint3D point)
			{
				int ret = LibUtilsGlobalUndeclared.IGBeziercurveSetPoint(mHandle, index, ref point);
			}

			/// <summary>
			/// Gets or sets the step size.
			/// </summary>
			public float Step
			{
				get
				{
					int step = 0;
					int ret = LibUtilsGlobalUndeclared.IGBeziercurveGetStep(mHandle, ref step);
					// The engine stores a segment count, and the property exposes its reciprocal.
					// For example, a stored 10 gives a step of 0.1. A stored 0 gives positive
					// infinity.
					return 1.0f / step;
				}
				set
				{
					// The step is rounded to the nearest count; 0.3 becomes (int)(3.33+0.5) = 3,
					// so reading it back gives 0.333.
					int ret = LibUtilsGlobalUndeclared.IGBeziercurveSetStep(mHandle, (int)((1.0 / value) + 0.5));
				}
			}

			/// <summary>
			/// Gets or sets the degree.
			/// </summary>
			public int Degree
			{
				get
				{
					int degree = 0;
					int ret = LibUtilsGlobalUndeclared.IGBeziercurveGetDegree(mHandle, ref degree);
					return degree;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGBeziercurveSetDegree(mHandle, value);
				}
			}

			/// <summary>
			/// Gets or sets the flags.
			/// </summary>
			public int Flags
			{
				get
				{
					int flags = 0;
					int ret = LibUtilsGlobalUndeclared.IGBeziercurveGetFlags(mHandle, ref flags);
					return flags;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGBeziercurveSetFlags(mHandle, value);
				}
			}
		}
	}
}
