using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	/// <summary>
	/// A spot: a chain of ink runs in following rows, each the only neighbour of the next. Branches
	/// holds the indexes of the spots it touches; Type is what the line analysis makes of it.
	/// </summary>
	internal sealed class ConComp
	{
		public ImGearRectangle Rect = new ImGearRectangle();
		public int Type;
		public MilVector Branches = new MilVector();
	}
}
