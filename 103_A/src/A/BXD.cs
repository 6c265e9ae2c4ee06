namespace A
{
	/// <summary>
	/// The base of the drawing caches of the SVG converters (CXD). No caller uses a member of it.
	/// </summary>
	internal abstract class BXD
	{
	}
}
