#pragma warning disable 1591

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

using ImageGear.Core;
using ImageGear.Display;
using IR = ImageGear.Core.ImGearRectangle;

namespace A
{
	class DZ : JL
	{
		System.Drawing.Graphics graphics;
		IImGearScrollableView virtualView = null;

		// Bitmap returned by AB when it is set
		System.Drawing.Bitmap bitmap = null;
		// Provides ratios for converting screen (in pixels) to virtualView (in page units)
		double xRatioToVirtualView = 1.0;
		// Provides ratios for converting screen (in pixels) to virtualView (in page units)
		double yRatioToVirtualView = 1.0;

		/// <summary>
		/// Creates an instance of the class.
		/// Initializes the object with specified graphics object an its related virtual view.
		/// </summary>
		/// <param name="graphics">Specifies the graphics object to work with</param>
		/// <param name="virtualView">Specifies the virtual view related to the source or destination.</param>
		public DZ(System.Drawing.Graphics graphics, IImGearScrollableView virtualView)
		{
			this.graphics = graphics;
			this.virtualView = virtualView;
		}

		/// <summary>
		/// Gets the source or destination which is currently used.
		/// </summary>
		/// <returns>Current working destination.</returns>
		public Graphics Z()
		{
			return graphics;
		}

		/// <summary>
		/// Fills a rectangle specified by a rectangle structure.
		/// </summary>
		/// <param name="color">Specifies the color to paint in.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the rectangle to fill.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the rectangle to fill.</param>
		/// <param name="width">The width of the rectangle to fill.</param>
		/// <param name="height">The height of the rectangle to fill.</param>
		public void J(Color color, int x, int y, int width, int height)
		{
			using (SolidBrush br = new SolidBrush(color))
				graphics.FillRectangle(br, x, y, width, height);
		}

		/// <summary>
		/// Gets and sets the page unit of the graphics.
		/// </summary>
		public GraphicsUnit K
		{
			get
			{
				return graphics.PageUnit;
			}
			set
			{
				// Clip sizes are captured before the page unit changes so the ratio between old
				// and new units can be measured.
				float clipWidth, clipHeight;
				float visibleClipWidth;
				clipWidth = graphics.ClipBounds.Width;
				clipHeight = graphics.ClipBounds.Height;
				visibleClipWidth = graphics.VisibleClipBounds.Width;
				graphics.PageUnit = value;
				if (clipWidth != graphics.ClipBounds.Width)
				{
					// The ratios change only when the clip bounds changed with the unit while the
					// visible clip width did not; otherwise the earlier ratios stay. M applies
					// them to the visible clip or to the client rectangle.
					if (visibleClipWidth == graphics.VisibleClipBounds.Width)
					{
						xRatioToVirtualView = graphics.ClipBounds.Width / clipWidth;
						yRatioToVirtualView = graphics.ClipBounds.Height / clipHeight;
					}
				}
			}
		}


		/// <summary>
		/// Gets the horizontal resolution of the source or destination in pixels per meter.
		/// </summary>
		public float P
		{
			get
			{
				// (1 inch == 2.54 centimeters) && (1 meter == 100 centimeters) then 
				// 1 inch == 0.0254 meters and 0.0254 = 1/39.37 
				// but we want the resolution to be per meter (like TIFF format)
				// therefore we have to calculate 39.37(79....) = 100/2.54 =~ 39.37
				return (float)(39.37 * graphics.DpiX + 0.5);
			}
		}

		/// <summary>
		/// Gets the vertical resolution of the source or destination in pixels per meter.
		/// </summary>
		public float Q
		{
			get
			{
				// (1 inch == 2.54 centimeters) && (1 meter == 100 centimeters) then 
				// 1 inch == 0.0254 meters and 0.0254 = 1/39.37 
				// but we want the resolution to be per meter (like TIFF format)
				// therefore we have to calculate 39.37(79....) = 100/2.54 =~ 39.37
				return (float)(39.37 * graphics.DpiY + 0.5);
			}
		}

		/// <summary>
		/// Draws image into the DC, image, location container.
		/// </summary>
		/// <param name="source">The source image to drawn in.</param>
		/// <param name="x">The x-coordinate for a location container.</param>
		/// <param name="y">The y-coordinate for a location container.</param>
		public void L(Image source, int x, int y)
		{
			graphics.DrawImage(source, x, y);
		}

		/// <summary>
		/// Gets the handle to the device context of the graphics.
		/// </summary>
		/// <returns>Returns gdi32 dc handle of the graphics.</returns>
		public IntPtr N()
		{
			// Every handle from N must go back through O, because GDI+ rejects drawing on this
			// Graphics while the handle is held.
			return graphics.GetHdc();
		}

		/// <summary>
		/// Releases a device context handle obtained by N.
		/// </summary>
		/// <param name="hdc">A handle to the DC to be released.</param>
		public void O(IntPtr hdc)
		{
			graphics.ReleaseHdc(hdc);
		}

		/// <summary>
		/// Returns the rectangle that is used for client rectangle calculations.
		/// </summary>
		public IR M
		{
			get
			{
				IR R;
				R = new IR();
				// The graphics takes precedence and the virtual view is used only without one.
				// With neither, the rectangle keeps its default. Coordinates are scaled by the
				// ratios and truncated toward zero.
				if (graphics != null)
				{
					RectangleF tempClipBounds = graphics.VisibleClipBounds;

					R.Left = (int)(tempClipBounds.Left * xRatioToVirtualView);
					R.Top = (int)(tempClipBounds.Top * yRatioToVirtualView);

					R.Right = (int)(tempClipBounds.Right * xRatioToVirtualView);
					R.Bottom = (int)(tempClipBounds.Bottom * yRatioToVirtualView);
				}
				else if (virtualView != null)
				{
					IR temp = virtualView.ClientRectangle;
					R.Left = (int)(temp.Left * xRatioToVirtualView);
					R.Top = (int)(temp.Top * yRatioToVirtualView);

					R.Right = (int)(temp.Right * xRatioToVirtualView);
					R.Bottom = (int)(temp.Bottom * yRatioToVirtualView);
				}
				return R;
			}
		}

		// Bitmap with set Palette required for some color conversion algorithms
		internal Bitmap AB
		{
			get 
			{ 
				// A set bitmap overrides the lookup. Otherwise a non-public field of the Graphics
				// is read by reflection, giving null when the field is absent or does not hold a
				// Bitmap.
				if (bitmap != null)
					return bitmap;

				FieldInfo field = graphics.GetType().GetField(
					QDB.B(47668), BindingFlags.NonPublic |
					BindingFlags.Instance );

				if( field == null )
					return null;

				return field.GetValue(graphics) as Bitmap; }
			set { bitmap = value; }
		}
	}
}
