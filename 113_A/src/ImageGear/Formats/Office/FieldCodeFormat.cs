/*
 * Converts Word field codes found while laying out a document into rendered content, using one
 * shared instance on the converter (cvt.CurrentFieldCode) as a state machine across calls. A begin
 * field character sets that state and leaves a hidden marker instance in the text block's inlines.
 * ProcessFieldCode then reads the instruction text into a field type and its parameter text. The
 * end field character sends the field to a type-specific handler, which removes or moves the
 * inlines that follow the marker and adds rendered text, drawings or hyperlink styling. REF fields
 * that contain nested fields save their state on their begin marker, and the matching end
 * character restores it.
 */
#region Using directives

using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

using System.Xml;

using System.Globalization;

using System.Text.RegularExpressions;
#endregion // #region Using directives

namespace ImageGear.Formats.Office
{
   /// <summary>
   /// Serves two roles: the shared per-document field state kept on the converter, and hidden
   /// inline markers that record where each field began inside a text block.
   /// </summary>
   internal class FieldCodeFormat : Format
   {
      #region Public Defines
      //Constructor
      public FieldCodeFormat()
         : base(null)
      {
         // A fresh instance has no open field, no type, empty parameter text and nesting level 0;
         // FieldChar stays null.
         this.BeginFound = false;
         this.FieldType = FieldCodeFormatType.NONE;
         this.FieldData = string.Empty;
         this.NestedLevel = 0;
      }

      /// <summary>
      /// Builds a begin marker that carries its FieldChar, so the seeking helpers can recognise it
      /// among the text block's inlines.
      /// </summary>
      private FieldCodeFormat(FieldChar fieldChar)
         : this()
      {
         this.FieldChar = fieldChar;
      }
      #endregion // Public Defines

      #region Private Fields

      /// <summary>
      /// Captures the argument of a \@ switch, either a quoted string or the next run of non-space
      /// characters; e.g. `\@ "dd MMMM yyyy"` yields the group `"dd MMMM yyyy"` with its quotes
      /// still attached.
      /// </summary>
      internal static readonly Regex dateTimeRegex = new Regex(@"\s*\\@\s*(?<format>""[^""]*""|\S+)", 
         RegexOptions.IgnoreCase | RegexOptions.Compiled);
      /// <summary>
      /// Matches one or more switches in sequence, each either a \@ format or a unit switch \k, \b
      /// or \m. When a group matches several times, Groups[...].Value returns its last capture.
      /// </summary>
      internal static readonly Regex fileSizeRegex = new Regex(@"(?:\s*(?:\\@\s*(?<format>""[^""]*""|\S+)|\\(?<unit>[kKbBmM])\b))+", 
         RegexOptions.IgnoreCase | RegexOptions.Compiled);

      /// <summary>
      /// Captures the word after a \* switch; Match returns only the first one, so `\* ROMAN \*
      /// MERGEFORMAT` yields "ROMAN".
      /// </summary>
      internal static readonly Regex pageFormatRegex = new Regex(@"\s*\\\*\s*(?<pageFormat>[a-zA-Z-]+)", 
         RegexOptions.IgnoreCase | RegexOptions.Compiled);

      #endregion //Private Fields

      #region Methods

      public override int Zorder
      {
         get { return 1; }
      }

      public override bool IsTheSame
      {
         get { return true; }
      }

      /// <summary>
      /// A marker is its own layout element; there is nothing to build.
      /// </summary>
      public override FormatElement GetElement(FormatContext context)
      {
         return this;
      }

      public override void Offset(double x, double y)
      {
      }

      /// <summary>
      /// The marker renders as one hidden character, so it holds a text position in the inlines
      /// without drawing anything.
      /// </summary>
      public override TextRun CreateTextRun()
      {
         return new TextHidden(1);
      }

      /// <summary>
      /// Returns the shared state to the same values the public constructor sets and also clears
      /// FieldChar.
      /// </summary>
      public void Reset()
      {
         this.BeginFound = false;
         this.FieldType = FieldCodeFormatType.NONE;
         this.FieldData = string.Empty;
         this.FieldChar = null;
         this.NestedLevel = 0;
      }
      #endregion // #region Methods

      #region Private Properties

      /// <summary>
      /// True between a begin field character and the matching end on the shared state. Instruction
      /// text is ignored while it is false.
      /// </summary>
      private bool BeginFound { get; set; }

      /// <summary>
      /// Field kind recognised from the instruction text; it selects the handler at the end
      /// character and is NONE when no handler applies.
      /// </summary>
      private FieldCodeFormatType FieldType { get; set; }

      /// <summary>
      /// Parameter text after the field name, already trimmed at both ends, e.g. `\@ "d MMMM"`.
      /// </summary>
      private string FieldData { get; set; }

      /// <summary>
      /// Only markers carry a FieldChar. The shared state leaves it null, which makes the seeking
      /// helpers skip it.
      /// </summary>
      private FieldChar FieldChar { get; set; }

