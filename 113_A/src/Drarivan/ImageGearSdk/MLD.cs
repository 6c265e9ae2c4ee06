using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using Color = System.Windows.Media.Color;
using Index = DocumentFormat.OpenXml.Drawing.Charts.Index;
using Paragraph = DocumentFormat.OpenXml.Drawing.Paragraph;

namespace Drarivan.ImageGearSdk
{
    internal class MLD : DRC
    {
		#region Private Static Fields
		/// <summary>
		/// Fallback palette, used when the style gives no colour for the series accent.
		/// </summary>
		private static readonly Color[] CLR = new Color[] { Colors.Blue, Colors.Red, Colors.Green, Colors.Purple, Colors.DarkCyan, Colors.Peru };

		/// <summary>
		/// The slide chart strings (MLD.resx): the default name of an unnamed series.
		/// </summary>
		private static readonly System.Resources.ResourceManager slideResxRM = new System.Resources.ResourceManager(typeof(MLD));
		#endregion Private Static Fields

		#region Private Fields
		private readonly MJD LABELP;
		private ChartShapeProperties LABELF;
		private bool HASLABEL;
		private CTC LABELVV;
		private string LABELD;
		private GTC F;
		private uint INDEX;
		private string NAME;
		private CTC VALUES;
		private CTC CATEGORIES;
		private CTC YVALUES;
		private CTC XVALUES;
		private Marker MARKER;
		private double LABELW;
		private double LABELH;
		private DataLabelPositionValues LABELTYPE;
		private Paragraph LABELPARA;
		#endregion Private Fields

		public MLD(OpenXmlCompositeElement PART, GTC PARENT)
			: base(PARENT.Parent.Parent.OwnerDocument, PARENT.Parent.Parent.Document)
		{
			Parent = PARENT;
			LabelPos = Parent.P;
			// Label list styles start from the chart's defaults with no local list style.
			LABELP = XI.ParaStyles.D((ListStyle)null);

			foreach (OpenXmlElement ELE in PART.Elements())
			{
				ChartShapeProperties SP = ELE as ChartShapeProperties;
				if (SP != null)
				{
					PE(SP);
					continue;
				}
				Index INDEX1 = ELE as Index;
				if (INDEX1 != null)
				{
					// A missing index value counts as 0, which also numbers the default name.
					Index = (uint)(INDEX1.Val ?? 0);
					continue;
				}
				SeriesText NAME = ELE as SeriesText;
				if (NAME != null)
				{
					Name = GetSeriesName(NAME);
					continue;
				}
				Values VALUES = ELE as Values;
				if (VALUES != null)
				{
					LABELVV = new CTC(VALUES);
					// Values feed both the labels and the vertical axis; y values read later
					// replace the vertical values and label source but keep ValueAxisValues.
					ValueAxisValues = new CTC(VALUES);
					VerticalValues = ValueAxisValues;
					continue;
				}
				CategoryAxisData CATEGORIES = ELE as CategoryAxisData;
				if (CATEGORIES != null)
				{
					CategoryAxisValues = new DTC(CATEGORIES);
					HorizontalValues = CategoryAxisValues;
					continue;
				}
				YValues YVALUES = ELE as YValues;
				if (YVALUES != null)
				{
					LABELVV = new CTC(YVALUES);
					VerticalValues = new CTC(YVALUES);
					continue;
				}
				XValues XVALUES = ELE as XValues;
				if (XVALUES != null)
				{
					HorizontalValues = new DTC(XVALUES);
					continue;
				}
				Marker MARKER = ELE as Marker;
				if (MARKER != null)
				{
					this.MARKER = MARKER;
					continue;
				}
				DataLabels LABEL = ELE as DataLabels;
				if (LABEL != null)
				{
					ReadDataLabels(LABEL);
					continue;
				}
			}
			// An unnamed series gets a localized default name numbered from one, so index 0 gives
			// name 1. A name element with no cache gives an empty string, not null, so it stays
			// unnamed here.
			if (Name == null)
				Name = slideResxRM.GetString("ChartNonameItem") + (Index + 1);
		}

		#region Public Properties
		/// <summary>
		/// Get a chart
		/// </summary>
		public GTC Parent
		{
			get { return F; }
			private set { F = value; }
		}

		/// <summary>
		/// Get the chart
		/// </summary>
		public LLD XI
		{
			get { return Parent.Parent.Parent; }
		}

		/// <summary>
		/// Get the series index.
		/// </summary>
		public uint Index
		{
			get { return INDEX; }
			private set { INDEX = value; }
		}

		/// <summary>
		/// Get the series name.
		/// </summary>
		public string Name
		{
			get { return NAME; }
			private set { NAME = value; }
		}

		/// <summary>
		/// Get the series vertical value.
		/// </summary>
		public CTC ValueAxisValues
		{
			get { return VALUES; }
			private set { VALUES = value; }
		}

		/// <summary>
		/// Get the series horizontal value.
		/// </summary>
		public CTC CategoryAxisValues
		{
			get { return CATEGORIES; }
			private set { CATEGORIES = value; }
		}

