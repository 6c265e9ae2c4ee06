namespace A
{
	/// <summary>
	/// Holds an index, a bounding rectangle and an LLE value.
	/// </summary>
	internal class TaggedRegion
	{
		public int Index;

		public ImageGear.Core.ImGearRectangle Bounds;

		public LLE Data;

		public TaggedRegion()
		{
			Data = default(LLE);
		}
	}
}
