namespace A
{
	/// <summary>
	/// A mutation event of the SVG DOM (EJE). No caller uses a member of it.
	/// </summary>
	internal interface DJE
	{
	}
}
