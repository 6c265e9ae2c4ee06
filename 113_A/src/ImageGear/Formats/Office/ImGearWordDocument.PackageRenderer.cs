/*
 * Loads a WordprocessingML package from a stream, reads its settings, last section properties,
 * numbering and styles into lookup tables, and then renders the main body into a sequence of page
 * objects. LoadDocument, or MaxCloneObject on a loaded instance, must run before RenderDocument or
 * any lookup, since they all dereference WordDocument.MainDocumentPart. RenderDocument clears
 * per-render state and builds the first page at the caller's size. It then walks the body's
 * paragraphs, tables and content-control blocks, each evaluated against whichever page is last in
 * the page queue. The public EmbedDocumentPage overload appends further pages at the same size,
 * and ActivePart plus CurrentPageNumber record which package part and which page are being decoded
 * at the moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
   /// <summary>
   /// Holds one opened package and everything derived from it. The instance can be reloaded:
   /// LoadDocument disposes the previous package and stream and clears the style and numbering
   /// tables before refilling them.
   /// </summary>
   [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
      Justification = "Impossible to reduce the number of types to which it is coupled." )]
   internal class ImGearWordDocument : IDisposable, ICloneable
   {
      /// <summary>
      /// Set only by Dispose(bool), so a second Dispose call returns at once.
      /// </summary>
      private bool _disposed;
      /// <summary>
      /// Wrapper over the caller's stream that the package is opened on; replaced on each
      /// LoadDocument and disposed after WordDocument in Dispose(bool).
      /// </summary>
      private ImGearStream _docStream;
      /// <summary>
      /// Pages built during the current render, in order. ProcessPages always targets the last
      /// entry, and EmbedDocumentPage numbers a new page as this count plus one.
      /// </summary>
      private List<ImGearWordPage> _sizeableDocumentPageQueue;
      /// <summary>
      /// Page size fixed when the first page of a render is built; the parameterless
      /// EmbedDocumentPage reuses it for every following page.
      /// </summary>
      private Size _pageSizeMetric;
      /// <summary>
      /// Parsed styles keyed by StyleId, filled by PopulateStyleStorageBuffer.
      /// </summary>
      private Dictionary<string, ImGearWordStyle> _styleStorage;
      /// <summary>
      /// Numbering definitions keyed by the num element's numId, filled by
      /// PopulateNumberingStorageBuffer.
      /// </summary>
      private Dictionary<int, ImGearWordNumbering> _numberingStorage;
      /// <summary>
      /// Settings and section data read by PreProcessPackage: page size, margins, header and footer
      /// parts, even/odd and first-page flags and the theme colour map.
      /// </summary>
      private ImGearWordSectionProperties _docProps;
      /// <summary>
      /// Caller-supplied properties. A non-null PageSize here wins over the section page size in
      /// FinalPageSize, and the first-page build in EmbedDocumentPage either sets or clears it.
      /// </summary>
      private ImGearWordDocumentProperties _userMarginOffsetInfo;
      /// <summary>
      /// Flag set for the current render, stored by RenderDocument and tested by
      /// ValidateRenderOption.
      /// </summary>
      private ImGearWordRenderOptions _renderOptions;
      private WordprocessingDocument _document;
      private bool _isEditable;
      private ImGearWordFileStamp _fileInfo;
      private ImGearWordDefaults _defaults;
      private ImGearWordHtmlFormatter _formatter;
      private ImGearWordNumberer _numberer;
      private ImGearWordShapeTypeStorage _shapeTypeStorage;
      /// <summary>
      /// Package part being decoded: RetrieveHeader and RetrieveFooter point it at their part, and
      /// EmbedDocumentPage resets it to the main document part once a page is decoded.
      /// </summary>
      private OpenXmlPart _activePart;
      private ImGearWordFieldCode _currentFieldCode;
      /// <summary>
      /// 1-based number of the page being built; RetrieveHeader and RetrieveFooter pass it to
      /// _docProps to pick the part for that page.
      /// </summary>
      private int _currentPageNumber;

      /// <summary>
      /// Creates every helper up front, so Defaults, Formatter, Numberer and the other properties
      /// are non-null before any document is loaded. The formatter receives this instance.
      /// </summary>
      public ImGearWordDocument()
      {
         _sizeableDocumentPageQueue = new List<ImGearWordPage>();
         _styleStorage = new Dictionary<string, ImGearWordStyle>();
         _numberingStorage = new Dictionary<int, ImGearWordNumbering>();
         Defaults = new ImGearWordDefaults();
         _docProps = new ImGearWordSectionProperties();
         _userMarginOffsetInfo = new ImGearWordDocumentProperties();
         _renderOptions = ImGearWordRenderOptions.Default;
         Formatter = new ImGearWordHtmlFormatter( this );
         Numberer = new ImGearWordNumberer();
         ShapeTypeStorage = new ImGearWordShapeTypeStorage();
         CurrentFieldCode = new ImGearWordFieldCode();
      }

      /// <summary>
      /// Runs only when Dispose was never called. It passes false, so only the stream wrapper is
      /// released and no other managed object is touched.
      /// </summary>
      ~ImGearWordDocument()
      {
         Dispose( false );
      }

      public WordprocessingDocument WordDocument
      {
         get { return _document; }
         private set { _document = value; }
      }

      public bool IsEditable
      {
         get { return _isEditable; }
         private set { _isEditable = value; }
      }

      public ImGearWordFileStamp FileInfo
      {
         get { return _fileInfo; }
         private set { _fileInfo = value; }
      }

      public ImGearWordDefaults Defaults
      {
         get { return _defaults; }
         private set { _defaults = value; }
      }

      public ImGearWordHtmlFormatter Formatter
      {
         get { return _formatter; }
         private set { _formatter = value; }
      }

      public ImGearWordNumberer Numberer
      {
         get { return _numberer; }
         private set { _numberer = value; }
      }

      public ImGearWordShapeTypeStorage ShapeTypeStorage
      {
         get { return _shapeTypeStorage; }
         private set { _shapeTypeStorage = value; }
      }

      public OpenXmlPart ActivePart
      {
         get { return _activePart; }
         private set { _activePart = value; }
      }

      public ImGearWordFieldCode CurrentFieldCode
      {
         get { return _currentFieldCode; }
         private set { _currentFieldCode = value; }
      }

      public int CurrentPageNumber
      {
         get { return _currentPageNumber; }
         private set { _currentPageNumber = value; }
      }

      /// <summary>
      /// The caller's PageSize wins outright. Otherwise Defaults.PageSize is used unless the
      /// section's pgSz gives both width and height, which are in twentieths of a point. For
      /// example, 12240 by 15840 becomes 612 by 792 points, then each is multiplied by
      /// PointToDipRatio.
      /// </summary>
      public Size FinalPageSize
      {
         get
         {
            if( _userMarginOffsetInfo.PageSize != null )
               return new Size( _userMarginOffsetInfo.PageSize.First, _userMarginOffsetInfo.PageSize.Second );

            // Size is a struct, so changing this local copy leaves Defaults.PageSize unchanged.
            var pageSize = Defaults.PageSize;
            if( ( _docProps.PageSize != null ) && ( _docProps.PageSize.Width != null ) && ( _docProps.PageSize.Width.HasValue ) &&
               ( _docProps.PageSize.Height != null ) && ( _docProps.PageSize.Height.HasValue ) )
            {
               pageSize.Width = ( _docProps.PageSize.Width.Value / 20d * ImGearWordCommon.PointToDipRatio );
               pageSize.Height = ( _docProps.PageSize.Height.Value / 20d * ImGearWordCommon.PointToDipRatio );
            }
            return pageSize;
         }
      }

      /// <summary>
      /// The answer comes only from ImGearOfficeDocument.HasSpecificPackage on the given stream; no
      /// state of this class is read or changed.
      /// </summary>
      public static bool IsWordprocessingML( Stream stream )
      {
         return ( new ImGearOfficeDocument( stream ).HasSpecificPackage() );
      }

      /// <summary>
      /// Reads the fillcolor attribute when the page body's first child is an
      /// ImGearWordShapeProperties element. If there is no such child, or the attribute is missing
      /// or empty, the brush is opaque white (255, 255, 255).
      /// </summary>
      public static Brush GetWindowBrush( ImGearWordPage page )
      {
         var shapePropertiesElem = page.Body.FirstChild as ImGearWordShapeProperties;
         if( shapePropertiesElem == null )
            return new SolidColorBrush( System.Windows.Media.Color.FromRgb( 255, 255, 255 ) );

         var fillColorAttrib = shapePropertiesElem.Attributes.GetNamedItem( "fillcolor" ) as XmlAttribute;
         return new SolidColorBrush( ( fillColorAttrib != null ) && !string.IsNullOrEmpty( fillColorAttrib.Value ) ?
               ImGearWordCommon.ConvertFillColorToColor( fillColorAttrib.Value ) : System.Windows.Media.Color.FromRgb( 255, 255, 255 ) );
      }

      /// <summary>
      /// Releases everything through Dispose(true) and suppresses the finalizer, since nothing is
      /// left for it to do.
      /// </summary>
      public void Dispose()
      {
         Dispose( true );
         System.GC.SuppressFinalize( this );
      }

      /// <summary>
      /// Explicit ICloneable implementation; the result is the same as MaxCloneObject.
      /// </summary>
      object ICloneable.Clone()
      {
         return MaxCloneObject();
      }

      /// <summary>
      /// An unloaded instance yields a fresh empty instance. Otherwise the stream is cloned, and
      /// the package is reopened on the clone with the same editable flag. The clone then runs the
      /// same pre-processing with this instance's caller properties and fills numbering before
      /// styles, the same order LoadDocument uses. Unlike LoadDocument, it does not call
      /// InitParsingResources.
      /// </summary>
      [SuppressMessage( "Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
          Justification = "No need to dispose the clone." )]
      public ImGearWordDocument MaxCloneObject()
      {
         var clone = new ImGearWordDocument();
         if( WordDocument != null )
         {
            clone._docStream = _docStream.CloneObject();
            // The assignment inside the argument list sets clone.IsEditable and passes that same
            // value as Open's editable flag.
            clone.WordDocument = WordprocessingDocument.Open( clone._docStream.Stream,
               clone.IsEditable = IsEditable );
            clone.FileInfo = FileInfo.CloneObject();
            clone.PreProcessPackage( _userMarginOffsetInfo );
            clone.PopulateNumberingStorageBuffer();
            clone.PopulateStyleStorageBuffer();
         }
         return clone;
      }

      /// <summary>
      /// Returns false for a null stream or when opening fails for any reason, because any
      /// exception is caught and reported as false. On success it resets the static parsing
      /// resources, reads settings and section properties, and rebuilds the numbering and style
      /// tables. All of this must happen before RenderDocument.
      /// </summary>
      [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
         Justification = "It is by design, any thrown exception means incorrect WordprocessingML package." )]
      public bool LoadDocument( Stream stream, bool editMode,
         ImGearWordDocumentProperties docProps )
      {
         if( stream == null )
            return false;

         try
         {
            // A previous package and stream are released first so that a reload does not keep the
            // old package open.
            if( WordDocument != null )
            {
               WordDocument.Dispose();
               WordDocument = null;
            }

            if( _docStream != null )
               _docStream.Dispose();
            _docStream = new ImGearStream( stream, false );
            try
            {
               // The assignment stores editMode in IsEditable and passes the same value as the
               // editable argument of Open.
               WordDocument = WordprocessingDocument.Open( _docStream.Stream, IsEditable = editMode );
            }
            // Escape invalid chararters in Uri
            catch( UriFormatException )
            {
               // When Open rejects a URI, the settings part is patched in place and opening is
               // tried once more. If the package has no settings part, the original exception is
               // rethrown, and the outer catch turns it into false. A second failure after
               // patching is also caught there.
               if( !ImGearWordDocument.EscapeReferenceURI( _docStream.Stream ) )
                  throw;
               WordDocument = WordprocessingDocument.Open( _docStream.Stream, IsEditable = editMode );
            }
            FileInfo = new ImGearWordFileStamp( stream );
         }
         catch( Exception )
         {
            return false;
         }

         // InitParsingResources must come first, because it re-initializes Defaults.
         // PopulateStyleStorageBuffer then writes document defaults into it, and those would be
         // lost if the order were reversed.
         InitParsingResources();
         PreProcessPackage( docProps );
         // Both tables are cleared before refilling because Dictionary.Add throws on a key that is
         // already present, and the tables survive across loads.
         _styleStorage.Clear();
         _numberingStorage.Clear();
         PopulateNumberingStorageBuffer();
         PopulateStyleStorageBuffer();
         return true;
      }

      /// <summary>
      /// Returns null when no document is loaded. Otherwise it returns every page built during this
      /// call, the first at the caller's size; see EmbedDocumentPage for how an empty or zero size
      /// is replaced.
      /// </summary>
      public ImGearWordPage[] RenderDocument( Size pageSize,
         ImGearWordRenderOptions renderOptions = ImGearWordRenderOptions.Default )
      {
         if( WordDocument == null )
            return null;

         // Clears the page queue and resets the static parsers, but not Defaults, so document
         // defaults parsed at load time stay valid for repeated renders.
         CleanUpTemporalData();
         Formatter.CleanUpTemporalData();
         _renderOptions = renderOptions;
         // The first page is built with userDefinedSize true, which validates or replaces pageSize
         // and stores it in _pageSizeMetric for later pages. Only then can ProcessPages start,
         // because it always reads the last queued page.
         _sizeableDocumentPageQueue.Add( EmbedDocumentPage( pageSize, true ) );
         var documentPages = ProcessPages();
         // The formatter is disposed after the pages exist, but the Formatter property keeps
         // referring to the same object.
         Formatter.Dispose();
         return documentPages;
      }

      /// <summary>
      /// Returns the theme typeface for a font slot, or null when there is no theme part, theme,
      /// element set or font scheme, or when the requested font entry or its Typeface is absent.
      /// Ascii and HighAnsi slots both read the Latin font, Bidi reads the complex-script font and
      /// EastAsia reads the East Asian font, taken from the minor or major font as named. Any other
      /// value returns null.
      /// </summary>
      [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
         Justification = "Impossible to reduce the complexity, this code is easy to understand." )]
      public string ParseThemeFontType( ThemeFontValues themeFontVal )
      {
         var themePart = WordDocument.MainDocumentPart.ThemePart;
         if( ( themePart == null ) || ( themePart.Theme == null ) || ( themePart.Theme.ThemeElements == null ) ||
            ( themePart.Theme.ThemeElements.FontScheme == null ) )
         {
            return null;
         }

         switch( themeFontVal )
         {
            case ThemeFontValues.MinorAscii:
            case ThemeFontValues.MinorHighAnsi:
               if( ( themePart.Theme.ThemeElements.FontScheme.MinorFont != null ) &&
                  ( themePart.Theme.ThemeElements.FontScheme.MinorFont.LatinFont != null ) )
               {
                  return ( themePart.Theme.ThemeElements.FontScheme.MinorFont.LatinFont.Typeface != null ) ?
                        themePart.Theme.ThemeElements.FontScheme.MinorFont.LatinFont.Typeface.Value : null;
               }
               break;

            case ThemeFontValues.MajorAscii:
            case ThemeFontValues.MajorHighAnsi:
               if( ( themePart.Theme.ThemeElements.FontScheme.MajorFont != null ) &&
                  ( themePart.Theme.ThemeElements.FontScheme.MajorFont.LatinFont != null ) )
               {
                  return ( themePart.Theme.ThemeElements.FontScheme.MajorFont.LatinFont.Typeface != null ) ?
                        themePart.Theme.ThemeElements.FontScheme.MajorFont.LatinFont.Typeface.Value : null;
               }
               break;

            case ThemeFontValues.MinorBidi:
               if( ( themePart.Theme.ThemeElements.FontScheme.MinorFont != null ) &&
                  ( themePart.Theme.ThemeElements.FontScheme.MinorFont.ComplexScriptFont != null ) )
               {
                  return ( themePart.Theme.ThemeElements.FontScheme.MinorFont.ComplexScriptFont.Typeface != null ) ?
                        themePart.Theme.ThemeElements.FontScheme.MinorFont.ComplexScriptFont.Typeface.Value : null;
               }
               break;

            case ThemeFontValues.MajorBidi:
               if( ( themePart.Theme.ThemeElements.FontScheme.MajorFont != null ) &&
                  ( themePart.Theme.ThemeElements.FontScheme.MajorFont.ComplexScriptFont != null ) )
               {
                  return ( themePart.Theme.ThemeElements.FontScheme.MajorFont.ComplexScriptFont.Typeface != null ) ?
                        themePart.Theme.ThemeElements.FontScheme.MajorFont.ComplexScriptFont.Typeface.Value : null;
               }
               break;

            case ThemeFontValues.MinorEastAsia:
               if( ( themePart.Theme.ThemeElements.FontScheme.MinorFont != null ) &&
                  ( themePart.Theme.ThemeElements.FontScheme.MinorFont.EastAsianFont != null ) )
               {
                  return ( themePart.Theme.ThemeElements.FontScheme.MinorFont.EastAsianFont.Typeface != null ) ?
                        themePart.Theme.ThemeElements.FontScheme.MinorFont.EastAsianFont.Typeface.Value : null;
               }
               break;

            case ThemeFontValues.MajorEastAsia:
               if( ( themePart.Theme.ThemeElements.FontScheme.MajorFont != null ) &&
                  ( themePart.Theme.ThemeElements.FontScheme.MajorFont.EastAsianFont != null ) )
               {
                  return ( themePart.Theme.ThemeElements.FontScheme.MajorFont.EastAsianFont.Typeface != null ) ?
                        themePart.Theme.ThemeElements.FontScheme.MajorFont.EastAsianFont.Typeface.Value : null;
               }
               break;

            default:
               break;
         }
         return null;
      }

      /// <summary>
      /// Returns null for an unknown id or a null entry; otherwise returns the stored style's
      /// CloneObject result rather than the stored instance. A null id is not checked before
      /// ContainsKey.
      /// </summary>
      public ImGearWordStyle GetStyle( string id )
      {
         if( !_styleStorage.ContainsKey( id ) )
            return null;

         var style = _styleStorage[id];
         if( style == null )
            return null;

         return style.CloneObject();
      }

      /// <summary>
      /// Looks up the numbering built for a numId and returns its GetLevel result for the level. An
      /// unknown numId returns null.
      /// </summary>
      public ImGearWordNumbering GetNumbering( int numberID, int level )
      {
         if( !_numberingStorage.ContainsKey( numberID ) )
            return null;

         var numbering = _numberingStorage[numberID];
         if( numbering == null )
            return null;

         return numbering.GetLevel( level );
      }

      /// <summary>
      /// Linear search of the mapping built by GenerateColorSchemaMapingReference; the first pair
      /// whose first value matches wins. A colour with no pair, or a document with no mapping at
      /// all, is returned unchanged.
      /// </summary>
      public ThemeColorValues MapThemeColor( ThemeColorValues themeColor )
      {
         if( _docProps.ColorSchemeMapping == null )
            return themeColor;

         for( int i = 0; i < _docProps.ColorSchemeMapping.Count; i++ )
         {
            if( themeColor == _docProps.ColorSchemeMapping[i].First )
               return _docProps.ColorSchemeMapping[i].Second;
         }

         return themeColor;
      }

      /// <summary>
      /// Starts from the document default flow direction. The style's value under BidiVisualKey
      /// replaces it through the ref argument when the style supplies one.
      /// </summary>
      public FlowDirection ParseFlowDirection( ImGearWordStyle style )
      {
         var flowDirection = Defaults.FlowDirection;

         if( style != null )
            style.Get( ImGearWordParagraph.BidiVisualKey, ref flowDirection );

         return flowDirection;
      }

      /// <summary>
      /// The header part is chosen by _docProps for the current page number, and ActivePart is
      /// switched to it, so callers decoding the header resolve relationships against that part.
      /// The offset stays 0 unless the section margin gives a positive header distance.
      /// </summary>
      public DocumentFormat.OpenXml.Wordprocessing.Header RetrieveHeader( out double offset )
      {
         offset = 0;
         var headerPart = _docProps.HeaderParts( CurrentPageNumber );
         if( headerPart == null )
            return null;

         if( ( _docProps.PageMargin != null ) && ( _docProps.PageMargin.Header != null ) &&
            _docProps.PageMargin.Header.HasValue )
         {
            // The distance is in twentieths of a point: 720 becomes 36 points, then is scaled by
            // PointToDipRatio.
            var userOffset = _docProps.PageMargin.Header.Value / 20d * ImGearWordCommon.PointToDipRatio;
            if( userOffset > 0 )
               offset = userOffset;
         }

         ActivePart = headerPart;
         return headerPart.Header;
      }

      /// <summary>
      /// Same as RetrieveHeader but for the footer part and the footer distance from the section
      /// margin; ActivePart is switched to the footer part.
      /// </summary>
      public DocumentFormat.OpenXml.Wordprocessing.Footer RetrieveFooter( out double offset )
      {
         offset = 0;
         var footerPart = _docProps.FooterParts( CurrentPageNumber );
         if( footerPart == null )
            return null;

         if( ( _docProps.PageMargin != null ) && ( _docProps.PageMargin.Footer != null ) &&
            _docProps.PageMargin.Footer.HasValue )
         {
            var userOffset = _docProps.PageMargin.Footer.Value / 20d * ImGearWordCommon.PointToDipRatio;
            if( userOffset > 0 )
               offset = userOffset;
         }
         ActivePart = footerPart;
         return footerPart.Footer;
      }

      /// <summary>
      /// Builds a following page at the size fixed for this render and appends it to the queue only
      /// after it is built. It therefore gets number count plus one, and ProcessPages directs later
      /// body elements to it.
      /// </summary>
      public ImGearWordPage EmbedDocumentPage()
      {
         var docPage = EmbedDocumentPage( _pageSizeMetric, false );
         _sizeableDocumentPageQueue.Add( docPage );
         return docPage;
      }

      /// <summary>
      /// Bitwise test: true when any bit of the argument is set in the current options. For
      /// example, options A|B tested with B give true, tested with C give false; an argument of
      /// zero always gives false.
      /// </summary>
      public bool ValidateRenderOption( ImGearWordRenderOptions renderOption )
      {
         return ( ( _renderOptions & renderOption ) != 0 );
      }

      /// <summary>
      /// Opens the stream as a read/write package and looks only at /word/settings.xml. It returns
      /// false only when that part is missing, and true otherwise, whether or not anything was
      /// changed.
      /// </summary>
      private static bool EscapeReferenceURI( Stream stream )
      {
         using( var package = Package.Open( stream, FileMode.Open, FileAccess.ReadWrite ) )
         {
            var partUri = new Uri( "/word/settings.xml", UriKind.Relative );
            if( !package.PartExists( partUri ) )
               return false;

            var settingsPart = package.GetPart( partUri );
            using( var settingsPartStream = settingsPart.GetStream( FileMode.Open, FileAccess.ReadWrite ) )
            {
               var settingsXml = new XmlDocument();
               settingsXml.XmlResolver = null;
               settingsXml.Load( settingsPartStream );
               var modified = false;

               foreach( XmlNode docNode in settingsXml.ChildNodes )
               {
                  if( docNode.NodeType != XmlNodeType.Element )
                     continue;

                  // Only the first top-level w:settings element is examined, because the loop
                  // breaks after processing it.
                  if( !string.Equals( docNode.Name, "w:settings", StringComparison.OrdinalIgnoreCase ) )
                     continue;

                  foreach( XmlNode settingsNode in docNode.ChildNodes )
                  {
                     if( settingsNode.NodeType != XmlNodeType.Element )
                        continue;

                     if( !string.Equals( settingsNode.Name, "w:docDefaults", StringComparison.OrdinalIgnoreCase ) )
                        continue;

                     if( settingsNode.Attributes == null )
                        continue;

                     // An o:cto attribute is replaced only when it is non-empty and
                     // Uri.IsWellFormedUriString rejects it; well-formed or empty values are left
                     // as they are.
                     var pptDefaultAttrib = settingsNode.Attributes["o:cto"];
                     if( pptDefaultAttrib == null )
                        continue;

                     if( string.IsNullOrEmpty( pptDefaultAttrib.Value ) )
                        continue;

                     if( System.Uri.IsWellFormedUriString( pptDefaultAttrib.Value, UriKind.RelativeOrAbsolute
                        ) )
                     {
                        continue;
                     }

                     pptDefaultAttrib.Value = ImGearStringConst.PowerPointExtension;
                     modified = true;
                  }
                  break;
               }

               if( modified )
               {
                  // The part stream is truncated before saving so that leftover bytes from the
                  // longer original XML cannot trail the rewritten content.
                  settingsPartStream.SetLength( 0 );
                  settingsXml.Save( settingsPartStream );
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Reads document defaults into Defaults and builds one ImGearWordStyle per style element,
      /// keyed by StyleId. Two style elements with the same StyleId make Dictionary.Add throw, and
      /// StyleId and Type must be present on every style. BasedOn links are resolved only after all
      /// styles are stored, so a style may name a parent declared later in the part.
      /// </summary>
      [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
         Justification = "Impossible to reduce the number of types to which it is coupled." )]
      [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
         Justification = "Impossible to reduce the complexity, this code is easy to understand." )]
      private void PopulateStyleStorageBuffer()
      {
         var styleDefinitionsPart = WordDocument.MainDocumentPart.StyleDefinitionsPart;
         if( styleDefinitionsPart == null )
            return;

         if( styleDefinitionsPart.Styles == null )
            return;

         var basedOnInfo = new List<ImGearDataPair<ImGearWordStyle, string>>();

         foreach( var element in styleDefinitionsPart.Styles )
         {
            // Parse default styles.
            var documentDefaults = element as DocumentFormat.OpenXml.Wordprocessing.DocDefaults;
            // The docDefaults element supplies the default paragraph and run styles; it is not
            // added to the table.
            if( documentDefaults != null )
            {
               var defaultParagraph = documentDefaults.ParagraphPropertiesDefault;
               if( defaultParagraph != null )
               {
                  if( defaultParagraph.ParagraphPropertiesBaseStyle != null )
                  {
                     Defaults.ParagraphStyle = ImGearWordParagraph.Parse(
                        defaultParagraph.ParagraphPropertiesBaseStyle, this );
                  }
               }

               var defaultRun = documentDefaults.RunPropertiesDefault;
               if( ( defaultRun != null ) && ( defaultRun.RunPropertiesBaseStyle != null ) )
                  Defaults.RunStyle = ImGearWordRun.Parse( defaultRun.RunPropertiesBaseStyle, this );

               continue;
            }

            // retrieve styles.
            var style = element as DocumentFormat.OpenXml.Wordprocessing.Style;
            if( style == null )
               continue;

            // A style marked default records its id as the default for its type. Types other than
            // the four listed are ignored here but still parsed below.
            if( ( style.Default != null ) && style.Default.Value )
            {
               switch( style.Type.Value )
               {
                  case StyleValues.Character:
                     Defaults.RunStyleId = style.StyleId.Value;
                     break;

                  case StyleValues.Paragraph:
                     Defaults.ParagraphStyleId = style.StyleId.Value;
                     break;

                  case StyleValues.Numbering:
                     Defaults.NumberingStyleId = style.StyleId.Value;
                     break;

                  case StyleValues.Table:
                     Defaults.TableStyleId = style.StyleId.Value;
                     break;
               }
            }


            // The parsed pieces are merged in a fixed order (table, row, cell, paragraph, run)
            // through ImGearWordStyle.Combine. A style with none of them still gets an instance
            // built from the raw style element.
            var styleInstance = default( ImGearWordStyle );
            if( style.StyleTableProperties != null )
               styleInstance = ImGearWordTable.Parse( style.StyleTableProperties, this );

            if( style.TableStyleConditionalFormattingTableRowProperties != null )
            {
               styleInstance = ImGearWordStyle.Combine( styleInstance, ImGearWordTableRow.Parse(
                  style.TableStyleConditionalFormattingTableRowProperties ), this );
            }

            if( style.StyleTableCellProperties != null )
            {
               styleInstance = ImGearWordStyle.Combine( styleInstance, ImGearWordTableCell.Parse(
                  style.StyleTableCellProperties, this ), this );
            }

            if( style.StyleParagraphProperties != null )
            {
               styleInstance = ImGearWordStyle.Combine( styleInstance, ImGearWordParagraph.Parse(
                  style.StyleParagraphProperties, this ), this );
            }

            if( style.StyleRunProperties != null )
            {
               styleInstance = ImGearWordStyle.Combine( styleInstance,
                  ImGearWordRun.Parse( style.StyleRunProperties, this ), this );
            }

            if( styleInstance == null )
               styleInstance = new ImGearWordStyle( style );

            styleInstance.Id = style.StyleId.Value;
            styleInstance.OpenXmlStyleType = style.Type.Value;
            _styleStorage.Add( style.StyleId.Value, styleInstance );

            var basedOn = style.BasedOn;
            if( basedOn == null )
               continue;

            if( basedOn.Val == null )
               continue;

            if( basedOn.Val.HasValue == false )
               continue;

            basedOnInfo.Add( new ImGearDataPair<ImGearWordStyle, string>( styleInstance, basedOn.Val.Value ) );
         }

         // Retrieves style's inheritance information, if not other way defaults are used.
         if( basedOnInfo.Count != 0 )
         {
            // Each pair links a child style to the GetStyle result for its parent id. An unknown
            // parent id leaves BasedOn untouched.
            foreach( var info in basedOnInfo )
            {
               var basedOn = GetStyle( info.Second );
               if( basedOn != null )
                  info.First.BasedOn = basedOn;
            }
         }
      }

      /// <summary>
      /// Two passes: the first collects each num element that names an abstractNumId, and the
      /// second finds the first abstractNum with that id and stores the pair under the num's
      /// NumberID. For example, num 3 pointing at abstractNum 0 is stored under key 3. A num with
      /// no matching abstractNum is skipped, and a repeated NumberID makes Add throw.
      /// </summary>
      private void PopulateNumberingStorageBuffer()
      {
         var numberingDefinitionsPart = WordDocument.MainDocumentPart.NumberingDefinitionsPart;
         if( ( numberingDefinitionsPart == null ) || ( numberingDefinitionsPart.Numbering == null ) )
            return;

         var abstractNumbersInfo = new List<ImGearDataPair<NumberingInstance, int>>();

         // Check required information in numbering definition part.
         foreach( var element in numberingDefinitionsPart.Numbering.Elements() )
         {
            var numberingInstance = element as NumberingInstance;
            if( numberingInstance != null )
            {
               if( ( numberingInstance.AbstractNumId != null ) &&
                  ( numberingInstance.AbstractNumId.Val != null ) &&
                  numberingInstance.AbstractNumId.Val.HasValue )
               {
                  abstractNumbersInfo.Add( new ImGearDataPair<NumberingInstance, int>( numberingInstance,
                     numberingInstance.AbstractNumId.Val.Value ) );
               }
            }
         }

         // Match generic numbering definition instance info lists.
         foreach( var info in abstractNumbersInfo )
         {
            // The whole numbering element list is rescanned for each collected num, so the work
            // grows with nums times elements.
            foreach( var element in numberingDefinitionsPart.Numbering.Elements() )
            {
               var abstractNumbering = element as AbstractNum;
               if( ( abstractNumbering == null ) || ( abstractNumbering.AbstractNumberId == null ) ||
                  ( abstractNumbering.AbstractNumberId.Value != info.Second ) )
                  continue;

               _numberingStorage.Add( info.First.NumberID.Value,
                  new ImGearWordNumbering( info.First, abstractNumbering ) );
               // Only the first abstractNum with a matching id is used.
               break;
            }
         }
      }

      /// <summary>
      /// Resets the tab size and even/odd flag, then reads up to three recognized settings and the
      /// body's section properties into _docProps. Caller properties replace _userMarginOffsetInfo
      /// only when non-null. If the body has no sectPr, the method returns before the section
      /// fields are touched.
      /// </summary>
      [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
         Justification = "Impossible to reduce the number of types to which it is coupled.")]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", 
         Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
      private void PreProcessPackage( ImGearWordDocumentProperties docProps )
      {
         // Counts recognized settings: default tab stop, colour scheme mapping and even/odd
         // headers. Once three have been seen the settings scan stops; a repeated element also
         // counts.
         var nestings = 0;

         // Initialize the default tab stop size.
         ImGearWordReferencer.TabSizeInPixel = Defaults.TabStopSize;

         // Retrieve paged header footer access option.
         _docProps.EvenOddPageHeaderFooterOn = false;

         // Retrieve sender's global document properties
         var settingsPart = WordDocument.MainDocumentPart.DocumentSettingsPart;
         if( settingsPart != null )
         {
            if( settingsPart.Settings != null )
            {
               foreach( var element in settingsPart.Settings.Elements() )
               {
                  // After three hits the loop stops, so any later settings elements, including a
                  // second occurrence of a recognized one, are not read.
                  if( nestings == 3 )
                     break;

                  // Retrieve sender's local document properties
                  var defaultTabStop = element as DocumentFormat.OpenXml.Wordprocessing.DefaultTabStop;
                  if( defaultTabStop != null )
                  {
                     if( ( defaultTabStop.Val != null ) && ( defaultTabStop.Val.HasValue ) )
                     {
                        // Only a positive tab stop replaces the default; for example, 720
                        // twentieths of a point gives 36 points times PointToDipRatio.
                        if( defaultTabStop.Val.Value > 0 )
                           ImGearWordReferencer.TabSizeInPixel =
                              defaultTabStop.Val.Value / 20d * ImGearWordCommon.PointToDipRatio;
                     }
                     nestings++;
                     continue;
                  }

                  var colorSchemeMapping = element as ColorSchemeMapping;
                  if( colorSchemeMapping != null )
                  {
                     GenerateColorSchemaMapingReference( colorSchemeMapping );
                     nestings++;
                     continue;
                  }

                  var defaultHeaderFooter = element as EvenAndOddHeaders;
                  if( defaultHeaderFooter != null )
                  {
                     // An evenAndOddHeaders element without a value counts as on, following the
                     // on/off convention of the format.
                     _docProps.EvenOddPageHeaderFooterOn = ( defaultHeaderFooter.Val == null ) ||
                        ( defaultHeaderFooter.Val.Value );
                     nestings++;
                  }
               }
            }
         }

         // Retrieve user's local document properties
         if( docProps != null )
            _userMarginOffsetInfo = docProps;

         // The body-level section properties are expected as the body's last child; otherwise the
         // first sectPr among the body's direct children is used.
         var sectionProperties = WordDocument.MainDocumentPart.Document.Body.LastChild
            as SectionProperties;

         // Explore the body content if the sectionProperties are not available.
         if( sectionProperties == null )
         {
            foreach( var element in WordDocument.MainDocumentPart.Document.Body.Elements() )
            {
               sectionProperties = element as SectionProperties;
               if( sectionProperties != null )
                  break;
            }

            if( sectionProperties == null )
               return;
         }

         // Retrieve sections headers footers and page margin informations.
         _docProps.DifferentFirstPageHeaderFooterOn = false;
         // The first-page flag is reset before scanning so a section without titlePg leaves it
         // off. A later occurrence of any element overwrites an earlier one.
         foreach( var element in sectionProperties.Elements() )
         {
            var pageSize = element as DocumentFormat.OpenXml.Wordprocessing.PageSize;
            if( pageSize != null )
               _docProps.PageSize = pageSize;
            else
            {
               var pageMargin = element as DocumentFormat.OpenXml.Wordprocessing.PageMargin;
               if( pageMargin != null )
                  _docProps.PageMargin = pageMargin;
               else
               {
                  var headerReference = element as HeaderReference;
                  if( headerReference != null )
                  {
                     // A reference whose target is not a HeaderPart is ignored.
                     var headerPart = WordDocument.MainDocumentPart.GetPartById( headerReference.Id ) as
                        HeaderPart;
                     if( headerPart == null )
                        continue;

                     // A reference without a type is treated as the default header used for
                     // ordinary pages.
                     switch( headerReference.Type != null ? headerReference.Type.Value :
                        HeaderFooterValues.Default )
                     {
                        case HeaderFooterValues.First:
                           _docProps.FirstPageHeader = headerPart;
                           break;

                        case HeaderFooterValues.Even:
                           _docProps.EvenPageHeader = headerPart;
                           break;

                        default:
                           _docProps.PageHeader = headerPart;
                           break;
                     }
                     continue;
                  }

                  var footerReference = element as FooterReference;
                  if( footerReference != null )
                  {
                     var footerPart = WordDocument.MainDocumentPart.GetPartById( footerReference.Id ) as
                        FooterPart;
                     if( footerPart == null )
                        continue;

                     // As with headers, a footer reference with no type becomes the default page
                     // footer.
                     switch( footerReference.Type != null ? footerReference.Type.Value :
                        HeaderFooterValues.Default )
                     {
                        case HeaderFooterValues.First:
                           _docProps.FirstPageFooter = footerPart;
                           break;

                        case HeaderFooterValues.Even:
                           _docProps.EvenPageFooter = footerPart;
                           break;

                        default:
                           _docProps.PageFooter = footerPart;
                           break;
                     }
                     continue;
                  }

                  var titlePage = element as TitlePage;
                  if( titlePage != null )
                  {
                     // A titlePg element without a value counts as on, turning on the separate
                     // first-page header and footer.
                     _docProps.DifferentFirstPageHeaderFooterOn = ( titlePage.Val == null ) ||
                        ( titlePage.Val.Value );
                  }
               }
            }
         }
      }

      /// <summary>
      /// Builds one page: margins in device units, the page size (validated and recorded when
      /// userDefinedSize is true), and a VML canvas with a full-page shape carrying the fill
      /// colour. It then sets the page number and decodes the page through ImGearWordParser. The
      /// caller must add the returned page to the queue, which happens after this returns.
      /// </summary>
      [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
         Justification = "Impossible to reduce the number of types to which it is coupled.")]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", 
         Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
      [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", 
         Justification = "This is easily mainatainable.")]
      private ImGearWordPage EmbedDocumentPage( Size pageSize, bool userDefinedSize )
      {
         ImGearWordPageMargin pageMarginSize = null;

         // Margins are only created when the section has pgMar. Each side is converted from
         // twentieths of a point and kept only when positive; for example, Left 1440 gives 72
         // points times PointToDipRatio.
         if( _docProps.PageMargin != null )
         {
            pageMarginSize = new ImGearWordPageMargin();

            if( ( _docProps.PageMargin.Left != null ) &&
               ( _docProps.PageMargin.Left.HasValue ) )
            {
               var userOffset = _docProps.PageMargin.Left.Value / 20d * ImGearWordCommon.PointToDipRatio;
               if( userOffset > 0 )
                  pageMarginSize.Left = userOffset;
            }

            if( ( _docProps.PageMargin.Top != null ) &&
               ( _docProps.PageMargin.Top.HasValue ) )
            {
               var userOffset = ( _docProps.PageMargin.Top.Value / 20d * ImGearWordCommon.PointToDipRatio );
               if( userOffset > 0 )
                  pageMarginSize.Top = userOffset;
            }

            if( ( _docProps.PageMargin.Right != null ) &&
               ( _docProps.PageMargin.Right.HasValue ) )
            {
               var userOffset = _docProps.PageMargin.Right.Value / 20d * ImGearWordCommon.PointToDipRatio;
               if( userOffset > 0 )
                  pageMarginSize.Right = userOffset;
            }

            if( ( _docProps.PageMargin.Bottom != null ) &&
               ( _docProps.PageMargin.Bottom.HasValue ) )
            {
               var userOffset = ( _docProps.PageMargin.Bottom.Value / 20d * ImGearWordCommon.PointToDipRatio );
               if( userOffset > 0 )
                  pageMarginSize.Bottom = userOffset;
            }

            if( ( _docProps.PageMargin.Gutter != null ) &&
               ( _docProps.PageMargin.Gutter.HasValue ) )
            {
               var userOffset = _docProps.PageMargin.Gutter.Value / 20d * ImGearWordCommon.PointToDipRatio;
               if( userOffset > 0 )
                  pageMarginSize.Gutter = userOffset;
            }
         }

         // Modify page size based on the embedded contents.
         if( userDefinedSize )
         {
            // An empty or zero caller size means the section size is used, falling back to
            // Defaults.PageSize, and any stored caller size is cleared so FinalPageSize reports
            // the same value.
            if( pageSize.IsEmpty || ( pageSize.Width == 0 ) || ( pageSize.Height == 0 ) )
            {
               pageSize = Defaults.PageSize;
               _userMarginOffsetInfo.PageSize = null;

               if( ( _docProps.PageSize != null ) && ( _docProps.PageSize.Width != null ) && ( _docProps.PageSize.Width.HasValue ) &&
                  ( _docProps.PageSize.Height != null ) && ( _docProps.PageSize.Height.HasValue ) )
               {
                  pageSize.Width = ( _docProps.PageSize.Width.Value / 20d * ImGearWordCommon.PointToDipRatio );
                  pageSize.Height = ( _docProps.PageSize.Height.Value / 20d * ImGearWordCommon.PointToDipRatio );
               }
            }
            else
            {
               // A non-empty caller size must hold the body content's embedded size plus the
               // left/right and top/bottom margins. A smaller width or height throws
               // IGWordPaginationException with the required value.
               var minPageSize = Formatter.RetrieveEmbeddedSize( null, ImGearStringConst.BodyTag, null );

               // Check with current page property.
               if( pageMarginSize != null )
               {
                  minPageSize.Width += pageMarginSize.Left + pageMarginSize.Right;
                  minPageSize.Height += pageMarginSize.Top + pageMarginSize.Bottom;
               }

               if( pageSize.Width < minPageSize.Width )
               {
                  throw new ImGearWordExceptions.IGWordPaginationException( string.Format( CultureInfo.CurrentCulture,
                     ImGearErrorMsg.WIDTH_INSUFFICIENT, minPageSize.Width ) );
               }

               if( pageSize.Height < minPageSize.Height )
               {
                  throw new ImGearWordExceptions.IGWordPaginationException( string.Format( CultureInfo.CurrentCulture,
                     ImGearErrorMsg.HEIGHT_INSUFFICIENT, minPageSize.Height ) );
               }
               // The accepted caller size is stored so FinalPageSize reports it instead of the
               // section size.
               _userMarginOffsetInfo.PageSize = new ImGearDataPair<double, double>( pageSize.Width, pageSize.Height );
            }
            // Recorded only for the first page; later pages built with userDefinedSize false reuse
            // this value without validation.
            _pageSizeMetric = pageSize;
         }

         // Build graphic shape to carry contents.
         var graphic = new ImGearWordShapeGraphic( pageSize.Width, pageSize.Height, null );
         // Margins may be null when the section has no pgMar.
         graphic.PageMargin = pageMarginSize;

         // Create a container for a page - packager.
         var canvas = new ImGearWordPage( graphic );

         canvas.ChildrenAllowed = true;

         // Create Canvas and Page properties.
         canvas.AppendChild( canvas.CreateXmlDeclaration( "1.0", null, ImGearStringConst.XmlStandalone ) );
         // The canvas is a VML root whose width, height and viewbox all come from the page size;
         // the viewbox is formatted with the invariant culture so the separator does not depend on
         // the current locale.
         var vmlElement = canvas.CreateElement( string.Empty, ImGearStringConst.VMLTag, ImGearStringConst.VMLUri )
            as ImGearWordVML;

         // Create Canvas properties.
         var vAttr = new ImGearWordVMLAttribute( ImGearStringConst.Width, vmlElement, ImGearVMLAttributeType.HorizontalLength, 
            ImGearStringConst.PointZero );
         vAttr.Measure = pageSize.Width;
         var widthAttr = canvas.CreateAttribute( vAttr.Id );
         widthAttr.Value = vAttr.String;
         vmlElement.Attributes.Append( widthAttr );

         vAttr = new ImGearWordVMLAttribute( ImGearStringConst.Height, vmlElement,
            ImGearVMLAttributeType.VerticalLength, ImGearStringConst.PointZero );
         vAttr.Measure = pageSize.Height;
         var heightAttr = canvas.CreateAttribute( vAttr.Id );
         heightAttr.Value = vAttr.String;
         vmlElement.Attributes.Append( heightAttr );

         var vmlAttr = canvas.CreateAttribute( ImGearStringConst.ViewboxTag );
         vmlAttr.Value = string.Format( CultureInfo.InvariantCulture, ImGearStringConst.CanvasViewbox, pageSize.Width,
            pageSize.Height );
         vmlElement.Attributes.Append( vmlAttr );

         // The shape covers the canvas from 0,0 and reuses the width and height strings already
         // built for the canvas, so both stay identical.
         var shapeElement = canvas.CreateElement( string.Empty, ImGearStringConst.ShapeTag,
            ImGearStringConst.VMLUri ) as ImGearWordShapeProperties;
         vmlAttr = canvas.CreateAttribute( ImGearStringConst.Left );
         vmlAttr.Value = ImGearStringConst.PointZero;
         shapeElement.Attributes.Append( vmlAttr );

         vmlAttr = canvas.CreateAttribute( ImGearStringConst.Top );
         vmlAttr.Value = ImGearStringConst.PointZero;
         shapeElement.Attributes.Append( vmlAttr );

         vmlAttr = canvas.CreateAttribute( ImGearStringConst.Width );
         vmlAttr.Value = widthAttr.Value;
         shapeElement.Attributes.Append( vmlAttr );
         vmlAttr = canvas.CreateAttribute( ImGearStringConst.Height );
         vmlAttr.Value = heightAttr.Value;
         shapeElement.Attributes.Append( vmlAttr );
         vmlAttr = canvas.CreateAttribute( ImGearStringConst.FillColor );
         // Fill colour is the caller's Background when set, otherwise the system window colour;
         // GetWindowBrush later reads this attribute back.
         vmlAttr.Value = ImGearWordCommon.ConvertColorToFillColorString( _userMarginOffsetInfo.Background.HasValue ?
            _userMarginOffsetInfo.Background.Value : SystemColors.WindowColor, false );
         shapeElement.Attributes.Append( vmlAttr );
         vmlAttr = canvas.CreateAttribute( ImGearStringConst.FillType );
         vmlAttr.Value = ImGearStringConst.FillTypeTile;
         shapeElement.Attributes.Append( vmlAttr );

         vmlElement.AppendChild( shapeElement );
         // After the canvas is assembled, the page number becomes the queue count plus one. The
         // page is not yet queued, so the first page of a render is 1, and a page built while one
         // page is queued is 2. Header and footer selection during decoding reads this number.
         canvas.AppendChild( vmlElement );

         // Update page metrics.
         _currentPageNumber = _sizeableDocumentPageQueue.Count + 1;

         // Reinit following values
         ImGearWordParserProperty.ReinitializeProperties( canvas, this );

         // Create a page.
         ImGearWordParser.DecodeDocumentPage( canvas, this );

         // Decoding may have switched ActivePart to a header or footer part, so it is set back to
         // the main document part before returning.
         ActivePart = WordDocument.MainDocumentPart;
         return canvas;
      }

      /// <summary>
      /// Turns the settings colour map into pairs of theme colours, using each mapping property's
      /// name as the first value and its stored value as the second. For example, a property named
      /// Background1 holding Light1 gives the pair (Background1, Light1).
      /// </summary>
      private void GenerateColorSchemaMapingReference( ColorSchemeMapping colorSchemeMapping )
      {
         var colorMapping = new List<ImGearDataPair<ThemeColorValues, ThemeColorValues>>();
         // DeclaredOnly restricts the scan to public instance properties declared on the mapping
         // type itself, not inherited ones.
         var properties = colorSchemeMapping.GetType().GetProperties( BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public );

         foreach( var property in properties )
         {
            // Only properties typed as EnumValue of ColorSchemeIndexValues take part; unset ones
            // are null and skipped.
            if( property.PropertyType != typeof( EnumValue<ColorSchemeIndexValues> ) )
               continue;

            var valueInfo = property.GetValue( colorSchemeMapping, null ) as EnumValue<ColorSchemeIndexValues>;
            if( valueInfo == null )
               continue;

            try
            {
               // A property name or value that has no matching ThemeColorValues member makes
               // Enum.Parse throw; that pair is dropped and the scan continues.
               var colorValue1 = (ThemeColorValues)Enum.Parse( typeof( ThemeColorValues ),
                  property.Name, true );
               var colorValue2 = (ThemeColorValues)Enum.Parse( typeof( ThemeColorValues ),
                  valueInfo.Value.ToString(), true );
               colorMapping.Add( new ImGearDataPair<ThemeColorValues, ThemeColorValues>( colorValue1,
                  colorValue2 ) );
            }
            catch( ArgumentException )
            {
               //Eat it!
            }
            catch( OverflowException )
            {
               //Eat it!
            }
         }

         // An empty result leaves any earlier mapping in place.
         if( colorMapping.Count != 0 )
            _docProps.ColorSchemeMapping = colorMapping;
      }

      /// <summary>
      /// Resets the static parser state, defaults, numberer, shape type storage and field code at
      /// load time. It runs before PreProcessPackage and the table builds that fill Defaults.
      /// </summary>
      private void InitParsingResources()
      {
         ImGearWordParagraph.Initialize();
         ImGearWordTable.Initialize();
         ImGearWordSdt.Initialize();
         ImGearWordCrossReference.Initialize();
         Defaults.Initialize();
         Numberer.Reserve();
         ShapeTypeStorage.Reserve();
         CurrentFieldCode.Initialize();
      }

      /// <summary>
      /// Per-render reset: the same static parsers as at load time, plus an empty page queue and a
      /// numberer reset. Defaults, shape types and the field code are left as they were.
      /// </summary>
      private void CleanUpTemporalData()
      {
         ImGearWordParagraph.Initialize();
         ImGearWordTable.Initialize();
         ImGearWordSdt.Initialize();
         ImGearWordCrossReference.Initialize();
         _sizeableDocumentPageQueue.Clear();
         Numberer.Reserve( true );
      }

      /// <summary>
      /// Walks the body's direct children. Paragraphs, tables and sdt blocks are evaluated into the
      /// body of the last queued page, whose graphic width is passed along, and every other element
      /// is skipped. The marker returned by one element is passed to the next. Afterwards each
      /// page's shape information is released and the pages are returned in order.
      /// </summary>
      private ImGearWordPage[] ProcessPages()
      {
         ImGearWordParagraph marker = null;
         foreach( var element in WordDocument.MainDocumentPart.Document.Body.Elements() )
         {
            // Re-read for every element because evaluating the previous element may have appended
            // a page through EmbedDocumentPage.
            var documentPage = _sizeableDocumentPageQueue[_sizeableDocumentPageQueue.Count - 1];
            var documentSize = documentPage.Graphic.Size.Width;
            var paragraph = element as DocumentFormat.OpenXml.Wordprocessing.Paragraph;
            var body = documentPage.Body as ImGearWordShapeProperties;

            if( paragraph != null )
               marker = ImGearWordParagraph.EvaluateMarker( paragraph, marker, body, documentSize, null, this );
            else
            {
               var table = element as DocumentFormat.OpenXml.Wordprocessing.Table;
               if( table != null )
               {
                  ImGearWordTable.EvaluateMarker( table, marker, documentSize, body, null, this );
                  // A table passes the incoming marker on but ends the chain, so the element after
                  // it starts with no marker.
                  marker = null;
               }
               else
               {
                  var sdtBlock = element as SdtBlock;
                  if( sdtBlock != null )
                  {
                     var contentControl = ImGearWordSdt.EvaluateMarker( sdtBlock, marker, body, documentSize,
                        null, this );
                     // A content control passes on its own marker, or none when evaluation
                     // returned null.
                     marker = ( contentControl != null ) ? contentControl.Marker : null;
                  }
               }
            }
         }

         var pages = _sizeableDocumentPageQueue.ToArray();
         if( pages != null )
         {
            foreach( var page in pages )
            {
               // Eliminate excessive memory consumption to avoid page reformation.
               ImGearWordShapeHelper.ReleaseShapeInformation( page.Body );
            }
         }
         return pages;
      }

      /// <summary>
      /// With disposing true, this closes the package and disposes the formatter, then drops the
      /// tables, defaults and section data. Both paths release the stream wrapper. The package is
      /// disposed before the stream it was opened on.
      /// </summary>
      private void Dispose( bool disposing )
      {
         if( this._disposed )
            return;

         if( disposing )
         {
            // Release the managed resources.
            if( WordDocument != null )
            {
               WordDocument.Dispose();
               WordDocument = null;
            }

            _styleStorage = null;
            _numberingStorage = null;
            Formatter.Dispose();
            Formatter = null;

            // Eliminate excessive memory consumption to avoid page reformation.
            Defaults = null;
            _docProps = null;
         }

         if( _docStream != null )
         {
             _docStream.Dispose();
             _docStream = null;
         }

         _disposed = true;
      }
   }
}
