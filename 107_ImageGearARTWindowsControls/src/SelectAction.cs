using System;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Drags a selection rectangle over the page view; on completion every mark lying wholly
	/// inside it is selected.
	/// </summary>
	internal class SelectAction : Action
	{
		private readonly WpfCreator _creator;

		public SelectAction(Annotator annotator, ImGearARTPage page) : base(annotator, page)
		{
			_creator = new WpfCreator(ImGearARTMarkType.SELECT, annotator.Settings);
		}

		public override void Draw(ImGearPoint[] points)
		{
			if (points.Length < 2)
				return;
			_creator.Draw(_annotator.PageView, new ImGearPoint[] { points[0], points[points.Length - 1] });
		}

		public override void Complete(ImGearPoint[] points)
		{
			_creator.Clear(_annotator.PageView);
			if (points.Length < 2)
				return;
			ImGearPoint[] imagePoints = ConvertToImage(new ImGearPoint[] { points[0], points[points.Length - 1] });
			int left = Math.Min(imagePoints[0].X, imagePoints[1].X);
			int right = Math.Max(imagePoints[0].X, imagePoints[1].X);
			int top = Math.Min(imagePoints[0].Y, imagePoints[1].Y);
			int bottom = Math.Max(imagePoints[0].Y, imagePoints[1].Y);
			foreach (ImGearARTMark mark in _page)
			{
				ImGearRectangle bounds = mark.Bounds;
				if (Math.Min(bounds.Left, bounds.Right) >= left && Math.Max(bounds.Left, bounds.Right) <= right
					&& Math.Min(bounds.Top, bounds.Bottom) >= top && Math.Max(bounds.Top, bounds.Bottom) <= bottom)
				{
					_page.MarkSelect(mark, true);
				}
			}
			_annotator.PageView.UpdateAnnotations(true);
		}
	}
}
