namespace ImageGear.Display
{
	/// <summary>
	/// The resampling setting of a display.
	/// </summary>
	public interface IImGearResample
	{
		ImGearResampleModes Method { get; set; }
	}
}
