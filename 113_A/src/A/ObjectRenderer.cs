using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Vml;
using DocumentFormat.OpenXml.Vml.Wordprocessing;
using DocumentFormat.OpenXml.Wordprocessing;

namespace A
{
	//*!CreateM::ObjectRenderer:DDD
	/// <summary>
	/// Base object renderer: the VML shape base of the Word map's shapes (DFD, EVC, NDD, NKD, HCD,
	/// QYC). Its attributes are read through the style reader EJD, as the shapes read them: N and O
	/// are the left and top, P and Q the margins, E and F the size, I whether they are in points, M
	/// the position (C floats, A is none), V the z-index, R, S, T, U the wrap distances, BB the
	/// flip, EB the rotation and FB the text box inset (the attribute key FB reads). The container
	/// is a group IQC whose adjustments (HH) are the renderer's coordinate transforms.
	/// </summary>
	internal abstract class ObjectRenderer
	{
		#region members

		/// <summary>
		/// The prefix EJD puts before each key of the style attribute it parses, so style entries
		/// are looked up under it.
		/// </summary>
		private static readonly string StyleKeyPrefix = WLD.B(32427);

		/// <summary>
		/// Source element; its children supply the fill, stroke, image data, text box and wrap
		/// settings.
		/// </summary>
		private readonly OpenXmlElement element;

		//*!CreateP::ObjectRenderer.Container
		/// <summary>
		/// Gets or sets container of item.
		/// </summary>
		private IQC container;

		//*!CreateP::ObjectRenderer.Size
		/// <summary>
		/// Gets or set size of item.
		/// </summary>
		private Size size;

		//*!CreateP::ObjectRenderer.Pos
		/// <summary>
		/// Gets or set position of item.
		/// </summary>
		private Point pos;

		//*!CreateP::ObjectRenderer.IsFixedWidth
		/// <summary>
		/// Gets or set width fixed flag of item.
		/// </summary>
		private bool isFixedWidth;

		//*!CreateP::ObjectRenderer.IsFixedHeight
		/// <summary>
		/// Gets or set height fixed flag of item.
		/// </summary>
		private bool isFixedHeight;

		//*!CreateP::ObjectRenderer.BaseElement
		/// <summary>
		/// Gets or set base element of item to represent.
		/// </summary>
		private ObjectRenderer baseElement;

		//*!CreateP::ObjectRenderer.Document
		/// <summary>
		/// Gets or sets <see cref="Document"/> instance.
		/// </summary>
		private WordCore document;

		//*!CreateP::ObjectRenderer.Style
		/// <summary>
		/// Gets or set style of item.
		/// </summary>
		private DGD style;

		//*!CreateP::ObjectRenderer.ParentParagraph
		/// <summary>
		/// Gets or sets parent paragraph of item.
		/// </summary>
		private LXC parentParagraph;

		//*!CreateP::ObjectRenderer.Attributes
		/// <summary>
		/// Gets or sets parsed attributes of item.
		/// </summary>
		private EJD attributes;

		//*!CreateP::ObjectRenderer.StrokeDashArray
		/// <summary>
		/// Gets or set stroke's dash array.
		/// </summary>
		private double[] strokeDashArray;

		//*!CreateP::ObjectRenderer.StartArrow
		/// <summary>
		/// Gets or set start arrow.
		/// </summary>
		private StrokeArrowValues startArrow;

		//*!CreateP::ObjectRenderer.EndArrow
		/// <summary>
		/// Gets or set end arrow.
		/// </summary>
		private StrokeArrowValues endArrow;

		//*!CreateP::ObjectRenderer.Image
		/// <summary>
		/// Gets or sets image.
		/// </summary>
		private TTC image;

		#endregion

		#region constructor

		//*!CreateM::ObjectRenderer.ObjectRenderer(OpenXmlElement,Paragraph,DocumentStyle,Document,ObjectRenderer)
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectRenderer"/> class.
		/// </summary>
		/// <param name="element">Element which define shape.</param>
		/// <param name="paragraph"><see cref="Paragraph"/> element which refers to the specified element.</param>
		/// <param name="params"><see cref="DGD"/> of element.</param>
		/// <param name="document"><see cref="Document"/> element.</param>
		/// <param name="baseElement">Base element.</param>
		protected ObjectRenderer(OpenXmlElement element, LXC paragraph, DGD @params, WordCore document, ObjectRenderer baseElement)
		{
			this.element = element;
			this.ParentParagraph = paragraph;
			this.Style = @params;
			this.Document = document;
			this.BaseElement = baseElement;

			this.startArrow = StrokeArrowValues.None;
			this.endArrow = StrokeArrowValues.None;

			// The container comes from the paragraph's node style and always has a fixed size.
			this.Container = IQC.GH(this.ParentParagraph.BindingElement.SP);
			this.Container.Style = this.Style;
			this.Container.HasFixedSize = true;
		}