		/// <summary>
		/// Get the series vertical value.
		/// </summary>
		public CTC VerticalValues
		{
			get { return YVALUES; }
			private set { YVALUES = value; }
		}

		/// <summary>
		/// Get the series horizontal value.
		/// </summary>
		public CTC HorizontalValues
		{
			get { return XVALUES; }
			private set { XVALUES = value; }
		}

		/// <summary>
		/// Get the count of data.
		/// </summary>
		public int YI
		{
			get
			{
				// The point count is the longer of the two value lists; a list that is not there
				// counts as zero.
				return Math.Max(HorizontalValues != null ? HorizontalValues.F : 0, VerticalValues != null ? VerticalValues.F : 0);
			}
		}

		/// <summary>
		/// Get the marker.
		/// </summary>
		public Marker Marker
		{
			get { return MARKER; }
			private set { MARKER = value; }
		}

		/// <summary>
		/// Get or set the label width.
		/// </summary>
		public double LabelWidth
		{
			get { return LABELW; }
			set { LABELW = value; }
		}
		/// <summary>
		/// Get or set the label height.
		/// </summary>
		public double LabelHeight
		{
			get { return LABELH; }
			set { LABELH = value; }
		}
		/// <summary>
		/// Get whether to show label.
		/// </summary>
		public bool ZI
		{
			get { return HASLABEL; }
		}
		/// <summary>
		/// Get the label type.
		/// </summary>
		public DataLabelPositionValues LabelPos
		{
			get { return LABELTYPE; }
			private set { LABELTYPE = value; }
		}

		/// <summary>
		/// Get the label paragraph.
		/// </summary>
		public Paragraph Paragraph
		{
			get { return LABELPARA; }
			private set { LABELPARA = value; }
		}

		#endregion Public Properties

		#region Public Static Methods
		/// <summary>
		/// Get series line color.
		/// </summary>
		/// <param name="INDEX">index value</param>
		/// <param name="WSC">chart style</param>
		/// <returns>line color</returns>
		public static Color BH(uint INDEX, WSC WSC)
		{
			// Accent colours are picked by cycling through six scheme colours starting at value 4
			// of the scheme colour enum.
			Color2Type CLRTYPE = WSC.GetColor((SchemeColorValues)(4 + INDEX % 6));
			Color? CLR = new XGD(CLRTYPE).F(WSC);
			Color CLR0 = CLR.HasValue ? CLR.Value : MLD.CLR[(INDEX % MLD.CLR.Length)];
			// Later series are lightened toward white by INDEX mod 30 over 30. Index 15 mixes
			// halfway, so a red of 200 becomes 227, and index 30 starts over at the base colour.
			double X = INDEX % 30 / 30.0;
			return Color.FromArgb(CLR0.A, (byte)((255 - CLR0.R) * X + CLR0.R), (byte)((255 - CLR0.G) * X + CLR0.G), (byte)((255 - CLR0.B) * X + CLR0.B));
		}
		#endregion Public Static Methods

		#region Public Methods
		public override ImagePart OE(string TAG)
		{
			return XI.OE(TAG);
		}

		/// <summary>
		/// Draw series lines.
		/// </summary>
		/// <param name="OBJ">The layer.</param>
		/// <returns>The path.</returns>
		public WED YG(JSD OBJ)
		{
			WED WE = WED.GE(OBJ, Name);
			WE.JD = null;
			WE.KD = null;
			// The chart default width is used unless the line style gives a positive width.
			WE.GD = XI.Defaults.LineWidth;
			if (LineStyle != null)
			{
				if (LineStyle.Width > 0)
					WE.GD = LineStyle.Width * TSC.LeftRightRatio;
				WE.ID = LineStyle.T();
				Color? pen = LineStyle.L(XI.Style);
				// A style with no colour still draws in the series colour, unless it says there is
				// no fill, in which case no pen is used.
				WE.HD = pen.HasValue ? pen.Value : (LineStyle.IsNoFill ? null : new Color?(BH()));
			}
			else
				WE.HD = (BH());
			return WE;
		}

		/// <summary>
		/// Draw series lines.
		/// </summary>
		/// <param name="OBJ">The layer.</param>
		/// <param name="USELOCALSTYLE">True to use the line style only; otherwise, false.</param>
		/// <returns>The path.</returns>
		public WED YG(JSD OBJ, bool USELOCALSTYLE)
		{
			// With the local style only, the series is drawn as a line with no fill.
			if (USELOCALSTYLE)
				return YG(OBJ);
			WED WE = WED.GE(OBJ, Name);
			WE.JD = null;
			WE.KD = null;
			// Area and bar shapes have no outline unless a line style is given.
			WE.GD = 0;
			if (FillStyle != null)
				if (FillStyle.P)
					BF(WE);
				else
				{
					// A gradient is built with empty bounds and used when there is one; otherwise
					// a solid colour is taken from the fill.
					GradientBrush GRAD = FillStyle.M(XI.Framework.L, Rect.Empty, 0.0) as GradientBrush;
					if (GRAD != null)
						WE.KD = GRAD;
					else
					{
						Color? pen = FillStyle.L(XI.Style);
						WE.JD = pen.HasValue ? pen.Value : (FillStyle.IsNoFill ? null : new Color?(BH()));
					}
				}
			else
				WE.JD = new Color?(BH());
			if (LineStyle != null)
			{
				if (LineStyle.Width > 0)
					WE.GD = LineStyle.Width * TSC.LeftRightRatio;
				WE.ID = LineStyle.T();
				Color? pen = LineStyle.L(XI.Style);
				WE.HD = pen.HasValue ? pen.Value : (LineStyle.IsNoFill ? null : new Color?(BH()));
			}
			return WE;
		}

