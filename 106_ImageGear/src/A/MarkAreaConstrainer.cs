/*
 * Keeps annotation points, rectangles and drag offsets inside the interaction area chosen on the
 * owning handler. In Image mode the limit is the page image's DIB size, and in Device mode it is
 * the visible page view converted into page coordinates. Any other mode leaves values unchanged.
 * ClampPoint does the core work, ClampRectangle clamps two corners with it, ClampOffset builds on
 * ClampRectangle, and ClampDisplayPoint wraps ClampPoint in a display-to-page conversion and back.
 */
using System;
using ImageGear.Core;
using ImageGear.Display;

namespace A
{
	internal class MarkAreaConstrainer
	{
		/// <summary>
		/// The area mode and the view and page objects are read from the owner on every call, so a
		/// mode change takes effect at once.
		/// </summary>
		private ImGearARTFormsInteractionHandler owner;

		internal MarkAreaConstrainer(ImGearARTFormsInteractionHandler owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Expects a point in page coordinates and returns a new point, leaving the argument
		/// untouched. Limits are inclusive, so an X equal to the DIB width is kept.
		/// </summary>
		internal IImGearPoint ClampPoint(IImGearPoint point)
		{
			IImGearPoint imGearPoint = new ImGearPoint(point);

			if (this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Image)
			{
				int width = this.owner.PageView.Display.Page.DIB.Width;
				int height = this.owner.PageView.Display.Page.DIB.Height;

				if (point.X > width)
				{
					imGearPoint.X = width;
				}
				if (point.Y > height)
				{
					imGearPoint.Y = height;
				}
				if (point.X < 0)
				{
					imGearPoint.X = 0;
				}
				if (point.Y < 0)
				{
					imGearPoint.Y = 0;
				}
			}
			else if (this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Device)
			{
				ImGearPoint[] pagePoint = new ImGearPoint[] { new ImGearPoint(point.X, point.Y) };
				ImGearPoint[] viewCorners = { new ImGearPoint(0, 0), new ImGearPoint(this.owner.PageView.Width, this.owner.PageView.Height) };
				// Converting both view corners gives the visible page region. The Min and Max
				// below keep the bounds correct if the conversion swaps the corners.
				this.owner.Page.ConvertCoordinates(this.owner.PageView, this.owner.PageView.Display, this.owner.PageViewGraphics, ImGearCoordConvModes.DisplayToPage, viewCorners);

				int num = Math.Min(viewCorners[0].X, viewCorners[1].X);
				int num2 = Math.Max(viewCorners[0].X, viewCorners[1].X);
				int num3 = Math.Min(viewCorners[0].Y, viewCorners[1].Y);
				int num4 = Math.Max(viewCorners[0].Y, viewCorners[1].Y);

				if (pagePoint[0].X < num)
				{
					pagePoint[0].X = num;
				}
				if (pagePoint[0].Y < num3)
				{
					pagePoint[0].Y = num3;
				}
				if (pagePoint[0].X > num2)
				{
					pagePoint[0].X = num2;
				}
				if (pagePoint[0].Y > num4)
				{
					pagePoint[0].Y = num4;
				}

				imGearPoint.X = pagePoint[0].X;
				imGearPoint.Y = pagePoint[0].Y;
			}
			return imGearPoint;
		}

		/// <summary>
		/// The offsets are added to the bounds, so a positive offset moves the rectangle right or
		/// down. Each offset is cut back to the distance the clamped rectangle can still move. The
		/// bounds rectangle itself is moved in place.
		/// </summary>
		internal void ClampOffset(IImGearRectangle bounds, ref int offsetX, ref int offsetY)
		{
			// A null rectangle returns at once and leaves both offsets untouched.
			if (bounds == null)
			{
				return;
			}
			if (this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Image || this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Device)
			{
				// The edges are saved before Offset moves the rectangle, because the new offsets
				// are measured from them.
				int left = bounds.Left;
				int top = bounds.Top;
				int right = bounds.Right;
				int bottom = bounds.Bottom;
				bounds.Offset(offsetX, offsetY);
				IImGearRectangle imGearRectangle = this.ClampRectangle(bounds);

				// Example: with left 5 and offsetX -10 the left edge becomes -5 and is clamped to
				// 0, so offsetX becomes 0 - 5 = -5.
				if (offsetX > 0)
				{
					offsetX = imGearRectangle.Right - right;
				}
				else
				{
					offsetX = imGearRectangle.Left - left;
				}
				if (offsetY > 0)
				{
					offsetY = imGearRectangle.Bottom - bottom;
					return;
				}
				offsetY = imGearRectangle.Top - top;
			}
		}

		/// <summary>
		/// Each corner is clamped on its own, so a rectangle that hangs past an edge shrinks rather
		/// than sliding back inside.
		/// </summary>
		internal IImGearRectangle ClampRectangle(IImGearRectangle rectangle)
		{
			IImGearPoint topLeft = this.ClampPoint(new ImGearPoint(rectangle.Left, rectangle.Top));
			IImGearPoint bottomRight = this.ClampPoint(new ImGearPoint(rectangle.Right, rectangle.Bottom));
			return new ImGearRectangle(topLeft, bottomRight);
		}

		/// <summary>
		/// In any other area mode the point is returned unchanged.
		/// </summary>
		internal System.Drawing.Point ClampDisplayPoint(System.Drawing.Point point)
		{
			if (this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Image || this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Device)
			{
				ImGearPoint[] points = { new ImGearPoint(point.X, point.Y) };
				this.owner.Page.ConvertCoordinates(this.owner.PageView, this.owner.PageView.Display, this.owner.PageViewGraphics, ImGearCoordConvModes.DisplayToPage, points);

				points[0] = (ImGearPoint)this.ClampPoint(points[0]);
				this.owner.Page.ConvertCoordinates(this.owner.PageView, this.owner.PageView.Display, this.owner.PageViewGraphics, ImGearCoordConvModes.PageToDisplay, points);
				return new System.Drawing.Point(points[0].X, points[0].Y);
			}
			return point;
		}

		internal bool IsOutsideArea(System.Drawing.Point point)
		{
			// Image mode tests the point after converting it to page coordinates, while Device
			// mode tests the raw display point against the view size. Points exactly on the width
			// or height count as inside, and other modes never report a point as outside.
			if (this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Image)
			{
				int width = this.owner.PageView.Display.Page.DIB.Width;
				int height = this.owner.PageView.Display.Page.DIB.Height;
				ImGearPoint[] pagePoints = { new ImGearPoint(point.X, point.Y) };
				this.owner.Page.ConvertCoordinates(this.owner.PageView, this.owner.PageView.Display, this.owner.PageViewGraphics, ImGearCoordConvModes.DisplayToPage, pagePoints);

				if (pagePoints[0].X >= 0 && pagePoints[0].Y >= 0 && pagePoints[0].X <= width)
				{
					return pagePoints[0].Y > height;
				}
				return true;
			}
			else if (this.owner.InteractionArea == ImageGear.ART.Forms.ImGearARTInteractionArea.Device)
			{
				int width2 = this.owner.PageView.Width;
				int height2 = this.owner.PageView.Height;

				if (point.X >= 0 && point.Y >= 0 && point.X <= width2)
				{
					return point.Y > height2;
				}
				return true;
			}
			return false;
		}
	}

}
