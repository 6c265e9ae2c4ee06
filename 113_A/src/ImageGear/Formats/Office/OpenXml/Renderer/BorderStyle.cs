namespace ImageGear.Formats.Office.OpenXml.Renderer
{
	/// <summary>
	/// Class for representing border styles.
	/// </summary>
	/// <remarks>
	/// <para>We want to offer some way of specifying border style.Originaly we wanted to mimic WPF window border
	/// types. However it's not enough to simply set double/normal border on all elements, we
	/// often need to use different styles on different sides so we had to add possibility
	/// to specify styles for each side. We alsow want to be able to simply copy two sided
	/// borders and use them as left and right in some scenarios so two sided borders must
	/// come clearly incompatible with normal border types.</para>
	/// </remarks>
	internal class BorderStyle
	{
		/// <summary>
		/// The four numbers become the margin for the left, top, right and bottom sides.
		/// </summary>
		public BorderStyle(BorderStyleElementKind style, double left, double top, double right, double bottom)
		{
			this.Style = style;
			this.Margin = new ZED(left, top, right, bottom);
		}

		public BorderStyleElementKind Style { get; set; }

		public ZED Margin { get; set; }

		/// <summary>
		/// True only for the two two-sided edge kinds, which are kept apart from the ordinary kinds
		/// so a pair can be reused as left and right edges.
		/// </summary>
		public bool TwoSidedBorder
		{
			get
			{
				switch (this.Style)
				{
					case BorderStyleElementKind.DoubleTwoSidedEdge:
					case BorderStyleElementKind.NormalTwoSidedEdge:
						return true;
					default:
						return false;
				}
			}
		}
	}
}