      /// <summary>
      /// On the shared state this counts the REF fields currently suspended by a nested field. On a
      /// marker it is the level saved when that marker was suspended, and 0 for an ordinary marker.
      /// </summary>
      private int NestedLevel { get; set; }

      #endregion //Private Properties

      #region Private interface
      #region Dispatching
      /// <summary>
      /// Splits instruction text into a field name and parameters. With " PAGE \* MERGEFORMAT ",
      /// TrimStart gives "PAGE \* MERGEFORMAT ", the first space is at index 4, field becomes
      /// "PAGE" and FieldData becomes "\* MERGEFORMAT".
      /// </summary>
      public static void ProcessFieldCode(FieldCode fieldCode, OfficeConvertingDocument cvt)
      {
         //If there is no begin, then skip processing this Field code
         if (!cvt.CurrentFieldCode.BeginFound)
         { return; }

         //If there is no field code text, then skip processing this Field code
         if (string.IsNullOrEmpty(fieldCode.Text))
         { return; }

         //The XML string is similar to the text which is visible in Word,
         //If so, it will be like:  ' PAGE \* MERGEFORMAT '
         //If not, it will be like: 'PAGE'

         //Remove the lead empty characters
         string tempText = fieldCode.Text.TrimStart();

         //Find the first ' ' character
         int spaceExist = tempText.IndexOf(' ', 0);

         // When there is no space, FieldData is not assigned here and keeps its current value,
         // which the processing dispatcher clears after each handled field.
         string field;
         //If there is no ' ', means no text follows the field type
         if (spaceExist == -1)
         {
            //so using the tempText directly as the field
            field = tempText;

            //otherwise, means the field code has some parameters
         }
         else
         {
            //so, find the field type part
            field = tempText.Substring(0, spaceExist);

            //then the left part of the field code is the special fields parameters
            cvt.CurrentFieldCode.FieldData = tempText.Substring(spaceExist + 1, 
               tempText.Length - spaceExist - 1).TrimEnd();
         }

         // The comparison is case-sensitive. Names not listed, including lower-case ones, leave
         // FieldType at the NONE value set by the begin character, so the field's end only drops
         // its begin marker. AUTHOR is handled as DOCPROPERTY.
         switch (field)
         {
            case "AUTHOR":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.DOCPROPERTY;
               break;
            case "DATE":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.DATE;
               break;
            case "CREATEDATE":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.CREATEDATE;
               break;
            case "FILESIZE":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.FILESIZE;
               break;
            case "FORMCHECKBOX":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.FORMCHECKBOX;
               break;
            case "FORMDROPDOWN":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.FORMDROPDOWN;
               break;
            case "FORMTEXT":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.FORMTEXT;
               break;
            case "PAGE":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.PAGE;
               break;
            case "REF":
               cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.REF;
               break;
         }
      }

