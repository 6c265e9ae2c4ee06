using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// A list of lengths of the SVG DOM read from text (a dash array): H their number, K one of
	/// them; the items are parted by commas or white space.
	/// </summary>
	internal sealed class TAE
	{
		/// <summary>
		/// One length of the list: E its value in user units (a length without an absolute unit
		/// keeps its number).
		/// </summary>
		internal sealed class Item
		{
			public Item(string text)
			{
				this.E = new ABE(text, true).UserUnits;
			}

			public double E { get; private set; }
		}

		private List<Item> items = new List<Item>();

		public TAE(string text)
		{
			foreach (string part in text.Split(new[] { ' ', ',', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				this.items.Add(new Item(part));
			}
		}

		public uint H
		{
			get
			{
				return (uint)this.items.Count;
			}
		}

		public Item K(uint index)
		{
			return this.items[(int)index];
		}
	}
}
