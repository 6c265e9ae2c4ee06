using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// One mouse gesture of edit mode (create, select, move or resize marks): Draw follows the
	/// tracked points, Complete ends the gesture.
	/// </summary>
	internal abstract class Action
	{
		protected Annotator _annotator;
		protected ImGearARTPage _page;

		protected Action(Annotator annotator, ImGearARTPage page)
		{
			_annotator = annotator;
			_page = page;
			InteractionLimiter = new InteractionAreaLimiter(annotator, page);
		}

		protected InteractionAreaLimiter InteractionLimiter { get; private set; }

		/// <summary>
		/// Returns the view points converted to image coordinates; the given array is not changed.
		/// </summary>
		protected ImGearPoint[] ConvertToImage(ImGearPoint[] points)
		{
			ImGearPoint[] imagePoints = (ImGearPoint[])points.Clone();
			_page.ConvertCoordinates(_annotator.PageView, _annotator.PageView.Display, ImGearCoordConvModes.DEVICE_TO_IMAGE, imagePoints);
			return imagePoints;
		}

		public abstract void Draw(ImGearPoint[] points);

		public abstract void Complete(ImGearPoint[] points);
	}
}
