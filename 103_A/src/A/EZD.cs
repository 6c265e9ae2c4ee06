namespace A
{
	/// <summary>
	/// A user-interface event of the SVG engine's DOM: the view it comes from (WB) and its detail
	/// (XB), both set with the event's type by YB, or by ZB with an event namespace.
	/// </summary>
	internal interface EZD
	{
		HOE WB { get; }

		long XB { get; }

		void YB(string eventType, bool canBubble, bool cancelable, HOE view, long detail);

		void ZB(string namespaceUri, string eventType, bool canBubble, bool cancelable, HOE view, long detail);
	}
}
