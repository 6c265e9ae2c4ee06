namespace ImageGear.Display
{
	/// <summary>
	/// The resampling setting an ImGearPageDisplay holds.
	/// </summary>
	public class ImGearResample : IImGearResample
	{
		public ImGearResampleModes Method { get; set; }
	}
}
