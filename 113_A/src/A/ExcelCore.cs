namespace A
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows.Media;
    using Drarivan.ImageGearOfficeSdk;
    using DocumentFormat.OpenXml.Packaging;

    /// <summary>
    /// The Excel document core that the Excel filter (ExcelFormatFilter) and workbook document
    /// work on: it detects and opens a SpreadsheetML package and reads its theme. (Its layout, in
    /// ExcelCore.Layout.cs, reads the settings, cell formats and shared strings and lays out the sheets.)
    /// </summary>
    internal partial class ExcelCore : WSC, IDisposable
    {
        private bool disposed;
        private MemoryStream memoryStream;

        public ExcelCore()
        {
            Defaults = new GDD();
            Settings = new WorkbookInfo();
            InitializeLayout();
        }

        public GDD Defaults { get; private set; }

        public bool IsEditable { get; private set; }

        /// <summary>
        /// The workbook's settings and theme data, which the layout reads.
        /// </summary>
        public WorkbookInfo Settings { get; private set; }

        public SpreadsheetDocument SpreadsheetDocument { get; private set; }

        /// <summary>
        /// Whether the stream holds a SpreadsheetML package with a workbook. The stream is left at
        /// the position it had.
        /// </summary>
        public static bool O(Stream stream)
        {
            return WordCore.HoldsPackage(stream, probe =>
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(probe, false))
                {
                    return document.WorkbookPart != null && document.WorkbookPart.Workbook != null;
                }
            });
        }

        /// <summary>
        /// Reads the workbook from the stream, which is copied so that the package works on its
        /// own stream. False when the stream holds no SpreadsheetML package.
        /// </summary>
        public bool R(Stream stream, bool editable)
        {
            if (stream == null)
            {
                return false;
            }

            try
            {
                // Reading again releases the package and stream opened before.
                if (SpreadsheetDocument != null)
                {
                    SpreadsheetDocument.Dispose();
                }

                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }

                memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                SpreadsheetDocument = SpreadsheetDocument.Open(memoryStream, IsEditable = editable);
                LoadTheme();
            }
            catch (OpenXmlPackageException)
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

            ReadLayoutSettings(stream);
            return true;
        }

        /// <summary>
        /// Takes the colour, font and format schemes of the workbook's theme into Settings.
        /// </summary>
        private void LoadTheme()
        {
            // The style lists only grow as schemes load, so each load starts from new settings.
            Settings = new WorkbookInfo();
            ThemePart themePart = SpreadsheetDocument.WorkbookPart != null ? SpreadsheetDocument.WorkbookPart.ThemePart : null;
            if (themePart == null || themePart.Theme == null || themePart.Theme.ThemeElements == null)
            {
                return;
            }

            DocumentFormat.OpenXml.Drawing.ThemeElements elements = themePart.Theme.ThemeElements;
            if (elements.ColorScheme != null)
            {
                Settings.LoadColorScheme(elements.ColorScheme);
            }

            if (elements.FontScheme != null)
            {
                Settings.LoadFontScheme(elements.FontScheme);
                MajorFont = Settings.MajorFont;
                MinorFont = Settings.MinorFont;
            }

            if (elements.FormatScheme != null)
            {
                Settings.LoadFormatScheme(elements.FormatScheme, themePart);
            }

            if (elements.ColorScheme != null)
            {
                LoadThemeColors(elements.ColorScheme);
            }
        }

        /// <summary>
        /// Lists the theme's colours in the order cells' theme indexes count them, into
        /// Settings.ColorSchemeMapping.
        /// </summary>
        private void LoadThemeColors(DocumentFormat.OpenXml.Drawing.ColorScheme colorScheme)
        {
            List<XXC.VXC<DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues, Color>> colorMappings = new List<XXC.VXC<DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues, Color>>();
            foreach (PropertyInfo prop in colorScheme.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                DocumentFormat.OpenXml.Drawing.Color2Type color2Type = prop.GetValue(colorScheme, null) as DocumentFormat.OpenXml.Drawing.Color2Type;
                if (color2Type == null)
                {
                    continue;
                }

                Color color = Color.FromRgb(0, 0, 0);
                if (color2Type.RgbColorModelHex != null && color2Type.RgbColorModelHex.Val != null && color2Type.RgbColorModelHex.Val.HasValue)
                {
                    color = ColorHelper.GetColor(color2Type.RgbColorModelHex);
                }
                else if (color2Type.SystemColor != null && color2Type.SystemColor.Val != null && color2Type.SystemColor.Val.HasValue)
                {
                    bool foundColor;
                    color = ColorHelper.GetColor(color2Type.SystemColor.Val.Value, out foundColor);
                }

                DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues? index = FindThemeColorIndex(color2Type.LocalName);
                if (index == null)
                {
                    // Theme index unknown.
                    continue;
                }

                // The first two theme colours swap places so that the indexes match up.
                if (index == DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues.Light1)
                {
                    colorMappings.Insert(0, new XXC.VXC<DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues, Color>(index.Value, color));
                }
                else if (index == DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues.Light2)
                {
                    colorMappings.Insert(2, new XXC.VXC<DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues, Color>(index.Value, color));
                }
                else
                {
                    colorMappings.Add(new XXC.VXC<DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues, Color>(index.Value, color));
                }
            }

            if (colorMappings.Count != 0)
            {
                Settings.ColorSchemeMapping = colorMappings;
            }
        }

        /// <summary>
        /// The index whose schema name is the colour element's local name, null for none.
        /// </summary>
        private static DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues? FindThemeColorIndex(string localName)
        {
            Type enumType = typeof(DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues);
            foreach (Enum value in Enum.GetValues(enumType))
            {
                DocumentFormat.OpenXml.EnumStringAttribute[] attributes = (DocumentFormat.OpenXml.EnumStringAttribute[])enumType.GetField(value.ToString()).GetCustomAttributes(typeof(DocumentFormat.OpenXml.EnumStringAttribute), false);
                if (attributes.Length != 0 && attributes[0].Value == localName)
                {
                    return (DocumentFormat.OpenXml.Drawing.ColorSchemeIndexValues)value;
                }
            }

            return null;
        }

        /// <summary>
        /// The workbook theme's colour of a scheme name, for the text and shape styles.
        /// </summary>
        public override DocumentFormat.OpenXml.Drawing.Color2Type GetColor(DocumentFormat.OpenXml.Drawing.SchemeColorValues index)
        {
            return Settings.GetSchemeColor(index);
        }

        /// <summary>
        /// The theme colour of a cell's theme index; black past the theme's colours.
        /// </summary>
        public Color GetColor(uint colorItem)
        {
            if (Settings.ColorSchemeMapping == null || Settings.ColorSchemeMapping.Count <= colorItem)
            {
                return Color.FromRgb(0, 0, 0);
            }

            return Settings.ColorSchemeMapping[(int)colorItem].Second;
        }

        /// <summary>
        /// The layout's formatter, sheets, shared strings and cell formats (ExcelCore.Layout.cs).
        /// </summary>
        partial void InitializeLayout();

        /// <summary>
        /// Reads what the layout needs of a workbook just opened from the stream.
        /// </summary>
        partial void ReadLayoutSettings(Stream stream);

        partial void DisposeLayout();

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            if (SpreadsheetDocument != null)
            {
                SpreadsheetDocument.Dispose();
                SpreadsheetDocument = null;
            }

            if (memoryStream != null)
            {
                memoryStream.Dispose();
                memoryStream = null;
            }

            DisposeLayout();
        }
    }
}