		#endregion

		#region properties

		//*!CreateP::ObjectRenderer.Container
		/// <summary>
		/// Gets or sets container of item.
		/// </summary>
		public IQC Container
		{
			get
			{
				return this.container;
			}
			private set
			{
				this.container = value;
			}
		}

		//*!CreateP::ObjectRenderer.Size
		/// <summary>
		/// Gets or set size of item.
		/// </summary>
		public Size Size
		{
			get
			{
				return this.size;
			}
			private set
			{
				this.size = value;
			}
		}

		//*!CreateP::ObjectRenderer.Pos
		/// <summary>
		/// Gets or set position of item.
		/// </summary>
		public Point Pos
		{
			get
			{
				return this.pos;
			}
			private set
			{
				this.pos = value;
			}
		}

		//*!CreateP::ObjectRenderer.IsFixedWidth
		/// <summary>
		/// Gets or set width fixed flag of item.
		/// </summary>
		public bool IsFixedWidth
		{
			get
			{
				return this.isFixedWidth;
			}
			private set
			{
				this.isFixedWidth = value;
			}
		}

		//*!CreateP::ObjectRenderer.IsFixedHeight
		/// <summary>
		/// Gets or set height fixed flag of item.
		/// </summary>
		public bool IsFixedHeight
		{
			get
			{
				return this.isFixedHeight;
			}
			private set
			{
				this.isFixedHeight = value;
			}
		}

		//*!CreateP::ObjectRenderer.BaseElement
		/// <summary>
		/// Gets or set base element of item to represent.
		/// </summary>
		protected ObjectRenderer BaseElement
		{
			get
			{
				return this.baseElement;
			}
			private set
			{
				this.baseElement = value;
			}
		}

		//*!CreateP::ObjectRenderer.Document
		/// <summary>
		/// Gets or sets <see cref="Document"/> instance.
		/// </summary>
		protected WordCore Document
		{
			get
			{
				return this.document;
			}
			private set
			{
				this.document = value;
			}
		}

		//*!CreateP::ObjectRenderer.Style
		/// <summary>
		/// Gets or set style of item.
		/// </summary>
		protected DGD Style
		{
			get
			{
				return this.style;
			}
			private set
			{
				this.style = value;
			}
		}

		//*!CreateP::ObjectRenderer.ParentParagraph
		/// <summary>
		/// Gets or sets parent paragraph of item.
		/// </summary>
		protected LXC ParentParagraph
		{
			get
			{
				return this.parentParagraph;
			}
			private set
			{
				this.parentParagraph = value;
			}
		}

		//*!CreateP::ObjectRenderer.Attributes
		/// <summary>
		/// Gets or sets parsed attributes of item.
		/// </summary>
		protected EJD Attributes
		{
			get
			{
				return this.attributes;
			}
			private set
			{
				this.attributes = value;
			}
		}

		//*!CreateP::ObjectRenderer.StrokeDashArray
		/// <summary>
		/// Gets or set stroke's dash array.
		/// </summary>
		protected double[] StrokeDashArray
		{
			get
			{
				return this.strokeDashArray;
			}
			private set
			{
				this.strokeDashArray = value;
			}
		}

		//*!CreateP::ObjectRenderer.StartArrow
		/// <summary>
		/// Gets or set start arrow.
		/// </summary>
		protected StrokeArrowValues StartArrow
		{
			get
			{
				return this.startArrow;
			}
			private set
			{
				this.startArrow = value;
			}
		}

		//*!CreateP::ObjectRenderer.EndArrow
		/// <summary>
		/// Gets or set end arrow.
		/// </summary>
		protected StrokeArrowValues EndArrow
		{
			get
			{
				return this.endArrow;
			}
			private set
			{
				this.endArrow = value;
			}
		}

