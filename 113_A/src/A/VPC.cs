/*
 * An ellipse decoration bound to an XML element. Its center and radii are stored through GF and HF
 * under keys from WLD.B, and its bounding box is kept as the rectangle enclosing the ellipse. AG
 * creates one and can insert it, XD copies it into another document, BE shifts it, and CE places
 * it at a line position.
 */
using System;
using System.Windows;

namespace A
{
	internal class VPC : OPC
	{
		public override double VD
		{
			get
			{
				return base.GF<double>(WLD.B(1703));
			}
			set
			{
				base.HF<double>(WLD.B(1703), value);
			}
		}

		public override double WD
		{
			get
			{
				return base.GF<double>(WLD.B(1708));
			}
			set
			{
				base.HF<double>(WLD.B(1708), value);
			}
		}

		public double YF
		{
			get
			{
				return base.GF<double>(WLD.B(1713));
			}
			set
			{
				base.HF<double>(WLD.B(1713), value);
			}
		}

		public double ZF
		{
			get
			{
				return base.GF<double>(WLD.B(1718));
			}
			set
			{
				base.HF<double>(WLD.B(1718), value);
			}
		}

		private VPC(JSD element) : base(element)
		{
		}

		/// <summary>
		/// Absolute radii keep the box positive. Example: center (10,20) with radii (-4,3) gives F
		/// 6, G 17, H 8, I 6. The element is inserted into the tree only when insertBefore is
		/// non-null; otherwise it stays detached.
		/// </summary>
		public static VPC AG(OIE document, JSD insertBefore, double centerX, double centerY, double radiusX, double radiusY)
		{
			JSD element = document.CreateElement(string.Empty, WLD.B(1723), WLD.B(1738)) as JSD;
			VPC vpc = new VPC(element);
			vpc.VD = centerX;
			vpc.WD = centerY;
			vpc.YF = radiusX;
			vpc.ZF = radiusY;
			vpc.BoundingBox.F = centerX - Math.Abs(radiusX);
			vpc.BoundingBox.G = centerY - Math.Abs(radiusY);
			vpc.BoundingBox.H = Math.Abs(radiusX) * 2.0;
			vpc.BoundingBox.I = Math.Abs(radiusY) * 2.0;
			if (insertBefore != null)
			{
				insertBefore.ParentNode.InsertBefore(vpc.BindingElement, insertBefore);
			}
			return vpc;
		}

		public override OPC XD(OIE document)
		{
			JSD element = document.CreateElement(string.Empty, WLD.B(1723), WLD.B(1738)) as JSD;
			VPC vpc = new VPC(element);
			// IF receives the source, and the bounding box is then copied field by field.
			vpc.IF(this);
			vpc.BoundingBox.F = base.BoundingBox.F;
			vpc.BoundingBox.G = base.BoundingBox.G;
			vpc.BoundingBox.H = base.BoundingBox.H;
			vpc.BoundingBox.I = base.BoundingBox.I;
			return vpc;
		}

		/// <summary>
		/// The center moves by the same offset as the base shift.
		/// </summary>
		public override void BE(double dx, double dy)
		{
			base.BE(dx, dy);
			this.VD += dx;
			this.WD += dy;
		}

		/// <summary>
		/// Treats x and y as the top-left corner. Example: x 100 with radius 5 puts the center at
		/// 105. Width and height of the box stay as they were, and the base method is not called.
		/// </summary>
		public override void CE(double x, double y, double lineExtent, double tabStop, double availableWidth, FlowDirection flowDirection, ExcelCore context)
		{
			this.VD = x + this.YF;
			this.WD = y + this.ZF;
			base.BoundingBox.F = x;
			base.BoundingBox.G = y;
		}
	}
}
