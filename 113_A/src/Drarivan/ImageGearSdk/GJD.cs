using System;
using System.Windows;

namespace Drarivan.ImageGearSdk
{
	/// <summary>
	/// Represents a DrawingML arc.
	/// </summary>
	internal class GJD : CQC
	{
		#region Construction

		/// <summary>
		/// Initializes the instance of the GJD class.
		/// </summary>
		/// <param name="xmlBinding">Associated XML element.</param>
		private GJD(JSD xmlBinding)
			: base(xmlBinding)
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the arc's center by X.
		/// </summary>
		public override double EE
		{
			get
			{
				return AG<double>(WLD.B(1703));
			}
			set
			{
				BG<double>(WLD.B(1703), value);
			}
		}

		/// <summary>
		/// Gets or sets the arc's center by Y.
		/// </summary>
		public override double FE
		{
			get
			{
				return AG<double>(WLD.B(1708));
			}
			set
			{
				BG<double>(WLD.B(1708), value);
			}
		}

		/// <summary>
		/// Gets or sets the arc's X radius.
		/// </summary>
		public double FL
		{
			get
			{
				return AG<double>(WLD.B(1713));
			}
			set
			{
				BG<double>(WLD.B(1713), value);
			}
		}

		/// <summary>
		/// Gets or sets the arc's Y radius.
		/// </summary>
		public double GL
		{
			get
			{
				return AG<double>(WLD.B(1718));
			}
			set
			{
				BG<double>(WLD.B(1718), value);
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Creates the object.
		/// </summary>
		/// <param name="parent">The XML document.</param>
		/// <param name="before">The reference node to insert the object before.</param>
		/// <param name="centerX">X coordinate of the center of the arc ellipse.</param>
		/// <param name="centerY">Y coordinate of the center of the arc ellipse.</param>
		/// <param name="radiusWidth">X radius size of the arc ellipse.</param>
		/// <param name="radiusHeight">Y radius size of the arc ellipse.</param>
		/// <returns>The created object.</returns>
		public static GJD GH(OIE parent, JSD before, double centerX, double centerY, double radiusWidth, double radiusHeight)
		{
			GJD arc = new GJD(parent.CreateElement(string.Empty, WLD.B(1723), WLD.B(1738)) as JSD);

			// EE and FE hold the arc centre here, not the top-left corner as in the base class.
			arc.EE = centerX;
			arc.FE = centerY;
			arc.FL = radiusWidth;
			arc.GL = radiusHeight;

			// Calculating and setting the bounding box.
			arc.BoundingBox.X = centerX - Math.Abs(radiusWidth);
			arc.BoundingBox.Y = centerY - Math.Abs(radiusHeight);
			// The absolute radius keeps the size positive and places X and Y on the near side of the
			// centre.
			arc.BoundingBox.Width = Math.Abs(radiusWidth) * 2;
			arc.BoundingBox.Height = Math.Abs(radiusHeight) * 2;

			if (before != null)
			{
				before.ParentNode.InsertBefore(arc.BindingElement, before);
			}

			return arc;
		}

		/// <summary>
		/// Creates a copy.
		/// </summary>
		/// <param name="doc">The XML document object to build a primitive into.</param>
		/// <returns>The element's copy.</returns>
		public override CQC GE(OIE doc)
		{
			GJD newArc = new GJD(doc.CreateElement(string.Empty, WLD.B(1723), WLD.B(1738)) as JSD);

			newArc.CG(this);

			return newArc;
		}

		/// <summary>
		/// Shifts the element by the given offsets.
		/// </summary>
		/// <param name="offsetX">Offset by X.</param>
		/// <param name="offsetY">Offset by Y.</param>
		public override void LE(double offsetX, double offsetY)
		{
			base.LE(offsetX, offsetY);

			// The centre is shifted on its own, because the base call only moves the bounding box.
			EE += offsetX;
			FE += offsetY;
		}

		/// <summary>
		/// Relocates the object to the given offset.
		/// </summary>
		/// <param name="x">Destination X coordinate of the upper left corner of the bounding box.</param>
		/// <param name="y">Destination Y coordinate of the upper left corner of the bounding box.</param>
		/// <param name="ax">Anchor X coordinate to relocate against.</param>
		/// <param name="ay">Anchor Y coordinate to relocate against.</param>
		/// <param name="awidth">Anchor width to adjust to.</param>
		/// <param name="direction">Anchor text flow direction to consider.</param>
		/// <param name="flow">Anchor mnemonics.</param>
		public override void ME(double x, double y, double ax, double ay, double awidth, System.Windows.FlowDirection direction, WordCore flow)
		{
			if (direction == System.Windows.FlowDirection.RightToLeft)
			{
				x -= BoundingBox.Width;
			}

			// The centre sits one radius from the new top-left corner; a negative radius puts it
			// left of or above x and y.
			EE = x + FL;
			FE = y + GL;

			BoundingBox.X = x;
			BoundingBox.Y = y;
		}

		#endregion
	}
}
