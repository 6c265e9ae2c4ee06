namespace A
{
	/// <summary>
	/// An SVG element of the engine's DOM; every element interface and class lists it. No caller uses a member of it.
	/// </summary>
	internal interface KSD
	{
	}
}
