/*
 * Draws a preview shape for a mark type from a list of points on a PageView's canvas. The
 * constructor fixes the color and picks one painter per mark type. Each Draw call places this
 * creator's own child Canvas on the page canvas once, empties it and repaints the whole shape from
 * the current points. Clear removes that canvas and drops the painter, after which Draw only
 * re-adds an empty canvas. Every shape has IsHitTestVisible set to false, so the preview never
 * receives mouse hits.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using ImageGear.Windows.Controls;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls
{
	internal class WpfCreator
	{
		private delegate void Painter(ImGearPoint[] points);
		private Color _color;
		private Painter _painter;
		private AnnotatorSettings _settings;
		private Canvas _content = new Canvas();
		private float _pointSize = 1.0f;

		public WpfCreator(ImGearARTMarkType markType, AnnotatorSettings settings)
		{
			_settings = settings;
			// The color and opacity are read once here, so later changes to them do not affect
			// this brush; the polyline settings, by contrast, are read from _settings on every
			// draw.
			_color = Color.FromArgb(settings.CreatorOpacity, settings.CreatorColor.R, settings.CreatorColor.G, settings.CreatorColor.B);
			switch (markType)
			{
				case ImGearARTMarkType.LINE:
				case ImGearARTMarkType.DOT: _painter = drawLine; break;
				case ImGearARTMarkType.FREEHAND_LINE:
				case ImGearARTMarkType.POLYLINE:
				case ImGearARTMarkType.DISCONTINUOUS_FREEHAND_LINE:
				case ImGearARTMarkType.POLYGON: _painter = drawPolyline; break;
				case ImGearARTMarkType.FREEHAND_CURVE: _painter = drawCurve; break;
				case ImGearARTMarkType.POINT: _painter = drawPoint; break;
				case ImGearARTMarkType.ELLIPSE: _painter = fillEllipse; break;
				case ImGearARTMarkType.FREEHAND_POLYGON: _painter = fillPolygon; break;
				// Any other mark type is previewed as a filled rectangle.
				default: _painter = fillRect; break;
			}
		}

		public void Draw(PageView pageView, ImGearPoint[] points)
		{
			if (pageView == null || pageView.Canvas == null) return;
			// A WPF element can have only one parent, so the canvas is added once and then reused
			// on later calls.
			if (!pageView.Canvas.Children.Contains(_content))
				pageView.Canvas.Children.Add(_content);
			_content.Children.Clear();
			if (_painter != null) _painter(points);
		}

		public void Clear(PageView pageView)
		{
			if (pageView == null || pageView.Canvas == null) return;
			_content.Children.Clear();
			pageView.Canvas.Children.Remove(_content);
			_painter = null;
		}

		private void fillRect(ImGearPoint[] points)
		{
			if (points.Length > 1)
			{
				Rectangle rect = new Rectangle();
				rect.IsHitTestVisible = false;
				Canvas.SetLeft(rect, System.Math.Min(points[0].X, points[1].X));
				Canvas.SetTop(rect, System.Math.Min(points[0].Y, points[1].Y));
				// The +1 makes both corner points inclusive: (10,5) and (4,8) give left 4, top 5,
				// width 7 and height 4. Fewer than two points draw nothing.
				rect.Width = System.Math.Abs(points[1].X - points[0].X) + 1;
				rect.Height = System.Math.Abs(points[1].Y - points[0].Y) + 1;
				rect.Fill = new SolidColorBrush(_color);
				_content.Children.Add(rect);
			}
		}

		private void fillEllipse(ImGearPoint[] points)
		{
			if (points.Length > 1)
			{
				Ellipse ellipse = new Ellipse();
				ellipse.IsHitTestVisible = false;
				Canvas.SetLeft(ellipse, System.Math.Min(points[0].X, points[1].X));
				Canvas.SetTop(ellipse, System.Math.Min(points[0].Y, points[1].Y));
				ellipse.Width = System.Math.Abs(points[1].X - points[0].X) + 1;
				ellipse.Height = System.Math.Abs(points[1].Y - points[0].Y) + 1;
				ellipse.Fill = new SolidColorBrush(_color);
				_content.Children.Add(ellipse);
			}
		}

		private void drawLine(ImGearPoint[] points)
		{
			// Only exactly two points produce a line; any other count draws nothing, and this also
			// applies when other painters fall back to this method.
			if (points.Length == 2)
			{
				Line line = new Line();
				line.IsHitTestVisible = false;
				line.X1 = points[0].X;
				line.Y1 = points[0].Y;
				line.X2 = points[1].X;
				line.Y2 = points[1].Y;
				line.Stroke = new SolidColorBrush(_color);
				_content.Children.Add(line);
			}
		}

		private void fillPolygon(ImGearPoint[] points)
		{
			if (points.Length == 2) drawLine(points);
			else if (points.Length > 2)
			{
				Polygon pl = new Polygon();
				pl.IsHitTestVisible = false;
				// A Polygon closes itself back to the first point, unlike the Polyline used for
				// open shapes.
				for (int i = 0; i < points.Length; i++) pl.Points.Add(new System.Windows.Point(points[i].X, points[i].Y));
				pl.Fill = new SolidColorBrush(_color);
				_content.Children.Add(pl);
			}
		}

		private void drawPolyline(ImGearPoint[] points)
		{
			if (points.Length == 2) drawLine(points);
			else if (points.Length > 2)
			{
				bool isPolylineJoined = false;
				// Closing is considered only when the setting is enabled and there are more than
				// three points; the first point is then appended if the last point lies within
				// PolyMarkPointRadiusThreshold of it.
				if (_settings.IsPolylineAutoCloseEnabled && points.Length > 3)
				{
					double dx = (points[points.Length - 1].X - points[0].X);
					double dy = (points[points.Length - 1].Y - points[0].Y);
					double D = System.Math.Sqrt(dx * dx + dy * dy);
					if (D <= (_settings.PolyMarkPointRadiusThreshold)) isPolylineJoined = true;
				}
				Polyline pl = new Polyline();
				pl.IsHitTestVisible = false;
				for (int i = 0; i < points.Length; i++) pl.Points.Add(new System.Windows.Point(points[i].X, points[i].Y));
				if (isPolylineJoined) pl.Points.Add(new System.Windows.Point(points[0].X, points[0].Y));
				pl.Stroke = new SolidColorBrush(_color);
				_content.Children.Add(pl);
			}
		}

		private void drawPoint(ImGearPoint[] points)
		{
			if (points.Length > 0)
			{
				// Only the last point is drawn, as a dot _pointSize wide centered on it; for
				// example, a size of 1.0 gives a 1x1 ellipse starting 0.5 up and to the left.
				ImGearPoint pt = points[points.GetLength(0) - 1];
				Ellipse ellipse = new Ellipse();
				ellipse.IsHitTestVisible = false;
				float R = _pointSize / 2.0f;
				Canvas.SetLeft(ellipse, pt.X - R);
				Canvas.SetTop(ellipse, pt.Y - R);
				ellipse.Width = _pointSize;
				ellipse.Height = _pointSize;
				ellipse.Fill = new SolidColorBrush(_color);
				_content.Children.Add(ellipse);
			}
		}

		private void drawCurve(ImGearPoint[] points)
		{
			// Two points or fewer fall back to drawLine, so zero or one point draws nothing; three
			// or more points go to a path built by CardinalSplineHelper.CreatePath with 0.6.
			if (points.Length <= 2) drawLine(points);
			else
			{
				var path = CardinalSplineHelper.CreatePath(points, 0.6, _color);
				path.IsHitTestVisible = false;
				_content.Children.Add(path);
			}
		}
	}
}
