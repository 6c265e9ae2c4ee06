using System.Windows.Media;

namespace A
{
	/// <summary>
	/// The base of the renderers of the SVG elements: the drawing renderer (ASD) calls CB before an
	/// element's children are drawn, DB to draw it and EB after them (AB: the renderer draws them). IB is the element's transform
	/// (null for none), JB its clip geometry (null: the clipPath element has no class in any file).
	/// BC builds the geometry of a shape element, of which the rect (EAE) is the only one with a
	/// class.
	/// </summary>
	internal abstract class WRD
	{
		private NSD element;

		protected WRD(LSD element)
		{
			this.element = element as NSD;
		}

		/// <summary>
		/// Whether the renderer draws the element's children itself (text does), so that the drawing
		/// renderer does not visit them.
		/// </summary>
		public virtual bool AB
		{
			get
			{
				return false;
			}
		}

		public virtual void CB(ASD renderer)
		{
		}

		public virtual void DB(ASD renderer)
		{
		}

		public virtual void EB(ASD renderer)
		{
		}

		public NSD A
		{
			get
			{
				return this.element;
			}
		}

		/// <summary>
		/// The name the element's drawing takes: its id.
		/// </summary>
		protected string HB()
		{
			return this.element == null ? string.Empty : this.element.FF;
		}

		/// <summary>
		/// VB, WB, RB and SB prepare the element's quality hints, transform, clip and mask for the
		/// pass. IB, JB and LB work them out when read, and the engine reads no quality hints, so
		/// there is nothing to prepare.
		/// </summary>
		protected void VB(UCE context)
		{
		}

		protected void WB(UCE context)
		{
		}

		protected void RB(UCE context)
		{
		}

		protected void SB(UCE context)
		{
		}

		public Transform IB
		{
			get
			{
				string text = this.element == null ? string.Empty : this.element.GetAttribute("transform");
				if (text.Length == 0)
				{
					return null;
				}
				VJE matrix = new RAE(text).T;
				return matrix.O ? null : new System.Windows.Media.MatrixTransform(matrix.I, matrix.J, matrix.K, matrix.L, matrix.M, matrix.N);
			}
		}

		public Geometry JB
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The element's opacity mask: null, as the mask element has no class in any file.
		/// </summary>
		public Brush LB
		{
			get
			{
				return null;
			}
		}

		public static Geometry BC(LSD element, bool optimize)
		{
			return BC(element as KSD, optimize);
		}

		/// <summary>
		/// The geometry of a shape element in user units, or null for an element that is no shape.
		/// </summary>
		public static Geometry BC(KSD element, bool optimize)
		{
			EAE rect = element as EAE;
			if (rect == null)
			{
				return null;
			}
			double width = rect.HG.C.I;
			double height = rect.IG.C.I;
			if (width <= 0.0 || height <= 0.0)
			{
				return null;
			}
			double radiusX = rect.HasAttribute(YOE.B(13169)) ? rect.IJ.C.I : 0.0;
			double radiusY = rect.HasAttribute(YOE.B(13174)) ? rect.JJ.C.I : radiusX;
			if (!rect.HasAttribute(YOE.B(13169)))
			{
				radiusX = radiusY;
			}
			return new RectangleGeometry(new System.Windows.Rect(rect.FG.C.I, rect.GG.C.I, width, height), radiusX, radiusY);
		}
	}
}
