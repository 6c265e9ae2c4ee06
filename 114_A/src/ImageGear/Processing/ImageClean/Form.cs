using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	/// <summary>A connected ink component: the indexes of its spots, its bounds and its type.</summary>
	internal sealed class Form
	{
		public MilVector CompsArray = new MilVector();
		public ImGearRectangle Rectangle = new ImGearRectangle();
		public int Type;
	}
}
