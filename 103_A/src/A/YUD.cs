namespace A
{
	/// <summary>
	/// The base of the path segments: the letter in path data (P, lower case for
	/// offsets), the segment before it (KB, null for the first) and its end point (X). W is the
	/// segment's path data.
	/// </summary>
	internal abstract class YUD
	{
		private const string Letters = "zzMmLlCcQqAaHhVvSsTt";

		private RLE type;

		internal YUD previous;

		protected YUD(RLE type)
		{
			this.type = type;
		}

		public string P
		{
			get
			{
				return Letters[(int)this.type].ToString();
			}
		}

		public YUD KB
		{
			get
			{
				return this.previous;
			}
		}

		public abstract SharpVectors.Dom.Svg.SvgPointF X { get; }

		public abstract string W { get; }
	}
}
