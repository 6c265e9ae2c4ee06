/*
 * Processor for view-only use: clicks, cursor updates and scrolls are ignored, so marks cannot be
 * selected, moved or created. Only mouse moves reach the shared tracker, which keeps its position
 * current.
 */
using System;
using System.Windows;
using ImageGear.Core;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	internal sealed class ViewProcessor : Processor
	{
		public ViewProcessor(Annotator annotator)
			: base(annotator)
		{
		}

		public override void UpdateCursor(double x, double y)
		{
			// do nothing
		}

		public override void MouseDown(double x, double y, bool isRightButton)
		{
			// do nothing
		}

		public override void MouseUp(double x, double y, bool isRightButton)
		{
			// do nothing
		}

		public override void MouseMove(double x, double y)
		{
			_mouseTracker.Track(x, y);
		}

		internal override void OnScroll(object sender, System.EventArgs e)
		{
			// do nothing
		}
	}
}
