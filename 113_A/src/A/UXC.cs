/*
 * Builds a drawable chart shape from a spreadsheet graphic frame: the static JE creates a UXC,
 * runs its parameterless JE, and returns the filled QE group. Loading follows each ChartReference
 * in the frame's graphic data to a ChartPart. From that part it reads the chart space's shape
 * properties, text properties, alternate-content styles and chart element, then adds a border
 * sized to the frame and passes the chart, with this shape, to AZC.G. QG picks a rounded step size
 * for a numeric range, and SG strokes the elements built for a target group.
 */
namespace A {
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Drawing;
	using DocumentFormat.OpenXml.Drawing.Spreadsheet;
	using DocumentFormat.OpenXml.Drawing.Charts;
	using DocumentFormat.OpenXml.Packaging;
	using System.Collections.Generic;
	using System.Windows.Media;
	using Drarivan.VectorPack.Office.OpenXml;
	using GraphicFrame = DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame;
	using Chart = DocumentFormat.OpenXml.Drawing.Charts.Chart;
	using Style = DocumentFormat.OpenXml.Drawing.Charts.Style;
	using Paragraph = DocumentFormat.OpenXml.Drawing.Paragraph;
	using Color = System.Windows.Media.Color;

	// CLASS: UXC
	internal class UXC : TXC {

		/// <summary>
		/// Set by LoadChart; IE resolves image relationship ids against it, so IE needs LoadChart
		/// to have run first.
		/// </summary>
		private ChartPart chartPart;
		private Paragraph paragraph;
		private ChartStyleInfo defaults;

		//+ CONSTRUCTOR

		private UXC( GraphicFrame frame, GXC parent, OIE context, IHD resources, OTD state)
			: base( frame, parent, context, resources, state) {
			// Text insets start at zero; ReadTextProperties zeroes them again after loading body
			// properties.
			XE.Inset.Left = 0.0;
			XE.Inset.Top = 0.0;
			XE.Inset.Right = 0.0;
			XE.Inset.Bottom = 0.0;
			Defaults = new ChartStyleInfo();
			// Default border stroke is gray and 0.75 wide; LoadChart and SG multiply the width by
			// XAD.B.
			LineStyle = new SCD( (LinePropertiesType) null);
			LineStyle.K.H(Colors.Gray);
			LineStyle.Width = 0.75; }

		//+ PROPERTIES

		public Paragraph Paragraph {
			get {
				return paragraph; }
			private set {
				paragraph = value; } }

		public ChartStyleInfo Defaults {
			get {
				return defaults; }
			private set {
				defaults = value; } }

		//+ STATIC FUNCTION

		public static ESC JE( GraphicFrame frame, GXC parent, OIE context, IHD resources, OTD state) {
			// Construction alone loads nothing; JE() does the loading, and the caller receives the
			// filled QE group, not the UXC itself.
			var chartShape = new UXC( frame, parent, context, resources, state);
			chartShape.JE();
			return chartShape.QE; }

		//+ FUNCTION

		// STATIC FUNCTION: QG
		public static double QG( double range) { 
			// Worked examples: 230 becomes 23 with step 10, and 23 > 19.0476 gives 50; 0.3 becomes
			// 30 with step 0.01, giving 0.05; 12 gives 2; 5 gives 1; a range of 0 or less returns
			// 1.
			var step = 1.0;
			// Scale the range into the band 4.762 to 47.619 by powers of ten, tracking the same
			// factor in step. A range of 0 or less skips the second loop.
			while ( range > 47.619) {
				step *= 10.0;
				range = range/10.0; }
			while ( range > 0.0 && range < 4.762) {
				step /= 10.0;
				range *= 10.0; }
			// The final step is 1, 2 or 5 times a power of ten, picked by where the scaled range
			// falls.
			if ( range > 19.0476) {
				step *= 5.0; } 
			else if ( range > 9.5238) {
				step *= 2.0; }
			return step; }

		//+ OVERRIDEABLE FUNCTION

		// OVERRIDEABLE FUNCTION: IE
		public override ImagePart IE( string id) {
			return chartPart.GetPartById( id) as ImagePart; }

		//+ FUNCTION

		// FUNCTION: RG
		public ESC RG() {
			var group = ESC.AG( OwnerDocument, Document);
			group.HasFixedPosition = true;
			return group; }

		// FUNCTION: SG
		public void SG( ESC target, SCD lineStyle, bool collectExtra) {
			// A null lineStyle leaves width 0, color null and dashes null, and these are still
			// applied to stroked items.
			Color? color;
			color = null;
			var width = 0.0;
			double[] dashes = null;
			if ( lineStyle != null) {
				width = lineStyle.Width*XAD.B;
				color = lineStyle.L( Document);
				dashes = lineStyle.T(); }
			var builder = new UKD( target, null, null, lineStyle);
			List<OPC> extraElements = null;
			// Only when collectExtra is set does U get a list to fill; otherwise null is passed.
			if ( collectExtra) {
				extraElements = new List<OPC>( 2); }
			var items = builder.U( extraElements);
			foreach ( var item in items) {
				var element = item.Element;
				// Only items flagged Stroke get the stroke values; every item is added to target
				// either way.
				if ( item.Stroke) {
					element.ZE = width;
					element.AF = color;
					element.BF = dashes; }
				target.QG( element); }
			if ( extraElements != null) {
				foreach ( var extra in extraElements) {
					extra.ZE = width;
					extra.AF = color;
					// Extra elements are also filled with the stroke color, except an open YUC,
					// which gets no fill.
					extra.CF = ( extra is YUC && !((YUC) extra).IsClosed) ? null : color;
					target.QG( extra); }}}

