namespace A
{
	/// <summary>
	/// The third visitor the converters hand the drawing renderer (ASD.R), which the pass keeps
	/// (UCE.KB). No caller uses a member of it.
	/// </summary>
	internal sealed class LZD
	{
	}
}
