/*
 * Holds a region's index, an integer value and its bounding rectangle.
 */
namespace A
{
	internal class IndexedRegion
	{
		public int Index;

		public int Value;

		public ImageGear.Core.ImGearRectangle Bounds;
	}
}
