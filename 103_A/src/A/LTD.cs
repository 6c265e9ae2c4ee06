using System.Collections.Generic;
using System.Text;

namespace A
{
	/// <summary>
	/// A CSS declaration block of the SVG engine: "name: value" pairs parted by semicolons, read
	/// from a style attribute or from the braces of a rule (which it takes off the front of the
	/// text). A value that reads as a number, percentage or length is an ABE, any other a ZAE that
	/// keeps its text.
	/// </summary>
	internal sealed class LTD : KTD
	{
		private List<KeyValuePair<string, ZAE>> declarations = new List<KeyValuePair<string, ZAE>>();

		private object parentRule;

		private bool readOnly;

		public LTD(string text)
		{
			this.Read(text ?? string.Empty);
		}

		public LTD(ref string text, object parentRule, bool readOnly, HNE context)
		{
			this.parentRule = parentRule;
			this.readOnly = readOnly;
			string rest = text.TrimStart();
			if (rest.StartsWith("{"))
			{
				rest = rest.Substring(1);
			}
			int end = rest.IndexOf('}');
			this.Read(end < 0 ? rest : rest.Substring(0, end));
			text = end < 0 ? string.Empty : rest.Substring(end + 1);
		}

		private void Read(string block)
		{
			foreach (string declaration in block.Split(';'))
			{
				int colon = declaration.IndexOf(':');
				if (colon <= 0)
				{
					continue;
				}
				string name = declaration.Substring(0, colon).Trim();
				string value = declaration.Substring(colon + 1).Trim();
				int important = value.IndexOf('!');
				if (important >= 0)
				{
					value = value.Substring(0, important).Trim();
				}
				if (name.Length > 0 && value.Length > 0)
				{
					this.declarations.Add(new KeyValuePair<string, ZAE>(name, Value(value, this.readOnly)));
				}
			}
		}

		private static ZAE Value(string text, bool readOnly)
		{
			try
			{
				return new ABE(text, readOnly);
			}
			catch (SharpVectors.Dom.DomException)
			{
				return new ZAE(text, readOnly);
			}
		}

		/// <summary>
		/// Hands each declaration to the style being collected, with the specificity of the rule's
		/// selector.
		/// </summary>
		public void S(MTD declaration, int specificity)
		{
			foreach (KeyValuePair<string, ZAE> item in this.declarations)
			{
				declaration.Collect(item.Key, item.Value, specificity);
			}
		}

		public string L(string propertyName)
		{
			GZD value = this.K(propertyName);
			return value == null ? string.Empty : value.EB;
		}

		public GZD K(string propertyName)
		{
			for (int i = this.declarations.Count - 1; i >= 0; i--)
			{
				if (this.declarations[i].Key == propertyName)
				{
					return this.declarations[i].Value;
				}
			}
			return null;
		}

		public string O
		{
			get
			{
				StringBuilder text = new StringBuilder();
				foreach (KeyValuePair<string, ZAE> item in this.declarations)
				{
					text.Append(item.Key).Append(':').Append(item.Value.EB).Append(';');
				}
				return text.ToString();
			}
		}
	}
}