      /// <summary>
      /// Drives the field state machine for each field character. Begin opens a field and adds a
      /// marker. End either closes the open field or resumes a suspended REF, and then runs the
      /// handler. Separate changes nothing, so result text after it stays in the inlines until the
      /// end character's handler deals with it.
      /// </summary>
      public static void Dispatching(FieldChar fieldChar, 
         TextBlock textBlock, OfficeConvertingDocument cvt, Content context)
      {
         //FieldCharElement is markup that includes the field character or special character.
         //This element is compared to a begin field char element, a separate field character,
         //and an end field character.
         switch (fieldChar.FieldCharType.Value)
         {
            // A begin that arrives while a field is already open means a nested field.
            case FieldCharValues.Begin:
               {
                  //Find the begin field char of the current field.
                  if (cvt.CurrentFieldCode.BeginFound)
                  {
                     // Trace for a REF containing a nested field: the outer begin adds marker A at
                     // level 0 and its text sets REF; the inner begin finds A (level -1 accepts
                     // any level), raises both levels to 1 and copies REF and its parameters onto
                     // A. The inner begin then adds marker B at level 0.
                     if (FieldCodeFormatType.REF == cvt.CurrentFieldCode.FieldType)
                     {
                        FieldCodeFormat tempField = FindUncompleteNestedField(textBlock, -1);
                        if (tempField != null)
                        {
                           // Both values must change together. The end character later searches
                           // for a marker whose level equals the shared level.
                           tempField.NestedLevel = cvt.CurrentFieldCode.NestedLevel = 
                              cvt.CurrentFieldCode.NestedLevel + 1;
                           tempField.FieldType = cvt.CurrentFieldCode.FieldType;
                           tempField.FieldData = cvt.CurrentFieldCode.FieldData;
                        }
                        else
                        {
                           // For any other open type, the outer field is given up: its top-level
                           // begin marker is removed and the result is not used.
                           var fieldCharPair = FindBeginFieldChar(textBlock);
                        }
                     }
                     else
                     {
                        var fieldCharPair = FindBeginFieldChar(textBlock);
                     }
                  }

                  // The new field always starts untyped; ProcessFieldCode assigns the type once
                  // its instruction text arrives.
                  cvt.CurrentFieldCode.BeginFound = true;
                  cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.NONE;

                  //Record all the field begin position
                  textBlock.Inlines.Add(new FieldCodeFormat(fieldChar));

                  break;
               }

            // When BeginFound is false at an end character, either a suspended REF is finished
            // here or there is nothing to close.
            case FieldCharValues.End:
               {
                  TextBlock refBlock = null;

                  //Find the end field char of the current field.
                  if (!cvt.CurrentFieldCode.BeginFound)
                  {
                     // Starts true so that an end with no suspended REF, or one whose saved marker
                     // cannot be found, clears the type and returns.
                     bool bFoundBlock = true;
                     if (cvt.CurrentFieldCode.NestedLevel > 0)
                     {
                        FieldCodeFormat tempField;
                        // Continuing the trace: after the inner field has closed, the outer end
                        // finds A at level 1, searching back through earlier text blocks if
                        // needed. refBlock is the block holding A, where the REF range starts.
                        refBlock = FindUncompleteNestedBlock(textBlock, 
                           cvt.CurrentFieldCode.NestedLevel, out tempField);
                        if (refBlock != null)
                        {
                           cvt.CurrentFieldCode.NestedLevel--;
                           cvt.CurrentFieldCode.FieldType = tempField.FieldType; 
                           cvt.CurrentFieldCode.FieldData = tempField.FieldData;
                           // The shared level drops back to 0 and REF with its parameters is
                           // restored from A. A is then taken out of the inlines and passed to
                           // AddBlock, so the top-level begin search no longer sees it.
                           refBlock.Inlines.Remove(tempField);
                           refBlock.AddBlock(tempField);
                           bFoundBlock = false;
                        }
                     }

                     if (bFoundBlock)
                     {
                        cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.NONE;
                        return;
                     }
                  }

                  // The field is closed in both paths, whether it was opened directly or resumed
                  // from a saved marker.
                  cvt.CurrentFieldCode.BeginFound = false;

                  //Remove all begin field code characters of the current field
                  if (FieldCodeFormatType.NONE == cvt.CurrentFieldCode.FieldType)
                  { 
                     // An untyped field only drops its begin marker. Any result text between the
                     // begin and end stays in the block.
                     var fieldCharPair = FindBeginFieldChar(textBlock); 
                  }
                  else
                  { Dispatching(textBlock, cvt, context, refBlock ?? textBlock); }

                  break;
               }

            // The separator needs no action; the handlers remove or keep the result text when the
            // end character arrives.
            case FieldCharValues.Separate:
               break;

            default:
               //skip special and deleted FieldCharValues
               cvt.CurrentFieldCode.BeginFound = false;
               break;
         }
      }
      #endregion // #region Dispatching

      #region Seeking
      /// <summary>
      /// Returns the index and FieldChar of the first begin marker at nesting level 0 and removes
      /// that marker from the inlines. If there is none, it returns (int.MaxValue, null) and
      /// removes nothing.
      /// </summary>
      private static Utility.Pair<int, FieldChar> FindBeginFieldChar(TextBlock 
         textBlock)
      {
         //Begin a normal searching and find the whole field
         var beginFieldCharInfo = new Utility.Pair<int, FieldChar>(int.MaxValue,
                     (FieldChar)null);

         //Searching the textBlock for begin field char
         for (int i = 0; i < textBlock.Inlines.Count; i++)
         {
            FieldCodeFormat inline = textBlock.Inlines[i] as FieldCodeFormat;
            if (inline == null)
            {
               continue;
            }

            if (inline.FieldChar == null)
            {
               continue;
            }

            if ((FieldCharValues)inline.FieldChar.FieldCharType != FieldCharValues.Begin)
            {
               continue;
            }

            // Markers holding a suspended REF are skipped, so closing a nested field never
            // consumes the outer field's marker.
            if (inline.NestedLevel != 0)
            {
               continue;
            }

            // After the removal, index i points at the inline that followed the marker.
            // FindEndFieldChar starts its sweep from there.
            beginFieldCharInfo.First = i;
            beginFieldCharInfo.Second = inline.FieldChar;

            //Remove all begin field code characters of the current field.
            textBlock.Inlines.RemoveAt(i);

            break;
         }

         return beginFieldCharInfo;
      }

      /// <summary>
      /// Returns the first begin marker in the block's inlines, without removing it. A nestedLevel
      /// of -1 accepts any level; otherwise the marker's saved level must match.
      /// </summary>
      private static FieldCodeFormat FindUncompleteNestedField(TextBlock textBlock, int nestedLevel)
      {
         //Searching the textBlock for uncompleted field char
         foreach (Format blkObj in textBlock.Inlines)
         {
            FieldCodeFormat fieldCodeFormat = blkObj as FieldCodeFormat;
            if (fieldCodeFormat == null) continue;
            if (fieldCodeFormat.FieldChar == null) continue;
            if ((FieldCharValues)fieldCodeFormat.FieldChar.FieldCharType != FieldCharValues.Begin) continue;
            if (nestedLevel != -1 && nestedLevel != fieldCodeFormat.NestedLevel) continue;

            return fieldCodeFormat;
         }

         return null;
      }

