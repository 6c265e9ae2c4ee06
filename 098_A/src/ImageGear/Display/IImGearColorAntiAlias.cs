namespace ImageGear.Display
{
	/// <summary>
	/// The colour anti-aliasing setting of a display.
	/// </summary>
	public interface IImGearColorAntiAlias
	{
		ImGearColorAliasModes Method { get; set; }
	}
}
