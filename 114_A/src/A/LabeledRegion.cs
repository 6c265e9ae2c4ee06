/*
 * Pairs a region index and bounding rectangle with an LLE that starts at its default value.
 */
namespace A
{
	internal class LabeledRegion
	{
		public int Index;

		public ImageGear.Core.ImGearRectangle Bounds;

		public LLE Data;

		public LabeledRegion()
		{
			Data = default(LLE);
		}
	}
}
