namespace ImageGear.Display
{
	/// <summary>
	/// The anti-aliasing settings of a display: the method and its threshold.
	/// </summary>
	public interface IImGearAntiAlias
	{
		ImGearAliasModes Method { get; set; }

		int Threshold { get; set; }
	}
}
