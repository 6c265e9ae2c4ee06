/*
 * Represents a text run in a presentation tree that is bound to a DOM element, holding its text,
 * one or more text child elements in Content, extra elements in OwnContent such as a background,
 * and decorations. GE builds a run from plain text, and KE builds one from an Open XML drawing
 * run, applying caps, symbol-font detection, smaller sub- and superscript sizes and splitting at
 * tabs into separate runs and tab inlines. TC writes style values as attributes on the DOM, VC
 * inserts the run and its children into an XML node, and WC and XC move or place them. MF splits a
 * run in two, NF breaks its text into one text element per character, and SC deep-copies the run
 * into another document.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Xml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Wordprocessing;
using Run = DocumentFormat.OpenXml.Drawing.Run;
using RunProperties = DocumentFormat.OpenXml.Drawing.RunProperties;
using Text = DocumentFormat.OpenXml.Drawing.Text;
using Position = DocumentFormat.OpenXml.Wordprocessing.Position;
using TextEffect = DocumentFormat.OpenXml.Wordprocessing.TextEffect;
using VerticalTextAlignment = DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment;

namespace A
{
	/// <summary>
	/// Position and text usually come from the first text element; the run's own attributes are
	/// used only while there is no text or no content.
	/// </summary>
	[SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
		Justification = "Impossible to reduce the number of types to which it is coupled." )]
	internal class VHD : DWC
	{
		#region Data

		/// <summary>
		/// The shared default style and text, cleared together by AE.
		/// </summary>
		private static YXC _defaultStyle;
		private static string _defaultText;
		private string _text;
		/// <summary>
		/// Text child elements; after NF there is one element per character.
		/// </summary>
		private List<QJD> _content;
		/// <summary>
		/// Extra elements owned by the run, such as the background that TC adds when the style sets
		/// a brush.
		/// </summary>
		private List<KRC> _ownContent;
		/// <summary>
		/// True once NF has split the text into per-character elements; SC and MF rely on it to
		/// keep the DOM text consistent.
		/// </summary>
		private bool _isDisintegrated;

		#endregion

		#region Constructors

		/// <summary>
		/// The lists start empty and Text starts null, so the QC and RC getters fall back to the
		/// run's attributes until text elements exist.
		/// </summary>
		internal VHD( JSD xml )
			: base( xml )
		{
			this.Text = null;
			this.Content = new List<QJD>();
			this.OwnContent = new List<KRC>();
			this.IsDisintegrated = false;
		}

		#endregion

		#region Properties

		public static YXC KF
		{
			// The getter hands out the result of S() on the stored style instead of the stored
			// object itself.
			get
			{
				if( VHD._defaultStyle == null )
				{
					return null;
				}
				return VHD._defaultStyle.S();
			}
			set
			{
				VHD._defaultStyle = value;
			}
		}

		public static string LF
		{
			get
			{
				return VHD._defaultText;
			}
			set
			{
				VHD._defaultText = value;
			}
		}

		public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				this._text = value;
			}
		}

		public List<QJD> Content
		{
			get
			{
				return this._content;
			}
			private set
			{
				this._content = value;
			}
		}

		public override double QC
		{
			get
			{
				// Without text or content, the value is the run's own attribute; otherwise the
				// first text element holds the position.
				if( this.Text == null || this.Content.Count <= 0 )
				{
					return this.ND<double>( WLD.B( 674 ) );
				}
				return this.Content[0].QC;
			}
			set
			{
				if( this.Text == null || this.Content.Count == 0 )
				{
					this.OD<double>( WLD.B( 674 ), value );
					return;
				}
				this.Content[0].QC = value;
			}
		}

		public override double RC
		{
			get
			{
				if( this.Text == null || this.Content.Count <= 0 )
				{
					return this.ND<double>( WLD.B( 677 ) );
				}
				return this.Content[0].RC;
			}
			set
			{
				if( this.Text == null || this.Content.Count == 0 )
				{
					this.OD<double>( WLD.B( 677 ), value );
					return;
				}
				this.Content[0].RC = value;
			}
		}

		public override OTD PC
		{
			get
			{
				// The bounding box G appears to be the baseline; each branch below converts it to
				// a top edge.
				OTD bounds = new OTD( this.BoundingBox.F, this.BoundingBox.G, this.BoundingBox.H, this.BoundingBox.I );
				if( this.Metrics == null )
				{
					// Without metrics, the full height is subtracted: G 50 and height 12 give a
					// top of 38.
					bounds.G -= bounds.I;
					return bounds;
				}
				if( this.Metrics.TextTop == 0 )
				{
					// When TextTop is 0, the baseline is shifted by the height difference between
					// the text and the box.
					bounds.G -= this.Metrics.TextBaseline - ( this.Metrics.TextHeight - this.BoundingBox.I );
					return bounds;
				}
				bounds.G += this.Metrics.TextTop - this.Metrics.ActualBaseline;
				return bounds;
			}
		}

		public override int CD
		{
			get
			{
				// A run with no text still counts as one position.
				if( this.Text == null )
				{
					return 1;
				}
				return this.Text.Length;
			}
		}

		private List<KRC> OwnContent
		{
			get
			{
				return this._ownContent;
			}
			set
			{
				this._ownContent = value;
			}
		}

		private bool IsDisintegrated
		{
			get
			{
				return this._isDisintegrated;
			}
			set
			{
				this._isDisintegrated = value;
			}
		}

		#endregion

		#region Public methods

		public static void AE()
		{
			VHD._defaultStyle = null;
			VHD._defaultText = null;
		}

		public static VHD GE( XHD presentation, string text, YXC style )
		{
			// A null presentation yields a null document, which produces a run with no DOM
			// element.
			return VHD.GE( ( presentation != null ) ? presentation.BindingElement.SP : null, text, style );
		}

		[SuppressMessage( "Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", 
			Justification = "Return value is not necessary." )]
		public static VHD GE( OIE domDocument, string text, YXC style )
		{
			// Without a document, only Text and Style are set; no text element is created, so
			// Content stays empty.
			if( domDocument == null )
			{
				VHD textRun = new VHD( null );
				textRun.Text = text;
				textRun.Style = style;
				return textRun;
			}
			JSD xml = domDocument.CreateElement( string.Empty, WLD.B( 24334 ), WLD.B( 1738 ) ) as JSD;
			VHD run = new VHD( xml );
			run.Style = style;
			// A text element is made only for non-empty text; later code such as MF, NF and
			// SplitAtTabs reads it back through Content[0].
			if( !string.IsNullOrEmpty( text ) )
			{
				run.Text = text;
				JSD presText = domDocument.CreateElement( string.Empty, WLD.B( 24343 ), WLD.B( 1738 ) ) as JSD;
				new QJD( presText, run );
			}
			return run;
		}

		[SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
			Justification = "Impossible to reduce the complexity, this code is easy to understand." )]
		[SuppressMessage( "Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", 
			Justification = "Return value is not necessary." )]
		[SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
			Justification = "Impossible to reduce the number of types to which it is coupled." )]
		public static VHD KE( Run xmlRun, XHD presentation, EED parentStyle, NLD renderingBinding, PowerPointCore attributeBinding )
		{
			RunProperties textStyle = xmlRun.RunProperties;
			EED itemTypeStyle = parentStyle.W( textStyle );

			bool isRunContainsText = false;

			#region Preparation For Run

			OIE domDocument = presentation.BindingElement.SP;
			JSD xml = domDocument.CreateElement( string.Empty, WLD.B( 24334 ), WLD.B( 1738 ) ) as JSD;
			VHD run = new VHD( xml );
			Text presText = xmlRun.Text;

			if( presText != null )
			{
				// Empty text is replaced by a fixed WLD string, so the run always carries some
				// text.
				run.Text = string.IsNullOrEmpty( presText.Text ) ? WLD.B( 8327 ) : presText.Text;

				if( ContainsSymbolChars( run.Text ) )
				{
					// Characters in the range 61440 to 61695 switch the style to the symbol font
					// before formatting.
					itemTypeStyle.UseSymbolFont = true;
				}

				// Small caps lower-case the text here; All upper-cases it.
				switch( itemTypeStyle.Cap )
				{
					case TextCapsValues.All :
						run.Text = run.Text.ToUpperInvariant();
						break;
					case TextCapsValues.Small :
						run.Text = run.Text.ToLowerInvariant();
						break;
				}
				
				JSD thePresText = domDocument.CreateElement( string.Empty, WLD.B( 24343 ), WLD.B( 1738 ) ) as JSD;
				new QJD( thePresText, run );

				isRunContainsText = true;
			}

			#endregion

			YXC itemStyle = new YXC();

			if( renderingBinding != null )
			{
				itemStyle.T( itemTypeStyle, renderingBinding );
			}

			if( isRunContainsText )
			{
				// When DirectFormatting.C is true, the run is returned before its style is
				// assigned and before tabs are split.
				if( itemStyle.DirectFormatting.C == true )
				{
					return run;
				}
				if( itemStyle.DirectFormatting.D == true )
				{
					run.PF();
				}
				BaselineAlignment baselineAlignment = attributeBinding.Defaults.BaselineAlignment;
				itemStyle.Z<BaselineAlignment>( DWC.T, ref baselineAlignment );
				// Sub- and superscript text is drawn at two thirds of the font size, so 18 becomes
				// 12.
				if( baselineAlignment == BaselineAlignment.Subscript || baselineAlignment == BaselineAlignment.Superscript )
				{
					FormattingSetter fontSize = itemStyle.Y( BWC.M );
					if( fontSize != null )
					{
						fontSize.Value = ( double )fontSize.Value * 2.0 / 3.0;
					}
				}

				run.Style = itemStyle;
				// The run is added to the paragraph before SplitAtTabs, because splitting inserts
				// tab inlines relative to the paragraph's last inline and appends the following
				// runs after it.
				presentation.AG( run );
				bool wasSplit = run.SplitAtTabs( presentation, attributeBinding );				
			}
			else
			{
				run.Style = itemStyle;
			}

			return run;
		}

		public override KRC SC( OIE domDocument )
		{
			JSD domObject = domDocument.CreateElement( string.Empty, WLD.B( 24334 ), WLD.B( 1738 ) ) as JSD;
			VHD run = new VHD( domObject );
			// The copy shares Metrics and Position and gets fresh DOM elements in the target
			// document.
			run.Metrics = this.Metrics;
			run.Position = this.Position;
			run.Text = this.Text;
			run.IsDisintegrated = this.IsDisintegrated;
			run.ZC( this );

			foreach( QJD content in this.Content )
			{
				JSD domText = domDocument.CreateElement( string.Empty, WLD.B( 24343 ), WLD.B( 1738 ) ) as JSD;
				QJD presText = new QJD( domText, run );
				presText.ZC( content );
				// Per-character elements carry their own text, so it is copied across; otherwise
				// the new element is left as its constructor and ZC set it.
				if( this.IsDisintegrated )
				{
					presText.BindingElement.InnerText = content.BindingElement.InnerText;
				}
			}
			foreach( KRC own in OwnContent)
			{
				run.OwnContent.Add( own.SC( domDocument ) );
			}
			if( this.Decorations != null )
			{
				foreach( KRC deco in this.Decorations )
				{
					run.IE( deco.SC( domDocument ) );
				}
			}
			return run;
		}

		public override void TC()
		{
			// A run without a style writes no attributes at all.
			if( this.Style == null )
			{
				return;
			}
			base.TC();
			
			Brush color = null;
			if( this.Style.Z<Brush, VHD>( BWC.K, ref color ) )
			{
				this.OwnContent.Add( RAD.GE( this.BindingElement.SP, this.BindingElement, this.PC, color ) );
			}
			string styleDeclaration = this.BD();
			bool hasAttributes = ( styleDeclaration.Length > 0 );

			FlowDirection flowDirection = FlowDirection.LeftToRight;
			if( this.Style.Z<FlowDirection>( XHD.YB, ref flowDirection ) )
			{
				hasAttributes = true;
			}
			FontCapitals fontCapitals = FontCapitals.Normal;
			if( this.Style.Z<FontCapitals>( UHD.B, ref fontCapitals ) )
			{
				hasAttributes = true;
			}

			// Extra entries are joined with ';': a base declaration "a:b" plus a non-default flow
			// direction gives "a:b;" followed by the flow entry.
			if( hasAttributes )
			{
				string encodeAttr = string.Empty;
				if( flowDirection != FlowDirection.LeftToRight )
				{
					encodeAttr = WLD.B( 24354 ) + ":" + TSC.StringFromFlowDirection( flowDirection );
					if( styleDeclaration.Length > 0 )
					{
						styleDeclaration += ";";
					}
					styleDeclaration += encodeAttr;
				}
				if( fontCapitals != FontCapitals.Normal )
				{
					encodeAttr = WLD.B( 24373 ) + ":" + TSC.StringFromFontCapitals( fontCapitals );
					if( styleDeclaration.Length > 0 )
					{
						styleDeclaration += ";";
					}
					styleDeclaration += encodeAttr;
				}
				this.OD<string>( WLD.B( 3363 ), styleDeclaration );
			}
			
			BaselineAlignment vertAlign = BaselineAlignment.Baseline;
			if( this.Style.Z<BaselineAlignment>( DWC.T, ref vertAlign ) )
			{
				if( vertAlign != BaselineAlignment.Baseline )
				{
					// Vertical alignment is written on each text element, not on the run, so every
					// character gets it after NF.
					this.SetContentValue<string>( WLD.B( 24398 ), vertAlign == BaselineAlignment.Subscript ? WLD.B( 24438 ) : WLD.B( 24427 ) );
				}
			}

			#region Text decorations

			TextDecorationCollection textDecors = null;
			if( this.Style.Z<TextDecorationCollection>( DWC.U, ref textDecors ) )
			{
				foreach( TextDecoration textDecor in textDecors )
				{
					if( textDecor.Location == TextDecorationLocation.Strikethrough )
					{
						this.SetContentValue<string>( WLD.B( 24445 ), WLD.B( 24476 ) );
					}
					else if( textDecor.Location == TextDecorationLocation.Underline )
					{
						// Underlines are handled by XVC.B, while strikethrough becomes a
						// text-element attribute.
						XVC.B( this, textDecor );
					}
				}
			}

			#endregion
		}

		public override void VC( XmlNode xmlDocument, XmlNode newParentXml )
		{
			// The run's element goes before newParentXml when one is given, otherwise at the end;
			// its children are then passed the run's element in the order content, own content,
			// decorations.
			if( newParentXml != null )
			{
				xmlDocument.InsertBefore( this.BindingElement, newParentXml );
			}
			else
			{
				xmlDocument.AppendChild( this.BindingElement );
			}
			foreach( QJD content in this.Content )
			{
				content.VC( xmlDocument, this.BindingElement );
			}
			foreach( KRC own in this.OwnContent )
			{
				own.VC( xmlDocument, this.BindingElement );
			}
			if( this.Decorations != null )
			{
				foreach( KRC deco in this.Decorations )
				{
					deco.VC( xmlDocument, this.BindingElement );
				}
			}
		}

		public override void WC( double dx, double dy )
		{
			base.WC( dx, dy );
			// Text and own elements are shifted by adjusting QC and RC directly, while decorations
			// move through their own WC.
			foreach( QJD content in this.Content )
			{
				content.QC += dx;
				content.RC += dy;
			}
			foreach( KRC own in this.OwnContent )
			{
				own.QC += dx;
				own.RC += dy;
			}
			if( this.Decorations != null )
			{
				foreach( KRC deco in this.Decorations )
				{
					deco.WC( dx, dy );
				}
			}
		}

	    public override void XC( double x, double baseline, double extraLeading, double allocatedWidth, double ascent, FlowDirection paraFlow, PowerPointCore renderingBinding )
	    {
	        // Formatting runs only once per run; IsFormatted guards against repeating it.
	        if( !this.IsFormatted )
	        {
	            renderingBinding.Formatter.H( this, null, this.Style, renderingBinding );
	            this.IsFormatted = true;
	        }
	        if( this.Decorations != null )
	        {
	            // The deltas are taken before QC and RC change below, so decorations move by the
	            // same amount as the run.
	            double deltaX = x - this.QC;
	            double deltaY = baseline - this.RC + extraLeading;
	            foreach( KRC deco in this.Decorations )
	            {
	                deco.XC( deco.BoundingBox.F + deltaX, deco.BoundingBox.G + deltaY, 0, allocatedWidth, ascent, paraFlow, renderingBinding );
	            }
	        }
	        // In right-to-left flow x is the right edge: x 100 and width 30 give a left edge of
	        // 70.
	        this.QC = this.BoundingBox.F = ( paraFlow == FlowDirection.LeftToRight ) ? x : x - this.BoundingBox.H;
	        this.RC = this.BoundingBox.G = baseline + extraLeading;
	    }

	    public override TextRun DD( PowerPointCore renderingBinding )
		{
			if( this.Content.Count == 0 )
			{
				// A run with no text element still yields a one-character hidden run for text
				// formatting.
				return new TextHidden( 1 );
			}
			CWC itemText = this.Content[0];
			return ( itemText != null ) ? itemText.DD( renderingBinding ) : null;
		}

		[SuppressMessage( "Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", 
			Justification = "Return value is not necessary." )]
		public VHD MF( int splitIndex )
		{
			OIE domDocument = this.BindingElement.SP;
			JSD newDomObject = domDocument.CreateElement( string.Empty, WLD.B( 24334 ), WLD.B( 1738 ) ) as JSD;
			VHD run = new VHD( newDomObject );
			// The tail from splitIndex goes into a new run that receives the same Style value:
			// "Hello" split at 2 leaves "He" here and gives "llo" to the new run.
			run.Text = Text.Substring( splitIndex );
			JSD newDomEntity = domDocument.CreateElement( string.Empty, WLD.B( 24343 ), WLD.B( 1738 ) ) as JSD;
			new QJD( newDomEntity, run );

			run.Style = Style;

			this.Text = Text.Substring( 0, splitIndex );
			if( this.Content.Count == 1 )
			{
				this.Content[0].BindingElement.InnerText = this.Text;
			}
			else
			{
				// A disintegrated run has one element per character, so elements from splitIndex
				// onward are removed; with 5 elements and splitIndex 2, three are removed.
				this.OF( splitIndex, this.Content.Count - splitIndex );
			}

			return run;
		}

		public bool NF()
		{
			// Null text or text shorter than two characters is left whole, and the method returns
			// false.
			if( this.Text == null || this.Text.Length < 2 )
			{
				return false;
			}
			OIE domDocument = this.BindingElement.SP;
			// The first element is reused for the first character and new elements are added for
			// the rest: "abc" becomes "a", "b", "c".
			this.Content[0].BindingElement.InnerText = new string( this.Text[0], 1 );
			for( int i = 1; i < this.Text.Length; i++ )
			{
				JSD newDomObject = domDocument.CreateElement( string.Empty, WLD.B( 24343 ), WLD.B( 1738 ) ) as JSD;
				QJD newText = new QJD( newDomObject, this );
				newText.BindingElement.InnerText = new string( this.Text[i], 1 );
			}
			this.IsDisintegrated = true;
			return true;
		}

		public void OF( int index, int count )
		{
			// DOM children are removed while the list indexes are still valid; the list range is
			// removed afterwards.
			for( int i = index; i < index + count; i++)
			{
				this.BindingElement.RemoveChild( this.Content[i].BindingElement );
			}
			this.Content.RemoveRange( index, count );
		}

		public void PF()
		{
			// Both Text and every element's inner text are upper-cased so that the two stay in
			// step.
			this.Text = this.Text.ToUpper( CultureInfo.InvariantCulture );
			foreach( QJD presText in this.Content )
			{
				presText.BindingElement.InnerText = presText.BindingElement.InnerText.ToUpper( CultureInfo.InvariantCulture );
			}
		}

		#endregion

		#region Private methods

		private static void ApplyVerticalAlignment( YXC itemTypeStyle, VerticalTextAlignment vertAlignXml )
		{
			switch( vertAlignXml.Val.Value )
			{
				case VerticalPositionValues.Subscript :
					itemTypeStyle.Setters.Add( FormattingSetter.Create( DWC.T, BaselineAlignment.Subscript ) );
					break;
				case VerticalPositionValues.Superscript :
					itemTypeStyle.Setters.Add( FormattingSetter.Create( DWC.T, BaselineAlignment.Superscript ) );
					break;
				default :	// Baseline
					itemTypeStyle.Setters.Add( FormattingSetter.Create( DWC.T, BaselineAlignment.Baseline ) );
					break;
			}
		}

		private static void ApplyLanguages( YXC newItemStyle, Languages languagesXml, bool isTop )
		{
			if( languagesXml.Val != null )
			{
				if( languagesXml.Val.HasValue )
				{
					XmlLanguage language = TSC.LanguageFromString( languagesXml.Val.Value );
					if( language != null )
					{
						// The main language goes to the regular setters with isTop passed through,
						// while Bidi and EastAsia languages both go to the complex-script setters;
						// strings that give no language are skipped.
						newItemStyle.Setters.Add( FormattingSetter.Create( KRC.A, language, false, isTop ) );
					}
				}
			}
			if( languagesXml.Bidi != null )
			{
				if( languagesXml.Bidi.HasValue )
				{
					XmlLanguage language = TSC.LanguageFromString( languagesXml.Bidi.Value );
					if( language != null )
					{
						newItemStyle.ComplexScriptSetters.Add( FormattingSetter.Create( KRC.A, language ) );
					}
				}
			}
			if( languagesXml.EastAsia!=null )
			{
				if( languagesXml.EastAsia.HasValue )
				{
					XmlLanguage language = TSC.LanguageFromString( languagesXml.EastAsia.Value );
					if( language != null )
					{
						newItemStyle.ComplexScriptSetters.Add( FormattingSetter.Create( KRC.A, language ) );
					}
				}
			}
		}

		private static void ApplyPosition( YXC itemStyle, Position position )
		{
			if( position.Val != null )
			{
				if( position.Val.HasValue )
				{
					// The value is halved with integer division: "-6" gives -3, which is
					// subscript, and "1" gives 0, so no setter is added.
					int distance = TSC.StringToInt( position.Val.Value ) / 2;
					if( distance != 0 )
					{
						itemStyle.Setters.Add( FormattingSetter.Create( DWC.T, ( distance < 0 ) ? BaselineAlignment.Subscript : BaselineAlignment.Superscript ) );
					}
				}
			}
		}
		
		private static void ApplyTextEffect( YXC itemStyle, TextEffect textEffect )
		{
			if( itemStyle == null )
			{
				return;
			}
			if( textEffect.Val != null )
			{
				if( textEffect.Val.HasValue )
				{
					switch( textEffect.Val.Value )
					{
						case TextEffectValues.BlinkBackground :
							break;
						case TextEffectValues.Lights :
							break;
						case TextEffectValues.AntsBlack :
							break;
						case TextEffectValues.AntsRed :
							break;
						case TextEffectValues.Shimmer :
							break;
						case TextEffectValues.Sparkle :
							break;
						case TextEffectValues.None :
							break;
					}
				}
			}
		}

		private static void ApplyCharacterScale( YXC itemStyle, CharacterScale charScale )
		{
			if( charScale.Val != null )
			{
				if( charScale.Val.HasValue )
				{
					// The scale is clamped to 1 to 600 and divided by 100; 150 gives 1.5, which is
					// Expanded, while 95 gives 0.95 and stays Normal because the bands leave a gap
					// between 0.9 and 1.1.
					double valR = TSC.MinMax( 1, Convert.ToDouble( charScale.Val.Value ), 600.0 ) / 100.0;
					FontStretch fontStretch = FontStretches.Normal;
					if( valR >= 1.1 && valR < 1.5 )
					{
						fontStretch = FontStretches.SemiExpanded;
					}
					else if( valR >= 1.5 && valR < 2.5 )
					{
						fontStretch = FontStretches.Expanded;
					}
					else if( valR >= 2.5 && valR < 4.0 )
					{
						fontStretch = FontStretches.ExtraExpanded;
					}
					else if( valR >= 4.0 && valR <= 6.0 )
					{
						fontStretch = FontStretches.UltraExpanded;
					}
					else if( valR <= 0.9 && valR > 0.5 )
					{
						fontStretch = FontStretches.SemiCondensed;
					}
					else if( valR <= 0.5 && valR > 0.2 )
					{
						fontStretch = FontStretches.Condensed;
					}
					else if( valR <= 0.2 && valR > 0.1 )
					{
						fontStretch = FontStretches.ExtraCondensed;
					}
					else if( valR <= 0.1 )
					{
						fontStretch = FontStretches.UltraCondensed;
					}
					// Normal stretch adds no setter.
					if( fontStretch != FontStretches.Normal )
					{
						itemStyle.Setters.Add( FormattingSetter.Create( BWC.N, fontStretch ) );
					}
				}
			}
		}

		private static bool StartsWithWideChar( string text )
		{
			if( !string.IsNullOrEmpty( text ) )
			{

				// A first character code above 255 counts as wide.
				return ( ( text[0] > 255 ) );
			}
			return false;
		}

		private static bool ContainsSymbolChars( IEnumerable<char> text )
		{
			foreach( char letter in text )
			{
				if( letter >= 61440 && letter <= 61695 )
				{
					return true;
				}
			}
			return false;
		}

		private void SetContentValue<T>( string name, T value )
		{
			foreach( QJD content in this.Content )
			{
				content.OD<T>( name, value );
			}
		}

		/// <summary>
		/// Splits "\tab\tcd" as follows: the leading tab inserts a tab inline before the
		/// paragraph's last inline, this run keeps "ab", the next tab appends a tab inline, and a
		/// new run holding "cd" is appended.
		/// </summary>
		private bool SplitAtTabs( XHD paragraph, PowerPointCore attributeBinding )
		{
			if( this.Text == null || this.Text.Length < 2 )
			{
				return false;
			}
			int tabIndex = this.Text.IndexOf( '\t' );
			if( tabIndex == -1 )
			{
				return false;
			}
			int start = 0;
			// Leading tabs become tab inlines ahead of the run; text made only of tabs leaves an
			// empty Text and returns true.
			if( tabIndex == 0 )
			{
				while( start < this.Text.Length && this.Text[start] == '\t' )
				{
					paragraph.Inlines.Insert( paragraph.Inlines.Count - 1, new FWC( paragraph.Style, attributeBinding ) );
					start++;
				}
				tabIndex = this.Text.IndexOf( '\t', start );
				if( tabIndex == -1 )
				{
					this.Text = this.Content[0].BindingElement.InnerText = this.Text.Substring( start );
					return true;
				}
			}
			OIE domDocument = paragraph.BindingElement.SP;
			this.Content[0].BindingElement.InnerText = this.Text.Substring( start, tabIndex - start );
			while( tabIndex < this.Text.Length )
			{
				start = tabIndex;
				while( start < this.Text.Length && this.Text[start] == '\t' )
				{
					paragraph.Inlines.Add( new FWC( paragraph.Style, attributeBinding ) );
					start++;
				}
				// Trailing tabs add tab inlines and stop without creating an empty run.
				if( start == this.Text.Length )
				{
					break;
				}
				JSD runElement = domDocument.CreateElement( string.Empty, WLD.B( 24334 ), WLD.B( 1738 ) ) as JSD;
				VHD run = new VHD( runElement );
				if( this.Style != null )
				{
					// Each new run gets S() of the style instead of the same style object.
					run.Style = this.Style.S();
				}
				JSD textElement = domDocument.CreateElement( string.Empty, WLD.B( 24343 ), WLD.B( 1738 ) ) as JSD;
				QJD runText = new QJD( textElement, run );
				tabIndex = this.Text.IndexOf( '\t', start );
				if( tabIndex == -1 )
				{
					run.Text = runText.BindingElement.InnerText = this.Text.Substring( start );
					paragraph.AG( run );
					break;
				}
				run.Text = runText.BindingElement.InnerText = this.Text.Substring( start, tabIndex - start );
				paragraph.AG( run );
			}
			// Text is reset to the first segment only, since the remaining segments now live in
			// the new runs.
			this.Text = this.Content[0].BindingElement.InnerText;
			return true;
		}

		#endregion
	}
}
