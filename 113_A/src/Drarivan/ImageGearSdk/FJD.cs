using System.Windows.Media;

namespace Drarivan.ImageGearSdk
{
	/// <summary>
	/// Represents a DrawingML ellipse.
	/// </summary>
	internal class FJD : CQC
	{
		#region Construction

		/// <summary>
		/// Initializes an instance of the FJD class.
		/// </summary>
		/// <param name="xmlBinding">Associated XML element.</param>
		private FJD(JSD xmlBinding)
			: base(xmlBinding)
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the ellipse width.
		/// </summary>
		public double YH
		{
			get
			{
				return AG<double>(WLD.B(14107));
			}
			set
			{
				BG<double>(WLD.B(14107), value);
			}
		}

		/// <summary>
		/// Gets or sets the ellipse height.
		/// </summary>
		public double DL
		{
			get
			{
				return AG<double>(WLD.B(14118));
			}
			set
			{
				BG<double>(WLD.B(14118), value);
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Creates the object.
		/// </summary>
		/// <param name="parent">The XML document.</param>
		/// <param name="before">The reference node to insert the object before.</param>
		/// <param name="coords">The upper left corner and size of the bounding rectangle.</param>
		/// <param name="fillBrush">The fill brush.</param>
		/// <returns>The ellipse object.</returns>
		public static FJD GH(OIE parent, JSD before, RZC coords, Brush fillBrush)
		{
			SolidColorBrush solidFill = fillBrush as SolidColorBrush;

			// A null fill or any non-solid brush leaves the fill colour unset.
			FJD ellipse = new FJD(parent.CreateElement(string.Empty, WLD.B(14131), WLD.B(1738)) as JSD);

			ellipse.EE = coords.X;
			ellipse.FE = coords.Y;
			ellipse.YH = coords.Width;
			ellipse.DL = coords.Height;

			ellipse.UF = solidFill == null ? (Color?)null : solidFill.Color;

			// The bounding box is kept equal to the ellipse origin and size, because LE and ME
			// later read the position back from it.
			ellipse.BoundingBox.X = coords.X;
			ellipse.BoundingBox.Y = coords.Y;
			ellipse.BoundingBox.Width = coords.Width;
			ellipse.BoundingBox.Height = coords.Height;

			// The element is inserted only when a reference node is given; otherwise the caller
			// must insert it with JE.
			if (before != null)
			{
				before.ParentNode.InsertBefore(ellipse.BindingElement, before);
			}

			return ellipse;
		}

		/// <summary>
		/// Creates a copy.
		/// </summary>
		/// <param name="doc">The XML document object to build a primitive into.</param>
		/// <returns>The element's copy.</returns>
		public override CQC GE(OIE doc)
		{
			FJD newEllipse = new FJD(doc.CreateElement(string.Empty, WLD.B(14131), WLD.B(1738)) as JSD);

			// The copy gets a new element in the target document, then takes its values from this
			// object.
			newEllipse.CG(this);

			return newEllipse;
		}

		/// <summary>
		/// Applies the transformation.
		/// </summary>
		/// <param name="offsetX">Offset by X.</param>
		/// <param name="offsetY">Offset by Y.</param>
		public override void LE(double offsetX, double offsetY)
		{
			base.LE(offsetX, offsetY);

			// The base call moves the bounding box, and the origin is then copied back from it so
			// the two stay equal.
			EE = BoundingBox.X;
			FE = BoundingBox.Y;
		}

		/// <summary>
		/// Relocates the object to the given offset.
		/// </summary>
		/// <param name="x">Destination X coordinate of the upper left corner of the bounding rectangle.</param>
		/// <param name="y">Destination Y coordinate of the upper left corner of the bounding rectangle.</param>
		/// <param name="ax">Anchor X coordinate to relocate against.</param>
		/// <param name="ay">Anchor Y coordinate to relocate against.</param>
		/// <param name="awidth">Anchor width to adjust to.</param>
		/// <param name="direction">Anchor text flow direction to consider.</param>
		/// <param name="flow">Anchor mnemonics.</param>
		public override void ME(double x, double y, double ax, double ay, double awidth, System.Windows.FlowDirection direction, WordCore flow)
		{
			if (direction == System.Windows.FlowDirection.RightToLeft)
			{
				// For right-to-left flow, x is taken as the right edge, so the width is subtracted
				// to get the left edge.
				x -= BoundingBox.Width;
			}

			base.ME(x, y, ax, ay, awidth, direction, flow);
		}

		/// <summary>
		/// Inserts the object.
		/// </summary>
		/// <param name="parent">The parent xml element.</param>
		/// <param name="before">The reference node to insert the object before.</param>
		public override void JE(System.Xml.XmlNode parent, System.Xml.XmlNode before)
		{
			if (before != null)
			{
				parent.InsertBefore(BindingElement, before);
			}
			else
			{
				parent.AppendChild(BindingElement);
			}
		}

		#endregion
	}
}
