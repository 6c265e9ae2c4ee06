using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityViewport class.
		/// </summary>
		public class ImGearVectorEntityViewport : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityViewport(IntPtr entityHandle)
				: base(entityHandle)
			{
			}

			/// <summary>
			/// Gets viewport minimum point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetVPMin()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				// This reads the viewport rectangle; ViewMin and ViewMax describe the region that
				// is viewed.
				int ret = LibUtilsGlobalUndeclared.IGViewportGetVPMin(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets viewport minimum point.
			/// </summary>
			/// <param name="minPoint"></param>
			public void SetVPMin(ImGearVectorPoint3D minPoint)
			{
				LibUtilsGlobalUndeclared.IGViewportSetVPMin(mHandle, ref minPoint);
			}

			/// <summary>
			/// Gets viewport maximum point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetVPMax()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				int ret = LibUtilsGlobalUndeclared.IGViewportGetVPMax(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets viewport maximum point.
			/// </summary>
			/// <param name="maxPoint"></param>
			public void SetVPMax(ImGearVectorPoint3D maxPoint)
			{
				int ret = LibUtilsGlobalUndeclared.IGViewportSetVPMax(mHandle, ref maxPoint);
			}

			/// <summary>
			/// Gets viewing minimum point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetViewMin()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				int ret = LibUtilsGlobalUndeclared.IGViewportGetViewMin(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets viewing minimum point.
			/// </summary>
			/// <param name="minPoint"></param>
			public void SetViewMin(ImGearVectorPoint3D minPoint)
			{
				LibUtilsGlobalUndeclared.IGViewportSetViewMin(mHandle, ref minPoint);
			}

			/// <summary>
			/// Gets viewing maximum point.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorPoint3D GetViewMax()
			{
				ImGearVectorPoint3D point = new ImGearVectorPoint3D();
				int ret = LibUtilsGlobalUndeclared.IGViewportGetViewMax(mHandle, ref point);
				return point;
			}

			/// <summary>
			/// Sets viewing maximum point.
			/// </summary>
			/// <param name="maxPoint"></param>
			public void SetViewMax(ImGearVectorPoint3D maxPoint)
			{
				LibUtilsGlobalUndeclared.IGViewportSetViewMax(mHandle, ref maxPoint);
			}

			/// <summary>
			/// Gets the viewport rotation.
			/// </summary>
			public ImGearVectorRotation GetViewportRotation()
			{
				IntPtr rotation = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGViewportGetRotation(mHandle, ref rotation);
				// A zero handle means there is no rotation, and null is returned.
				return (rotation == IntPtr.Zero) ? null : new ImGearVectorRotation(rotation);
			}

			/// <summary>
			/// Gets the content of this viewport.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorEntity GetContent()
			{
				IntPtr content = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGViewportGetContent(mHandle, ref content);
				// HEE.A picks the wrapper type for this handle, so callers
				// receive a subclass of ImGearVectorEntity.
				return global::A.HEE.A(content);
			}

			/// <summary>
			/// Sets the content of this viewport.
			/// </summary>
			/// <param name="content"></param>
			public void SetContent(ImGearVectorEntity content)
			{
				// A null content is passed as a zero handle, which clears the content instead of
				// throwing.
				int ret = LibUtilsGlobalUndeclared.IGViewportSetContent(mHandle, (null == content) ? IntPtr.Zero : content.mHandle);
			}

			/// <summary>
			/// Gets the boundary.
			/// </summary>
			/// <returns></returns>
			public ImGearVectorEntity GetBoundary()
			{
				IntPtr boundary = IntPtr.Zero;
				int ret = LibUtilsGlobalUndeclared.IGViewportGetBoundary(mHandle, ref boundary);
				return global::A.HEE.A(boundary);
			}

			/// <summary>
			/// Sets the boundary.
			/// </summary>
			/// <param name="boundary"></param>
			public void SetBoundary(ImGearVectorEntity boundary)
			{
				// As with SetContent, a null boundary is passed as a zero handle.
				int ret = LibUtilsGlobalUndeclared.IGViewportSetBoundary(mHandle, (null == boundary) ? IntPtr.Zero : boundary.mHandle);
			}
		}
	}
}