		//*!CreateP::ObjectRenderer.Image
		/// <summary>
		/// Gets or sets image.
		/// </summary>
		protected TTC Image
		{
			get
			{
				return this.image;
			}
			private set
			{
				this.image = value;
			}
		}

		#endregion

		#region methods

		//*!CreateM::ObjectRenderer.ParseElement
		/// <summary>
		/// Parses attributes of the element.
		/// </summary>
		/// <returns><see cref="EJD"/> of the element.</returns>
		protected abstract EJD AB();

		//*!CreateM::ObjectRenderer.DetermineProperties
		/// <summary>
		/// Determines item properties.
		/// </summary>
		public virtual void Z()
		{
			this.Attributes = this.AB();

			double x, y;
			// Left and Top are used when a relative horizontal position is given; otherwise the
			// margins are used.
			if (this.Attributes.D.ContainsKey(StyleKeyPrefix + "mso-position-horizontal-relative"))
			{
				x = this.Attributes.N;
				y = this.Attributes.O;
			}
			else
			{
				x = this.Attributes.P;
				y = this.Attributes.Q;
			}
			// Size is set before positions are converted, because the conversion below scales Size
			// as well.
			this.DetermineSize();
			this.Pos = new Point(x, y);

			if (!this.Attributes.I)
			{
				// For a VML shape the lookup uses the parent element rather than the shape.
				OpenXmlElement current = this.element is DocumentFormat.OpenXml.Vml.Shape ? this.element.Parent : this.element;

				IVC lookup = new IVC(this.Document.ShapeTypeStorage, current, this.ParentParagraph.BindingElement.SP.TN);
				this.Size = lookup.D(this.Size);
				this.Pos = lookup.D(this.Pos);
			}

			if (this.BaseElement != null)
			{
				// A child item's position is offset by its base element's position.
				this.Pos = new Point(this.Pos.X + this.BaseElement.Pos.X, this.Pos.Y + this.BaseElement.Pos.Y);
			}

			if (this.Attributes.M == EJD.DJD.C)
			{
				// Only top-level paragraph-anchored items move their offset to the container; Pos
				// is then zeroed so the offset is not applied twice.
				if (this.BaseElement == null)
				{
					this.Container.PositionX = new FramePosition(this.Pos.X);
					this.Container.PositionY = new FramePosition(this.Pos.Y);

					this.CorrectMargin();

					this.Pos = new Point(0, 0);
				}
			}
		}

		//*!CreateM::ObjectRenderer.DetermineSize
		/// <summary>
		/// Determines item size.
		/// </summary>
		protected virtual void DetermineSize()
		{
			double width = this.Attributes.E;
			double height = this.Attributes.F;

			bool isFixedWidth, isFixedHeight;
			// Fixed flags change only when size correction reports success; otherwise earlier
			// values stay.
			if (IVC.E(this.Attributes, this.ParentParagraph.BindingElement.SP.TN, ref width, ref height, out isFixedWidth, out isFixedHeight))
			{
				this.IsFixedWidth = isFixedWidth;
				this.IsFixedHeight = isFixedHeight;
			}

			this.Size = new Size(width, height);
		}

		//*!CreateM::ObjectRenderer.DetermineMode
		/// <summary>
		/// Determines wrap mode.
		/// </summary>
		protected virtual void CB()
		{
			string adjust = this.Attributes.BB;
			if (!string.IsNullOrEmpty(adjust))
			{
				switch (adjust)
				{
					case "left":
						this.Container.HH(new MirrorCoordTransform(false));
						break;
					case "right":
						this.Container.HH(new MirrorCoordTransform(true));
						break;
					case "largest":
					case "square":
						// Square and largest block wrapping on both sides.
						this.Container.HH(new MirrorCoordTransform(true));
						this.Container.HH(new MirrorCoordTransform(false));
						break;
				}
			}

			double textRotation = this.Attributes.EB;
			if (textRotation != 0)
			{
				this.Container.HH(new RotateCoordTransform(textRotation, null, null));
			}
		}

