using System;
using System.Drawing;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Draws a vector page for the WPF presentation display.
	/// </summary>
	internal static class ImGearVectorDisplay
	{
		/// <summary>
		/// Has the page draw its source rectangle over the whole canvas: into a buffer of the
		/// canvas's rows, which are then put in the canvas after its 54-byte BMP header.
		/// </summary>
		public static void DrawToImGearVectorDisplay(this ImGearVectorPage page, ImGearVectorDisplayArguments args)
		{
			int height = (args.Canvas.Length - 54) / args.Pitch;
			int width = BitConverter.ToInt32(args.Canvas, 18);
			args.P = new Rectangle(args.SrcRect.Left, args.SrcRect.Top, args.SrcRect.Width, args.SrcRect.Height);
			args.Q = new Rectangle(0, 0, width, height);
			args.X = new byte[args.Pitch * height];
			Buffer.BlockCopy(args.Canvas, 54, args.X, 0, args.X.Length);
			args.Y = args.Pitch;
			page.LB(args);
			Buffer.BlockCopy(args.X, 0, args.Canvas, 54, args.X.Length);
		}
	}
}
