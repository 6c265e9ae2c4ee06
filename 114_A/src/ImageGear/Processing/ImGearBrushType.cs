namespace ImageGear.Processing
{
	/// <summary>The shape of the points Pointillist paints.</summary>
	public enum ImGearBrushType
	{
		CIRCLE
	}
}
