namespace A
{
	/// <summary>
	/// An SVG paint read from its text: none, currentColor, a colour, or url(...) naming a paint
	/// server, optionally followed by a fallback. OB is its kind, PB the server's URI, JB its colour.
	/// </summary>
	internal class SYD
	{
		private LOE type;

		private string uri;

		private XWD color;

		public SYD(string text)
		{
			text = (text ?? string.Empty).Trim();
			string fallback = text;
			if (text.StartsWith("url("))
			{
				int end = text.IndexOf(')');
				this.uri = (end < 0 ? text.Substring(4) : text.Substring(4, end - 4)).Trim();
				fallback = end < 0 ? string.Empty : text.Substring(end + 1).Trim();
			}
			if (fallback.Length == 0)
			{
				this.type = this.uri == null ? LOE.A : LOE.J;
			}
			else if (fallback == YOE.B(16))
			{
				this.type = this.uri == null ? LOE.D : LOE.F;
			}
			else if (fallback == "currentColor")
			{
				this.type = this.uri == null ? LOE.E : LOE.G;
			}
			else
			{
				this.color = new YWD(fallback);
				this.type = this.uri == null ? LOE.B : LOE.H;
			}
		}

		public LOE OB
		{
			get
			{
				return this.type;
			}
		}

		public string PB
		{
			get
			{
				return this.uri;
			}
		}

		public XWD JB
		{
			get
			{
				return this.color;
			}
		}
	}
}
