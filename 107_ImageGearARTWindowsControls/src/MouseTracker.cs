using System;
using System.Collections.Generic;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// The view points of the gesture in progress: the points set by clicks (or appended while a
	/// free line is drawn) and, last, the point that follows the mouse.
	/// </summary>
	internal class MouseTracker
	{
		const int DoubleClickTime = 500;
		const int DoubleClickDistance = 4;

		private readonly List<ImGearPoint> _points = new List<ImGearPoint>();
		private bool _isTracking;
		private int _lastClickTime;
		private ImGearPoint _lastClick;

		public bool IsDoubleClick { get; private set; }

		public ImGearPoint[] Points
		{
			get { return _points.ToArray(); }
		}

		public void Reset()
		{
			_points.Clear();
			_isTracking = false;
		}

		/// <summary>
		/// Starts the gesture again at the given point.
		/// </summary>
		public void SetStart(double x, double y)
		{
			Reset();
			_points.Add(new ImGearPoint((int)x, (int)y));
		}

		/// <summary>
		/// Fixes a point; a click close in time and place to the previous click is a double click.
		/// </summary>
		public void Append(double x, double y, bool isClick)
		{
			ImGearPoint point = new ImGearPoint((int)x, (int)y);
			if (_isTracking)
			{
				_points.RemoveAt(_points.Count - 1);
				_isTracking = false;
			}
			_points.Add(point);
			if (isClick)
			{
				int now = Environment.TickCount;
				IsDoubleClick = now - _lastClickTime <= DoubleClickTime
					&& Math.Abs(point.X - _lastClick.X) <= DoubleClickDistance
					&& Math.Abs(point.Y - _lastClick.Y) <= DoubleClickDistance;
				_lastClickTime = IsDoubleClick ? 0 : now;
				_lastClick = point;
			}
		}

		/// <summary>
		/// Moves the point that follows the mouse.
		/// </summary>
		public void Track(double x, double y)
		{
			if (_points.Count == 0)
				return;
			ImGearPoint point = new ImGearPoint((int)x, (int)y);
			if (_isTracking)
				_points[_points.Count - 1] = point;
			else
				_points.Add(point);
			_isTracking = true;
		}

		public void RemoveLast()
		{
			if (_points.Count > 0)
				_points.RemoveAt(_points.Count - 1);
			_isTracking = false;
		}

		/// <summary>
		/// Rolls the path back when the mouse returns within radius of an earlier fixed point after
		/// a detour longer than radius and no longer than maxLoopLength along the path: the points
		/// after it are dropped. Returns whether that happened.
		/// </summary>
		public bool CheckLoop(double x, double y, int radius, double maxLoopLength)
		{
			int fixedCount = _isTracking ? _points.Count - 1 : _points.Count;
			double pathLength = 0;
			for (int i = fixedCount - 2; i >= 0; i--)
			{
				pathLength += Distance(_points[i], _points[i + 1].X, _points[i + 1].Y);
				if (pathLength > maxLoopLength)
					break;
				if (pathLength > radius && Distance(_points[i], x, y) <= radius)
				{
					_points.RemoveRange(i + 1, _points.Count - i - 1);
					_isTracking = false;
					return true;
				}
			}
			return false;
		}

		private static double Distance(ImGearPoint point, double x, double y)
		{
			double dx = point.X - x;
			double dy = point.Y - y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
	}
}
