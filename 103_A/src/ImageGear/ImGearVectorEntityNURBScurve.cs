using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityNURBScurve class.
		/// </summary>
		public class ImGearVectorEntityNURBScurve : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityNURBScurve(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Gets a verte cont.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorVertexCont GetVertexCont()
			{
				IntPtr vertexCont = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGNurbscurveGetVertexCont(mHandle, ref vertexCont);
				// The container is wrapped around the engine's handle, so changes made through it
				// apply to the curve.
				return (vertexCont == IntPtr.Zero) ? null : new ImGearVectorVertexCont(vertexCont);
			}

			/// <summary>
			/// Gets knots.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorFloatCont GetKnots()
			{
				IntPtr knots = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGNurbscurveGetKnots(mHandle, ref knots);
				return (knots == IntPtr.Zero) ? null : new ImGearVectorFloatCont(knots);
			}

			/// <summary>
			/// Gets or sets step size.
			/// </summary>
			public float Step
			{
				get
				{
					int step = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbscurveGetStep(mHandle, ref step);
					// The stored value is a segment count; 8 reads back as a step of 0.125.
					return 1.0f / step;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGNurbscurveSetStep(mHandle, (int)((1.0f / value) + 0.5));
				}
			}

			/// <summary>
			/// Gets or sets degree.
			/// </summary>
			public int Degree
			{
				get
				{
					int degree = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbscurveGetDegree(mHandle, ref degree);
					// The engine stores the order, which is degree + 1; the setter adds the 1
					// back. A stored 4 reads as degree 3.
					return degree - 1;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGNurbscurveSetDegree(mHandle, value + 1);
				}
			}

			/// <summary>
			/// Gets or sets flags.
			/// </summary>
			public int Flags
			{
				get
				{
					int flags = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbscurveGetFlags(mHandle, ref flags);
					return flags;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGNurbscurveSetFlags(mHandle, value);
				}
			}
		}
	}
}