      /// <summary>
      /// Searches this block, then walks back through Previous, and returns the first block holding
      /// a begin marker at the given level together with that marker. It returns null once a
      /// predecessor is null or is not a TextBlock.
      /// </summary>
      private static TextBlock FindUncompleteNestedBlock(TextBlock tempBlock, int nestedLevel,
         out FieldCodeFormat fieldCharFormat)
      {
         fieldCharFormat = FindUncompleteNestedField(tempBlock, nestedLevel);
         if (fieldCharFormat != null)
         {
            return tempBlock;
         }

         TextBlock prevBlock = tempBlock.Previous as TextBlock;
         if (prevBlock == null)
         {
            return null;
         }

         return FindUncompleteNestedBlock(prevBlock, nestedLevel, out fieldCharFormat);
      }

      #endregion // #region Seeking

      #region Processing
      /// <summary>
      /// Runs the handler for the current field type; NONE and any unlisted type run no handler.
      /// Afterwards the type and parameters are cleared, so the next field starts from an empty
      /// state. refBlock is used only by REF, as the first block of the range.
      /// </summary>
      private static void Dispatching(TextBlock textBlock, OfficeConvertingDocument cvt, 
         Content context, TextBlock refBlock)
      {
         switch (cvt.CurrentFieldCode.FieldType)
         {
            case FieldCodeFormatType.DOCPROPERTY:
               ProcessDocProperty(textBlock, cvt);
               break;
            case FieldCodeFormatType.CREATEDATE:
            case FieldCodeFormatType.DATE:
               ProcessDate(textBlock, cvt, context);
               break;
            case FieldCodeFormatType.FILESIZE:
               ProcessFileSize(textBlock, cvt, context);
               break;
            case FieldCodeFormatType.FORMCHECKBOX:
            case FieldCodeFormatType.FORMDROPDOWN:
            case FieldCodeFormatType.FORMTEXT:
               ProcessFormField(textBlock, cvt, context);
               break;
            case FieldCodeFormatType.PAGE:
               ProcessPage(textBlock, cvt, context);
               break;
            case FieldCodeFormatType.REF:
               ProcessReference(refBlock, textBlock, cvt);
               break;
         }

         // Reset the field data
         cvt.CurrentFieldCode.FieldType = FieldCodeFormatType.NONE;
         cvt.CurrentFieldCode.FieldData = string.Empty;
      }

      /// <summary>
      /// Builds a "hyperlink" element in the document namespace and moves every inline, from the
      /// field's begin position to the end of the block, inside it. ExtractReference then receives
      /// the parameter text, and the element is appended to the block.
      /// </summary>
      private static void ProcessDocProperty(TextBlock textBlock, OfficeConvertingDocument cvt)
      {
         #region DOCPROPERTY

         //Find end field char of the current field
         var parentElement = textBlock.BindingElement.Node.CreateElement(string.Empty, 
            "hyperlink", OfficeConvertingDocument.XmlNamespace_Str) as LayoutElement;

         FieldChar fieldchar;

         // With no top-level begin marker, nothing has been moved and the hyperlink element is
         // never attached.
         if ((fieldchar = FindEndFieldChar(textBlock, parentElement)) == null)
         {
            return;
         }

         if (!string.IsNullOrEmpty(cvt.CurrentFieldCode.FieldData)) 
            ReferenceProcessor.ExtractReference(parentElement, cvt.CurrentFieldCode.FieldData);

         textBlock.BindingElement.AppendChild(parentElement);

         #endregion // #region DOCPROPERTY
      }

      /// <summary>
      /// Renders the current date and time for both DATE and CREATEDATE, formatted with the
      /// invariant culture.
      /// </summary>
      private static void ProcessDate(TextBlock textBlock, OfficeConvertingDocument cvt, Content context)
      {
         #region DATE CREATEDATE

         //Find end field code of the current field.
         FieldChar fieldCharEnd = FindEndFieldChar(textBlock, null);

         string fieldData = cvt.CurrentFieldCode.FieldData;

         // For `\@ "DD/MM/yyyy"` the quoted group is stripped of quotes, giving "DD/MM/yyyy", and
         // the replacements below turn it into "dd/MM/yyyy". Without a \@ switch, fieldData keeps
         // the raw parameter text.
         Match regexMatch = dateTimeRegex.Match(fieldData);
         if (regexMatch.Success)
         {
            fieldData = regexMatch.Groups["format"].Value.Trim(Convert.ToChar('"'));

            // Longest sequences are replaced first. The results are lower-case and are not matched
            // again by the later single "D" replacement; e.g. "DDDD" becomes "dddd", not "dDdD".
            fieldData = fieldData.Replace("DDDD", "dddd");
            fieldData = fieldData.Replace("DDD", "ddd");
            fieldData = fieldData.Replace("DD", "dd");
            fieldData = fieldData.Replace("D", "d");
         }

         // Only empty text falls back to the defaults: "MM/dd/yyyy" for DATE and "yyyy-MM-dd" for
         // CREATEDATE.
         if (string.IsNullOrEmpty(fieldData))
         {
            if (FieldCodeFormatType.DATE == cvt.CurrentFieldCode.FieldType)
            { fieldData = "MM/dd/yyyy"; }
            else
            { fieldData = "yyyy-MM-dd"; }
         }

         textBlock.AddContent(PlainTextFormat.ProcessPlainText(textBlock, DateTime.Now.ToString(
            fieldData, CultureInfo.InvariantCulture), context.CurrentContent()));

         #endregion // #region DATE CREATEDATE
      }

