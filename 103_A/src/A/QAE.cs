namespace A
{
	/// <summary>
	/// A transform list of the SVG DOM (RAE is one). No caller uses a member of it.
	/// </summary>
	internal interface QAE
	{
	}
}