		//*!CreateM::ObjectRenderer.DetermineTextBox(double,double,double)
		/// <summary>
		/// Determines text box.
		/// </summary>
		/// <param name="width">Width of text box.</param>
		/// <param name="offsetX">X offset relative to the paragraph.</param>
		/// <param name="offsetY">Y offset relative to the paragraph.</param>
		protected void DB(double width, double offsetX, double offsetY)
		{
			TextBoxContent textBoxContent = this.DetermineArrows();
			if (textBoxContent != null)
			{
				// The current layout position is saved and restored at the end, since text box
				// content is laid out at the box's own position.
				double x = this.Container.BindingElement.SP.TN.N.X;
				double y = this.Container.BindingElement.SP.TN.N.Y;
				this.Container.BindingElement.SP.TN.N.X = this.Pos.X + offsetX;
				this.Container.BindingElement.SP.TN.N.Y = this.Pos.Y + offsetY;

				ZED padding = this.Attributes.FB;
				if (padding != null)
				{
					// The padding is reduced by the offset already applied, and never goes below
					// zero.
					if (padding.Left.Value > offsetX)
						padding.Left -= offsetX;
					else
						padding.Left = 0;
					if (padding.Top.Value > offsetY)
						padding.Top -= offsetY;
					else
						padding.Top = 0;

					this.Container.BindingElement.SP.TN.N.X += padding.Left.Value;
					this.Container.BindingElement.SP.TN.N.Y += padding.Top.Value;
					// Width left for content is the box width less the left and right padding.
					width -= padding.Left.Value;
					width -= padding.Right.Value;
				}

				// The style with its parent's formatting merged back in, so text box content
				// inherits it.
				DGD current = this.Style != null ? this.Style.U(this.Document) : null;

				LXC previous = null;
				foreach (OpenXmlElement item in textBoxContent.Elements())
				{
					DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = item as DocumentFormat.OpenXml.Wordprocessing.Paragraph;
					if (paragraph != null)
					{
						previous = LXC.UG(paragraph, previous, this.Container.BindingElement, width, current, this.Document);
						this.Container.Add(previous);
					}
					else
					{
						Table table = item as Table;
						if (table != null)
						{
							TableView item1 = TableView.UG(table, previous, width, this.Container.BindingElement, current, this.Document);
							if (item1 != null)
								this.Container.Add(item1);
							// A table breaks the chain, so the next paragraph does not continue
							// from the one before the table.
							previous = null;
						}
						else
						{
							SdtBlock sdtBlock = item as SdtBlock;
							if (sdtBlock != null)
							{
								MCD item1 = MCD.UG(sdtBlock, previous, this.Container.BindingElement, width, current, this.Document);
								if (item1 != null)
								{
									this.Container.Add(item1);
									previous = item1.BL;
								}
							}
						}
					}
				}

				if (previous != null)
				{
					// A trailing extra break on the last item is removed so it adds no empty line
					// at the end of the box.
					if (previous.NG(OWC.D))
					{
						if (this.Container.IndexOf(previous) == this.Container.Count - 1)
							this.Container.Remove(previous);
					}
				}

				this.Container.BindingElement.SP.TN.N.X = x;
				this.Container.BindingElement.SP.TN.N.Y = y;
			}
		}

