namespace A
{
	/// <summary>
	/// An event of the SVG engine's DOM as its listeners see it: its type and namespace, the
	/// node it was sent to, the node whose listeners run now and the phase (1 capturing, 2 at the
	/// target, 3 bubbling). P stops the event after the current node, Q cancels its default action.
	/// </summary>
	internal interface DZD
	{
		string I { get; }

		string R { get; }

		DSD J { get; }

		DSD K { get; }

		ushort L { get; }

		void P();

		void Q();
	}
}
