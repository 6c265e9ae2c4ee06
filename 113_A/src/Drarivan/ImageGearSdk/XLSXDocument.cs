#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using B = DocumentFormat.OpenXml.Packaging;
using D = DocumentFormat.OpenXml.Drawing;
using O = DocumentFormat.OpenXml;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Drarivan.ImageGearSdk
{
  /// <summary>
  /// Internal document object responsible for reading of an Excel Open XML formatted document.
  /// </summary>
  internal class XLSXDocument : IDisposable, ICloneable
  {
    #region Private Variables

    private bool disposedValue = false;

    private OpenXmlFile fileReader;

    private ResourceDictionary emptyTheme;

    /// <summary>
    /// This dictionary maps string names to the font properties used in the document.
    /// </summary>
    private ResourceDictionary fontDefinitions;

    /// <summary>
    /// This dictionary maps cell format indexes to the cell format definitions used in the document.
    /// </summary>
    private ResourceDictionary commonFonts;

    #endregion Private Variables

    #region Constructor and Destructor Methods
    /// <summary>
    /// Main class constructor.
    /// </summary>
    internal XLSXDocument()
    {
      this.Sheets = new List<ExcelSheet>();
      this.emptyTheme = new ResourceDictionary();
      this.fontDefinitions = new ResourceDictionary();
      this.commonFonts = new ResourceDictionary();
      this.Defaults = new DocumentDefaults();
      this.Formatter = new ExcelFormatter(this);
      this.Settings = new ExcelSettings();
      this.SharedStrings = new SharedStrings();
    }

    /// <summary>
    /// Default class destructor.
    /// </summary>
    ~XLSXDocument()
    {
      this.Dispose(disposing: false);
    }
    #endregion Constructor and Destructor Methods

    #region Public Properties

    /// <summary>
    /// This method recent formatting defaults for the document.
    /// </summary>
    public DocumentDefaults Defaults { get; private set; }

    /// <summary>
    /// Flag that sets this object to be read only or not.
    /// </summary>
    public bool IsEditable { get; private set; }

    /// <summary>
    /// This method returns the current file properties.
    /// </summary>
    public ExcelFileInfo FileInfo { get; private set; }

    /// <summary>
    /// The formatter used to format Excel text for display.
    /// </summary>
    public ExcelFormatter Formatter { get; private set; }

    /// <summary>
    /// This method returns an object of all the settings used for the Excel document.
    /// </summary>
    public ExcelSettings Settings { get; private set; }

    /// <summary>
    /// Keeping a construct of the Shared String Table for use.
    /// </summary>
    public SharedStrings SharedStrings { get; private set; }

    /// <summary>
    /// Keep access to the Spreadsheet document.
    /// </summary>
    public B.SpreadsheetDocument SpreadsheetDocument { get; private set; }

    /// <summary>
    /// Read-only property that exposes the document list.
    /// </summary>
    public List<ExcelSheet> Sheets { get; private set; }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// This method tests an Excel file to see if it is a supported version.
    /// </summary>
    /// <param name="stream">the input image stream</param>
    /// <returns>True if supported</returns>
    public static bool IsSupported(Stream stream)
    {
      return new FileInfoReader(stream).IsSupported();
    }

    /// <summary>
    /// This function get the type of compound file.
    /// </summary>
    /// <param name="stream">the stream to get the type of.</param>
    /// <returns>The type of OpenXml file used.</returns>
    public static int GetFileType(Stream stream)
    {
      return new TypeReader(stream).Read();
    }
    #endregion Public Methods

    #region IDisposable Members

    /// <summary>
    /// Releases the resources used by the document.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      // The finalizer is suppressed because all resources were just released.
      GC.SuppressFinalize(this);
    }

    #endregion IDisposable Members

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    #endregion ICloneable Members

    #region Clone Method

    /// <summary>
    /// Creates a copy of the document that reads the same file.
    /// </summary>
    /// <returns>A copy of the class.</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose the clone.")]
    public XLSXDocument Clone()
    {
      XLSXDocument returnValue = new XLSXDocument();

      // A document that was never read gives an empty clone with default settings and no file.
      if (this.SpreadsheetDocument != null)
      {
        returnValue.fileReader = this.fileReader.OpenClone();
        // The assignment inside the call copies IsEditable to the clone and also passes it as the
        // open mode.
        returnValue.SpreadsheetDocument = B.SpreadsheetDocument.Open(returnValue.fileReader.Stream, returnValue.IsEditable = this.IsEditable);
        returnValue.FileInfo = this.FileInfo.Clone();

        // The clone loads everything again from its own stream, so it shares no parsed state with
        // this instance.
        returnValue.ReadDocumentSettings();
        returnValue.LoadDocumentSharedThemeFormatting();
        returnValue.LoadDocumentFormatting();
        returnValue.LoadSharedStrings();
      }

      return returnValue;
    }
    #endregion Clone Method

    #region Internal Methods

    /// <summary>
    /// Read an Excel archive data structure from an input stream
    /// </summary>
    /// <param name="stream">the input image stream</param>
    /// <param name="editable">True if the document is editable.</param>
    /// <returns>True if read correctly.</returns>
    public bool Read(Stream stream, bool editable)
    {
      if (stream == null)
      {
        return false;
      }

      try
      {
        if (this.SpreadsheetDocument != null)
        {
          this.SpreadsheetDocument.Dispose();
          this.SpreadsheetDocument = null;
        }

        if (this.fileReader != null)
        {
          this.fileReader.Dispose();
          this.fileReader = null;
        }

        // Any earlier package and reader were disposed above, so reading again replaces the open
        // file. Exceptions other than the three caught below still propagate.
        this.fileReader = new OpenXmlFile(stream, temporaryFile: false);
        this.SpreadsheetDocument = B.SpreadsheetDocument.Open(this.fileReader.Stream, this.IsEditable = editable);
        this.FileInfo = new ExcelFileInfo(stream);
      }
      catch (B.OpenXmlPackageException)
      {
        return false;
      }
      catch (FileFormatException)
      {
        return false;
      }
      catch (InvalidOperationException)
      {
        return false;
      }

      // Clearing comes after the new package opens, so a failed open returns false with the old
      // settings and strings still loaded.
      this.ClearDocument();

      // Settings come first, since they clear the settings and fill the sheet list. The theme has
      // to load before the styles, which may refer to theme colors.
      this.ReadDocumentSettings();
      this.LoadDocumentSharedThemeFormatting();
      this.LoadDocumentFormatting();
      this.LoadSharedStrings();
      return true;
    }

    /// <summary>
    /// This method will extract information from the open document to build a list of formatted pages.
    /// </summary>
    /// <param name="sheetIndex">The index of the first sheet to search.</param>
    /// <param name="numberOfSheets">The number of sheets to search.</param>
    /// <returns>An array of paginated objects created from the Excel document.</returns>
    public LocatorZone[] GetPages(int sheetIndex, int numberOfSheets)
    {
      LocatorZone[] returnValue = null;

      this.Formatter.FormatDocument();

      returnValue = this.GetPagesFromSheets(sheetIndex, numberOfSheets);

      // The formatter is disposed after every page request, so each request formats the document
      // again.
      this.Formatter.Dispose();

      return returnValue;
    }

    /// <summary>
    /// This method will extract information from the open document to build a list of formatted pages.
    /// </summary>
    /// <param name="sheetIndex">The index of the sheets to search.</param>
    /// <returns>An array of paginated objects created from the Excel document.</returns>
    public LocatorZone GetPageFromSheet(int sheetIndex)
    {
      LocatorZone returnValue = null;

      // Static formatting tables are reset before each single-page request, unlike in GetPages.
      this.InitializeFormatting();
      this.Formatter.FormatDocument();

      returnValue = this.GetPageFromSheets(sheetIndex);

      this.Formatter.Dispose();

      return returnValue;
    }

    /// <summary>
    /// This method will calculate all the pages of a sheet for the current document
    /// </summary>
    /// <param name="sheetIndex">index of the sheet to format</param>
    /// <param name="availableSize">the size of the page on the canvas</param>
    /// <param name="pageOrder">the current page order for printing</param>
    /// <param name="usePrintArea">use the defined print area for the worksheets</param>
    /// <param name="pageCount">the number of pages in the sheet</param>
    /// <returns>new paginated pages or null if no more left</returns>
    public LocatorZone[] GetPagesFromSheet(int sheetIndex, System.Windows.Size availableSize, PageOrder pageOrder, bool usePrintArea, out int pageCount)
    {
      LocatorZone[] returnValue = null;

      this.Formatter.FormatDocument();

      returnValue = this.CalculatePagesFromSheet(sheetIndex, availableSize, pageOrder, usePrintArea, out pageCount);

      this.Formatter.Dispose();

      return returnValue;
    }

    /// <summary>
    /// This method formats a paginated object for the document.
    /// </summary>
    public void GetPageFormattedText(int sheetIndex, LocatorZone locator)
    {
      this.InitializeFormatting();
      this.Formatter.FormatDocument();

      this.FormatPageOfSheet(sheetIndex, locator);

      this.Formatter.Dispose();
    }

    /// <summary>
    /// This methods maps the custom paper sizes to set paper sizes.
    /// </summary>
    /// <param name="paperSize">Selects the size of the paper.</param>
    /// <returns>The custom size of the paper.</returns>
    internal static System.Windows.Size MapPaperSize(uint paperSize)
    {
      // Codes that no case lists fall back to this 8.5 by 11 inch page at 96 units per inch,
      // giving 816 by 1056.
      Size returnValue = new Size(8.5f * 96, 11f * 96);

      switch (paperSize)
      {
        case 1:
          returnValue = new Size(8.5f * 96, 11f * 96);
          break;
        case 2:
          returnValue = new Size(8.5f * 96, 11f * 96);
          break;
        case 3:
          returnValue = new Size(11f*96, 17f*96);
          break;
        case 4:
          returnValue = new Size(17f*96, 11f*96);
          break;
        case 5:
          returnValue = new Size(8.5f * 96, 14f * 96);
          break;
        case 6:
          returnValue = new Size(5.5f * 96, 8.5f * 96);
          break;
        case 7:
          returnValue = new Size(7.25f * 96, 10.5f * 96);
          break;
        case 8:
          returnValue = new Size(1122.5, 1587.4);
          break;
        case 9:
          returnValue = new Size(793.7, 1122.5);
          break;
        case 10:
          returnValue = new Size(793.7, 1122.5);
          break;
        case 11:
          returnValue = new Size(559.4, 793.7);
          break;
        case 12:
          returnValue = new Size(945, 1334);
          break;
        case 13:
          returnValue = new Size(665.2, 944.9);
          break;
        case 14:
          returnValue = new Size(8.5f * 96, 13f * 96);
          break;
        case 15:
          returnValue = new Size(812.6, 1039.4);
          break;
        case 16:
          returnValue = new Size(10f * 96, 14f * 96);
          break;
        case 17:
          returnValue = new Size(11f * 96, 17f * 96);
          break;
        case 18:
          returnValue = new Size(8.5f * 96, 11f * 96);
          break;
        case 19:
          returnValue = new Size(3.875f * 96, 8.875f * 96);
          break;
        case 20:
          returnValue = new Size(4.125f * 96, 9.5f * 96);
          break;
        case 21:
          returnValue = new Size(4.5f * 96, 10.375f * 96);
          break;
        case 22:
          returnValue = new Size(4.75f * 96, 11 * 96);
          break;
        case 23:
          returnValue = new Size(5 * 96, 11.5f * 96);
          break;
        case 24:
          returnValue = new Size(17 * 96, 22 * 96);
          break;
        case 25:
          returnValue = new Size(22f * 96, 34f * 96);
          break;
        case 26:
          returnValue = new Size(34 * 96, 44 * 96);
          break;
        case 27:
          returnValue = new Size(415.7, 831.6);
          break;
        case 28:
          returnValue = new Size(612.3, 865.5);
          break;
        case 29:
          returnValue = new Size(1224.6, 1731);
          break;
        case 30:
          returnValue = new Size(865.5, 1224.6);
          break;
        case 31:
          returnValue = new Size(430.9, 612.3);
          break;
        case 32:
          returnValue = new Size(430.9, 865.5);
          break;
        case 33:
          returnValue = new Size(944.9, 1334.2);
          break;
        case 34:
          returnValue = new Size(665.2, 944.9);
          break;
        case 35:
          returnValue = new Size(665.2, 472.4);
          break;
        case 36:
          returnValue = new Size(415.7, 869.3);
          break;
        case 37:
          returnValue = new Size(372, 720);
          break;
        case 38:
          returnValue = new Size(348, 624);
          break;
        case 39:
          returnValue = new Size(1428, 1056);
          break;
        case 40:
          returnValue = new Size(8.5f * 96, 12f * 96);
          break;
        case 41:
          returnValue = new Size(8.5f * 96, 13f * 96);
          break;
        case 42:
          returnValue = new Size(944.9, 1334.2);
          break;
        case 43:
          returnValue = new Size(755.9, 559.4);
          break;
        case 44:
          returnValue = new Size(9f * 96, 11f * 96);
          break;
        case 45:
          returnValue = new Size(10f * 96, 11f * 96);
          break;
        case 46:
          returnValue = new Size(15f * 96, 11f * 96);
          break;
        case 47:
          returnValue = new Size(831.5, 831.5);
          break;
        case 50:
          returnValue = new Size(890.4, 1152);
          break;
        case 51:
          returnValue = new Size(890.4, 1440);
          break;
        case 52:
          returnValue = new Size(1122.2, 1728);
          break;
        case 53:
          returnValue = new Size(892, 1217);
          break;
        case 54:
          returnValue = new Size(794.4, 1056);
          break;
        case 55:
          returnValue = new Size(793.7, 1122.5);
          break;
        case 56:
          returnValue = new Size(890.4, 1152);
          break;
        case 57:
          returnValue = new Size(858, 1345.5);
          break;
        case 58:
          returnValue = new Size(1152.8, 1840.6);
          break;
        case 59:
          returnValue = new Size(816, 1218.2);
          break;
        case 60:
          returnValue = new Size(793.7, 1247.2);
          break;
        case 61:
          returnValue = new Size(559.4, 793.7);
          break;
        case 62:
          returnValue = new Size(687.9, 971.3);
          break;
        case 63:
          returnValue = new Size(1217, 1681.9);
          break;
        case 64:
          returnValue = new Size(657.6, 888.2);
          break;
        case 65:
          returnValue = new Size(759.7, 1043.1);
          break;
        case 66:
          returnValue = new Size(1587.4, 2245);
          break;
        case 67:
          returnValue = new Size(1122.5, 1587.4);
          break;
        case 68:
          returnValue = new Size(1217, 1681.9);
          break;
        case 70:
          returnValue = new Size(396.5, 559);
          break;
        case 119:
          returnValue = new Size(1056, 1632);
          break;
        case 120:
          returnValue = new Size(624, 497);
          break;
        case 121:
          returnValue = new Size(1632, 2112);
          break;
        case 122:
          returnValue = new Size(2112, 3264);
          break;
        case 123:
          returnValue = new Size(3264, 4224);
          break;
        case 124:
          returnValue = new Size(2688, 3840);
          break;
        case 125:
          returnValue = new Size(864, 1152);
          break;
        case 126:
          returnValue = new Size(1152, 1728);
          break;
        case 127:
          returnValue = new Size(1728, 2304);
          break;
        case 128:
          returnValue = new Size(2304, 3456);
          break;
        case 129:
          returnValue = new Size(3456, 4608);
          break;
        case 130:
          returnValue = new Size(384, 576);
          break;
        case 133:
          returnValue = new Size(2245, 3178.6);
          break;
        case 134:
          returnValue = new Size(3178.6, 4493.1);
          break;
        case 135:
          returnValue = new Size(1814.6, 2362.6);
          break;
        case 136:
          returnValue = new Size(2362.6, 3401.2);
          break;
        case 137:
          returnValue = new Size(3401.2, 4705.1);
          break;
        case 138:
          returnValue = new Size(665.2, 945.3);
          break;
        case 139:
          returnValue = new Size(945.3, 1334.6);
          break;
        case 140:
          returnValue = new Size(1889, 2671.7);
          break;
        case 141:
          returnValue = new Size(2671.7, 3779.9);
          break;
        case 142:
          returnValue = new Size(611.9, 865.1);
          break;
        case 143:
          returnValue = new Size(971.7, 1375.7);
          break;
        case 144:
          returnValue = new Size(1375.7, 1946.5);
          break;
        case 145:
          returnValue = new Size(1946.5, 2751.9);
          break;
        case 146:
          returnValue = new Size(2751.9, 3893.3);
          break;
        case 147:
          returnValue = new Size(3893.3, 5502.6);
          break;
        case 148:
          returnValue = new Size(8832, 8832);
          break;
        case 149:
          returnValue = new Size(720, 960);
          break;
        case 190:
          returnValue = new Size(8.5f * 96, 13.5f * 96);
          break;
      }
      return returnValue;
    }

    /// <summary>
    /// Retrieve the font properties.
    /// </summary>
    /// <param name="styleName">name of the font</param>
    /// <returns>Excel Font instance</returns>
    internal LocatorFont FindFont(string styleName)
    {
      LocatorFont returnValue = this.fontDefinitions[styleName] as LocatorFont;

      if (returnValue == null)
      {
        return null;
      }

      // A clone is returned so the caller can change the font without changing the shared
      // definition.
      return returnValue.Clone() as LocatorFont;
    }

    /// <summary>
    /// This method returns the document's definition of the cell format.
    /// </summary>
    /// <param name="index">Index of the cell format.</param>
    /// <returns>Excel Format properties.</returns>
    internal CellFormatDefinition FindCellFormat(uint index)
    {
      return this.commonFonts[index] as CellFormatDefinition;
    }

    /// <summary>
    /// This method gets index into the colors for the document.
    /// </summary>
    /// <param name="colorItem">the color to fetch</param>
    /// <returns>Color assigned to the index.</returns>
    internal Color GetThemeColors(uint colorItem)
    {
      if (this.Settings.ColorSchemeMapping == null)
      {
        return Color.FromRgb(0, 0, 0);
      }

      // Indexes at or past the mapping count give black rather than throwing.
      if (this.Settings.ColorSchemeMapping.Count > colorItem)
      {
        return this.Settings.ColorSchemeMapping[(int)colorItem].Second;
      }

      return Color.FromRgb(0, 0, 0);
    }

    /// <summary>
    /// This method retrieves the document level of the text direction for a cell.
    /// It first finds the cell alignment attribute and will retrieve the
    /// reading order.
    /// </summary>
    /// <param name="container">this is an instance of a cell alignment properties</param>
    /// <returns>the reading order for the object</returns>
    internal System.Windows.FlowDirection GetFlowDirection(LocatorFont container)
    {
      System.Windows.FlowDirection returnValue = this.Defaults.FlowDirection;

      if (container != null)
      {
        // The attached value replaces the document default only when the font carries one.
        container.GetAttached<System.Windows.FlowDirection>(LocatorGeneralDefinitions.Attach_FlowDirection, ref returnValue);
      }

      return returnValue;
    }

    /// <summary>
    /// This method retrieves the shared string at the specified index.
    /// </summary>
    /// <param name="index">the element to retrieve</param>
    /// <returns>the shared string run, or null if there is none</returns>
    internal LocatorCharacterRun GetSharedString(int index)
    {
      LocatorCharacterRun result = null;

      if (this.SharedStrings != null)
      {
        // An index at or past Count returns null. A negative index is not checked here.
        if (this.SharedStrings.Count > index)
        {
          result = this.SharedStrings[index];
        }
      }

      return result;
    }

    /// <summary>
    /// Returns a value indicating whether a worksheet is hidden.
    /// </summary>
    /// <param name="sheetIndex">Index of the sheet.</param>
    /// <returns>True if sheet has a state other than visible.</returns>
    internal bool IsSheetHidden(int sheetIndex)
    {
      // Find out if there is a need to format.
      if (sheetIndex >= this.Settings.SheetInformationList.Count)
      {
        return false;
      }

      return ((this.Settings.SheetInformationList[sheetIndex].State != null) && (this.Settings.SheetInformationList[sheetIndex].State.HasValue) && (this.Settings.SheetInformationList[sheetIndex].State.Value != S.SheetStateValues.Visible));
    }

    #endregion

    #region Private Methods

    private void ReadDocumentSettings()
    {
      // prepare the settings
      this.Settings.Clear();

      ParagraphSettings.TabStopSize = this.Defaults.TabStopSize;

      // get the workbook
      S.Workbook workbook = this.SpreadsheetDocument.WorkbookPart.Workbook;
      if (workbook == null)
      {
        return;
      }

      if (workbook.BookViews != null)
      {
        S.WorkbookView workbookView = workbook.BookViews.GetFirstChild<S.WorkbookView>();
        if (workbookView != null)
        {
          if ((workbookView.ActiveTab != null) && (workbookView.ActiveTab.HasValue))
          {
            this.Settings.ActiveSheetIndex = workbookView.ActiveTab.Value;
          }
        }
      }

      if (workbook.WorkbookProperties != null)
      {
        // An explicit DateCompatibility of false takes precedence over Date1904. The base date is
        // only set when WorkbookProperties exists.
        if ((workbook.WorkbookProperties.DateCompatibility != null) && (workbook.WorkbookProperties.DateCompatibility.HasValue) && (!workbook.WorkbookProperties.DateCompatibility.Value))
        {
          this.Settings.BaseDateCompatibility = DateCompatibility.Method2006;
        }
        else if ((workbook.WorkbookProperties.Date1904 != null) && (workbook.WorkbookProperties.Date1904.HasValue) && (workbook.WorkbookProperties.Date1904.Value))
        {
          this.Settings.BaseDateCompatibility = DateCompatibility.Method1904;
        }
        else
        {
          this.Settings.BaseDateCompatibility = DateCompatibility.Method1900;
        }
      }

      // get the list of sheets
      if (workbook.Sheets != null)
      {
        this.Settings.SheetInformationList = new List<S.Sheet>();
        foreach (O.OpenXmlElement element in workbook.Sheets)
        {
          S.Sheet sheet = (S.Sheet)element;
          this.Settings.SheetInformationList.Add(sheet);
        }
      }
    }

    private void LoadSharedStrings()
    {
      B.SharedStringTablePart sharedStringTablePart = this.SpreadsheetDocument.WorkbookPart.SharedStringTablePart;
      if (sharedStringTablePart != null)
      {
        if (sharedStringTablePart.SharedStringTable != null)
        {
          this.SharedStrings = SharedStrings.Create(sharedStringTablePart.SharedStringTable, this);
        }
      }
    }

    private void LoadDocumentFormatting()
    {
      // Load the stylesheet
      B.WorkbookStylesPart workbookStylesPart = this.SpreadsheetDocument.WorkbookPart.WorkbookStylesPart;
      if (workbookStylesPart != null)
      {
        if (workbookStylesPart.Stylesheet != null)
        {
          S.Stylesheet stylesheet = workbookStylesPart.Stylesheet;

          // Load the indexed colors if they are specified.
          if (stylesheet.Colors != null)
          {
            if (stylesheet.Colors.HasChildren)
            {
              S.IndexedColors colors = stylesheet.Colors.IndexedColors;
              if (colors != null)
              {
                if (colors.HasChildren)
                {
                  // We loaded custom colors.
                  this.LoadIndexedColors(colors);
                }
              }
            }
          }

          // Put the table into a dictionary.
          uint counter = 0;
          // This assumes CellFormats is present, because enumerating a null collection throws.
          foreach (O.OpenXmlElement element in workbookStylesPart.Stylesheet.CellFormats)
          {
            S.CellFormat cellFormat = (S.CellFormat)element;
            CellFormatDefinition cellFormatDefinition = CellFormatDefinition.FromTable(workbookStylesPart.Stylesheet, cellFormat);
            if (cellFormatDefinition != null)
            {
              this.commonFonts.Add(counter, cellFormatDefinition);
            }

            counter++;
          }
        }
      }
    }

    private void LoadDocumentSharedThemeFormatting()
    {
      // Load the theme information, if any is given.
      B.ThemePart themePart = this.SpreadsheetDocument.WorkbookPart.ThemePart;
      if (themePart != null)
      {
        if (themePart.Theme != null)
        {
          this.Settings.SetStyles(themePart.Theme.ThemeElements.FormatScheme, themePart);
          this.Settings.SetThemeColors(themePart.Theme.ThemeElements.ColorScheme);
          this.Settings.SetThemeFonts(themePart.Theme.ThemeElements.FontScheme);
          this.LoadThemeColors(themePart.Theme.ThemeElements.ColorScheme);
        }
      }
    }

    private void LoadThemeColors(D.ColorScheme colorScheme)
    {
      List<CoreTuple<D.ColorSchemeIndexValues, Color>> colorMappings = new List<CoreTuple<D.ColorSchemeIndexValues, Color>>();
      // DeclaredOnly limits the search to the color slots of the scheme itself. Any property that
      // is not a Color2Type is skipped by the cast below.
      PropertyInfo[] properties = colorScheme.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
      foreach (PropertyInfo prop in properties)
      {
        D.Color2Type color2Type = prop.GetValue(colorScheme, null) as D.Color2Type;
        if (color2Type != null)
        {
          Color color = System.Windows.Media.Color.FromRgb(0, 0, 0);
          if ((color2Type.RgbColorModelHex != null) && (color2Type.RgbColorModelHex.Val != null) && (color2Type.RgbColorModelHex.Val.HasValue))
          {
            color = ColorHelper.ConvertFrom(color2Type.RgbColorModelHex.Val, null);
          }
          else if ((color2Type.SystemColor != null) && (color2Type.SystemColor.Val != null) && (color2Type.SystemColor.Val.HasValue))
          {
            bool isForeground;

            color = ColorHelper.ConvertFrom(color2Type.SystemColor.Val, out isForeground);
          }
          else
          {
            color = System.Windows.Media.Color.FromRgb(0, 0, 0);
          }

          try
          {
            // An unknown local name throws ArgumentException, and the catch below drops that
            // color, which shifts the index of every color after it.
            D.ColorSchemeIndexValues index = this.ConvertThemeColorsNames(color2Type.LocalName);
            Color modifiedColor = color;

            // Need to switch order of the first two theme colors in order for the index to match up.
            if (index == D.ColorSchemeIndexValues.Light1)
            {
              colorMappings.Insert(0, new CoreTuple<D.ColorSchemeIndexValues, Color>(index, modifiedColor));
            }
            else if (index == D.ColorSchemeIndexValues.Light2)
            {
              // Insert at 2 throws ArgumentOutOfRangeException if fewer than two entries are in
              // the list yet, and that exception is not one of the two caught below.
              colorMappings.Insert(2, new CoreTuple<D.ColorSchemeIndexValues, Color>(index, modifiedColor));
            }
            else
            {
              colorMappings.Add(new CoreTuple<D.ColorSchemeIndexValues, Color>(index, modifiedColor));
            }
          }
          catch (ArgumentException)
          {
            // Theme index unknown
          }
          catch (System.OverflowException)
          {
            // Theme index unknown
          }
        }
      }

      // An empty list leaves ColorSchemeMapping untouched, so GetThemeColors falls back to black
      // rather than reading an empty list.
      if (colorMappings.Count != 0)
      {
        this.Settings.ColorSchemeMapping = colorMappings;
      }
    }

    private D.ColorSchemeIndexValues ConvertThemeColorsNames(string localName)
    {
      Type myEnumType = typeof(D.ColorSchemeIndexValues);

      foreach (Enum value in Enum.GetValues(myEnumType))
      {
        FieldInfo fi = myEnumType.GetField(value.ToString());

        O.EnumStringAttribute[] attributes = (O.EnumStringAttribute[])fi.GetCustomAttributes(typeof(O.EnumStringAttribute), false);
        // Only the first EnumString attribute on each enum field is compared to the XML local
        // name.
        O.EnumStringAttribute attribute = attributes[0];

        if (attribute.Value == localName)
        {
          return (D.ColorSchemeIndexValues)value;
        }
      }

      throw new ArgumentException("A theme value could not be found for " + localName);
    }

    private void LoadIndexedColors(S.IndexedColors indexedColors)
    {
      if (indexedColors != null)
      {
        List<Color> colors = new List<Color>();
        foreach (O.OpenXmlElement element in indexedColors.Elements())
        {
          S.RgbColor color = element as S.RgbColor;
          if (color != null)
          {
            if (color.Rgb != null && color.Rgb.HasValue)
            {
              colors.Add(ConversionMethods.ConvertToColor(color.Rgb.Value));
            }
          }
        }

        this.Settings.CustomColors = colors;
      }
    }

    private LocatorZone[] GetPagesFromSheets(int sheetIndex, int numberOfSheets)
    {
      List<LocatorZone> pages = new List<LocatorZone>();

      B.WorkbookPart workbookPart = this.SpreadsheetDocument.WorkbookPart;
      S.Sheets mySheets = workbookPart.Workbook.GetFirstChild<S.Sheets>();

      if (mySheets != null)
      {
        if (this.Settings != null)
        {
          if (this.Settings.SheetInformationList != null)
          {
            if (this.Settings.SheetInformationList.Count > 0)
            {
              int numbeOfSheetsInWorkBook = this.Settings.SheetInformationList.Count;

              // An index out of range falls back to the first sheet instead of failing.
              if (sheetIndex < 0 || sheetIndex >= numbeOfSheetsInWorkBook)
              {
                sheetIndex = 0;
              }

              // A count of zero, a negative count or one that runs past the end is cut to the
              // sheets that remain from sheetIndex.
              if (numberOfSheets <= 0 || sheetIndex + numberOfSheets > numbeOfSheetsInWorkBook)
              {
                numberOfSheets = numbeOfSheetsInWorkBook - sheetIndex;
              }

              bool loadAttr = false;
              for (int searchIndex = sheetIndex; searchIndex < sheetIndex + numberOfSheets; searchIndex++)
              {
                S.Sheet sheet = this.Settings.SheetInformationList[searchIndex];
                if (sheet != null)
                {
                  B.OpenXmlPart myPart = workbookPart.GetPartById(sheet.Id.Value);
                  B.WorksheetPart worksheetPart = myPart as B.WorksheetPart;
                  if (worksheetPart != null)
                  {
                    // Default formatting loads once, and only when there is at least one real
                    // worksheet part.
                    if (!loadAttr)
                    {
                      this.LoadDocumentDefaultFormatting();
                      loadAttr = true;
                    }

                    // Add book object and then save it for later
                    pages.AddRange(ExcelWorksheet.CalculatePages(worksheetPart, this, System.Windows.Size.Empty, false));
                  }
                  else
                  {
                    // Sheet ids that do not resolve to worksheet parts still add the generic
                    // pages.
                    pages.AddRange(ExcelSheet.CalculatePages(this, System.Windows.Size.Empty, false));
                  }
                }
              }
            }
          }
        }
      }

      return pages.ToArray();
    }

    private LocatorZone GetPageFromSheets(int sheetIndex)
    {
      LocatorZone[] pages = null;
      LocatorZone page = null;

      if (this.Sheets != null)
      {
        if (this.Sheets.Count > 0)
        {
          if (sheetIndex < this.Sheets.Count)
          {
            ExcelSheet sheet = this.Sheets[sheetIndex];
            pages = sheet.GetPages(false);
            if ((pages != null) && (pages.Length > 0))
            {
              page = pages[0];
              sheet.GetFormattedPage(page);
            }
          }
        }
      }

      return page;
    }

    private LocatorZone[] CalculatePagesFromSheet(int sheetIndex, System.Windows.Size availableSize, PageOrder pageOrder, bool usePrintArea, out int pageCount)
    {
      pageCount = 0;

      if ((this.Sheets == null) || (this.Sheets.Count <= 0) || sheetIndex >= this.Sheets.Count)
      {
        return null;
      }

      ExcelSheet sheet = this.Sheets[sheetIndex];
      sheet.PageOrder = pageOrder;
      sheet.PageSize = availableSize;
      sheet.UsePrintArea = usePrintArea;
      LocatorZone[] pages = sheet.GetPages(true);
      // PagesRunLength is read after GetPages, which is the call that computes it.
      pageCount = sheet.PagesRunLength;

      return pages;
    }
    private void FormatPageOfSheet(int sheetIndex, LocatorZone locator)
    {
      if ((this.Sheets == null) || (this.Sheets.Count <= 0) || sheetIndex >= this.Sheets.Count)
      {
        return;
      }

      ExcelSheet sheet = this.Sheets[sheetIndex];

      // The sheet is looked up before the null check, but nothing is formatted without a locator.
      if (locator == null)
      {
        return;
      }

      sheet.GetFormattedPage(locator);
    }

    private void LoadDocumentDefaultFormatting()
    {
      if (this.commonFonts != null)
      {
        foreach (CellFormatDefinition definition in this.commonFonts.Values)
        {
          if ((definition.CellFormat != null) && (definition.CellFormat.FontId != null) && (definition.CellFormat.FontId.HasValue) && (definition.CellFormat.FontId.Value == 0))
          {
            if (definition.Font != null)
            {
              LocatorFont myFont = new LocatorFont(null);
              myFont.SetProperties(definition.Font, this);
              // Measuring one space in the font with FontId 0 gives the digit width. For example,
              // a width of 7.4 rounds to 7, and the default column width is then derived from 8.43
              // characters of that width.
              var temp = this.Formatter.FormatString(null, " ", myFont);
              this.Settings.MaximumDigitWidth = Math.Round(temp.Width);
              this.Settings.DefaultColumnWidth = ConversionMethods.ConvertCharacterWidthTo256(8.43, this.Settings.MaximumDigitWidth, true);
              // Only the first format that uses font 0 and has a font is measured.
              break;
            }
          }
        }
      }
    }

    private void ClearDocument()
    {
      // These static initializers reset state shared across documents, so they run before the
      // per-document collections are cleared.
      ExcelRun.Initialize();
      LocatorGeneralDefinitions.Initialize();
      PageLayout.Initialize();
      PaperSize.Initialize();
      FormattingSummary.Initialize();

      // Prepare the document
      this.Settings.Clear();
      this.SharedStrings.Clear();
      this.Sheets.Clear();
      this.commonFonts.Clear();
    }

    private void InitializeFormatting()
    {
      LocatorGeneralDefinitions.Initialize(true);
      PageLayout.Initialize();
      PaperSize.Initialize();
      FormattingSummary.Initialize();
    }

    private void Dispose(bool disposing)
    {
      if (!this.disposedValue)
      {
        if (disposing)
        {
          if (this.SpreadsheetDocument != null)
          {
            this.SpreadsheetDocument.Dispose();
            this.SpreadsheetDocument = null;
          }

          this.Sheets = null;
          this.emptyTheme = null;
          this.fontDefinitions = null;
          this.commonFonts = null;
          this.Defaults = null;
          // The formatter is disposed before its field is set to null.
          this.Formatter.Dispose();
          this.Formatter = null;
          this.Settings = null;
          this.SharedStrings = null;
        }

        // The file reader is released even on the finalizer path, while the managed objects are
        // released only by an explicit Dispose.
        if (this.fileReader != null)
        {
          this.fileReader.Dispose();
          this.fileReader = null;
        }

        this.disposedValue = true;
      }
    }
    #endregion Private Methods
  }
}