		//*!CreateM::ObjectRenderer.CorrectMargin
		/// <summary>
		/// Corrects the borders.
		/// </summary>
		protected void CorrectMargin()
		{
			string value = null;
			double margin = 0;

			// A percent offset has priority; margin-left is used only when no percent is given.
			if (this.Attributes.D.ContainsKey(StyleKeyPrefix + "mso-left-percent"))
			{
				value = this.Attributes.D[StyleKeyPrefix + "mso-left-percent"];
			}
			if (string.IsNullOrEmpty(value))
			{
				if (this.Attributes.D.ContainsKey(StyleKeyPrefix + "margin-left"))
				{
					value = this.Attributes.D[StyleKeyPrefix + "margin-left"];
					if (!string.IsNullOrEmpty(value))
					{
						// The parsed unit is divided by 1000; with a plain margin, value is
						// cleared and only the margin number is passed on.
						margin = JDD.E(value) / 1000;
						value = null;
					}
				}
			}

			string relative = null;
			if (this.Attributes.D.ContainsKey(StyleKeyPrefix + "mso-left-percent-position-horizontal-relative"))
			{
				relative = this.Attributes.D[StyleKeyPrefix + "mso-left-percent-position-horizontal-relative"];
			}

			// The horizontal position is only recalculated when a percent or relative anchor
			// exists; the vertical one is always recalculated.
			if (value != null || relative != null)
			{
				// Wrapping is resolved first because flowing wrap changes how the position is
				// computed.
				if (this.Container.Wrapping == null)
				{
					TextWrap wrap = this.element.GetFirstChild<TextWrap>();
					if (wrap != null)
						this.FB(wrap);
				}

				this.Container.PositionX = FramePosition.CalculateX(FramePosition.SetFramePositionX(this.Container.PositionX.Value, margin, value, relative, this.ParentParagraph), this.Size.Width, this.Container.Wrapping != null && this.Container.Wrapping.C, this.ParentParagraph, this.Style, this.Document);
			}

			value = null;
			margin = 0;

			if (this.Attributes.D.ContainsKey(StyleKeyPrefix + "mso-top-percent"))
			{
				value = this.Attributes.D[StyleKeyPrefix + "mso-top-percent"];
			}
			if (string.IsNullOrEmpty(value))
			{
				if (this.Attributes.D.ContainsKey(StyleKeyPrefix + "margin-top"))
				{
					value = this.Attributes.D[StyleKeyPrefix + "margin-top"];
					if (!string.IsNullOrEmpty(value))
					{
						margin = JDD.E(value) / 1000;
						value = null;
					}
				}
			}

			relative = null;
			if (this.Attributes.D.ContainsKey(StyleKeyPrefix + "mso-top-percent-position-vertical-relative"))
			{
				relative = this.Attributes.D[StyleKeyPrefix + "mso-top-percent-position-vertical-relative"];
			}

			if (this.Container.Wrapping == null)
			{
				var wrap = this.element.GetFirstChild<TextWrap>();
				if (wrap != null)
					this.FB(wrap);
			}

			this.Container.PositionY = FramePosition.CalculateY(FramePosition.SetFramePositionY(this.Container.PositionY.Value, margin, value, relative, this.ParentParagraph), this.Size.Height, this.Container.Wrapping != null && this.Container.Wrapping.C, this.ParentParagraph, this.Style, this.Document);
		}

		//*!CreateM::ObjectRenderer.SetWrapping(W::TextWrap)
		/// <summary>
		/// Sets wrap style.
		/// </summary>
		/// <param name="wrap"><see cref="TextWrap"/> to retrieve.</param>
		protected void FB(TextWrap wrap)
		{
			if (this.Container.Wrapping == null)
			{
				// The default wrapping sits behind text for a negative z-index and in front
				// otherwise.
				this.Container.Wrapping = new YZC(this.Attributes.V < 0 ? XZC.D : XZC.E, 0, 0, 0, 0);
			}

			if (wrap.Type == null || !wrap.Type.HasValue)
				return;

			switch (wrap.Type.Value)
			{
				case WrapValues.None:
					{
						this.Container.Wrapping.Style = XZC.A;
						break;
					}

				case WrapValues.Square:
				case WrapValues.Tight:
				case WrapValues.Through:
					{
						// In a paragraph that is empty apart from shapes, square, tight, through
						// and top-and-bottom wrapping are ignored.
						if (IsContentEmpty(this.ParentParagraph))
							break;

						this.Container.Wrapping.Style = XZC.B;
						this.Container.Wrapping.Margin.Left = this.Attributes.R;
						this.Container.Wrapping.Margin.Top = this.Attributes.S;
						this.Container.Wrapping.Margin.Right = this.Attributes.T;
						this.Container.Wrapping.Margin.Bottom = this.Attributes.U;
						break;
					}

				case WrapValues.TopAndBottom:
					{
						if (IsContentEmpty(this.ParentParagraph))
							break;

						this.Container.Wrapping.Style = XZC.C;

						var formatting = this.Container.BindingElement.SP.TN.M;
						this.Container.Wrapping.Margin.Left = formatting.Left;
						this.Container.Wrapping.Margin.Top = this.Attributes.S;
						// Left and right margins both take the paragraph's left margin.
						this.Container.Wrapping.Margin.Right = formatting.Left;
						this.Container.Wrapping.Margin.Bottom = this.Attributes.U;
						break;
					}
			}
		}

		//*!CreateM::ObjectRenderer.SetOpacity(ImageSource)
		/// <summary>
		/// Sets opacity.
		/// </summary>
		/// <param name="image">Image</param>
		protected void GB(CQC image)
		{
			if (image == null)
				return;

			double opacity;

			// A gradient fill takes the place of plain opacity; opacity is set only when there is
			// no brush.
			JQC brush = this.GetFill(out opacity);
			if (brush != null)
			{
				bool result = brush.FF(image);
				return;
			}

			if (opacity != 1.0f)
				image.VF = opacity;
		}

