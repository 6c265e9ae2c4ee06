using System;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Clamps points and rectangles to the page image only when Settings.InteractionArea is Image.
	/// In any other mode every overload leaves its input unchanged.
	/// </summary>
	internal class InteractionAreaLimiter
	{
		private Annotator _annotator;
		private ImGearARTPage _page;

		public InteractionAreaLimiter(Annotator annotator, ImGearARTPage page)
		{
			_annotator = annotator;
			_page = page;
		}

		/// <summary>
		/// Returns a new point and leaves the argument as it is. Bounds are inclusive, so X may
		/// equal the DIB width. For example, with width 100, X 130 becomes 100 and X -5 becomes 0.
		/// </summary>
		public IImGearPoint Evaluate(IImGearPoint point)
		{
			IImGearPoint newPoint = new ImGearPoint(point);
			if (_annotator.Settings.InteractionArea == InteractionArea.Image)
			{
                int width = _annotator.PageView.Display.Page.DIB.Width;
                int height = _annotator.PageView.Display.Page.DIB.Height;

                if (point.X > width)
                {
                    newPoint.X = width;
                }
                if (point.Y > height)
                {
                    newPoint.Y = height;
                }
                if (point.X < 0)
                {
                    newPoint.X = 0;
                }
                if (point.Y < 0)
                {
                    newPoint.Y = 0;
                }
			}
			return newPoint;
		}

		/// <summary>
		/// Clamps the elements in place with the same inclusive bounds and returns nothing.
		/// </summary>
		public void Evaluate(ImGearPoint[] points)
		{
			if (_annotator.Settings.InteractionArea == InteractionArea.Image)
			{
				int width = _annotator.PageView.Display.Page.DIB.Width;
				int height = _annotator.PageView.Display.Page.DIB.Height;

				for(int i = 0; i < points.Length; i++)
				{
					if (points[i].X > width)
					{
						points[i].X = width;
					}
					if (points[i].Y > height)
					{
						points[i].Y = height;
					}
					if (points[i].X < 0)
					{
						points[i].X = 0;
					}
					if (points[i].Y < 0)
					{
						points[i].Y = 0;
					}
				}
			}
		}

		/// <summary>
		/// A null rectangle leaves dx and dy untouched. Each delta is replaced by the gap between a
		/// stored edge and the clamped edge of the rectangle shifted by (dx, dy). A positive
		/// delta uses Right or Bottom; otherwise Left or Top is used. For example, Right 50 and dx
		/// 20 with width at least 70 gives 70 - 50 = 20.
		/// </summary>
		public void Evaluate(IImGearRectangle rect, ref int dx, ref int dy)
		{
			if (rect == null)
				return;

			if (_annotator.Settings.InteractionArea == InteractionArea.Image)
			{
				int left = rect.Left;
				int top = rect.Top;
				int right = rect.Right;
				int bottom = rect.Bottom;

				IImGearRectangle moved = new ImGearRectangle(new ImGearPoint(left, top), new ImGearPoint(right, bottom));
				moved.Offset(dx, dy);

				IImGearRectangle newRect = Evaluate(moved);
				
				dx = (dx > 0) ? newRect.Right - right : newRect.Left - left;
				dy = (dy > 0) ? newRect.Bottom - bottom : newRect.Top - top;
			}
		}

		/// <summary>
		/// Only the two corners are clamped, each on its own axis. A rectangle lying wholly past
		/// one side collapses to zero size on that axis.
		/// </summary>
		public IImGearRectangle Evaluate(IImGearRectangle rect)
		{
			IImGearPoint a = this.Evaluate(new ImGearPoint(rect.Left, rect.Top));
			IImGearPoint b = this.Evaluate(new ImGearPoint(rect.Right, rect.Bottom));

			return new ImGearRectangle(a, b);
		}

		/// <summary>
		/// The point is rounded to whole image pixels before clamping. Because of that, a point
		/// already inside the image can come back slightly moved.
		/// </summary>
		public System.Windows.Point Evaluate(System.Windows.Point point)
		{
		    if (_annotator.Settings.InteractionArea == InteractionArea.Image)
			{
				// create 2D points array
                ImGearDoublePoint[] newPoint = new ImGearDoublePoint[] {
					new ImGearDoublePoint(point.X, point.Y)
				};

				// convert coorditantes to image points
                _page.ConvertCoordinates(
                   _annotator.PageView,
                   _annotator.PageView.Display,
                    ImGearCoordConvModes.CoordFromPixMap, newPoint);

				// create integer points array
                ImGearPoint[] points = new ImGearPoint[] {
					new ImGearPoint((int)Math.Round(newPoint[0].X), (int)Math.Round(newPoint[0].Y))
				};

				// limit point
				points[0] = (ImGearPoint)Evaluate(points[0]);

				// restore coordinates
                _page.ConvertCoordinates(
                    _annotator.PageView,
                    _annotator.PageView.Display,
                    ImGearCoordConvModes.CoordToPixMap, points);

				return new System.Windows.Point(points[0].X, points[0].Y);
			}
			return point;
		}

		/// <summary>
		/// Iterates though supplied points and adjust to image boundaries if 
		/// they located out of the range.
		/// </summary>
		/// <param name="points">The points.</param>
		/// <returns>Adjusted points.</returns>
		public ImGearPoint[] EvaluateD(ImGearPoint[] points)
		{
			// In Image mode the clone is converted and returned. Otherwise the same array instance
			// comes back.
			if (_annotator.Settings.InteractionArea == InteractionArea.Image)
			{
				// convert coordinates to image
				ImGearPoint[] _points = (ImGearPoint[])points.Clone();
				_page.ConvertCoordinates(
					_annotator.PageView,
					_annotator.PageView.Display,
					ImGearCoordConvModes.CoordFromPixMap, _points);

				Evaluate(_points);

				// convert coordinates back
				_page.ConvertCoordinates(
					_annotator.PageView,
					_annotator.PageView.Display,
					ImGearCoordConvModes.CoordToPixMap, _points);

				return _points;
			}
			return points;
		}

		/// <summary>
		/// Determines whether the specified point is out of area.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns><c>true</c> if specified point is out of area; otherwise, <c>false</c>.</returns>
		public bool IsPointOutOfArea(IImGearPoint point)
		{
		    if (_annotator.Settings.InteractionArea != InteractionArea.Image)
                return false;

            int width = _annotator.PageView.Display.Page.DIB.Width;
            int height = _annotator.PageView.Display.Page.DIB.Height;

            // Uses the same inclusive bounds as Evaluate, so a point exactly at the width or
            // height counts as inside.
            return (point.X < 0 || point.Y < 0 || point.X > width || point.Y > height);
		}
	}
}
