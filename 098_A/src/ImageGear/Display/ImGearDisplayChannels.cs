namespace ImageGear.Display
{
	/// <summary>
	/// The channels of a page a display shows.
	/// </summary>
	public enum ImGearDisplayChannels
	{
		All
	}
}
