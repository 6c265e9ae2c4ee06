namespace A
{
	/// <summary>
	/// The second visitor the converters hand the drawing renderer (ASD.Q). No caller uses a member
	/// of it.
	/// </summary>
	internal sealed class RFE
	{
	}
}
