using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// A list of strings of the SVG DOM (the conditional-processing lists): H its count, I clear,
	/// J initialise with one item, K get, L insert before, M replace, N remove, O append, P read
	/// from text.
	/// </summary>
	internal interface IDE : IEnumerable<string>
	{
		uint H { get; }

		void I();

		string J(string item);

		string K(uint index);

		string L(string item, uint index);

		string M(string item, uint index);

		string N(uint index);

		string O(string item);

		void P(string text);
	}
}
