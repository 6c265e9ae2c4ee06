using System;
using System.Windows.Input;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Sets the page view's cursor for the point under the mouse and remembers which handle of
	/// the selected mark it lies on (ResizeType, PointId: the mark point, or -1 for the bounds).
	/// </summary>
	internal class MarkCursor
	{
		const int GripRadius = 4;

		private readonly Processor _processor;

		public MarkCursor(Processor processor)
		{
			_processor = processor;
		}

		public ResizeType ResizeType { get; private set; }

		public int PointId { get; private set; }

		private void Set(Cursor cursor)
		{
			if (_processor.PageView != null)
				_processor.PageView.Cursor = cursor;
		}

		private Cursor Current
		{
			get { return _processor.PageView != null ? _processor.PageView.Cursor : null; }
		}

		public void SetDefault() { Set(Cursors.Arrow); }

		public void SetCross() { Set(Cursors.Cross); }

		public void SetSizeAll() { Set(Cursors.SizeAll); }

		public bool IsDefault() { return Current == null || Current == Cursors.Arrow; }

		public bool IsSizeAll() { return Current == Cursors.SizeAll; }

		private ImGearPoint ToView(ImGearARTPage page, int x, int y)
		{
			ImGearPoint[] points = new ImGearPoint[] { new ImGearPoint(x, y) };
			page.ConvertCoordinates(_processor.PageView, _processor.PageView.Display, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);
			return points[0];
		}

		private static bool Near(ImGearPoint viewPoint, double x, double y)
		{
			return Math.Abs(viewPoint.X - x) <= GripRadius && Math.Abs(viewPoint.Y - y) <= GripRadius;
		}

		/// <summary>
		/// Returns true, with the hand cursor set, when the mouse lies on the mark point given in
		/// image coordinates.
		/// </summary>
		public bool SetForPoint(ImGearARTPage page, int pointId, IImGearPoint imagePoint, double x, double y)
		{
			if (!Near(ToView(page, imagePoint.X, imagePoint.Y), x, y))
				return false;
			ResizeType = ResizeType.Point;
			PointId = pointId;
			Set(Cursors.Hand);
			return true;
		}

		/// <summary>
		/// Sets a sizing cursor when the mouse lies on a corner or an edge of the bounds.
		/// </summary>
		public void SetForBounds(ImGearARTPage page, ImGearRectangle bounds, double x, double y)
		{
			ImGearPoint a = ToView(page, bounds.Left, bounds.Top);
			ImGearPoint b = ToView(page, bounds.Right, bounds.Bottom);
			bool w = Math.Abs(Math.Min(a.X, b.X) - x) <= GripRadius;
			bool e = Math.Abs(Math.Max(a.X, b.X) - x) <= GripRadius;
			bool n = Math.Abs(Math.Min(a.Y, b.Y) - y) <= GripRadius;
			bool s = Math.Abs(Math.Max(a.Y, b.Y) - y) <= GripRadius;
			PointId = -1;
			if (n && w) { ResizeType = ResizeType.NW; Set(Cursors.SizeNWSE); }
			else if (s && e) { ResizeType = ResizeType.SE; Set(Cursors.SizeNWSE); }
			else if (n && e) { ResizeType = ResizeType.NE; Set(Cursors.SizeNESW); }
			else if (s && w) { ResizeType = ResizeType.SW; Set(Cursors.SizeNESW); }
			else if (w) { ResizeType = ResizeType.W; Set(Cursors.SizeWE); }
			else if (e) { ResizeType = ResizeType.E; Set(Cursors.SizeWE); }
			else if (n) { ResizeType = ResizeType.N; Set(Cursors.SizeNS); }
			else if (s) { ResizeType = ResizeType.S; Set(Cursors.SizeNS); }
		}
	}
}