		//*!CreateM::ObjectRenderer.GetFill(Double)
		/// <summary>
		/// Gets fill of element.
		/// </summary>
		/// <param name="result">Opacity</param>
		/// <returns><see cref="JQC"/> to retrieve.</returns>
		protected JQC GetFill(out double result)
		{
			result = 1.0f;
			foreach (OpenXmlElement element in this.element.Elements())
			{
				Fill fill = element as Fill;
				if (fill != null)
				{
					// When several fill elements exist, the opacity of the last one is kept unless
					// an earlier gradient returns first.
					result = ZZC.H((string)fill.Opacity);
					if (fill.Type != null)
					{
						switch (fill.Type.Value)
						{
							case FillTypeValues.Gradient:
								return MQC.NH(fill, this.Attributes.X, this.Size, this.ParentParagraph);
							case FillTypeValues.GradientRadial:
								return MQC.OH(fill, this.Attributes.X, this.ParentParagraph);
						}
					}
				}
			}

			return null;
		}
		#endregion

		#region private methods

		//*!CreateM::ObjectRenderer.DetermineArrows
		/// <summary>
		/// Determines arrows.
		/// </summary>
		/// <returns><see cref="TextBoxContent"/> element.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
		private TextBoxContent DetermineArrows()
		{
			this.StrokeDashArray = null;

			// An item with any position definition is given a default wrapping before its wrap
			// child is read.
			if (this.Attributes.M != EJD.DJD.A)
			{
				this.Container.Wrapping = new YZC(this.Attributes.V < 0 ? XZC.D : XZC.E, 0, 0, 0, 0);
			}

			TextBoxContent textBoxContent = null;
			foreach (OpenXmlElement element in this.element.Elements())
			{
				TextBox textBox = element as TextBox;
				if (textBox != null)
				{
					foreach (OpenXmlElement element1 in textBox.Elements())
					{
						TextBoxContent textBoxContent1 = element1 as TextBoxContent;
						// When a text box holds several content elements, the last one is used.
						if (textBoxContent1 != null)
							textBoxContent = textBoxContent1;
					}

					if (textBox.Inset != null)
					{
						if (textBox.Inset.HasValue)
						{
							// The inset is stored under the "margin" style key; Add would throw if
							// that key is already present.
							this.Attributes.D.Add(WLD.B(16234), textBox.Inset.Value);
						}
					}
				}
				else
				{
					Stroke stroke = element as Stroke;
					if (stroke != null)
					{
						this.StrokeDashArray = ZZC.D(stroke);
						if (stroke.StartArrow != null)
						{
							this.StartArrow = stroke.StartArrow.Value;
						}
						if (stroke.EndArrow != null)
						{
							this.EndArrow = stroke.EndArrow.Value;
						}

						continue;
					}

					ImageData imageData = element as ImageData;
					if (imageData != null)
					{
						if (imageData.RelationshipId != null)
						{
							ImagePart part = this.Document.ActivePart.GetPartById(imageData.RelationshipId) as ImagePart;
							if (part != null)
							{
								// Image size comes from the attribute width and height, cut to
								// whole numbers.
								this.Image = TTC.GH(this.ParentParagraph.BindingElement.SP, part.GetStream(), (int)this.Attributes.E, (int)this.Attributes.F, 0, 0, null);
								if (this.Image != null)
									this.Image.Style = this.Style;
							}
						}

						continue;
					}

					TextWrap textWrap = element as TextWrap;
					if (textWrap != null)
					{
						this.FB(textWrap);
					}
				}
			}

			return textBoxContent;
		}

		/// <summary>
		/// Whether the paragraph holds nothing but shapes so far, as the shape mode of the twin's
		/// paragraph reports; the Word map's paragraph has no such member.
		/// </summary>
		/// <param name="paragraph">Paragraph to check.</param>
		/// <returns>True when every inline of the paragraph is a shape container.</returns>
		private static bool IsContentEmpty(LXC paragraph)
		{
			foreach (FQC inline in paragraph.Inlines)
			{
				if (!(inline is IQC))
					return false;
			}

			return true;
		}
		#endregion
	}
}
