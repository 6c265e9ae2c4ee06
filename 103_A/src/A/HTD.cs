using System.Collections.Generic;
using System.Xml;

namespace A
{
	/// <summary>
	/// The base of the rules of the SVG engine's CSS: W its text, V its kind, X applies it to an
	/// element's style. Before a sheet is read its quoted strings are set aside (names) and
	/// stand in its text as "%index%"; IB puts them back.
	/// </summary>
	internal abstract class HTD
	{
		private object owner;

		private bool readOnly;

		private IList<string> names;

		private HNE context;

		protected HTD(object owner, bool readOnly, IList<string> names, HNE context)
		{
			this.owner = owner;
			this.readOnly = readOnly;
			this.names = names;
			this.context = context;
		}

		protected string IB(string text)
		{
			if (this.names != null)
			{
				for (int i = 0; i < this.names.Count; i++)
				{
					text = text.Replace("%" + i + "%", this.names[i]);
				}
			}
			return text;
		}

		public abstract string W { get; }

		public abstract PXD V { get; }

		protected internal virtual void X(XmlElement element, string pseudoElement, MME mediaList, MTD declaration)
		{
		}
	}
}