      /// <summary>
      /// Renders the converter's FileInfo.Size after removing the field's inlines, optionally
      /// scaled to kilobytes or megabytes and formatted by the \@ switch.
      /// </summary>
      private static void ProcessFileSize(TextBlock textBlock, OfficeConvertingDocument cvt, Content context)
      {
         #region FILESIZE

         //Find end field code of the current field.
         FieldChar fieldCharEnd = FindEndFieldChar(textBlock, null);

         long fileSize = cvt.FileInfo.Size;
         string fieldData = string.Empty;

         // For `\k \@ "#,##0"` with a 1,536-byte file, unit becomes "K" and the size becomes
         // Math.Round(1.5) = 2, printed as "2".
         Match regexMatch = fileSizeRegex.Match(cvt.CurrentFieldCode.FieldData);
         if (regexMatch.Success)
         {
            fieldData = regexMatch.Groups["format"].Value.Trim(Convert.ToChar('"'));

            string unit = regexMatch.Groups["unit"].Value.TrimStart(new char[] { '\\' }).ToUpperInvariant();
            switch (unit)
            {
               case "K": //K
                  // Math.Round with default rounding rounds halves to even: 2,560 bytes gives 2.5,
                  // which becomes 2. A \b unit matches no case and leaves the size in bytes.
                  fileSize = (long)Math.Round(fileSize / 1024.0, 0);
                  break;
               case "M": //M
                  fileSize = (long)Math.Round(fileSize / (1024.0 * 1024), 0);
                  break;
            }
         }

         // fieldData is passed to long.ToString as a numeric format string. When nothing matched,
         // it is empty and the default format is used.
         textBlock.AddContent(PlainTextFormat.ProcessPlainText(textBlock, 
            fileSize.ToString(fieldData, CultureInfo.InvariantCulture), context.CurrentContent()));

         #endregion //#region FILESIZE
      }

