using System;
using System.Windows;
using System.Xml;
using System.Windows.Markup;

namespace A
{
	// A spot that connects the anchor points of arrows.
	internal class VGD : KRC
	{
		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bindingElement">A reference to the binding Element Node.</param>
		private VGD(JSD bindingElement)
		  : base(bindingElement)
		{
		}
		#endregion Construction

		#region Properties
		/// <summary>
		/// Override <see cref="KRC.QC"/>
		/// </summary>
		public override double QC
		{
			get { return ND<double>(WLD.B(1703)); }
			set { OD<double>(WLD.B(1703), value); }
		}

		/// <summary>
		/// Override <see cref="KRC.RC"/>
		/// </summary>
		public override double RC
		{
			get { return ND<double>(WLD.B(1708)); }
			set { OD<double>(WLD.B(1708), value); }
		}

		/// <summary>
		/// Offset of X-coordinate from connect location.
		/// </summary>
		public double IF
		{
			get { return ND<double>(WLD.B(1713)); }
			set { OD<double>(WLD.B(1713), value); }
		}

		/// <summary>
		/// Offset of Y-coordinate from connect location.
		/// </summary>
		public double JF
		{
			get { return ND<double>(WLD.B(1718)); }
			set { OD<double>(WLD.B(1718), value); }
		}
		#endregion Properties

		#region Factory Method
		/// <summary>
		/// Factory method. Creates the connection spot element and inserts it before the template element, if any.
		/// </summary>
		public static VGD GE(OIE attachment, JSD templateElement, double posX, double posY, double offsetX, double offsetY)
		{
			// The bounding box is centred on the position and spans twice each offset's magnitude.
			// Example: position (10,10), offset (2,-3) gives corner (8,13), size 4x6.
			VGD cxx = new VGD(attachment.CreateElement(string.Empty, WLD.B(1723), WLD.B(1738)) as JSD);
			cxx.QC = posX;
			cxx.RC = posY;
			cxx.IF = offsetX;
			cxx.JF = offsetY;
			cxx.BoundingBox.F = posX - offsetX;
			cxx.BoundingBox.G = posY - offsetY;
			cxx.BoundingBox.H = Math.Abs(offsetX) * 2.0;
			cxx.BoundingBox.I = Math.Abs(offsetY) * 2.0;

			// Without a template element the new element is not inserted into the document tree.
			if (null != templateElement)
			{
				// Insert the spot before the template
				XmlNode cxxSing = templateElement.ParentNode.InsertBefore(cxx.BindingElement, templateElement);
			}

			return cxx;
		}
		#endregion Factory Method

		#region Overrides
		/// <summary>
		/// Override <see cref="KRC.SC"/>
		/// </summary>
		public override KRC SC(OIE doc)
		{
			VGD clone = new VGD(doc.CreateElement(string.Empty, WLD.B(1723), WLD.B(1738)) as JSD);
			clone.ZC(this);
			return clone;
		}

		/// <summary>
		/// Override <see cref="KRC.WC"/>
		/// </summary>
		public override void WC(double dx, double dy)
		{
			// The stored position is shifted with the move so it stays tied to the bounding box.
			base.WC(dx, dy);
			QC += dx;
			RC += dy;
		}

		/// <summary>
		/// Override <see cref="KRC.XC"/>
		/// </summary>
		public override void XC(double x, double y, double width, double height, double offsetY, FlowDirection flowDir, PowerPointCore props)
		{
			// Layout places the box at x,y and sets the position by adding the stored offsets,
			// which matches the factory's corner when x,y equals position minus offset.
			QC = x + IF;
			RC = y + JF;
			BoundingBox.F = x;
			BoundingBox.G = y;
		}
		#endregion Overrides
	}
}
