using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

namespace A
{
	/// <summary>
	/// A CSS selector of the SVG engine (C its text, I its specificity): simple selectors (an
	/// element name or *, #id, .class, [attribute] and [attribute=value]) joined by descendant
	/// (space) and child (&gt;) combinators. V tells whether the element under the navigator
	/// matches.
	/// </summary>
	internal sealed class GNE
	{
		private sealed class Simple
		{
			public string Name;

			public List<string> Ids = new List<string>();

			public List<string> Classes = new List<string>();

			public List<KeyValuePair<string, string>> Attributes = new List<KeyValuePair<string, string>>();

			public bool Child;

			public bool Matches(XmlElement element)
			{
				if (this.Name != null && this.Name != element.LocalName)
				{
					return false;
				}
				foreach (string id in this.Ids)
				{
					if (element.GetAttribute("id") != id)
					{
						return false;
					}
				}
				List<string> classes = new List<string>(element.GetAttribute("class").Split(new[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
				foreach (string name in this.Classes)
				{
					if (!classes.Contains(name))
					{
						return false;
					}
				}
				foreach (KeyValuePair<string, string> attribute in this.Attributes)
				{
					if (!element.HasAttribute(attribute.Key) || (attribute.Value != null && element.GetAttribute(attribute.Key) != attribute.Value))
					{
						return false;
					}
				}
				return true;
			}
		}

		private string text;

		private List<Simple> parts = new List<Simple>();

		private int specificity;

		public GNE(string text)
		{
			this.text = text.Trim();
			bool child = false;
			foreach (Match match in Regex.Matches(this.text, @">|[^\s>]+"))
			{
				if (match.Value == ">")
				{
					child = true;
					continue;
				}
				Simple simple = new Simple();
				simple.Child = child;
				child = false;
				foreach (Match piece in Regex.Matches(match.Value, @"^(?:\*|[\w\-]+)|[#\.][\w\-]+|\[([\w\-]+)(?:=[""']?([^\]""']*)[""']?)?\]"))
				{
					string value = piece.Value;
					if (value[0] == '#')
					{
						simple.Ids.Add(value.Substring(1));
						this.specificity += 100;
					}
					else if (value[0] == '.')
					{
						simple.Classes.Add(value.Substring(1));
						this.specificity += 10;
					}
					else if (value[0] == '[')
					{
						simple.Attributes.Add(new KeyValuePair<string, string>(piece.Groups[1].Value, piece.Groups[2].Success ? piece.Groups[2].Value : null));
						this.specificity += 10;
					}
					else if (value != "*")
					{
						simple.Name = value;
						this.specificity += 1;
					}
				}
				this.parts.Add(simple);
			}
		}

		public string C
		{
			get
			{
				return this.text;
			}
		}

		public int I
		{
			get
			{
				return this.specificity;
			}
		}

		public bool V(XPathNavigator navigator)
		{
			XmlElement element = navigator.UnderlyingObject as XmlElement;
			return element != null && this.parts.Count > 0 && this.Matches(element, this.parts.Count - 1);
		}

		private bool Matches(XmlElement element, int index)
		{
			Simple simple = this.parts[index];
			if (!simple.Matches(element))
			{
				return false;
			}
			if (index == 0)
			{
				return true;
			}
			for (XmlElement parent = element.ParentNode as XmlElement; parent != null; parent = parent.ParentNode as XmlElement)
			{
				if (this.Matches(parent, index - 1))
				{
					return true;
				}
				if (simple.Child)
				{
					break;
				}
			}
			return false;
		}
	}
}