      /// <summary>
      /// Reads the form field data from the FieldChar returned after the field's inlines are
      /// removed. Each checkbox, drop-down or text-input child adds one piece of content: a drawn
      /// box, the selected or default text with a silver background, or a silver placeholder
      /// rectangle when there is no text.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", 
         Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
         Justification = "Impossible to reduce the number of types to which it is coupled.")]
      private static void ProcessFormField(TextBlock textBlock, OfficeConvertingDocument cvt, Content context)
      {
         #region FORMCHECKBOX FORMDROPDOWN FORMTEXT

         //Find end field code of the current field.
         FieldChar fieldCharEnd = FindEndFieldChar(textBlock, null);
         // Without form field data nothing is drawn, but the field's inlines have already been
         // removed.
         if (fieldCharEnd == null || fieldCharEnd.FormFieldData == null)
         { return; }

         FormFieldData formFieldData = fieldCharEnd.FormFieldData;
         foreach (OpenXmlElement formFieldDataItem in formFieldData.ChildElements)
         {
            if (formFieldDataItem is CheckBox)
            {
               bool checkedField = false;
               foreach (OpenXmlElement checkedState in formFieldDataItem.ChildElements)
               {
                  if (checkedState is DefaultCheckBoxFormFieldState)
                  { checkedField = ((OnOffType)checkedState).Val == null || ((OnOffType)checkedState).Val.Value; }
               }

               // Get the size of the checkbox
               LayoutStyle checkBoxStyle = cvt.Formatter.GetLayoutStyle(null, "FormFieldCheckBox", 
                  context);
               // Width is taken from the style height divided by the standard ratio, and the
               // height is then set equal to it, so the box is square.
               checkBoxStyle.Width = checkBoxStyle.Height / FormFieldConstants.StandardCheckBoxSizeRatio;
               checkBoxStyle.Height = checkBoxStyle.Width;

               bool leftToRight = cvt.CalcFlowDirection(context) ==
                  FlowDirection.LeftToRight;
               MarginType margin = textBlock.BindingElement.Node.TextContainer.Margin;
               // Left-to-right text starts at the left margin; otherwise the start is the left
               // margin plus the right margin.
               double x = leftToRight ? margin.Left : margin.Left + margin.Right;
               double y = margin.Top;

               PolyLineBlockObject crossBorder = null;
               VectorDrawingsBlock drawingsBlock = VectorDrawingsBlock.CreateBlockObject(
                  textBlock.BindingElement.Node);

               PolyLineBlockObject checkBoxBorder = PolyLineBlockObject.CreateBlockObject(
                  textBlock.BindingElement, "CheckBoxBorder");

               checkBoxBorder.BoundingBox.X = x;

               // Cannot use the [Red, Green, Blue] APIs since they might still point to their original values
               checkBoxBorder.StrokeColor = System.Windows.Media.Color.FromRgb(0, 0, 0);
               checkBoxBorder.FillColor = System.Windows.Media.Color.FromRgb(192, 192, 192);

               checkBoxBorder.Alpha = 1;

               checkBoxBorder.IsClosed = true;

               // The four corners are traced clockwise from the top-left. IsClosed together with
               // CloseShape joins the last corner back to the start so the gray fill covers the
               // box.
               checkBoxBorder.BeginPolyLine();

               checkBoxBorder.MoveTo(x, y, true);
               checkBoxBorder.LineTo(x + checkBoxStyle.Width, y, true);
               checkBoxBorder.LineTo(x + checkBoxStyle.Width, y + checkBoxStyle.Height, true);
               checkBoxBorder.LineTo(x, y + checkBoxStyle.Height, true);

               checkBoxBorder.EndPolyLine();

               checkBoxBorder.CloseShape();

               // A checked box adds two half-transparent diagonals. The second MoveTo starts a
               // separate stroke, so the lines form an X rather than a Z.
               if (checkedField)
               {
                  crossBorder = PolyLineBlockObject.CreateBlockObject(
                     textBlock.BindingElement, "CheckBoxCross");

                  // Cannot use the Red, Green, Blue APIs since they might still point to their original values
                  crossBorder.StrokeColor = System.Windows.Media.Color.FromRgb(0, 0, 0);
                  crossBorder.Alpha = 0.5;

                  crossBorder.BeginPolyLine();

                  crossBorder.MoveTo(x, y, true);
                  crossBorder.LineTo(x + checkBoxStyle.Width, y + checkBoxStyle.Height, true);
                  crossBorder.MoveTo(x, y + checkBoxStyle.Height, true);
                  crossBorder.LineTo(x + checkBoxStyle.Width, y, true);

                  crossBorder.EndPolyLine();
               }

               drawingsBlock.Add(checkBoxBorder);
               if (crossBorder != null)
               {
                  drawingsBlock.Add(crossBorder);
               }

               textBlock.AddContent(drawingsBlock);
            }
            else if (formFieldDataItem is DropDownListFormField)
            {
               // When no default index element is present, the first entry is shown. Each
               // ListEntryFormField is appended in document order.
               int selectedIndex = 0;
               List<string> dropDownItems = new List<string>();

               foreach (OpenXmlElement item in formFieldDataItem.ChildElements)
               {
                  if (item is ListEntryFormField)
                  { dropDownItems.Add((string)((ListEntryFormField)item).Val); }
                  else if (item is DefaultDropDownListItemIndex)
                  { selectedIndex = (int)((DefaultDropDownListItemIndex)item).Val; }
               }

               // With entries "Red", "Green", "Blue" and index 1 the text is "Green"; an index of
               // 5 is out of range, gives null and draws the placeholder.
               string curText = selectedIndex < dropDownItems.Count ? 
                  dropDownItems[selectedIndex] : null;

               if (string.IsNullOrEmpty(curText))
               {
                  // Get the size of the checkbox
                  LayoutStyle checkBoxStyle = cvt.Formatter.GetLayoutStyle(
                     null, "FormFieldCheckBox", context);
                  // The placeholder takes the checkbox style's height and is 2.5 times as wide.
                  checkBoxStyle.Width = checkBoxStyle.Height * 2.5;

                  bool leftToRight = cvt.CalcFlowDirection(
                     context) == FlowDirection.LeftToRight;
                  MarginType textMargin = textBlock.BindingElement.Node.TextContainer.Margin;

                  double x = leftToRight ? textMargin.Left : textMargin.Left + textMargin.Right;
                  double y = textMargin.Top;

                  VectorDrawingsBlock formFIeldBlock = VectorDrawingsBlock.CreateBlockObject(
                     textBlock.BindingElement.Node, "FormField");
                  formFIeldBlock.Add(RectangleBlockObject.CreateBlockObject(textBlock.BindingElement.Node, null, 
                     new RectangleD(x, y, checkBoxStyle.Width, checkBoxStyle.Height), 
                     new SolidColorBrush(Colors.Silver)));

                  textBlock.AddContent(formFIeldBlock);
               }
               else
               {
                  // Only these form-field text paths allow a null context; a fresh Content is used
                  // in its place.
                  PlainTextFormat fieldFormat = PlainTextFormat.ProcessPlainText(textBlock, 
                     curText, context != null ? context.CurrentContent() : new Content(null));
                  fieldFormat.Id = "FormField";

                  // The existing background setter on the text style is passed to
                  // AddOrUpdateAttachedPropertyValue with false, then a silver background setter
                  // is added, which marks the text as a form field.
                  fieldFormat.Style.AddOrUpdateAttachedPropertyValue(fieldFormat.Style.
                     GetAttachedProperty(LayoutProperties.BackgroundProperty), false);
                  fieldFormat.Style.Setters.Add(AttachedPropertySetter.CreateSetter<PlainTextFormat>(
                     LayoutProperties.BackgroundProperty, new SolidColorBrush(Colors.Silver)));

                  textBlock.AddContent(fieldFormat);
               }
            }
            else if (formFieldDataItem is TextInput)
            {
               // If several default-text elements are present, the last one read is used.
               string curText = null;
               foreach (OpenXmlElement item in formFieldDataItem.ChildElements)
               {
                  if (item is DefaultTextBoxFormFieldString)
                  { curText = ((DefaultTextBoxFormFieldString)item).Val; }
               }

               // Empty or missing default text gets the same silver placeholder as an empty
               // drop-down.
               if (string.IsNullOrEmpty(curText))
               {
                  // Get the size of the checkbox
                  LayoutStyle checkBoxStyle = cvt.Formatter.GetLayoutStyle(null, 
                     "FormFieldCheckBox", context);
                  checkBoxStyle.Width = checkBoxStyle.Height * 2.5;

                  bool leftToRight = cvt.CalcFlowDirection(context) ==
                     FlowDirection.LeftToRight;
                  MarginType textMargin = textBlock.BindingElement.Node.TextContainer.Margin;

                  double x = leftToRight ? textMargin.Left : textMargin.Left + textMargin.Right;
                  double y = textMargin.Top;

                  VectorDrawingsBlock formFIeldBlock = VectorDrawingsBlock.CreateBlockObject(
                     textBlock.BindingElement.Node, "FormField");
                  formFIeldBlock.Add(RectangleBlockObject.CreateBlockObject(textBlock.BindingElement.Node, null, 
                     new RectangleD(x, y, checkBoxStyle.Width, checkBoxStyle.Height), 
                     new SolidColorBrush(Colors.Silver)));

                  textBlock.AddContent(formFIeldBlock);
               }
               else
               {
                  PlainTextFormat fieldFormat = PlainTextFormat.ProcessPlainText(
                     textBlock, curText, context != null ? context.CurrentContent() : new Content(null));
                  fieldFormat.Id = "FormField";

                  fieldFormat.Style.AddOrUpdateAttachedPropertyValue(fieldFormat.Style.GetAttachedProperty(
                     LayoutProperties.BackgroundProperty), false);
                  fieldFormat.Style.Setters.Add(AttachedPropertySetter.CreateSetter<PlainTextFormat>(
                     LayoutProperties.BackgroundProperty, new SolidColorBrush(Colors.Silver)));

                  textBlock.AddContent(fieldFormat);
               }
            }
         }

         #endregion //#region FORMCHECKBOX FORMDROPDOWN FORMTEXT
      }

      /// <summary>
      /// Removes the field's inlines and writes the converter's current page number in the format
      /// chosen by the \* switch.
      /// </summary>
      private static void ProcessPage(TextBlock textBlock, OfficeConvertingDocument cvt, Content context)
      {
         #region PAGE

         //Find end field code of the current field.
         FieldChar fieldCharEnd = FindEndFieldChar(textBlock, null);

         // Check current page number
         int currentPageNumber = cvt.CurrentPageNumber;
         int pageNumber = currentPageNumber;

         string fieldData = string.Empty;
         // For "\* ROMAN \* MERGEFORMAT" the first \* switch wins, so pageFormat is "ROMAN". For
         // "\* MERGEFORMAT" alone, the word falls through the switch to a plain decimal number.
         Match regexMatch = pageFormatRegex.Match(cvt.CurrentFieldCode.FieldData);
         if (regexMatch.Success)
         {
            System.Text.RegularExpressions.Group pageFormatGroup = regexMatch.Groups["pageFormat"];

            string outputFormat = pageFormatGroup.Value.Trim(Convert.ToChar('"'));
            fieldData = outputFormat;
         }

         string tempText = string.Empty;
         // The regex ignores case but these cases do not, so "Roman" produces decimal.
         // "roman-list" is rendered the same as "roman".
         switch(fieldData)
         {
            case "roman":
               tempText = RomanNumberRepresentation.Convert(pageNumber,
                  RomanNumberRepresentation.RomanNumberFormat.LowerCase);
               break;
            case "ROMAN":
               tempText = RomanNumberRepresentation.Convert(pageNumber,
                  RomanNumberRepresentation.RomanNumberFormat.UpperCase);
               break;
            case "roman-list":
               tempText = RomanNumberRepresentation.Convert(pageNumber,
                  RomanNumberRepresentation.RomanNumberFormat.LowerCase);
               break;
            case "ordinal":
               tempText = RomanOrdinalRepresentation.Convert(pageNumber);
               break;
            default:
               CultureInfo cInfo = CultureInfo.InvariantCulture;
               tempText = pageNumber.ToString(cInfo);
               break;
         }

         textBlock.AddContent(
            PlainTextFormat.ProcessPlainText(
            textBlock,
            tempText,
            context.CurrentContent()));

         #endregion // #region PAGE
      }

      /// <summary>
      /// Walks text blocks from curBlock forward through Next until it reaches lastBlock or a
      /// predecessor that is not a TextBlock. For each styled hyperlink inline it drops its own
      /// foreground and underline where they agree with the named style's values, and re-lays out
      /// any inline it changed.
      /// </summary>
      private static void ProcessReference(TextBlock curBlock, TextBlock lastBlock, OfficeConvertingDocument cvt)
      {
         #region REF

         foreach (Format inline in curBlock.Inlines)
         {
            if (!ReferenceProcessor.IsHyperlink(inline))
            { continue; }

            if (inline.Style == null)
            { continue; }

            Brush styleForeground = null;
            // The style content is looked up only when the inline's style has an Id. Without it,
            // styleForeground stays null and any foreground set directly on the inline is dropped.
            Content styleContent = !string.IsNullOrEmpty(inline.Style.Id) ? 
               cvt.GetStyleContent(inline.Style.Id) : null;
            AttachedPropertySetter setter;
            if (styleContent != null)
            {
               setter = styleContent.GetAttachedProperty(LayoutProperties.ForegroundProperty);
               if (setter != null)
               { styleForeground = setter.Value as Brush; }
            }

            bool changed = false;
            setter = inline.Style.GetAttachedProperty(LayoutProperties.ForegroundProperty);
            if (setter != null)
            {
               // The inline's foreground is updated with false when the named style has no
               // foreground or has the same brush.
               if (styleForeground == null || BrushHelper.AreEqual(styleForeground, setter.Value as Brush))
               {
                  inline.Style.AddOrUpdateAttachedPropertyValue(setter, false);
                  changed = true;
               }
            }

            TextDecoration styleUnderline = null;
            if (styleContent != null)
            {
               setter = styleContent.GetAttachedProperty(Format.TextDecorationsProperty);
               if (setter != null && setter.Value is TextDecorationCollection)
               {
                  foreach (TextDecoration decoration in (TextDecorationCollection)setter.Value)
                  {
                     if (decoration.Location == TextDecorationLocation.Underline)
                     {
                        styleUnderline = decoration;
                        break;
                     }
                  }
               }
            }

            setter = inline.Style.GetAttachedProperty(Format.TextDecorationsProperty);
            if (setter != null && setter.Value is TextDecorationCollection)
            {
               // A copy is edited so the collection held by the setter is changed only through the
               // assignment below.
               TextDecorationCollection decorations = ((TextDecorationCollection)setter.Value).Clone();
               foreach (TextDecoration decoration in decorations)
               {
                  if (decoration.Location == TextDecorationLocation.Underline)
                  {
                     FormatElement underlineElement = inline.FindChild("HyperlinkUnderline");
                     // The underline is kept when there is no "HyperlinkUnderline" child, or when
                     // the style has an underline that differs from this one.
                     if (underlineElement == null || 
                        (styleUnderline != null && !TextDecorationHelper.AreEqual(styleUnderline, decoration, true)))
                     {
                        break;
                     }

                     // The loop breaks right after Remove, so enumeration never continues over the
                     // changed collection.
                     decorations.Remove(decoration);
                     inline.RemoveChild(underlineElement);
                     setter.Value = decorations;
                     changed = true;
                     break;
                  }
               }
            }

            // Only inlines whose style was actually changed are re-laid out.
            if (changed)
            { inline.Invalidate(); }
         }

         // Recursion stops after lastBlock has been processed; when both arguments are the same
         // block, only that block is handled.
         if (curBlock == lastBlock)
         { return; }

         TextBlock nextBlock = curBlock.Next as TextBlock;
         if (nextBlock == null)
         { return; }

         ProcessReference(nextBlock, lastBlock, cvt);

         #endregion // #region REF
      }

      /// <summary>
      /// Removes the field's top-level begin marker, then handles every inline from that position
      /// to the end of the block. With a parent element, each inline's bound XML element is moved
      /// under it; otherwise the inline is removed from the block. If there is no begin marker, the
      /// start index is int.MaxValue and nothing is touched.
      /// </summary>
      private static FieldChar FindEndFieldChar(TextBlock textBlock, LayoutElement parentElement)
      {
         var fieldCharPair = FindBeginFieldChar(textBlock);

         //Process every element from the begin field char position to the end of the text block.
         int curPos = fieldCharPair.First;

         // The count is read again on each pass because removals shrink the inlines.
         while (curPos < textBlock.Inlines.Count)     
         {
            if (parentElement != null)
            {
               //Move all element from paragraph to parentElement
               LayoutElement curElement = textBlock.Inlines[curPos].BindingElement;

               //Remove the element from paragraph at first
               curElement.ParentNode.RemoveChild(curElement);

               //Append the element to parentElement
               XmlNode element = parentElement.AppendChild(curElement);
            }
            else
            {
               //Actually remove the Element from TextBlock
               textBlock.RemoveBlock(curPos--);
            }

            // After RemoveBlock, the post-decrement and this increment cancel out, so the next
            // inline, which has shifted into curPos, is handled next. In the move branch the
            // inlines stay in place and the index advances.
            curPos++;
         }

         // The value returned is the FieldChar of the removed begin marker, or null if none was
         // found.
         return fieldCharPair.Second;
      }
      #endregion // #region Processing
      #endregion // #region Private interface
   }
}
