namespace A
{
	/// <summary>
	/// The side of an event target that a dispatch passes through: ME runs the node's own
	/// listeners for the event's current phase.
	/// </summary>
	internal interface ESD
	{
		void ME(DZD evt);
	}
}
