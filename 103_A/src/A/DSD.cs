namespace A
{
	/// <summary>
	/// A node of the SVG engine's DOM that events are sent to: listeners are added and removed by
	/// event type, with or without an event namespace, and HE dispatches an event from the node.
	/// </summary>
	internal interface DSD
	{
		void FE(string type, FZD listener, bool useCapture);

		void GE(string type, FZD listener, bool useCapture);

		bool HE(DZD evt);

		void IE(string namespaceUri, string type, FZD listener, bool useCapture, object eventGroup);

		void JE(string namespaceUri, string type, FZD listener, bool useCapture);

		bool KE(string namespaceUri, string type);

		bool LE(string namespaceUri, string type);
	}
}
