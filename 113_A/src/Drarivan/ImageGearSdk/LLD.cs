/*
 * Turns a slide graphic frame that references a chart part into a drawn group. The static PE
 * builds an LLD, runs its loading and returns the filled element WE. The GraphicData override
 * copies the frame bounds, resolves each chart reference to a ChartPart and passes it to
 * HandleChart. HandleChart stores the part for image lookups and reads the chart space's shape,
 * text and alternate-content settings. It then makes sure a default paragraph exists, draws the
 * frame with its fill and line, and finally passes the last chart element to GRC.G. UI separately
 * copies child elements and shadows into a group using one shared stroke.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using Chart = DocumentFormat.OpenXml.Drawing.Charts.Chart;
using Color = System.Windows.Media.Color;
using GraphicFrame = DocumentFormat.OpenXml.Presentation.GraphicFrame;
using Paragraph = DocumentFormat.OpenXml.Drawing.Paragraph;
using Style = DocumentFormat.OpenXml.Drawing.Charts.Style;
using Drarivan.VectorPack.Office.OpenXml;

namespace Drarivan.ImageGearSdk
{
    internal class LLD : XWC
    {
		/// <summary>
		/// HandleChart sets this field, and OE resolves image relationship ids against it, so image
		/// lookups only succeed once a chart has been handled.
		/// </summary>
		private ChartPart CHART;
		private WSC STYLE;
		private Paragraph PARA;
		private ChartStyleInfo FORM;

		private LLD(GraphicFrame frame, CUC sheet, DUC drawing)
			: base(frame, sheet, drawing)
		{
			Style = sheet.L;
			// The insets start at zero and are zeroed again whenever text body properties are
			// loaded, so chart text has no frame inset.
			GF.Inset.Left = 0;
			GF.Inset.Top = 0;
			GF.Inset.Right = 0;
			GF.Inset.Bottom = 0;

			// Defaults starts empty and is changed only by chart Style elements found inside
			// alternate content.
			Defaults = new ChartStyleInfo();
		}

		#region Public Properties
		public WSC Style
		{
			get { return STYLE; }
			private set { STYLE = value; }
		}

		/// <summary>
		/// Get the chart's default paragraph.
		/// </summary>
		public Paragraph Paragraph
		{
			get { return PARA; }
			private set { PARA = value; }
		}

		/// <summary>
		/// Get the chart's defaults.
		/// </summary>
		public ChartStyleInfo Defaults
		{
			get { return FORM; }
			private set { FORM = value; }
		}
		#endregion Public Properties

		#region Public Static Methods
		/// <summary>
		/// Crete the graphical object.
		/// </summary>
		/// <param name="GF">Graphical frame</param>
		/// <param name="SHEET">Slide sheet</param>
		/// <param name="DOC">Slide document</param>
		/// <returns></returns>
		public static OED PE(GraphicFrame GF, CUC SHEET, DUC DOC)
		{
			LLD GA = new LLD(GF, SHEET, DOC);
			GA.PE();
			GA.WE.TC();
			return GA.WE;
		}

		public static double SI(double VAL)
		{
			double MUL = 1.0;
			// Scales the value into the band 4.762 to 47.619 by powers of ten, counting the factor
			// in MUL; a zero or negative value never enters that band, so it is left unscaled.
			while (VAL > 47.619)
			{
				MUL *= 10;
				VAL /= 10;
			}
			while (VAL > 0 && VAL < 4.762)
			{
				MUL /= 10;
				VAL *= 10;
			}
			// Example: 250 becomes 25 with MUL 10, and 25 is above 19.0476, so the result is 50.
			// Likewise, 12 gives 2 and 7 gives 1.
			if (VAL > 19.0476)
				MUL *= 5;
			else if (VAL > 9.5238)
				MUL *= 2;
			return MUL;
		}
		#endregion Public Static Methods

		public override ImagePart OE(string TAG)
		{
			return CHART.GetPartById(TAG) as ImagePart;
		}

		/// <summary>
		/// Make the chart into a graphical group.
		/// </summary>
		/// <returns></returns>
		public OED TI()
		{
			OED result = OED.GE(Framework.O.SP, Framework.K);
			result.HasFixedPosition = true;
			return result;
		}

		/// <summary>
		/// Render the chart into a graphical group.
		/// </summary>
		/// <param name="OBJ">The group.</param>
		/// <param name="STROKE">The line style.</param>
		/// <param name="MAKESHADOW">True to get shadow.</param>
		public void UI(OED OBJ, SCD STROKE, bool MAKESHADOW)
		{
			Color? pen = null;
			double penWidth = 0.0;
			double[] penPattern = null;
			// Without a stroke the pen stays null, with zero width and no dash pattern, and these
			// values are still written onto stroked elements and shadows.
			if (STROKE != null)
			{
				penWidth = STROKE.Width * TSC.LeftRightRatio;
				pen = STROKE.L(Style);
				penPattern = STROKE.T();
			}
			HED HD = new HED(OBJ, null, null, STROKE);
			// The list is null when no shadow is wanted. Otherwise it receives the shadow elements
			// from HD.U, which are added to the group after the main elements.
			List<KRC> SHADOW = (MAKESHADOW ? new List<KRC>(2) : null);
			ICollection<OHD> ELES = HD.U(SHADOW);
			foreach (OHD ELE in ELES)
			{
				KRC R = ELE.Element;
				// Only elements flagged as stroked take the shared pen; the others keep their own
				// line settings.
				if (ELE.Stroke)
				{
					R.GD = penWidth;
					R.HD = pen;
					R.ID = penPattern;
				}
				OBJ.SE(R);
			}
			if (SHADOW != null)
				foreach (KRC R in SHADOW)
				{
					R.GD = penWidth;
					R.HD = pen;
					// Shadows are filled with the pen colour, except open paths, which get no
					// fill, so an unclosed line is not drawn as a filled area.
					R.JD = (((R is WED) && !((WED)R).IsClosed) ? null : pen);
					OBJ.SE(R);
				}
		}

		protected override void PE(GraphicData ELE)
		{
			// The bounds must be copied before HandleChart runs, because it builds the frame
			// rectangle and fill area from WE.BoundingBox.
			WE.BoundingBox.F = ShapeTransform.BoundingBox.F;
			WE.BoundingBox.G = ShapeTransform.BoundingBox.G;
			WE.BoundingBox.H = ShapeTransform.BoundingBox.H;
			WE.BoundingBox.I = ShapeTransform.BoundingBox.I;

			foreach (OpenXmlElement ITEM in ELE.Elements())
			{
				ChartReference REF = ITEM as ChartReference;
				if (REF != null)
				{
					// This local variable hides the field of the same name; the field itself is
					// assigned inside HandleChart.
					ChartPart CHART = Framework.P(REF.Id) as ChartPart;
					if (CHART != null)
					{
						HandleChart(CHART);
					}
				}
			}
		}

		#region Chart Creation
		/// <summary>
		/// Handle Chart
		/// </summary>
		/// <param name="CHART"></param>
		private void HandleChart(ChartPart CHART)
		{
			this.CHART = CHART;
			ChartSpace CHARTSPACE = CHART.ChartSpace;
			if (CHARTSPACE == null)
				return;
			Chart USECHART = null;

			foreach (OpenXmlElement II in CHART.ChartSpace.Elements())
			{
				ChartShapeProperties SH = II as ChartShapeProperties;
				if (SH != null)
				{
					PE(SH);
					continue;
				}
				TextProperties TX = II as TextProperties;
				if (TX != null)
				{
					HandleTextProperties(TX);
					continue;
				}
				AlternateContent AT = II as AlternateContent;
				if(AT != null)
				{
					HandleAlternateContent(AT);
					continue;
				}
				Chart CH = II as Chart;
				if (CH != null)   // take the last <c:chart> element. (and perhaps only one element)
				{
					USECHART = CH;
					continue;
				}
			}

			// A default paragraph is built only when the chart space text properties supplied no
			// <a:p>. It has zero margins and font size 1000, which is 10 pt in Open XML hundredths
			// of a point.
			if (Paragraph == null)
			{
				Paragraph = new Paragraph();
				ParagraphProperties PARAP = new ParagraphProperties();
				PARAP.LeftMargin = 0;
				PARAP.RightMargin = 0;
				DefaultRunProperties RP = new DefaultRunProperties();
				RP.FontSize = 1000;
				PARAP.AppendChild<DefaultRunProperties>(RP);
				Paragraph.AppendChild<ParagraphProperties>(PARAP);
			}

			KRC FRAME;
			// A roundedCorners element with no value or a true value gives a rounded frame; an
			// absent element or a false value gives a plain rectangle.
			if (CHARTSPACE.RoundedCorners != null && (CHARTSPACE.RoundedCorners.Val == null || CHARTSPACE.RoundedCorners.Val.Value))
				FRAME = XED.GE(WE.BindingElement, null, new OTD(WE.BoundingBox.F, WE.BoundingBox.G, WE.BoundingBox.H, WE.BoundingBox.I), null);
			else
				FRAME = RAD.GE(WE.BindingElement.SP, null, new OTD(WE.BoundingBox.F, WE.BoundingBox.G, WE.BoundingBox.H, WE.BoundingBox.I), null);
			WE.SE(FRAME);

			// When FillStyle.P is set, BF applies the fill. Otherwise a brush is built over the
			// frame bounds, using the shape's rotation angle, or 0 when there is no transform.
			if (FillStyle != null)
				if (FillStyle.P)
					BF(FRAME);
				else
					FRAME.KD = FillStyle.M(Framework.L, new Rect(WE.BoundingBox.F, WE.BoundingBox.G, WE.BoundingBox.H, WE.BoundingBox.I), ShapeTransform != null ? ShapeTransform.RotationAngle : 0.0);
			if (LineStyle != null)
			{
				FRAME.GD = LineStyle.Width * TSC.LeftRightRatio;
				FRAME.HD = LineStyle.L(Framework.L);
				FRAME.ID = LineStyle.T();
			}

			// The chart content is rendered after the frame has been added to WE, so it lies on
			// top of the background.
			if (USECHART != null)
				GRC.G(USECHART, this);
		}

		/// <summary>
		/// Handle <c:txPr>
		/// </summary>
		/// <param name="TXT"></param>
		private void HandleTextProperties(TextProperties TXT)
		{
			if (TXT == null)
				return;
			foreach (OpenXmlElement K in TXT.Elements())   // take the last set element. (and perhaps only one element of each type)
			{
				BodyProperties BODYP = K as BodyProperties;
				if (BODYP != null)
				{
					GF.LoadInstance(TXT.BodyProperties);

					// The insets are cleared after loading the body properties, so chart text
					// keeps zero inset whatever the bodyPr specifies.
					GF.Inset.Left = 0;
					GF.Inset.Top = 0;
					GF.Inset.Right = 0;
					GF.Inset.Bottom = 0;
					continue;
				}
				ListStyle LISTYLE = K as ListStyle;
				if (LISTYLE != null)
					ParaStyles = ParaStyles.D(TXT.ListStyle);
				else
					if (Paragraph == null)                  // take the first <a:p>
					{
						Paragraph PA = K as Paragraph;
						if (PA != null)
							Paragraph = PA;
					}
			}
		}

		/// <summary>
		/// Handle <mc:AlternateContent>
		/// </summary>
		/// <param name="ALT"></param>
		private void HandleAlternateContent(AlternateContent ALT)
		{
			OpenXmlCompositeElement CHOICE = OPC.FF(ALT);
			if (CHOICE == null)
				return;
			// If OPC.FF yields no element, nothing is read. Otherwise each chart Style among its
			// children is applied to Defaults in document order.
			foreach (OpenXmlElement SHAPE in CHOICE.Elements())
			{
				Style ST = SHAPE as Style;
				if (ST != null)
					Defaults.SetStyle(ST);
			}
		}
		#endregion Chart Creation
	}
}
