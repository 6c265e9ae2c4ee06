namespace ImageGear.Display
{
	/// <summary>
	/// The colour anti-aliasing setting an ImGearPageDisplay holds.
	/// </summary>
	public class ImGearColorAntiAlias : IImGearColorAntiAlias
	{
		public ImGearColorAliasModes Method { get; set; }
	}
}
