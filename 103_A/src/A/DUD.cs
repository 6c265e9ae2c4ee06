namespace A
{
	/// <summary>
	/// A CSS rect value (HJE): G its bottom (height), H its right (width), I its top (y) and J its
	/// left (x).
	/// </summary>
	internal interface DUD
	{
		GZD G { get; }

		GZD H { get; }

		GZD I { get; }

		GZD J { get; }
	}
}
