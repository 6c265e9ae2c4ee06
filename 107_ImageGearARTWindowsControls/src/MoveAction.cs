using System.Collections.Generic;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Moves the selected marks by the drag from points[0] to the last point. The edit processor
	/// restarts the tracker after each Draw, so each call moves by the latest step only.
	/// </summary>
	internal class MoveAction : Action
	{
		public MoveAction(Annotator annotator, ImGearARTPage page) : base(annotator, page)
		{
		}

		public override void Draw(ImGearPoint[] points)
		{
			if (points.Length < 2)
				return;
			ImGearPoint[] imagePoints = ConvertToImage(points);
			int dx = imagePoints[imagePoints.Length - 1].X - imagePoints[0].X;
			int dy = imagePoints[imagePoints.Length - 1].Y - imagePoints[0].Y;
			if (dx == 0 && dy == 0)
				return;

			List<ImGearARTMark> selected = new List<ImGearARTMark>();
			foreach (ImGearARTMark mark in _page)
			{
				if (_page.MarkIsSelected(mark))
					selected.Add(mark);
			}
			foreach (ImGearARTMark mark in selected)
			{
				int markDx = dx;
				int markDy = dy;
				InteractionLimiter.Evaluate(mark.Bounds, ref markDx, ref markDy);
				mark.Move(markDx, markDy);
				_annotator.FireModifyEvent(new ModifyMarkEventArgs(mark, ModifyReason.Move));
			}
			_annotator.PageView.UpdateAnnotations(true);
		}

		public override void Complete(ImGearPoint[] points)
		{
			Draw(points);
		}
	}
}
