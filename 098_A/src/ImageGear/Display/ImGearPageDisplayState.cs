namespace ImageGear.Display
{
	/// <summary>
	/// The background and orientation a page display draws with.
	/// </summary>
	public class ImGearPageDisplayState
	{
		public IImGearBackground BackgroundSettings { get; set; }

		public ImageGear.Core.IImGearOrientation Orientation { get; set; }
	}
}
