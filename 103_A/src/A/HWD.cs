using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// Lays text along a path (a textPath): S starts, T adds a run in the font and brush set
	/// before it (R size, M family, N style, O weight, P stretch, Q brush), V draws the runs along the path
	/// from the start offset, each character turned to the path's direction, U ends. A run that
	/// goes past the path's end is cut there.
	/// </summary>
	internal sealed class HWD
	{
		private List<FormattedText> characters = new List<FormattedText>();

		public double R { get; set; }

		public FontFamily M { get; set; }

		public FontStyle N { get; set; }

		public FontWeight O { get; set; }

		public FontStretch P { get; set; }

		public Brush Q { get; set; }

		public void S()
		{
			this.characters.Clear();
		}

		public void T(string text, Point origin)
		{
			Typeface typeface = new Typeface(this.M ?? new FontFamily("Arial"), this.N, this.O, this.P);
			foreach (char character in text)
			{
				this.characters.Add(new FormattedText(character.ToString(), CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, this.R, this.Q ?? Brushes.Black, 1.0));
			}
		}

		public void V(DrawingContext context, PathGeometry path, TYD startOffset, TextAlignment alignment, HXD method, AZD spacing)
		{
			if (context == null)
			{
				return;
			}
			double length = Length(path);
			double total = 0.0;
			foreach (FormattedText character in this.characters)
			{
				total += character.WidthIncludingTrailingWhitespace;
			}
			double offset = startOffset == null ? 0.0 : startOffset.C.I;
			if (alignment == TextAlignment.Center)
			{
				offset -= total / 2;
			}
			else if (alignment == TextAlignment.Right)
			{
				offset -= total;
			}
			foreach (FormattedText character in this.characters)
			{
				double width = character.WidthIncludingTrailingWhitespace;
				double middle = offset + width / 2;
				offset += width;
				if (middle < 0.0)
				{
					continue;
				}
				if (length <= 0.0 || middle > length)
				{
					break;
				}
				Point point;
				Point tangent;
				path.GetPointAtFractionLength(middle / length, out point, out tangent);
				double angle = Math.Atan2(tangent.Y, tangent.X) * 180.0 / Math.PI;
				context.PushTransform(new RotateTransform(angle, point.X, point.Y));
				context.DrawText(character, new Point(point.X - width / 2, point.Y - character.Baseline));
				context.Pop();
			}
		}

		public void U()
		{
			this.characters.Clear();
		}

		private static double Length(PathGeometry path)
		{
			double length = 0.0;
			foreach (PathFigure figure in path.GetFlattenedPathGeometry().Figures)
			{
				Point last = figure.StartPoint;
				foreach (PathSegment segment in figure.Segments)
				{
					PolyLineSegment polyline = segment as PolyLineSegment;
					LineSegment line = segment as LineSegment;
					IEnumerable<Point> points = polyline != null ? (IEnumerable<Point>)polyline.Points : (line != null ? new[] { line.Point } : new Point[0]);
					foreach (Point point in points)
					{
						length += (point - last).Length;
						last = point;
					}
				}
			}
			return length;
		}
	}
}
