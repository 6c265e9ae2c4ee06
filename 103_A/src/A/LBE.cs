namespace A
{
	/// <summary>
	/// A reference FDE.AM takes: F is its text, stored as the element's attribute.
	/// </summary>
	internal interface LBE
	{
		string F { get; }
	}
}