		/// <summary>
		/// Draw series lines.
		/// </summary>
		/// <param name="OBJ">The layer.</param>
		/// <param name="RECT">The fill bounds.</param>
		/// <returns>The path.</returns>
		public WED YG(JSD OBJ, Rect RECT)
		{
			WED WE = YG(OBJ);
			if (FillStyle != null)
				if (FillStyle.P)
					BF(WE);
				else
					WE.KD = FillStyle.M(XI.Framework.L, RECT, 0.0);
			return WE;
		}

		public ERC AJ(int INDEX)
		{
			// Returns null when labels are off or the point has no value, so callers must skip
			// null.
			if (!HASLABEL)
				return null;
			// INDEX must be within the label values; with labels on but no values element, LABELVV
			// is null.
			double? Y = LABELVV.Values[INDEX];
			if (!Y.HasValue)
				return null;
			// A missing format code makes ToString use the general format.
			string TEXT = Y.Value.ToString(string.Equals(LABELD, "General", StringComparison.OrdinalIgnoreCase) ? null : LABELD, CultureInfo.InvariantCulture);
			// The first label only measures the text; the second is the one returned, sized to
			// that measure plus half a unit of width.
			ERC FIRST = new ERC(XI);
			OTD RESULT = FIRST.DF(TEXT, Paragraph ?? XI.Paragraph);
			
			ERC LABEL = new ERC(XI);
			LABEL.WE.BoundingBox.F = Parent.Parent.PlotArea.InitialRect.F;
			LABEL.WE.BoundingBox.G = Parent.Parent.PlotArea.InitialRect.G;
			LABEL.WE.BoundingBox.H = RESULT.H + 0.5;
			LABEL.WE.BoundingBox.I = RESULT.I;


			LABEL.PE(LABELF);
			LABEL.PE(TEXT, Paragraph ?? XI.Paragraph, LABELP);
			return LABEL;
		}
		#endregion Public Methods

		#region Element Retrieving Helper Method
		/// <summary>
		/// Retrieve a name.
		/// </summary>
		/// <param name="NAME">The <c:tx> element.</param>
		/// <returns></returns>
		private static string GetSeriesName(SeriesText NAME)
		{
			if (NAME.StringReference != null)
			{
				string[] V = DTC.P(NAME.StringReference.StringCache);
				// Takes the first cached string as the series name.
				if (V != null)
					return V[0];
			}
			return string.Empty;
		}
		#endregion Element Retrieving Helper Method

		#region Series Creation
		private void ReadDataLabels(DataLabels LABEL)
		{
			foreach (OpenXmlElement ELE in LABEL.Elements())
			{
				ChartShapeProperties SP = ELE as ChartShapeProperties;
				if (SP != null)
				{
					LABELF = SP;
					continue;
				}
				TextProperties TP = ELE as TextProperties;
				if (TP != null)
				{
					ReadLabelText(TP);
					continue;
				}
				NumberingFormat FORMAT = ELE as NumberingFormat;
				if (FORMAT != null)
				{
					if (FORMAT.FormatCode != null)
						LABELD = FORMAT.FormatCode;
					continue;
				}
				DataLabelPosition POS = ELE as DataLabelPosition;
				if (POS != null)
				{
					if (POS.Val != null)
						LabelPos = POS.Val;
					continue;
				}
				ShowValue SHOW = ELE as ShowValue;
				if (SHOW != null)
				{
					// A missing value in the show-value element turns labels on.
					HASLABEL = (bool)(SHOW.Val ?? true);
					continue;
				}
			}
		}


		/// <summary>
		/// Handle <c:txPr>
		/// </summary>
		/// <param name="TXT"></param>
		private void ReadLabelText(TextProperties TXT)
		{
			if (TXT == null)
				return;
			foreach (OpenXmlElement K in TXT.Elements())
			{
				BodyProperties BODYP = K as BodyProperties;
				if (BODYP != null)
					continue;
				ListStyle LISTYLE = K as ListStyle;
				// Only the first paragraph is kept; list styles and body properties are ignored.
				if (LISTYLE == null && Paragraph == null)   // take the first <a:p>
				{
					Paragraph PA = K as Paragraph;
					if (PA != null)
						Paragraph = PA;
				}
			}
		}

		/// <summary>
		/// Get default series line color.
		/// </summary>
		/// <returns>default line color</returns>
		private Color BH()
		{
			return BH(Index, XI.Framework.L);
		}
		#endregion Series Creation
	}
}
