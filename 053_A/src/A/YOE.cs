/*
 * Hit-tests a text mark at one position and returns result 3, 2 or 1. When the mark's opacity is
 * 0, a TextBlock is filled with the text and passed to XOE.BB. Only a rectangle anchored at the
 * block's canvas position, according to the orientation, is then tested. Otherwise the mark's
 * bounds are tested first. After that comes either its callout, a line or a triangle depending on
 * the callout type, or its outline when there is no callout. The outline tests return 2 rather
 * than 3.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
	internal class YOE
	{
		private ImGearDoublePoint position;

		private ImGearARTText text;

		private TextBlock textBlock;

		private KPE parameters;

		private QC context;

		public YOE(ImGearDoublePoint position, ImGearARTText text, TextBlock block, ZC parameters, QC context)
		{
			this.position = position;
			this.text = text;
			textBlock = block;
			this.parameters = (KPE)(object)parameters;
			this.context = context;
		}

		public ImGearARTMarkHitTest F()
		{
			IImGearDoublePoint imagePoint = context.L((IImGearDoublePoint)position);
			IImGearPoint hitPoint = (IImGearPoint)new ImGearPoint((int)imagePoint.X, (int)imagePoint.Y);
			if (text.Opacity == 0)
			{
				textBlock.Text = text.ActualText;
				textBlock.TextWrapping = TextWrapping.Wrap;
				// NaN sizes let the block size itself to the text before its size is read back.
				textBlock.Width = double.NaN;
				textBlock.Height = double.NaN;
				XOE.BB(textBlock, textBlock, text, context);
				ImGearOrientation orientation = ImGearOrientation.L(context.P, text.Orientation);
				IImGearRectangle textBounds;
				// Truncating and adding one covers a fractional extent, so 10.6 becomes 11. If the
				// height is still NaN, the mark's bounds height passed through context.K replaces
				// it.
				int width = (int)textBlock.Width + 1;
				int height = (int)textBlock.Height + 1;
				IImGearRectangle markBounds = context.K((IImGearRectangle)((ImGearARTMark)text).Bounds);
				if (double.IsNaN(textBlock.Height))
				{
					height = markBounds.Height;
				}
				// When XOE.AB differs between context.P and the text's orientation, width and
				// height trade places.
				if (XOE.AB(context.P) != XOE.AB(text.Orientation))
				{
					int swap = height;
					height = width;
					width = swap;
				}
				// The block's canvas left/top is treated as the corner the mode names, and the
				// rectangle extends away from it. With left 100, top 50, a 30×20 size and
				// BOTTOM_RIGHT, the rectangle starts at (70, 30). Any other mode yields no
				// rectangle and result 1.
				switch (orientation.Value)
				{
				case ImGearOrientationModes.TOP_LEFT:
				case ImGearOrientationModes.LEFT_TOP:
					textBounds = (IImGearRectangle)new ImGearRectangle((int)System.Windows.Controls.Canvas.GetLeft(textBlock), (int)System.Windows.Controls.Canvas.GetTop(textBlock), width, height);
					break;
				case ImGearOrientationModes.TOP_RIGHT:
				case ImGearOrientationModes.RIGHT_TOP:
					textBounds = (IImGearRectangle)new ImGearRectangle((int)System.Windows.Controls.Canvas.GetLeft(textBlock) - width, (int)System.Windows.Controls.Canvas.GetTop(textBlock), width, height);
					break;
				case ImGearOrientationModes.BOTTOM_RIGHT:
				case ImGearOrientationModes.RIGHT_BOTTOM:
					textBounds = (IImGearRectangle)new ImGearRectangle((int)System.Windows.Controls.Canvas.GetLeft(textBlock) - width, (int)System.Windows.Controls.Canvas.GetTop(textBlock) - height, width, height);
					break;
				case ImGearOrientationModes.BOTTOM_LEFT:
				case ImGearOrientationModes.LEFT_BOTTOM:
					textBounds = (IImGearRectangle)new ImGearRectangle((int)System.Windows.Controls.Canvas.GetLeft(textBlock), (int)System.Windows.Controls.Canvas.GetTop(textBlock) - height, width, height);
					break;
				default:
					textBounds = null;
					break;
				}
				if (textBounds == null)
				{
					return (ImGearARTMarkHitTest)1;
				}
				if (textBounds.Contains((IImGearPoint)new ImGearPoint((int)position.X, (int)position.Y)))
				{
					return (ImGearARTMarkHitTest)3;
				}
				return (ImGearARTMarkHitTest)1;
			}
			ImGearRectangle bounds = ((ImGearARTMark)text).Bounds;
			ImGearRectangle rectangle = new ImGearRectangle((IImGearPoint)new ImGearPoint(bounds.Left, ((ImGearARTMark)text).Bounds.Top), (IImGearPoint)new ImGearPoint(((ImGearARTMark)text).Bounds.Right, ((ImGearARTMark)text).Bounds.Bottom));
			if (rectangle.Contains(hitPoint))
			{
				return (ImGearARTMarkHitTest)3;
			}
			if (text.Callout != null)
			{
				// Callout X and Y are offsets from the bounds' top-left corner. With Left 10, Top
				// 20 and a callout at (5, -15), the tip is at (15, 5).
				IImGearPoint tip = (IImGearPoint)new ImGearPoint(text.Callout.X, text.Callout.Y);
				Point calloutPoint = default(Point);
				calloutPoint.X = (double)(tip.X + rectangle.Left);
				calloutPoint.Y = (double)(tip.Y + rectangle.Top);
				Point[] vertices = DQE.B(calloutPoint, (IImGearRectangle)rectangle);
				if (text.Callout.Type == (ImGearARTCalloutType)0)
				{
					// The width falls back from the callout line to the border to 0. A width of 0
					// skips the line test, so such a callout is hit only through the bounds.
					int lineWidth = ((text.Callout.Line != null) ? text.Callout.Line.Width : ((text.Border != null) ? text.Border.Width : 0));
					if (lineWidth > 0)
					{
						DQE.ZPE lineTest = new DQE.ZPE(new Point((double)hitPoint.X, (double)hitPoint.Y), new Point[2] { vertices[0], calloutPoint }, lineWidth);
						if (lineTest.I())
						{
							return (ImGearARTMarkHitTest)3;
						}
					}
				}
				else if (text.Callout.Type == (ImGearARTCalloutType)1)
				{
					// A point inside the triangle returns 3 before the outline is tried. The
					// outline test can therefore only catch points near its edges, and those
					// return 2.
					DQE.XPE areaTest = new DQE.XPE(new Point((double)hitPoint.X, (double)hitPoint.Y), new Point[3] { vertices[1], calloutPoint, vertices[2] });
					if (areaTest.E())
					{
						return (ImGearARTMarkHitTest)3;
					}
					int lineWidth = ((text.Callout.Line != null) ? text.Callout.Line.Width : ((text.Border != null) ? text.Border.Width : 0));
					if (lineWidth > 0)
					{
						DQE.AQE outlineTest = new DQE.AQE(new Point((double)hitPoint.X, (double)hitPoint.Y), new Point[3] { vertices[1], calloutPoint, vertices[2] }, (text.Callout.Line == null) ? text.Width : text.Callout.Line.Width);
						if (outlineTest.I())
						{
							return (ImGearARTMarkHitTest)2;
						}
					}
				}
			}
			else
			{
				// Repeating the first corner closes the outline into a loop.
				DQE.AQE outlineTest = new DQE.AQE(new Point((double)hitPoint.X, (double)hitPoint.Y), new Point[5]
				{
					new Point((double)((ImGearARTMark)text).Bounds.Left, (double)((ImGearARTMark)text).Bounds.Top),
					new Point((double)((ImGearARTMark)text).Bounds.Right, (double)((ImGearARTMark)text).Bounds.Top),
					new Point((double)((ImGearARTMark)text).Bounds.Right, (double)((ImGearARTMark)text).Bounds.Bottom),
					new Point((double)((ImGearARTMark)text).Bounds.Left, (double)((ImGearARTMark)text).Bounds.Bottom),
					new Point((double)((ImGearARTMark)text).Bounds.Left, (double)((ImGearARTMark)text).Bounds.Top)
				}, text.Width);
				if (outlineTest.I())
				{
					return (ImGearARTMarkHitTest)2;
				}
			}
			return (ImGearARTMarkHitTest)1;
		}
	}
}
