/*
 * Keeps points and rectangles within the page image owner.J.MF.Page.DIB, but only when
 * owner.J.EG() returns true; otherwise values pass through and IsOutsideImage reports false.
 * Image-space values are clamped directly. Device-space points are converted to image space
 * through artPage, clamped, then converted back.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using System;
using System.Windows;

namespace A {
	internal class PageBoundsHelper {
		private KEF owner;

		private ImGearARTPage artPage;
		public PageBoundsHelper(KEF owner, ImGearARTPage artPage) {
			this.owner = owner;
			this.artPage = artPage;
		}

		/// <summary>
		/// Returns a new point limited to 0..width and 0..height, both ends inclusive: on a 100 by
		/// 80 image, (120, -5) becomes (100, 0).
		/// </summary>
		public IImGearPoint Clamp(IImGearPoint point) {
			IImGearPoint imGearPoint = new ImGearPoint(point);
			if (this.owner.J.EG()) {
				int width = this.owner.J.MF.Page.DIB.Width;
				int height = this.owner.J.MF.Page.DIB.Height;

				if (point.X > width) {
					imGearPoint.X = width;
				}
				if (point.Y > height) {
					imGearPoint.Y = height;
				}
				if (point.X < 0) {
					imGearPoint.X = 0;
				}
				if (point.Y < 0) {
					imGearPoint.Y = 0;
				}
			}
			return imGearPoint;
		}
		public void Clamp(ImGearPoint[] points) {
			if (this.owner.J.EG()) {
				int width = this.owner.J.MF.Page.DIB.Width;
				int height = this.owner.J.MF.Page.DIB.Height;

				for (int i = 0; i < points.Length; i++) {
					if (points[i].X > width) {
						points[i].X = width;
					}
					if (points[i].Y > height) {
						points[i].Y = height;
					}
					if (points[i].X < 0) {
						points[i].X = 0;
					}
					if (points[i].Y < 0) {
						points[i].Y = 0;
					}
				}
			}
		}

		/// <summary>
		/// Shrinks the offsets so that moving the bounds keeps them on the page. The bounds object
		/// is shifted by the offset as a side effect. Sign is tested per axis, and a zero offset
		/// takes the Left/Top branch.
		/// </summary>
		public void Clamp(IImGearRectangle bounds, ref int offsetX, ref int offsetY) {
			if (bounds == null) {
				return;
			}
			if (this.owner.J.EG()) {
				int left = bounds.Left;
				int top = bounds.Top;
				int right = bounds.Right;
				int bottom = bounds.Bottom;

				bounds.Offset(offsetX, offsetY);
				IImGearRectangle rectangle = this.Clamp(bounds);
				// The leading edge gives the offset actually kept. On a 100-wide page with Left 10
				// and Right 50, offsetX 70 shifts the bounds to 80..120, clamps them to 80..100
				// and becomes 100 - 50 = 50. OffsetX -30 shifts them to -20..20, clamps Left to 0
				// and becomes 0 - 10 = -10.
				offsetX = (offsetX > 0) ? (rectangle.Right - right) : (rectangle.Left - left);
				offsetY = (offsetY > 0) ? (rectangle.Bottom - bottom) : (rectangle.Top - top);
			}
		}
		/// <summary>
		/// Corners are clamped separately, so a rectangle hanging off the page comes back narrower
		/// rather than moved; bounds itself is not changed.
		/// </summary>
		public IImGearRectangle Clamp(IImGearRectangle bounds) {
			IImGearPoint ptLeftTop = this.Clamp((IImGearPoint)new ImGearPoint(bounds.Left, bounds.Top));
			IImGearPoint ptRightBottom = this.Clamp((IImGearPoint)new ImGearPoint(bounds.Right, bounds.Bottom));
			return new ImGearRectangle(ptLeftTop, ptRightBottom);
		}
		public Point Clamp(Point point) {
			if (this.owner.J.EG()) {
				ImGearDoublePoint[] array = new ImGearDoublePoint[]
				{
					new ImGearDoublePoint(point.X, point.Y)
				};


				this.artPage.ConvertCoordinates(this.owner.J, this.owner.J.MF, ImGearCoordConvModes.DEVICE_TO_IMAGE, array);
				// Rounding to whole image pixels can shift even a point already inside the page
				// slightly after the round trip.
				ImGearPoint[] array2 = new ImGearPoint[]
				{
					new ImGearPoint((int)Math.Round(array[0].X), (int)Math.Round(array[0].Y))
				};
				array2[0] = (ImGearPoint)this.Clamp((IImGearPoint)array2[0]);
				this.artPage.ConvertCoordinates(this.owner.J, this.owner.J.MF, ImGearCoordConvModes.IMAGE_TO_DEVICE, array2);
				return new Point((double)array2[0].X, (double)array2[0].Y);
			}
			else {
				return point;
			}
		}
		public ImGearPoint[] ClampDisplayPoints(ImGearPoint[] points) {
			if (this.owner.J.EG()) {
				// Conversion and clamping run on a clone of the array; when EG() is false the
				// caller's own array is returned.
				ImGearPoint[] array = (ImGearPoint[])points.Clone();
				this.artPage.ConvertCoordinates(this.owner.J, this.owner.J.MF, ImGearCoordConvModes.DEVICE_TO_IMAGE, array);
				this.Clamp(array);
				this.artPage.ConvertCoordinates(this.owner.J, this.owner.J.MF, ImGearCoordConvModes.IMAGE_TO_DEVICE, array);
				return array;
			}
			else {
				return points;
			}
		}
		public bool IsOutsideImage(IImGearPoint point) {
			if (this.owner.J.EG()) {
				int width = this.owner.J.MF.Page.DIB.Width;
				int height = this.owner.J.MF.Page.DIB.Height;

				// Limits match Clamp, so a point with X equal to width counts as inside.
				return point.X < 0 || point.Y < 0 || point.X > width || point.Y > height;
			}
			else {
				return false;
			}
		}
	}
}
