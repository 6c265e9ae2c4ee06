using System;
using ImageGear.Core;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Handles the page view's mouse for one annotator mode (edit, run or view).
	/// </summary>
	internal abstract class Processor
	{
		protected Annotator Annotator;

		protected Processor(Annotator annotator)
		{
			Annotator = annotator;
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
