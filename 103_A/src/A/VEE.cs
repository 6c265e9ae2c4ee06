namespace A
{
	/// <summary>
	/// A document of the SVG engine that a renderer may mark as busy (VQ, set and restored by
	/// VWD.Using).
	/// </summary>
	internal interface VEE
	{
		bool VQ { get; set; }
	}
}
