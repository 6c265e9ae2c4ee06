using System.Windows.Media;
using System.Xml;
using SharpVectors.Dom.Svg;

namespace A
{
	/// <summary>
	/// The drawing renderer of the SVG engine, a plain one: it walks the document and draws each
	/// element through the element renderers the engine has. A text element is drawn by the text
	/// renderer (IEE), every other element is a group (ClipGroupRendering) that carries its
	/// transform; a shape (BC) is filled and stroked as its paints (DrawingPaint) say; the link
	/// visitor (P) sees the root and every group element (GME). N is the drawing of the last
	/// document or element drawn, O the context of the pass under way. Images and the paint servers
	/// have no renderer in any file and are not drawn.
	/// </summary>
	internal sealed class ASD : ZRD
	{
		private RJE settings;

		private UCE context;

		private DrawingGroup drawing;

		public ASD() : this(new RJE())
		{
		}

		public ASD(RJE settings)
		{
			this.settings = settings ?? new RJE();
		}

		public VTD H { get; set; }

		public SvgRectF J { get; set; }

		public YDE L { get; set; }

		public QXD P { get; set; }

		public KZD Q { get; set; }

		public LZD R { get; set; }

		public Drawing N
		{
			get
			{
				return this.drawing;
			}
		}

		public UCE O
		{
			get
			{
				return this.context;
			}
		}

		public void I(IBE document)
		{
			XmlDocument xml = document as XmlDocument;
			if (xml != null && xml.DocumentElement is KSD)
			{
				this.I((KSD)xml.DocumentElement);
			}
		}

		public void I(KSD node)
		{
			UCE context = new UCE(false, this.settings);
			context.KB(this.P, this.Q, this.R);
			this.I(node, context);
		}

		public void I(KSD node, UCE context)
		{
			this.context = context;
			this.drawing = new DrawingGroup();
			context.HB(this.drawing);
			if (this.P != null)
			{
				this.P.I(this.drawing, context);
			}
			this.Render(node as NSD);
			context.GB();
		}

		private void Render(NSD element)
		{
			if (element == null || !element.IF)
			{
				return;
			}
			WRD renderer = element is CAE ? (WRD)new IEE(element) : new ClipGroupRendering(element);
			renderer.CB(this);
			renderer.DB(this);
			DrawingGroup group = this.context.FB();
			GME groupElement = element as GME;
			if (groupElement != null && this.P != null)
			{
				this.P.J(group, groupElement, this.context, 1f);
			}
			Geometry geometry = WRD.BC((KSD)element, this.settings.L);
			if (geometry != null)
			{
				Brush fill = new DrawingPaint(this.context, element, YOE.B(866)).GetBrush(geometry);
				Pen stroke = new DrawingPaint(this.context, element, YOE.B(875)).GetPen(geometry);
				group.Children.Add(new GeometryDrawing(fill, stroke, geometry));
			}
			if (!renderer.AB)
			{
				foreach (XmlNode child in element.ChildNodes)
				{
					this.Render(child as NSD);
				}
			}
			renderer.EB(this);
		}

		/// <summary>
		/// Tells the owner of L that an area must be drawn again.
		/// </summary>
		public void K(SvgRectF rect)
		{
			if (this.L != null)
			{
				this.L(rect);
			}
		}

		/// <summary>
		/// The bounds of a shape element, or null for an element that is no shape.
		/// </summary>
		public OJE M(KSD element, float margin)
		{
			Geometry geometry = WRD.BC(element, this.settings.L);
			if (geometry == null)
			{
				return null;
			}
			System.Windows.Rect bounds = geometry.Bounds;
			return new HME(bounds.X - margin, bounds.Y - margin, bounds.Width + 2 * margin, bounds.Height + 2 * margin);
		}
	}
}
