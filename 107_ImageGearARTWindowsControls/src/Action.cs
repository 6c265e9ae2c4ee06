using ImageGear.Core;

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
		}

		public abstract void Draw(ImGearPoint[] points);

		public abstract void Complete(ImGearPoint[] points);
	}
}
