/*
 * Holds a trimmed prefix, local name and suffix, together with an owner, an Index and a Value.
 * Index stays -1 unless a constructor sets it. FullName joins the prefix and local name with one
 * separator, and appends the suffix after a second separator only when the suffix is non-empty.
 */
using System;

namespace A
{
	internal sealed class QualifiedName
	{
		internal QualifiedName(string prefix, string localName, string suffix, HNE owner)
		{
			// Trim throws on a null prefix, local name or suffix.
			this.Prefix = prefix.Trim();
			this.LocalName = localName.Trim();
			this.Suffix = suffix.Trim();
			this.Owner = owner;
		}

		internal QualifiedName(string prefix, string localName, string suffix, int index, HNE owner) : this(prefix, localName, suffix, owner)
		{
			this.Index = index;
		}

		internal QualifiedName(QualifiedName source, int index, HNE owner) : this(source.Prefix, source.LocalName, source.Suffix, owner)
		{
			this.Index = index;
		}

		internal string FullName
		{
			get
			{
				string text = this.Prefix + YOE.B(2232) + this.LocalName;
				if (this.Suffix != null && this.Suffix.Length > 0)
				{
					text = text + YOE.B(2235) + this.Suffix;
				}
				return text;
			}
		}

		internal HNE Owner;

		internal string Prefix;

		internal string LocalName;

		internal string Suffix;

		internal int Index = -1;

		public NVD Value;
	}
}
