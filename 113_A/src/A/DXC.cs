/*
 * Builds a header or footer for one printed spreadsheet page. QE records the page and sheet
 * values, then DG walks the header/footer text, split at each '&' into segments whose first
 * character picks an action. Section codes open a left, centre or right section through the
 * abstract VE. Formatting codes change a shared style object and toggle entries in a flag list,
 * and field codes insert the page number, page count, date, time, path, file name, sheet name or
 * an image. Text is gathered as runs per section and handed to that section's DG when the next
 * section starts or the text ends, after which QE appends every collected section element and BE
 * forwards positions to all of them.
 */
using A;using System;
using System.Collections.Generic;
using Drarivan.ImageGearOfficeSdk;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using Drawing = DocumentFormat.OpenXml.Drawing;
 
namespace A
    {
        /// <summary>
        /// Derived classes supply VE, which creates the section object for a given position. The
        /// contents of the opened sections are kept in Content in the order the sections were
        /// opened.
        /// </summary>
        abstract class DXC:PPC
    {
            protected const double GD = 72.0;
            /// <summary>
            /// Sheet this header or footer belongs to. QE sets it before any parsing starts.
            /// </summary>
            GXC parent;
                    public GXC Parent
                    {
                        get
                        {
                            return parent;
                        }
                        set
                        {
                            parent = value;
                        }
                    }

            /// <summary>
            /// Content of every section opened by DG, in the order DG opened them. BE positions
            /// them and QE attaches their binding elements.
            /// </summary>
            List<PPC> content;

            protected List<PPC> Content
            {
                get { return content; }
                set { content = value; }
            }

            /// <summary>
            /// This field and the ones below are captured by QE before DG runs and are read by DG's
            /// field-code cases. They must therefore be set before parsing.
            /// </summary>
            int pageNumber;

            protected int PageNumber
            {
                get { return pageNumber; }
                set { pageNumber = value; }
            }

            string totalPages;

            protected string TotalPages
            {
                get { return totalPages; }
                set { totalPages = value; }
            }

            string currentDate;

            protected string CurrentDate
            {
                get { return currentDate; }
                set { currentDate = value; }
            }

            string currentTime;

            protected string CurrentTime
            {
                get { return currentTime; }
                set { currentTime = value; }
            }

            string filePath;

            protected string FilePath
            {
                get { return filePath; }
                set { filePath = value; }
            }

            string fileName;

            protected string FileName
            {
                get { return fileName; }
                set { fileName = value; }
            }

            string sheetName;

            protected string SheetName
            {
                get { return sheetName; }
                set { sheetName = value; }
            }
         
            /// <summary>
            /// Content starts as an empty list, so BE and QE can loop over it even when the text
            /// opens no section.
            /// </summary>
            protected DXC(JSD element) : base(element)
                {
                    Content = new List<PPC>();
                }

            /// <summary>
            /// Positions this element first, then passes the same x and y to every section's
            /// content, so all sections share one origin.
            /// </summary>
            public override void BE(double x, double y)
            {
                base.BE(x, y);
                foreach (PPC item in Content)
                    item.BE(x, y);
            }

            /// <summary>
            /// The order of steps matters. The page and sheet values are stored first because DG's
            /// field codes read them, and the sections are attached only after DG has created them.
            /// </summary>
            protected void QE(JSD element, MZC page, GXC sheet, XstringType headerFooter)
            {
                Parent = sheet;
                // The Hf attribute is written only when the title scales with the document and the
                // scale is not 1. For a factor of 0.75 the value becomes "Times New
                // Roman;sf;0.75;tl", and the invariant culture keeps the dot as the decimal
                // separator.
                if (sheet.Title.ScaleWithDoc)
                {
                    if (page.WorksheetScaleFactor != 1.0)
                    {
                        ((XmlElement)element).SetAttribute("Hf",
                            "Times New Roman;sf;" +
                            Convert.ToString(page.WorksheetScaleFactor, CultureInfo.InvariantCulture) + ";tl");
                    }
                }
                // These values are fixed once per page, so every field code in the text sees the
                // same page number, date and time.
                PageNumber = page.PageNumber;
                TotalPages = sheet.PagesCount.ToString();
                FilePath = sheet.Parent.FileInfo.FilePath;
                FileName = sheet.Parent.FileInfo.FileName;
                SheetName = (string)sheet.Settings.SheetDescription.Name;
                // The date shows the day and month as two digits each, separated by dots, followed
                // by the four-digit year.
                CurrentDate = DateTime.Now.ToString("dd.MM.yyyy");
                // "HH" is the 24-hour clock, so 14:05 shows as "14:05".
                CurrentTime = DateTime.Now.ToString("HH:mm");

                // Parsing must come before the loop below, because DG is what fills Content with
                // the sections.
                DG(sheet.Parent, element, headerFooter.Text);

                // Each section's binding element becomes a child of this one, in the order the
                // sections were opened.
                foreach (PPC item in Content)
                {
                    BindingElement.AppendChild(item.BindingElement);
                }
            }


            /// <summary>
            /// Turns the header/footer text into sections and styled runs, reading it one '&amp;'
            /// segment at a time. The first character of a segment is the code and the remainder is
            /// text. The code's effect on the style applies before that text is added as a run.
            /// </summary>
            protected void DG(ExcelCore document, JSD element, string text)
            {
                // Working style for the current section. Each section code replaces it, while
                // formatting codes change it in place, so later runs pick up those changes.
                LPC style = new LPC(new Run());
                LRC section = null;
                // Runs collected for the current section. They are handed to the section and
                // cleared whenever a new section code arrives.
                List<RPC> runs = new List<RPC>();
                // Records which toggles are on: C bold, / italic, O underline, T second underline,
                // H strikethrough, ^ superscript and comma subscript. It is cleared at every
                // section change.
                List<string> activeFlags = new List<string>();
                // The default font name is read from the first font in the workbook stylesheet. It
                // is used when a font code names no usable font.
                WorkbookPart workbookPart = document.SpreadsheetDocument.WorkbookPart;
                WorkbookStylesPart stylesPart = workbookPart.WorkbookStylesPart;
                DocumentFormat.OpenXml.Spreadsheet.Fonts fonts = stylesPart.Stylesheet.Fonts;
                Font firstFont = fonts.FirstChild as Font;
                string defaultFontName = (string)firstFont.FontName.Val;

                string rest;
                Brush decorationBrush;
                TextDecorationCollection decorations;

                // Splitting on '&' means the segment before the first '&' is also read as a code.
                // Empty segments, such as the one between two adjacent '&' characters, are
                // skipped.
                string[] segments = text.Split('&');
                foreach (string segment in segments)
                {
                    if (segment.Length <= 0)
                        continue;

                    // The code is looked up as written first, then upper-cased, so lower-case keys
                    // in the table match their own code.
                    string code = segment.Substring(0, 1).ToUpper();
                    // The code table is built once and kept in the static ULD.R, so later calls
                    // reuse it. It maps 31 codes to kinds 0 to 30.
                    if (ULD.R == null)
                    {
                        Dictionary<string, int> codes = new Dictionary<string, int>(31);
                        codes.Add("A", 0);
                        codes.Add("G", 1);
                        codes.Add("S", 2);
                        codes.Add("B", 3);
                        codes.Add("I", 4);
                        codes.Add("U", 5);
                        codes.Add("E", 6);
                        codes.Add("X", 7);
                        codes.Add("Y", 8);
                        codes.Add("L", 9);
                        codes.Add("P", 10);
                        codes.Add("W", 11);
                        codes.Add("K", 12);
                        codes.Add("N", 13);
                        codes.Add("C", 14);
                        codes.Add("/", 15);
                        codes.Add("O", 16);
                        codes.Add("T", 17);
                        codes.Add("H", 18);
                        codes.Add("^", 19);
                        codes.Add(",", 20);
                        codes.Add(WLD.B(22275), 21);
                        codes.Add("_", 22);
                        codes.Add(WLD.B(22278), 23);
                        codes.Add(WLD.B(22281), 24);
                        codes.Add(WLD.B(8593), 25);
                        codes.Add("}", 26);
                        // Lower-case t (kind 27) stays apart from upper-case T (kind 17) because
                        // the exact character is tried first.
                        codes.Add("t", 27);
                        codes.Add(".", 28);
                        codes.Add(WLD.B(8222), 29);
                        codes.Add("&", 30);
                        ULD.R = codes;
                    }

                    int kind;
                    // A segment whose first character matches no code, as written or upper-cased,
                    // is dropped together with its text.
                    if (!ULD.R.TryGetValue(segment.Substring(0, 1), out kind) && !ULD.R.TryGetValue(code, out kind))
                        continue;

                    // Codes read before any section code go to a centre section.
                    if (section == null && kind > 2)
                    {
                        section = VE(this, element, ImageGear.Formats.Office.Spreadsheets.IGTitleSection.Center);
                        style = section.Content.Style == null ? new LPC(new Run()) : section.Content.Style.O();
                        Content.Add(section.Content);
                    }

                    // Kinds 0 to 2 open sections and 3 to 20 change the style. Kinds 21 and 22 do
                    // nothing, and 23 to 30 insert an image or a field value before the segment's
                    // text.
                    switch (kind)
                    {
                        case 0:
                            // All cases from here on use the current section, which is a centre
                            // section when no section code came before them.
                            if (section != null)
                            {
                                // Runs gathered so far belong to the previous section, so they are
                                // handed over before the section is replaced.
                                section.DG(document, runs);
                                runs.Clear();
                            }
                            // A new left section starts with its own style (or a default one),
                            // takes the rest of the segment as its first run, and starts with no
                            // active toggles.
                            section = VE(this, element, ImageGear.Formats.Office.Spreadsheets.IGTitleSection.Left);
                            style = section.Content.Style == null ? new LPC(new Run()) : section.Content.Style.O();
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            Content.Add(section.Content);
                            activeFlags.Clear();
                            break;

                        case 1:
                            if (section != null)
                            {
                                section.DG(document, runs);
                                runs.Clear();
                            }
                            // Same steps as the left section, for the centre position.
                            section = VE(this, element, ImageGear.Formats.Office.Spreadsheets.IGTitleSection.Center);
                            style = section.Content.Style == null ? new LPC(new Run()) : section.Content.Style.O();
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            Content.Add(section.Content);
                            activeFlags.Clear();
                            break;

                        case 2:
                            if (section != null)
                            {
                                section.DG(document, runs);
                                runs.Clear();
                            }
                            // Same steps as the left section, for the right position.
                            section = VE(this, element, ImageGear.Formats.Office.Spreadsheets.IGTitleSection.Right);
                            style = section.Content.Style == null ? new LPC(new Run()) : section.Content.Style.O();
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            Content.Add(section.Content);
                            activeFlags.Clear();
                            break;

                        // The font spec runs from just after the code character to the next double
                        // quote. For the segment BArial,Bold"Hi the quote is at index 11, so the
                        // spec is "Arial,Bold", the name is "Arial", the style is "bold" and the
                        // run text is "Hi".
                        case 3:
                            int quoteIndex = segment.IndexOf("\"", 1);
                            string fontSpec = segment.Substring(1, quoteIndex - 1);
                            rest = segment.Substring(quoteIndex + 1);
                            string[] fontParts = fontSpec.Split(',');
                            string fontName = fontParts.Length > 0 ? fontParts[0] : string.Empty;
                            string fontStyle = fontParts.Length > 1 ? fontParts[1].ToLower() : string.Empty;
                            // A font name of zero or one character falls back to the workbook's
                            // default font.
                            if (fontName.Length > 1)
                                style.W<object>(PPC.J, new FontFamilyConverter().ConvertFromInvariantString(fontName));
                            else
                                style.W<object>(PPC.J, new FontFamilyConverter().ConvertFromInvariantString(defaultFontName));

                            // A style part containing the WLD.B(22287) string switches both bold
                            // and italic off and drops their flags. The bold or italic checks that
                            // follow can switch them back on from the same spec.
                            if (fontStyle.Contains(WLD.B(22287)))
                            {
                                style.W<System.Windows.FontWeight>(PPC.N, FontWeights.Normal);
                                activeFlags.Remove("C");
                                style.W<System.Windows.FontStyle>(PPC.M, FontStyles.Normal);
                                activeFlags.Remove("/");
                            }
                            if (fontStyle.Contains("bold"))
                            {
                                style.W<System.Windows.FontWeight>(PPC.N, FontWeights.Bold);
                                activeFlags.Add("C");
                            }
                            if (fontStyle.Contains("italic"))
                            {
                                style.W<System.Windows.FontStyle>(PPC.M, FontStyles.Italic);
                                activeFlags.Add("/");
                            }
                            // Text after the closing quote becomes a run with the updated style.
                            if (rest.Length > 0)
                                runs.Add(OZC.AG(section.Content, rest, style));
                            break;

                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                            // Kinds 4 to 12 share one path. The digits and dots after the code
                            // character are skipped, whatever follows becomes text, and a size is
                            // set only when the parse yields a positive value, scaled by XAD.B.
                            int sizeEnd = 1;
                            while (sizeEnd < segment.Length && "1234567890.".Contains(segment.Substring(sizeEnd, 1)))
                                sizeEnd++;
                            double fontSize;
                            double.TryParse(segment.Substring(0, sizeEnd), NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
                            rest = segment.Substring(sizeEnd);
                            if (fontSize > 0)
                                style.W<double>(PPC.K, fontSize * XAD.B);
                            if (rest.Length > 0)
                                runs.Add(OZC.AG(section.Content, rest, style));
                            break;

                        case 13:
                            // A colour code needs the code character plus six characters. A
                            // shorter segment is skipped together with any text in it.
                            if (segment.Length < 7)
                                break;
                            string colorCode = segment.Substring(1, 6);
                            rest = segment.Substring(7);
                            DocumentFormat.OpenXml.Spreadsheet.Color color = new DocumentFormat.OpenXml.Spreadsheet.Color();
                            bool resolved = false;
                            // A code containing "00" or "50" is first tried as a theme colour. The first
                            // two digits are the theme index and the next four are the tint in
                            // hundredths; for example "010050" gives theme 1 and tint 0.5. Any
                            // other code is taken as an RGB hex value.
                            if (colorCode.Contains("00") || colorCode.Contains("50"))
                            {
                                uint theme = 0;
                                uint.TryParse(colorCode.Substring(0, 2), out theme);
                                double tint = double.NaN;
                                double.TryParse(colorCode.Substring(2, 4), out tint);
                                // Theme 0 means the code is not a theme colour, so it is read as
                                // an RGB hex value instead.
                                if (theme == 0 || double.IsNaN(tint))
                                    color.Rgb = HexBinaryValue.FromString(colorCode);
                                else
                                {
                                    color.Theme = theme;
                                    color.Tint = tint / 100;
                                }
                            }
                            else
                            {
                                color.Rgb = HexBinaryValue.FromString(colorCode);
                            }
                            // The colour is applied only when ColorHelper reports it resolved
                            // against the workbook. Otherwise the style keeps its colour and only
                            // the text is added.
                            System.Windows.Media.Color textColor = ColorHelper.GetColor(color, document, out resolved);
                            if (resolved)
                            {
                                Brush textBrush = new SolidColorBrush(textColor);
                                style.W<Brush>(PPC.O, textBrush);
                                // When an underline toggle is on, the first underline in a clone
                                // of the stored decorations is replaced by one drawn with the new
                                // brush at 0.5 width. The clone is then written back, so the line
                                // matches the new text colour.
                                if (activeFlags.Contains("O") || activeFlags.Contains("T"))
                                {
                                    decorations = new TextDecorationCollection();
                                    style.V<TextDecorationCollection>(RPC.S, ref decorations);
                                    decorations = decorations.Clone();
                                    for (int index = 0; index < decorations.Count; index++)
                                    {
                                        if (decorations[index].Location == TextDecorationLocation.Underline)
                                        {
                                            decorations.Remove(decorations[index]);
                                            break;
                                        }
                                    }
                                    TextDecoration coloredUnderline = new TextDecorationCollection(TextDecorations.Underline)[0].Clone();
                                    coloredUnderline.Pen = new Pen(textBrush, 0.5);
                                    decorations.Add(coloredUnderline);
                                    style.W<TextDecorationCollection>(RPC.S, decorations);
                                }
                            }
                            if (rest.Length > 0)
                                runs.Add(OZC.AG(section.Content, rest, style));
                            break;

                        // Bold works as a toggle. The first code turns bold on, the next turns it
                        // off, and the C flag records which state is current.
                        case 14:
                            if (activeFlags.Contains("C"))
                            {
                                style.W<System.Windows.FontWeight>(PPC.N, FontWeights.Normal);
                                activeFlags.Remove("C");
                            }
                            else
                            {
                                style.W<System.Windows.FontWeight>(PPC.N, FontWeights.Bold);
                                activeFlags.Add("C");
                            }
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // Italic toggles the same way, with the / flag recording the current
                        // state.
                        case 15:
                            if (activeFlags.Contains("/"))
                            {
                                style.W<System.Windows.FontStyle>(PPC.M, FontStyles.Normal);
                                activeFlags.Remove("/");
                            }
                            else
                            {
                                style.W<System.Windows.FontStyle>(PPC.M, FontStyles.Italic);
                                activeFlags.Add("/");
                            }
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // Underline toggles with the O flag. The brush starts as black and is
                        // passed to V by reference under the colour key, and the new underline's
                        // 0.5-wide pen is made from it.
                        case 16:
                            decorationBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            style.V<Brush>(PPC.O, ref decorationBrush);
                            decorations = new TextDecorationCollection();
                            style.V<TextDecorationCollection>(RPC.S, ref decorations);
                            decorations = decorations.Clone();
                            // Turning underline off removes only the first underline found,
                            // whichever toggle added it.
                            if (activeFlags.Contains("O"))
                            {
                                for (int index = 0; index < decorations.Count; index++)
                                {
                                    if (decorations[index].Location == TextDecorationLocation.Underline)
                                    {
                                        decorations.Remove(decorations[index]);
                                        break;
                                    }
                                }
                                style.W<TextDecorationCollection>(RPC.S, decorations);
                                activeFlags.Remove("O");
                            }
                            else
                            {
                                TextDecoration underline = new TextDecorationCollection(TextDecorations.Underline)[0].Clone();
                                underline.Pen = new Pen(decorationBrush, 0.5);
                                decorations.Add(underline);
                                style.W<TextDecorationCollection>(RPC.S, decorations);
                                activeFlags.Add("O");
                            }
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // The second underline toggles with the T flag in the same way. When both
                        // O and T are on the collection holds two underlines, and switching either
                        // off removes the first one found.
                        case 17:
                            decorationBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            style.V<Brush>(PPC.O, ref decorationBrush);
                            decorations = new TextDecorationCollection();
                            style.V<TextDecorationCollection>(RPC.S, ref decorations);
                            decorations = decorations.Clone();
                            if (activeFlags.Contains("T"))
                            {
                                for (int index = 0; index < decorations.Count; index++)
                                {
                                    if (decorations[index].Location == TextDecorationLocation.Underline)
                                    {
                                        decorations.Remove(decorations[index]);
                                        break;
                                    }
                                }
                                style.W<TextDecorationCollection>(RPC.S, decorations);
                                activeFlags.Remove("T");
                            }
                            else
                            {
                                TextDecoration secondUnderline = new TextDecorationCollection(TextDecorations.Underline)[0].Clone();
                                secondUnderline.Pen = new Pen(decorationBrush, 0.5);
                                decorations.Add(secondUnderline);
                                style.W<TextDecorationCollection>(RPC.S, decorations);
                                activeFlags.Add("T");
                            }
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // Strikethrough toggles with the H flag. No pen is set, so the line keeps
                        // the default strikethrough look.
                        case 18:
                            decorations = new TextDecorationCollection();
                            style.V<TextDecorationCollection>(RPC.S, ref decorations);
                            decorations = decorations.Clone();
                            if (activeFlags.Contains("H"))
                            {
                                for (int index = 0; index < decorations.Count; index++)
                                {
                                    if (decorations[index].Location == TextDecorationLocation.Strikethrough)
                                    {
                                        decorations.Remove(decorations[index]);
                                        break;
                                    }
                                }
                                style.W<TextDecorationCollection>(RPC.S, decorations);
                                activeFlags.Remove("H");
                            }
                            else
                            {
                                TextDecoration strikethrough = new TextDecorationCollection(TextDecorations.Strikethrough)[0].Clone();
                                decorations.Add(strikethrough);
                                style.W<TextDecorationCollection>(RPC.S, decorations);
                                activeFlags.Add("H");
                            }
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // Superscript and subscript exclude each other. This code first drops the
                        // subscript flag, then toggles superscript, so a repeat returns the text
                        // to the baseline.
                        case 19:
                            activeFlags.Remove(",");
                            if (activeFlags.Contains("^"))
                            {
                                style.W<BaselineAlignment>(RPC.R, BaselineAlignment.Baseline);
                                activeFlags.Remove("^");
                            }
                            else
                            {
                                style.W<BaselineAlignment>(RPC.R, BaselineAlignment.Superscript);
                                activeFlags.Add("^");
                            }
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // Mirror of the superscript case. It drops the superscript flag, then
                        // toggles subscript with the comma flag.
                        case 20:
                            activeFlags.Remove("^");
                            if (activeFlags.Contains(","))
                            {
                                style.W<BaselineAlignment>(RPC.R, BaselineAlignment.Baseline);
                                activeFlags.Remove(",");
                            }
                            else
                            {
                                style.W<BaselineAlignment>(RPC.R, BaselineAlignment.Subscript);
                                activeFlags.Add(",");
                            }
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // Kinds 21 and 22 consume the code and add no run, so any text after them
                        // in the segment is dropped.
                        case 21:
                            break;

                        case 22:
                            // Should be ignored
                            break;

                        // Inserts the section's image for the current page when CG returns one.
                        // The image uses the stored crop values, its width and height rounded to
                        // whole numbers, and zero offsets. The section is never null here, because
                        // any kind above 2 opens a centre section first.
                        case 23:
                            var headerImage = section.CG(PageNumber);
                            if (headerImage == null)
                                break;
                            Drawing.SourceRectangle crop = new Drawing.SourceRectangle();
                            crop.Top = headerImage.ImgCropTop;
                            crop.Bottom = headerImage.ImgCropBottom;
                            crop.Left = headerImage.ImgCropLeft;
                            crop.Right = headerImage.ImgCropRight;
                            double offsetX = 0;
                            double offsetY = 0;
                            runs.Add(MsoPicture.Create(document, element.SP, headerImage.ImgPart.GetStream(),
                                (int)Math.Round(headerImage.ImgWidth), (int)Math.Round(headerImage.ImgHeight),
                                offsetX, offsetY, crop));
                            if (segment.Length > 1)
                                runs.Add(OZC.AG(section.Content, segment.Substring(1), style));
                            break;

                        // Field kinds 24 to 30 put the captured value in front of the segment's
                        // text. With PageNumber 3 and the text " of ", the run reads "3 of ".
                        case 24:
                            runs.Add(OZC.AG(section.Content, PageNumber + segment.Substring(1), style));
                            break;

                        case 25:
                            // The page count is the sheet's PagesCount as text, captured in QE.
                            runs.Add(OZC.AG(section.Content, TotalPages + segment.Substring(1), style));
                            break;

                        case 26:
                            runs.Add(OZC.AG(section.Content, CurrentDate + segment.Substring(1), style));
                            break;

                        // Reached only by a lower-case t. The time string comes from QE.
                        case 27:
                            runs.Add(OZC.AG(section.Content, CurrentTime + segment.Substring(1), style));
                            break;

                        case 28:
                            // Inserts the workbook's file path, captured in QE, before the text.
                            runs.Add(OZC.AG(section.Content, FilePath + segment.Substring(1), style));
                            break;

                        case 29:
                            runs.Add(OZC.AG(section.Content, FileName + segment.Substring(1), style));
                            break;

                        case 30:
                            // Inserts the sheet name captured in QE before the text.
                            runs.Add(OZC.AG(section.Content, SheetName + segment.Substring(1), style));
                            break;
                    }
                }
                // The last section's runs are handed over once the text ends. Section is null here
                // only when no segment matched a code, and then nothing is added.
                if (section != null)
                {
                    section.DG(document, runs);
                }
            }
        
            /// <summary>
            /// Derived classes create the section for the given position. DG passes this object as
            /// owner and then reads the returned section's Content, Style and image lookup.
            /// </summary>
            protected abstract LRC VE(DXC owner, JSD element, ImageGear.Formats.Office.Spreadsheets.IGTitleSection titleSection);
        }
    }
