/*
 * Turns one paint property of an element into a WPF Brush or Pen. The constructor reads the
 * property text through element.WE("").L. GetBrush branches on the LOE value in OB between no
 * paint, a paint server found by reference, and a solid color. GetPen reuses that brush path and
 * adds width, caps, join, miter limit and dashes read from the element's values. The last server
 * found is kept for PaintServer.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SharpVectors.Dom.Svg;

namespace A
{
	internal sealed class DrawingPaint : SYD
	{
		public DrawingPaint(UCE context, NSD element, string propertyName) : base(element.WE("").L(propertyName))
		{
			this.propertyName = propertyName;
			this.element = element;
			this.context = context;
		}

		public YRD PaintServer
		{
			get
			{
				return this.paintServer;
			}
		}

		public Brush GetBrush()
		{
			// The four public GetBrush overloads share one opacity prefix. They differ only in
			// whether a geometry supplies bounds to a paint server, and whether a solid color gets
			// opacity.
			return this.GetBrush(null, YOE.B(866), true);
		}

		public Brush GetBrush(bool setOpacity)
		{
			return this.GetBrush(null, YOE.B(866), setOpacity);
		}

		public Brush GetBrush(Geometry geometry)
		{
			return this.GetBrush(geometry, YOE.B(866), true);
		}

		public Brush GetBrush(Geometry geometry, bool setOpacity)
		{
			return this.GetBrush(geometry, YOE.B(866), setOpacity);
		}

		public Pen GetPen()
		{
			return this.GetPen(null);
		}

		public Pen GetPen(Geometry geometry)
		{
			double strokeWidth = this.GetStrokeWidth();
			// A zero width gives no pen, and so does LOE.D, which GetBrush also treats as no
			// paint.
			if (strokeWidth == 0.0)
			{
				return null;
			}
			if (this.OB == LOE.D)
			{
				return null;
			}
			DrawingPaint paint;
			// For LOE.E the stroke is painted from another property of the same element, read
			// through a new DrawingPaint.
			if (this.OB == LOE.E)
			{
				paint = new DrawingPaint(this.context, this.element, YOE.B(855));
			}
			else
			{
				paint = this;
			}
			// The stroke brush uses a different opacity prefix from the public GetBrush overloads,
			// and always gets opacity.
			Pen pen = new Pen(paint.GetBrush(geometry, YOE.B(875), true), strokeWidth);
			pen.StartLineCap = (pen.EndLineCap = this.GetLineCap());
			pen.LineJoin = this.GetLineJoin();
			double miterLimit = this.GetMiterLimit(strokeWidth);
			// GetMiterLimit returns -1 when no limit applies, which leaves the Pen default in
			// place.
			if (miterLimit > 0.0)
			{
				pen.MiterLimit = miterLimit;
			}
			DoubleCollection doubleCollection = this.GetDashArray(strokeWidth);
			if (doubleCollection != null && doubleCollection.Count != 0)
			{
				// If any entry in the dash array is zero, the whole array is dropped and the line
				// stays solid.
				bool flag = true;
				for (int i = 0; i < doubleCollection.Count; i++)
				{
					if (doubleCollection[i] == 0.0)
					{
						flag = false;
					}
				}
				if (flag)
				{
					DashStyle dashStyle = new DashStyle(doubleCollection, this.GetDashOffset(strokeWidth));
					pen.DashStyle = dashStyle;
					pen.DashCap = PenLineCap.Flat;
				}
			}
			return pen;
		}

		private double GetOpacity(string opacityPrefix)
		{
			// The prefixed opacity is multiplied by the second opacity value, and missing or empty
			// values count as 1. For example, 0.5 and 0.8 give 0.4. The product is then clamped to
			// [0, 1].
			double num = 1.0;
			string text = this.element.DQ(opacityPrefix + YOE.B(28791));
			if (text != null && text.Length > 0)
			{
				num *= YFE.H(text);
			}
			text = this.element.DQ(YOE.B(1051));
			if (text != null && text.Length > 0)
			{
				num *= YFE.H(text);
			}
			num = Math.Min(num, 1.0);
			num = Math.Max(num, 0.0);
			return num;
		}

		private PenLineCap GetLineCap()
		{
			string text = this.element.DQ(YOE.B(956));
			if (text != null)
			{
				if (text == YOE.B(28808))
				{
					return PenLineCap.Round;
				}
				if (text == YOE.B(28819))
				{
					return PenLineCap.Square;
				}
				if (text == YOE.B(28832))
				{
					return PenLineCap.Flat;
				}
				if (text == YOE.B(28841))
				{
					return PenLineCap.Triangle;
				}
			}
			// Missing or unmatched values fall back to Flat.
			return PenLineCap.Flat;
		}

		private PenLineJoin GetLineJoin()
		{
			string text = this.element.DQ(YOE.B(985));
			if (text != null)
			{
				if (text == YOE.B(28808))
				{
					return PenLineJoin.Round;
				}
				if (text == YOE.B(28858))
				{
					return PenLineJoin.Bevel;
				}
			}
			return PenLineJoin.Miter;
		}

		private double GetStrokeWidth()
		{
			string text = this.element.DQ(YOE.B(641));
			// An empty value is replaced by a fixed default text before NDE parses it.
			if (text.Length == 0)
			{
				text = YOE.B(28869);
			}
			NDE nde = new NDE(this.element, YOE.B(641), KDE.C, text);
			return nde.I;
		}

		private double GetMiterLimit(double strokeWidth)
		{
			string attribute = this.element.GetAttribute(YOE.B(1016));
			// When the element has no miter attribute of its own, the result depends on the cap
			// attribute. A case-insensitive match gives 1, and anything else gives -1, meaning no
			// limit.
			if (string.IsNullOrEmpty(attribute))
			{
				string attribute2 = this.element.GetAttribute(YOE.B(956));
				if (string.Equals(attribute2, YOE.B(28808), StringComparison.OrdinalIgnoreCase))
				{
					return 1.0;
				}
				return -1.0;
			}
			else
			{
				string text = this.element.DQ(YOE.B(1016));
				// Also returns -1 when the computed value is empty or the width is not positive.
				if (string.IsNullOrEmpty(text) || (float)strokeWidth <= 0f)
				{
					return -1.0;
				}
				double num = YFE.H(text);
				if (num < 1.0)
				{
					throw new SvgException(WIE.B, YOE.B(28876));
				}
				// The ratio to the stroke width picks the result. A limit of 9 on width 4 gives
				// 2.25, so 9 is returned. A limit of 4 on width 4 gives 1, so 1 is returned.
				double num2 = num / strokeWidth;
				if (num2 >= 1.8)
				{
					return num;
				}
				return 1.0;
			}
		}

		private DoubleCollection GetDashArray(double strokeWidth)
		{
			string text = this.element.DQ(YOE.B(888));
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			if (text == YOE.B(16))
			{
				return null;
			}
			TAE tae = new TAE(text);
			uint h = tae.H;
			DoubleCollection doubleCollection = new DoubleCollection((int)h);
			for (uint num = 0U; num < h; num += 1U)
			{
				// WPF multiplies dash lengths by the pen thickness, so each length is divided by
				// the width: 6 on width 2 becomes 3.
				doubleCollection.Add(tae.K(num).E / strokeWidth);
			}
			return doubleCollection;
		}

		private double GetDashOffset(double strokeWidth)
		{
			string text = this.element.DQ(YOE.B(921));
			// An empty value gives an offset of 0.
			if (text.Length > 0)
			{
				NDE nde = new NDE(this.element, YOE.B(921), KDE.C, text);
				return nde.I;
			}
			return 0.0;
		}

		private YRD GetPaintServer(string uri)
		{
			string text = this.element.AQ(uri);
			// The server is looked up through ZP first. This happens only when YP is set, ZP and
			// HK exist, HK is an NSD with the same property non-empty, and that property resolves
			// to the same URI. Otherwise, or when that lookup finds nothing, SP is used.
			if (this.element.YP && this.element.ZP != null && this.element.HK != null)
			{
				NSD nsd = this.element.HK as NSD;
				if (nsd != null)
				{
					string text2 = nsd.WE("").L(this.propertyName);
					if (!string.IsNullOrEmpty(text2))
					{
						DrawingPaint paint = new DrawingPaint(this.context, nsd, this.propertyName);
						if (string.Equals(uri, paint.PB, StringComparison.OrdinalIgnoreCase))
						{
							YRD yrd = YRD.E(this.element.ZP, text);
							if (yrd != null)
							{
								return yrd;
							}
						}
					}
				}
			}
			return YRD.E(this.element.SP, text);
		}

		private Brush GetBrush(Geometry geometry, string opacityPrefix, bool setOpacity)
		{
			if (this.OB == LOE.D)
			{
				return null;
			}
			SYD syd;
			if (this.OB == LOE.E)
			{
				syd = new DrawingPaint(this.context, this.element, YOE.B(855));
			}
			else
			{
				syd = this;
			}
			LOE ob = syd.OB;
			// These five types go through a paint server first.
			if (ob == LOE.J || ob == LOE.G || ob == LOE.F || ob == LOE.H || ob == LOE.I)
			{
				this.paintServer = this.GetPaintServer(syd.PB);
				if (this.paintServer != null)
				{
					Brush brush = null;
					if (geometry != null)
					{
						brush = this.paintServer.D(geometry.Bounds, this.context);
					}
					else
					{
						// Without a geometry, the server gets Rect.Empty as its bounds.
						brush = this.paintServer.D(Rect.Empty, this.context);
					}
					if (brush != null)
					{
						// A server brush gets opacity even when setOpacity is false.
						brush.Opacity = this.GetOpacity(opacityPrefix);
					}
					return brush;
				}
				// With no server found, LOE.F and LOE.J give no brush. LOE.G falls back to the
				// other property, and LOE.H and LOE.I fall back to this paint's own color.
				if (this.OB == LOE.F || this.OB == LOE.J)
				{
					return null;
				}
				if (this.OB == LOE.G)
				{
					syd = new DrawingPaint(this.context, this.element, YOE.B(855));
				}
				else
				{
					syd = this;
				}
			}
			if (syd == null || syd.JB == null)
			{
				return null;
			}
			Color? color = LYD.A(syd.JB);
			// If LYD.A yields no color from JB, no brush is returned.
			if (color == null)
			{
				return null;
			}
			SolidColorBrush solidColorBrush = new SolidColorBrush(color.Value);
			if (setOpacity)
			{
				solidColorBrush.Opacity = this.GetOpacity(opacityPrefix);
			}
			return solidColorBrush;
		}

		private string propertyName;

		private YRD paintServer;

		private NSD element;

		private UCE context;
	}
}