		// FUNCTION: JE
		protected override void JE( GraphicData graphicData) {
			// QE takes the frame's bounding box before any chart is loaded, because LoadChart
			// sizes the border from QE.BoundingBox.
			QE.BoundingBox.F = ShapeTransform.BoundingBox.F;
			QE.BoundingBox.G = ShapeTransform.BoundingBox.G;
			QE.BoundingBox.H = ShapeTransform.BoundingBox.H;
			QE.BoundingBox.I = ShapeTransform.BoundingBox.I;
			HF( PE); 
			foreach ( var child in graphicData.Elements()) {
				var element = child;
				// A switch on 1 with a single case acts as a block that break can leave early.
				switch ( 1) { case 1:
					var reference = element as ChartReference;
					if ( reference != null) {
						// The id is resolved through the worksheet; parts that are not chart parts
						// are skipped.
						var part = Worksheet.GB( reference.Id) as ChartPart;
						if ( part != null) {
							LoadChart( part); }}
					break; }}}

		// FUNCTION: LoadChart
		private void LoadChart( ChartPart part) { 
			// Stored before the null check, so IE can still resolve ids when the chart space is
			// missing.
			chartPart = part;
			var chartSpace = part.ChartSpace;
			if ( chartSpace == null) {
				return; }
			Chart chart = null;
			// Each child is matched against four types in turn; if several Chart elements appear,
			// the last one is kept.
			foreach ( var child in part.ChartSpace.Elements()) {
				var element = child;
				switch ( 1) { case 1:
					var shapeProperties = element as ChartShapeProperties;
					if ( shapeProperties != null) {
						JE( shapeProperties); break; }
					var textProperties = element as TextProperties;
					if ( textProperties != null) {
						ReadTextProperties( textProperties); break; }
					var alternateContent = element as AlternateContent;
					if ( alternateContent != null) {
						ReadAlternateContent( alternateContent); break; }
					var chartElement = element as Chart;
					if ( chartElement != null) {
						chart = chartElement; break; }
					break; }}
			// Without a paragraph from the text properties, a default one is built with zero
			// margins and font size 1000, which DrawingML reads as hundredths of a point, so 10
			// pt.
			if ( Paragraph == null) {
				Paragraph = new Paragraph();
				var paragraphProperties = new ParagraphProperties();
				paragraphProperties.LeftMargin = 0;
				paragraphProperties.RightMargin = 0;
				var runProperties = new DefaultRunProperties();
				runProperties.FontSize = 1000;
				paragraphProperties.AppendChild( runProperties);
				Paragraph.AppendChild( paragraphProperties);
				ParagraphStyle.UpdateAttributes( paragraphProperties); }
			OPC border;
			// A chart space that sets rounded corners gets an MXC border; otherwise an OTC, both
			// covering the QE bounding box.
			if ( chartSpace.RoundedCorners != null && chartSpace.RoundedCorners.Val) {
				border = MXC.AG( QE.BindingElement, null, new OTD( QE.BoundingBox.F, QE.BoundingBox.G, QE.BoundingBox.H, QE.BoundingBox.I), null); }
			else {
				border = OTC.AG( QE.BindingElement.SP, (JSD) null, new OTD( QE.BoundingBox.F, QE.BoundingBox.G, QE.BoundingBox.H, QE.BoundingBox.I), (System.Windows.Media.Brush) null); }
			QE.QG( border);
			if ( FillStyle != null) {
				// When FillStyle.P is set the border goes to VE; otherwise its brush is built for
				// the border rectangle and the frame's rotation, or 0 when there is no transform.
				if ( FillStyle.P) {
					VE( border); }
				else {
					border.DF = FillStyle.M( Document, new System.Windows.Rect( QE.BoundingBox.F, QE.BoundingBox.G, QE.BoundingBox.H, QE.BoundingBox.I), ShapeTransform != null ? ShapeTransform.RotationAngle : 0.0); }}
			if ( LineStyle != null) {
				border.ZE = LineStyle.Width*XAD.B;
				border.AF = LineStyle.L( Document);
				border.BF = LineStyle.T(); }
			// The border is already in QE before AZC.G receives the chart and this shape.
			if ( chart != null) {
				AZC.G( chart, this); }}

		// FUNCTION: ReadTextProperties
		private void ReadTextProperties( TextProperties properties) {
			foreach ( var child in properties.Elements()) {
				var element = child;
				switch ( 1) { case 1:
					var bodyProperties = element as BodyProperties;
					if ( bodyProperties != null) {
						// After body properties are loaded into XE, the insets are forced back to
						// zero, whatever the loaded properties held.
						XE.LoadInstance( properties.BodyProperties);
						XE.Inset.Left = 0.0;
						XE.Inset.Top = 0.0;
						XE.Inset.Right = 0.0;
						XE.Inset.Bottom = 0.0;
						break; }
					var listStyle = element as ListStyle;
					// List styles are ignored, and once a paragraph is set any later paragraph is
					// ignored, so the first one wins.
					if ( listStyle != null || Paragraph != null) {
						break; }
					var paragraphElement = element as Paragraph;
					if ( paragraphElement != null) {
						Paragraph = paragraphElement; }
					break; }}}

		// FUNCTION: ReadAlternateContent
		private void ReadAlternateContent( AlternateContent content) {
			// OPC.FF chooses which branch of the alternate content to read; when it returns none,
			// nothing changes.
			var choice = OPC.FF( content);
			if ( choice == null) {
				return; }
			foreach ( var child in choice.Elements()) {
				var element = child;
				switch ( 1) { case 1:
					var style = element as Style;
					if ( style != null) {
						// Each Style in the chosen branch goes to Defaults in order, so a later
						// one is applied after an earlier one.
						Defaults.SetStyle( style); break; }
					break; }}}}}
