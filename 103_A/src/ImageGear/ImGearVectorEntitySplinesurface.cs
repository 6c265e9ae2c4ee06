using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntitySplinesurface class.
		/// </summary>
		public abstract class ImGearVectorEntitySplinesurface : ImGearVectorEntity
        {
			/// <summary>
			/// Gets the M dimension.
			/// </summary>
			public abstract int MDimension
			{
				get;
			}

			/// <summary>
			/// Gets the N dimension.
			/// </summary>
			public abstract int NDimension
			{
				get;
			}

			/// <summary>
			/// Gets the M degree.
			/// </summary>
			public abstract int MDegree
			{
				get;
			}

			/// <summary>
			/// Gets the N degree.
			/// </summary>
			public abstract int NDegree
			{
				get;
			}

			/// <summary>
			/// Gets or sets the M step.
			/// </summary>
			public abstract float MStep
			{
				get;
				set;
			}

			/// <summary>
			/// Gets or sets the N step.
			/// </summary>
			public abstract float NStep
			{
				get;
				set;
			}

			/// <summary>
			/// Gets or sets the flags.
			/// </summary>
			public abstract int Flags
			{
				get;
				set;
			}

			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntitySplinesurface(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Initialize the surface.
			/// </summary>
			/// <param name="dimensionM"></param>
			/// <param name="dimensionN"></param>
			/// <param name="degreeM"></param>
			/// <param name="degreeN"></param>
			public abstract void Init(int dimensionM, int dimensionN, int degreeM, int degreeN);
		}

		/// <summary>
		/// ImGearVectorEntityBeziersurface class.
		/// </summary>
		public class ImGearVectorEntityBeziersurface : ImGearVectorEntitySplinesurface
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityBeziersurface(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Initialize the surface.
			/// </summary>
			/// <param name="dimensionM"></param>
			/// <param name="dimensionN"></param>
			/// <param name="degreeM"></param>
			/// <param name="degreeN"></param>
			public override void Init(int dimensionM, int dimensionN, int degreeM, int degreeN)
			{
				// The degrees are passed through unchanged, in contrast to the NURBS surface,
				// which adds 1 to each.
				int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceInit(mHandle, dimensionM, dimensionN, degreeM, degreeN);
			}

			/// <summary>
			/// Gets the M dimension.
			/// </summary>
			public override int MDimension
			{
				get
				{
					int dimensionM = 0;
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetMDim(mHandle, ref dimensionM);
					return dimensionM;
				}
			}

			/// <summary>
			/// Gets the N dimension.
			/// </summary>
			public override int NDimension
			{
				get
				{
					int dimensionN = 0;
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetNDim(mHandle, ref dimensionN);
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
				// The status is ignored, so invalid indices return the default point.
				int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetPoint(mHandle, indexM, indexN, ref point);
				return point;
			}

			/// <summary>
			/// Sets the point at the specified indicies.
			/// </summary>
			/// <param name="indexM"></param>
			/// <param name="indexN"></param>
			/// <param name="point"></param>
			public void SetPoint(int indexM, int indexN, ImGearVectorPoint3D point)
			{
				int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceSetPoint(mHandle, indexM, indexN, ref point);
			}

			/// <summary>
			/// Gets the M degree.
			/// </summary>
			public override int MDegree
			{
				get
				{
					int degree = 0;
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetMDegree(mHandle, ref degree);
					return degree;
				}
			}

			/// <summary>
			/// Gets the N degree.
			/// </summary>
			public override int NDegree
			{
				get
				{
					int degree = 0;
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetNDegree(mHandle, ref degree);
					return degree;
				}
			}

			/// <summary>
			/// Gets or sets the M step.
			/// </summary>
			public override float MStep
			{
				get
				{
					int step = 0;
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetMStep(mHandle, ref step);
					// A stored count of 20 reads as a step of 0.05. A count of 0 gives infinity.
					return (float)(1.0 / step);
				}
				set
				{
					// The step is rounded to the nearest count: 0.07 becomes (int)(14.29+0.5) =
					// 14.
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceSetMStep(mHandle, (int)((1.0 / value) + 0.5));
				}
			}

			/// <summary>
			/// Gets or sets the N step.
			/// </summary>
			public override float NStep
			{
				get
				{
					int step = 0;
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetNStep(mHandle, ref step);
					// This uses the same reciprocal mapping as MStep, but along N.
					return (float)(1.0 / step);
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceSetNStep(mHandle, (int)((1.0 / value) + 0.5));
				}
			}

			/// <summary>
			/// Gets or sets the flags.
			/// </summary>
			public override int Flags
			{
				get
				{
					int flags = 0;
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceGetFlags(mHandle, ref flags);
					return flags;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGBezierSurfaceSetFlags(mHandle, value);
				}
			}
		}

		/// <summary>
		/// ImGearVectorEntityNURBSsurface class.
		/// </summary>
		public class ImGearVectorEntityNURBSsurface : ImGearVectorEntitySplinesurface
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityNURBSsurface(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Initialize the surface.
			/// </summary>
			/// <param name="dimensionM"></param>
			/// <param name="dimensionN"></param>
			/// <param name="degreeM"></param>
			/// <param name="degreeN"></param>
			public override void Init(int dimensionM, int dimensionN, int degreeM, int degreeN)
			{
				// The engine takes orders, so each degree is raised by 1. For example, cubic
				// degree 3 is passed as order 4.
				int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceInit(mHandle, dimensionM, dimensionN, degreeM + 1, degreeN + 1);
			}

			/// <summary>
			/// Gets the M dimension.
			/// </summary>
			public override int MDimension
			{
				get
				{
					int dimensionM = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetMDim(mHandle, ref dimensionM);
					return dimensionM;
				}
			}

			/// <summary>
			/// Gets the N dimension.
			/// </summary>
			public override int NDimension
			{
				get
				{
					int dimensionN = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetNDim(mHandle, ref dimensionN);
					return dimensionN;
				}
			}

			/// <summary>
			/// Gets the point at indicies.
			/// </summary>
			/// <param name="indexM"></param>
			/// <param name="indexN"></param>
			/// <returns></returns>
			public ImGearVectorPoint3DEx GetPoint(int indexM, int indexN)
			{
				ImGearVectorPoint3DEx point = new ImGearVectorPoint3DEx();
				// The points use the Point3DEx type, unlike the Bezier surface, which uses
				// Point3D.
				int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetPoint(mHandle, indexM, indexN, ref point);
				return point;
			}

			/// <summary>
			/// Sets the point at indicies.
			/// </summary>
			/// <param name="indexM"></param>
			/// <param name="indexN"></param>
			/// <param name="point"></param>
			public void SetPoint(int indexM, int indexN, ImGearVectorPoint3DEx point)
			{
				int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceSetPoint(mHandle, indexM, indexN, ref point);
			}

			/// <summary>
			/// Gets M knots.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorFloatCont GetMKnots()
			{
				IntPtr mKnots = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetMKnots(mHandle, ref mKnots);
				return (mKnots == IntPtr.Zero) ? null : new ImGearVectorFloatCont(mKnots);
			}

			/// <summary>
			/// Gets N knots.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorFloatCont GetNKnots()
			{
				IntPtr nKnots = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetNKnots(mHandle, ref nKnots);
				return (nKnots == IntPtr.Zero) ? null : new ImGearVectorFloatCont(nKnots);
			}

			/// <summary>
			/// Gets the M degree.
			/// </summary>
			public override int MDegree
			{
				get
				{
					int degree = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetMDegree(mHandle, ref degree);
					// The engine returns the order, and the property reports that value minus 1.
					return degree - 1;
				}
			}

			/// <summary>
			/// Gets the N degree.
			/// </summary>
			public override int NDegree
			{
				get
				{
					int degree = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetNDegree(mHandle, ref degree);
					// This follows the same order-to-degree conversion as MDegree.
					return degree - 1;
				}
			}

			/// <summary>
			/// Gets or sets the M step.
			/// </summary>
			public override float MStep
			{
				get
				{
					int step = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetMStep(mHandle, ref step);
					return 1.0f / step;
				}
				set
				{
					// The step is rounded to the nearest count, so 0.25 becomes 4.
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceSetMStep(mHandle, (int)((1.0f / value) + 0.5));
				}
			}

			/// <summary>
			/// Gets or sets the N step.
			/// </summary>
			public override float NStep
			{
				get
				{
					int step = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetNStep(mHandle, ref step);
					return 1.0f / step;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceSetNStep(mHandle, (int)((1.0f / value) + 0.5));
				}
			}

			/// <summary>
			/// Gets or sets the flags.
			/// </summary>
			public override int Flags
			{
				get
				{
					int flags = 0;
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceGetFlags(mHandle, ref flags);
					return flags;
				}
				set
				{
					int ret = LibUtilsGlobalUndeclared.IGNurbssurfaceSetFlags(mHandle, value);
				}
			}
		}
	}
}
