namespace A
{
	/// <summary>
	/// The base of the curve segments: EB the control point, BB and CB the two control points of
	/// the cubic curve that draws the segment.
	/// </summary>
	internal abstract class HAE : YUD
	{
		protected HAE(RLE type) : base(type)
		{
		}

		public abstract SharpVectors.Dom.Svg.SvgPointF EB { get; }

		public abstract SharpVectors.Dom.Svg.SvgPointF BB { get; }

		public abstract SharpVectors.Dom.Svg.SvgPointF CB { get; }
	}
}
