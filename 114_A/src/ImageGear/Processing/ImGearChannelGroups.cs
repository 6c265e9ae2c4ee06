namespace ImageGear.Processing
{
	/// <summary>The channels of a colour space that a channel range takes.</summary>
	public enum ImGearChannelGroups
	{
		/// <summary>The colour channels and the alpha channel.</summary>
		All
	}
}
