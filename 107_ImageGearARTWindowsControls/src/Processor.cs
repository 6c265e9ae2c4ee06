using System;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Handles the page view's mouse for one annotator mode (edit, run or view).
	/// </summary>
	internal abstract class Processor
	{
		protected Annotator Annotator;
		protected MouseTracker _mouseTracker = new MouseTracker();
		internal MarkCursor _cursor;

		protected Processor(Annotator annotator)
		{
			Annotator = annotator;
			_cursor = new MarkCursor(this);
		}

		public PageView PageView
		{
			get { return Annotator.PageView; }
		}

		public ImGearARTPage Page
		{
			get
			{
				if (PageView == null || PageView.Display == null)
					return null;
				return PageView.Display.ARTPage as ImGearARTPage;
			}
		}

		public ImGearARTMarkType Tool
		{
			get { return Annotator.Tool; }
			set { Annotator.Tool = value; }
		}

		protected bool IsAggregateSelect
		{
			get { return Annotator.IsAggregateSelect; }
		}

		/// <summary>
		/// Returns the id of the topmost mark under the view point, or -1.
		/// </summary>
		public int HitTest(double x, double y)
		{
			ImGearARTPage page = Page;
			if (page == null)
				return -1;
			ImGearPoint[] points = new ImGearPoint[] { new ImGearPoint((int)x, (int)y) };
			page.ConvertCoordinates(PageView, PageView.Display, ImGearCoordConvModes.DEVICE_TO_IMAGE, points);
			int found = -1;
			foreach (ImGearARTMark mark in page)
			{
				ImGearRectangle bounds = mark.Bounds;
				if (points[0].X >= Math.Min(bounds.Left, bounds.Right) && points[0].X <= Math.Max(bounds.Left, bounds.Right)
					&& points[0].Y >= Math.Min(bounds.Top, bounds.Bottom) && points[0].Y <= Math.Max(bounds.Top, bounds.Bottom))
				{
					// Later marks lie above earlier ones, so the last hit wins.
					found = mark.Id;
				}
			}
			return found;
		}

		public abstract void UpdateCursor(double x, double y);

		public abstract void MouseDown(double x, double y, bool isRightButton);

		public abstract void MouseUp(double x, double y, bool isRightButton);

		public abstract void MouseMove(double x, double y);

		internal abstract void OnScroll(object sender, EventArgs e);

		public virtual void Stop()
		{
		}
	}
}
