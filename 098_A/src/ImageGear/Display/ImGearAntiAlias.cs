namespace ImageGear.Display
{
	/// <summary>
	/// The anti-aliasing settings an ImGearPageDisplay holds.
	/// </summary>
	public class ImGearAntiAlias : IImGearAntiAlias
	{
		public ImGearAliasModes Method { get; set; }

		public int Threshold { get; set; }
	}
}
