namespace A
{
	/// <summary>
	/// The third visitor the converters hand the drawing renderer (ASD.R). No caller uses a member
	/// of it.
	/// </summary>
	internal sealed class LZD
	{
	}
}
