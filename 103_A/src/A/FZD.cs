namespace A
{
	/// <summary>
	/// A listener added to an event target; NE is called with each event it listens for.
	/// </summary>
	internal interface FZD
	{
		void NE(DZD evt);
	}
}
