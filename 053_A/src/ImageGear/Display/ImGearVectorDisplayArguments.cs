using System;
using System.Windows;
using A;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// A request to draw a vector page on a WPF device: the core's draw request (ZX) with the
	/// part of the page drawn (SrcRect), the off-screen canvas and its row width, the background,
	/// and, when the page draws itself as WPF content, that content and the orientation still to
	/// be applied to it.
	/// </summary>
	internal class ImGearVectorDisplayArguments : ZX
	{
		private readonly ImGearRectangle srcRect = new ImGearRectangle();

		public ImGearVectorDisplayArguments(ImGearRenderDevice device, ImGearRectangle destRect, ImGearOrientationModes orientation)
		{
			Device = device;
			DestRect = new ImGearRectangle(destRect);
			SupportedTransformModes = orientation;
		}

		public ImGearRenderDevice Device { get; private set; }

		public ImGearRectangle DestRect { get; private set; }

		public ImGearRectangle SrcRect
		{
			get { return srcRect; }
		}

		public ImGearDisplayScaleSettings ScaleSettings { get; set; }

		public int Depth { get; set; }

		public byte BackgroundRed
		{
			get { return T; }
			set { T = value; }
		}

		public byte BackgroundGreen
		{
			get { return U; }
			set { U = value; }
		}

		public byte BackgroundBlue
		{
			get { return V; }
			set { V = value; }
		}

		public bool BackgroundMode
		{
			get { return W; }
			set { W = value; }
		}

		public IntPtr Hwnd
		{
			get { return S; }
			set { S = value; }
		}

		/// <summary>
		/// The BMP file (DisplayBitmap.Image) the page is drawn into.
		/// </summary>
		public byte[] Canvas { get; set; }

		public int Pitch { get; set; }

		public UIElement WpfContent { get; set; }

		public ImGearOrientationModes SupportedTransformModes { get; set; }
	}
}
