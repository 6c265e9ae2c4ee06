using System;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Processor for run mode: the marks are not interactive, so the mouse is only tracked.
	/// </summary>
	internal sealed class RunProcessor : Processor
	{
		public RunProcessor(Annotator annotator)
			: base(annotator)
		{
		}

		public override void UpdateCursor(double x, double y)
		{
		}

		public override void MouseDown(double x, double y, bool isRightButton)
		{
		}

		public override void MouseUp(double x, double y, bool isRightButton)
		{
		}

		public override void MouseMove(double x, double y)
		{
			_mouseTracker.Track(x, y);
		}

		internal override void OnScroll(object sender, EventArgs e)
		{
		}
	}
}
