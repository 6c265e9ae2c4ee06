namespace A
{
	/// <summary>
	/// The font visitor the converters hand the drawing renderer (ASD.Q): it substitutes no font
	/// until one is added.
	/// </summary>
	internal sealed class RFE : KZD
	{
	}
}
