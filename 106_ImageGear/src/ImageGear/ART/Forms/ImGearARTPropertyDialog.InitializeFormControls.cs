/*
 * Fills the shared controls of a tabbed property dialog from the one annotation mark held in
 * currentMark, using a single method that runs in fixed stages. It adds every unit to
 * dictionaryUnits, loads the option lists, detaches the optional tab pages from the tab control
 * pageGeneral, then switches on the mark's Type to attach only the pages that type uses and copy
 * its properties into them. One set of colour swatches, opacity spinner, border and head controls
 * is relabelled, shown, hidden or disabled differently by each case, so a case must deal with
 * every shared control it relies on. The image, Text and PopupText cases also call two
 * InitializeForm_Controls_For helpers. After the switch the data-monitor page is appended and
 * PopulateViewingMode is called, whatever the Type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
  public partial class ImGearARTPropertyDialog : Form
  {
    /// <summary>
    /// Builds the dialog for currentMark in three steps. It fills every option list, removes all
    /// optional tabs, then adds back and presets only the tabs that fit currentMark.Type. The lists
    /// are filled first because the switch sets SelectedIndex on them, and a ComboBox with no items
    /// throws ArgumentOutOfRangeException for any index but -1.
    /// </summary>
    private void InitializeForm_Controls()
    {
      // The dictionary is keyed by each unit's Abbreviation, and Dictionary.Add throws
      // ArgumentException on a repeated key. Two units sharing an abbreviation would therefore
      // stop the dialog here, before any control is filled. So would a second run of this method
      // on the same dialog instance, since nothing clears dictionaryUnits or the Items lists
      // first.
      foreach (ImGearARTMeasurementUnit muValue in measurementUnitArray) dictionaryUnits.Add(muValue.Abbreviation, muValue);
      // The 0..255 range lets the switch assign a mark's Opacity directly. NumericUpDown.Value
      // throws ArgumentOutOfRangeException for anything outside Minimum..Maximum, so an Opacity
      // above 255 or below 0 fails at that assignment. Eight cases later lower Maximum to 1 for
      // their own use.
      numFillOpacity.Minimum = 0;
      numFillOpacity.Maximum = 255;
      // Order matters in every list filled below, because the switch selects entries by casting a
      // mark's enum straight to an int index. For this list, a Border.Style whose value is 3
      // selects the fourth item added here. With eleven entries, any style value outside 0..10
      // makes the SelectedIndex setter throw ArgumentOutOfRangeException.
      comboBorderStyle.Items.Add(Language.Str(5341));
      comboBorderStyle.Items.Add(Language.Str(5352));
      comboBorderStyle.Items.Add(Language.Str(5361));
      comboBorderStyle.Items.Add(Language.Str(5368));
      comboBorderStyle.Items.Add(Language.Str(5385));
      comboBorderStyle.Items.Add(Language.Str(5410));
      comboBorderStyle.Items.Add(Language.Str(5431));
      comboBorderStyle.Items.Add(Language.Str(5452));
      comboBorderStyle.Items.Add(Language.Str(5473));
      comboBorderStyle.Items.Add(Language.Str(5494));
      comboBorderStyle.Items.Add(Language.Str(5515));
      // Cap and join lists get two entries each. CapStyle and JoinStyle values assigned by the
      // Line, Polyline, Ruler, PolyRuler, Protractor and Curve cases must therefore be 0 or 1.
      comboCapStyle.Items.Add(Language.Str(5536));
      comboCapStyle.Items.Add(Language.Str(5545));
      comboJoinStyle.Items.Add(Language.Str(5556));
      comboJoinStyle.Items.Add(Language.Str(5545));
      // Two format entries. When a Text or TextCallout mark has no Callout, the switch selects
      // index 1 of this list rather than index 0.
      comboCalloutFormatType.Items.Add(Language.Str(2710));
      comboCalloutFormatType.Items.Add(Language.Str(5567));
      // The callout line-style list repeats the border-style strings in the same order and number.
      // Callout.Line.Style therefore indexes it with the same 0..10 numbering that Border.Style
      // uses for comboBorderStyle.
      comboCalloutLineStyle.Items.Add(Language.Str(5341));
      comboCalloutLineStyle.Items.Add(Language.Str(5352));
      comboCalloutLineStyle.Items.Add(Language.Str(5361));
      comboCalloutLineStyle.Items.Add(Language.Str(5368));
      comboCalloutLineStyle.Items.Add(Language.Str(5385));
      comboCalloutLineStyle.Items.Add(Language.Str(5410));
      comboCalloutLineStyle.Items.Add(Language.Str(5431));
      comboCalloutLineStyle.Items.Add(Language.Str(5452));
      comboCalloutLineStyle.Items.Add(Language.Str(5473));
      comboCalloutLineStyle.Items.Add(Language.Str(5494));
      comboCalloutLineStyle.Items.Add(Language.Str(5515));
      // The start- and end-head lists are built from identical sequences of ten entries, so one
      // head-type value picks the same position in either list. StartHeadType, EndHeadType and the
      // arrow's HeadType must each fall in 0..9.
      comboStartHeadType.Items.Add(Language.Str(5584));
      comboStartHeadType.Items.Add(Language.Str(5341));
      comboStartHeadType.Items.Add(Language.Str(3886));
      comboStartHeadType.Items.Add(Language.Str(5599));
      comboStartHeadType.Items.Add(Language.Str(5626));
      comboStartHeadType.Items.Add(Language.Str(5635));
      comboStartHeadType.Items.Add(Language.Str(5648));
      comboStartHeadType.Items.Add(Language.Str(5663));
      comboStartHeadType.Items.Add(Language.Str(5676));
      comboStartHeadType.Items.Add(Language.Str(5626));
      comboEndHeadType.Items.Add(Language.Str(5584));
      comboEndHeadType.Items.Add(Language.Str(5341));
      comboEndHeadType.Items.Add(Language.Str(3886));
      comboEndHeadType.Items.Add(Language.Str(5599));
      comboEndHeadType.Items.Add(Language.Str(5626));
      comboEndHeadType.Items.Add(Language.Str(5635));
      comboEndHeadType.Items.Add(Language.Str(5648));
      comboEndHeadType.Items.Add(Language.Str(5663));
      comboEndHeadType.Items.Add(Language.Str(5676));
      comboEndHeadType.Items.Add(Language.Str(5626));
      comboScaleMode.Items.Add(Language.Str(5687));
      comboScaleMode.Items.Add(Language.Str(5722));
      comboScaleMode.Items.Add(Language.Str(5741));
      comboScaleMode.Items.Add(Language.Str(5794));
      comboScaleMode.Items.Add(Language.Str(5817));
      comboScaleMode.Items.Add(Language.Str(5834));
      comboScaleMode.Items.Add(Language.Str(5879));
      comboScaleMode.Items.Add(Language.Str(5904));
      comboMarkupTextType.Items.Add(Language.Str(5955));
      comboMarkupTextType.Items.Add(Language.Str(5982));
      comboMarkupTextType.Items.Add(Language.Str(6007));
      comboMarkupTextType.Items.Add(Language.Str(6034));
      // Two entries, so the TextType of a Text or PopupText mark must be 0 or 1 when it is cast to
      // an index for this combo.
      comboTypedTextType.Items.Add(Language.Str(6057));
      comboTypedTextType.Items.Add(Language.Str(6080));
      // The units go in as objects, not strings, so the combo shows each item's display text. The
      // Ruler and PolyRuler cases later look a unit up by its ToString() text with
      // FindStringExact, which depends on that display text matching.
      comboRulerMeasureUnit.Items.AddRange(measurementUnitArray);

      // Every optional page is detached before the switch. The pages a mark shows, and their
      // order, therefore come only from the Add calls in its case, because TabControl appends each
      // added page at the end. For example, Rectangle adds line then appearance, so its line page
      // precedes its appearance page. Pages never removed here stay on the control for every mark
      // type.
      pageGeneral.Controls.Remove(pageText);
      pageGeneral.Controls.Remove(pageContent);
      pageGeneral.Controls.Remove(pageLine);
      pageGeneral.Controls.Remove(pageAppearance);
      pageGeneral.Controls.Remove(pageImage);
      pageGeneral.Controls.Remove(pageEncryption);
      pageGeneral.Controls.Remove(pageThumbnail);
      pageGeneral.Controls.Remove(pageRuler);
      pageGeneral.Controls.Remove(pageCallout);
      pageGeneral.Controls.Remove(pageRegion);
      pageGeneral.Controls.Remove(pageDataMonitor);
      // Set before the switch because visibility applies to every mark type, including PolyLine2
      // and MetaContour, whose cases change nothing.
      cbxViewOnScreen.Checked = currentMark.Visible;

      // Each case casts currentMark to the class that belongs to its Type, so a Type that disagrees
      // with the runtime class throws InvalidCastException. Colours read without a null test must
      // be set, and Color.FromArgb throws ArgumentException for any component outside 0..255.
      // Panel colours always get alpha 255; transparency is shown only through numFillOpacity.
      switch (currentMark.Type)
      {
        case ImGearARTMarkType.Audio:
          {
            ImGearARTAudio objAudio = (ImGearARTAudio)currentMark;
            this.Text = Language.Str(6109);

            // Audio borrows the image page for its file name and relabels buttonFile. This case
            // adds no appearance page and leaves the colour and opacity controls untouched.
            pageGeneral.Controls.Add(pageImage);
            textFileName.Text = objAudio.FileName;
            buttonFile.Text = Language.Str(6142);
            // Here the file button is both shown and usable. Image shows it but disables it, while
            // ImageReference and TextFromFile fill the file-name box without touching the button
            // at all.
            buttonFile.Visible = true;
            pageGeneral.SelectedTab = pageImage;
            break;
          }

        case ImGearARTMarkType.Button:
          {
            ImGearARTButton objButton = (ImGearARTButton)currentMark;
            this.Text = Language.Str(6151);
            // Button gets the text, content and appearance pages, in that order. Its label text
            // goes into the shared textText box, which several text-like cases also fill.
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);

            textText.Text = objButton.Text;
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6186);
            // Slot one takes the fill colour and slot two the text colour, each with its own
            // caption. Neither slot has a no-colour checkbox made visible in this case.
            panelColor1.BackColor = Color.FromArgb(objButton.FillColor.Red, objButton.FillColor.Green, objButton.FillColor.Blue);
            labelColor2.Text = Language.Str(6207);
            panelColor2.BackColor = Color.FromArgb(objButton.TextColor.Red, objButton.TextColor.Green, objButton.TextColor.Blue);
            // Only two colour slots apply to a button, so the third label and swatch are hidden.
            // Because all cases share these controls, each case hides the slots it does not use
            // instead of relying on some earlier state.
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objButton.Opacity;
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.Image:
          {
            ImGearARTImage objMarkupImage = (ImGearARTImage)currentMark;
            this.Text = Language.Str(6228);
            // Thumbnail and viewing-mode setup runs before this case adds its image, line and
            // appearance pages. The same two calls appear in the ImageEmbedded, ImageReference,
            // Text and PopupText cases.
            InitializeForm_Controls_ForThumbnail();
            InitializeForm_Controls_ForViewingMode();
            pageGeneral.Controls.Add(pageImage);

            buttonFile.Text = Language.Str(6261);
            // The disabled button leaves the image's file name visible but offers no way to pick a
            // new file from this dialog.
            buttonFile.Enabled = false;
            buttonFile.Visible = true;
            // Only this case maps a null FileName to an empty string explicitly. Audio and
            // ImageReference assign FileName as it stands.
            textFileName.Text = objMarkupImage.FileName != null ? objMarkupImage.FileName : "";
            pageGeneral.Controls.Add(pageLine);

            // This border block is repeated for Rectangle, Ellipse, Polygon, RichText, Text and
            // PopupText. A null Border means no border: the combo still selects index 0 so it
            // shows a valid entry, the style and width controls are greyed out, and
            // checkBorderNoFill is ticked. numBorderWidth is written only when a border exists, so
            // without one it keeps its previous value.
            labelBorderStyle.Text = Language.Str(6272);
            labelBorderWidth.Text = Language.Str(6297);
            if (objMarkupImage.Border != null)
            {
              // Border.Style becomes a list index, so it must be 0..10. Border.Width passes
              // through Convert.ToDecimal, which throws OverflowException for a value beyond
              // decimal's range. The result must also fit numBorderWidth's own range, or the Value
              // setter throws.
              comboBorderStyle.SelectedIndex = (int)objMarkupImage.Border.Style;
              numBorderWidth.Value = Convert.ToDecimal(objMarkupImage.Border.Width);
            }
            else
            {
              comboBorderStyle.SelectedIndex = 0;
              labelBorderStyle.Enabled = false;
              labelBorderWidth.Enabled = false;
              comboBorderStyle.Enabled = false;
              numBorderWidth.Enabled = false;
              checkBorderNoFill.Checked = true;
            }
            // Made visible after both branches, so the checkbox appears for image marks with or
            // without a border and is ticked only when Border was null.
            checkBorderNoFill.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);

            labelColor1.Text = Language.Str(6322);
            // Slot one is the border colour. A missing Border and a Border with no Color both give
            // the same result: a disabled swatch and a ticked checkNoColor1. The ||
            // short-circuits, so Border.Color is never read when Border is null.
            if ((objMarkupImage.Border == null) || (objMarkupImage.Border.Color == null))
            {
              labelColor1.Enabled = false;
              panelColor1.Enabled = false;
              checkNoColor1.Checked = true;
            }
            else
            {
              panelColor1.BackColor = Color.FromArgb(objMarkupImage.Border.Color.Red, objMarkupImage.Border.Color.Green,
                  objMarkupImage.Border.Color.Blue);
            }
            checkNoColor1.Visible = true;
            // Image marks have only a border colour, so slots two and three are hidden along with
            // their no-colour boxes. numFillOpacity is hidden too, although labelOpacity is not
            // changed here.
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            checkNoColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Visible = false;
            pageGeneral.SelectedTab = pageThumbnail;
            break;
          }

        case ImGearARTMarkType.ImageEmbedded:
          {
            ImGearARTImageEmb objImageEmb = (ImGearARTImageEmb)currentMark;
            this.Text = Language.Str(6347);
            InitializeForm_Controls_ForThumbnail();
            InitializeForm_Controls_ForViewingMode();
            // An embedded image gets only the thumbnail and viewing-mode setup. No image, line or
            // appearance page is added for it.
            pageGeneral.SelectedTab = pageThumbnail;
            break;
          }

        case ImGearARTMarkType.ImageReference:
          {
            ImGearARTImageRef objImageRef = (ImGearARTImageRef)currentMark;
            this.Text = Language.Str(6398);
            InitializeForm_Controls_ForThumbnail();
            InitializeForm_Controls_ForViewingMode();
            // Like Image, this case adds the image page, but it copies FileName without a null
            // check and does not touch buttonFile, the line page or the appearance page.
            pageGeneral.Controls.Add(pageImage);
            textFileName.Text = objImageRef.FileName;
            pageGeneral.SelectedTab = pageThumbnail;
            break;
          }

        case ImGearARTMarkType.Encryption:
          {
            ImGearARTEncryption objEncryption = (ImGearARTEncryption)currentMark;
            this.Text = Language.Str(6451);
            // Only the encryption page is added in this case. The mark therefore shows that page,
            // any pages never removed, and the data-monitor page appended after the switch.
            pageGeneral.Controls.Add(pageEncryption);
            textPassword.Text = objEncryption.Password;
            pageGeneral.SelectedTab = pageEncryption;
            break;
          }

        case ImGearARTMarkType.HotSpot:
          {
            ImGearARTHotSpot objHotSpot = (ImGearARTHotSpot)currentMark;
            this.Text = Language.Str(6494);
            // HotSpot adds only the appearance page and uses one fill swatch plus the opacity
            // spinner at its full 0..255 range.
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objHotSpot.FillColor.Red, objHotSpot.FillColor.Green, objHotSpot.FillColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objHotSpot.Opacity;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Rectangle:
          {
            ImGearARTRectangle objMarkupRectangle = (ImGearARTRectangle)currentMark;
            this.Text = Language.Str(6542);
            // Rectangle follows the shape layout: line page with the border block, then appearance
            // page with border colour in slot one, fill colour in slot two and full-range opacity.
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Text = Language.Str(6272);
            labelBorderWidth.Text = Language.Str(6297);
            if (objMarkupRectangle.Border != null)
            {
              comboBorderStyle.SelectedIndex = (int)objMarkupRectangle.Border.Style;
              numBorderWidth.Value = Convert.ToDecimal(objMarkupRectangle.Border.Width);
            }
            else
            {
              comboBorderStyle.SelectedIndex = 0;
              labelBorderStyle.Enabled = false;
              labelBorderWidth.Enabled = false;
              comboBorderStyle.Enabled = false;
              numBorderWidth.Enabled = false;
              checkBorderNoFill.Checked = true;
            }
            checkBorderNoFill.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6322);
            if ((objMarkupRectangle.Border == null) || (objMarkupRectangle.Border.Color == null))
            {
              labelColor1.Enabled = false;
              panelColor1.Enabled = false;
              checkNoColor1.Checked = true;
            }
            else
            {
              panelColor1.BackColor = Color.FromArgb(objMarkupRectangle.Border.Color.Red, objMarkupRectangle.Border.Color.Green, objMarkupRectangle.Border.Color.Blue);
            }
            checkNoColor1.Visible = true;

            labelColor2.Text = Language.Str(6186);
            // The fill colour is handled like the border colour. A null FillColor disables slot
            // two and ticks checkNoColor2. Otherwise the swatch takes the colour's red, green and
            // blue.
            if (objMarkupRectangle.FillColor == null)
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
              checkNoColor2.Checked = true;
            }
            else
            {
              panelColor2.BackColor = Color.FromArgb(objMarkupRectangle.FillColor.Red, objMarkupRectangle.FillColor.Green, objMarkupRectangle.FillColor.Blue);
            }
            checkNoColor2.Visible = true;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objMarkupRectangle.Opacity;
            // The highlighter checkbox is shown in five cases: Rectangle, Ellipse, Line, Polyline
            // and Polygon. Each one copies the mark's IsHighlighter into it.
            checkHighlighter.Visible = true;
            checkHighlighter.Checked = objMarkupRectangle.IsHighlighter;

            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.FilledRectangle:
          {
            ImGearARTFilledRectangle objMarkupFilledRectangle = (ImGearARTFilledRectangle)currentMark;
            this.Text = Language.Str(6583);
            pageGeneral.Controls.Add(pageAppearance);

            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupFilledRectangle.FillColor.Red,
                objMarkupFilledRectangle.FillColor.Green, objMarkupFilledRectangle.FillColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            // Maximum drops to 1 before Value is set, turning the spinner into a two-state switch
            // that runs opposite to Highlight. Highlight true gives 0 and false gives 1, so a
            // highlighted filled rectangle opens with the box at 0. The same pattern appears in
            // eight cases: the three Filled and three Hollow shapes, Arrow and Freeline.
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupFilledRectangle.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.HollowRectangle:
          {
            ImGearARTHollowRectangle objMarkupHollowRectangle = (ImGearARTHollowRectangle)currentMark;
            this.Text = Language.Str(6638);
            pageGeneral.Controls.Add(pageLine);

            // Hollow shapes carry a single BorderWidth and no border style, so the style label and
            // combo are hidden. The width box is relabelled with the same caption that line-type
            // marks use.
            labelBorderStyle.Visible = false;
            comboBorderStyle.Visible = false;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupHollowRectangle.BorderWidth);
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            // BorderColor fills slot one with no null branch, and no no-colour checkbox is made
            // visible for it in this case.
            panelColor1.BackColor = Color.FromArgb(objMarkupHollowRectangle.BorderColor.Red, objMarkupHollowRectangle.BorderColor.Green,
                objMarkupHollowRectangle.BorderColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupHollowRectangle.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Highlighter:
          {
            ImGearARTHighlighter objMarkupHighlighter = (ImGearARTHighlighter)currentMark;
            this.Text = Language.Str(6704);
            pageGeneral.Controls.Add(pageAppearance);

            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupHighlighter.FillColor.Red,
                objMarkupHighlighter.FillColor.Green, objMarkupHighlighter.FillColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            // Highlighter hides both the opacity label and the spinner, unlike the Filled and
            // Hollow shapes, which keep the spinner visible but limited to 0..1.
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Redaction:
          {
            ImGearARTRedaction objMarkupRedaction = (ImGearARTRedaction)currentMark;
            this.Text = Language.Str(6749);
            // Same layout as Highlighter: only the appearance page, one fill swatch, and the
            // opacity label and spinner hidden.
            pageGeneral.Controls.Add(pageAppearance);

            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupRedaction.FillColor.Red,
                objMarkupRedaction.FillColor.Green, objMarkupRedaction.FillColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Ellipse:
          {
            ImGearARTEllipse objMarkupEllipse = (ImGearARTEllipse)currentMark;
            this.Text = Language.Str(6790);
            // Ellipse uses exactly the Rectangle layout: the border block, the border and fill
            // colour slots with their no-colour boxes, full-range opacity and the highlighter
            // checkbox.
            pageGeneral.Controls.Add(pageLine);
            labelBorderStyle.Text = Language.Str(6272);
            labelBorderWidth.Text = Language.Str(6297);
            if (objMarkupEllipse.Border != null)
            {
              comboBorderStyle.SelectedIndex = (int)objMarkupEllipse.Border.Style;
              numBorderWidth.Value = Convert.ToDecimal(objMarkupEllipse.Border.Width);
            }
            else
            {
              comboBorderStyle.SelectedIndex = 0;
              labelBorderStyle.Enabled = false;
              labelBorderWidth.Enabled = false;
              comboBorderStyle.Enabled = false;
              numBorderWidth.Enabled = false;
              checkBorderNoFill.Checked = true;
            }
            checkBorderNoFill.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6322);
            if ((objMarkupEllipse.Border == null) || (objMarkupEllipse.Border.Color == null))
            {
              labelColor1.Enabled = false;
              panelColor1.Enabled = false;
              checkNoColor1.Checked = true;
            }
            else
            {
              panelColor1.BackColor = Color.FromArgb(objMarkupEllipse.Border.Color.Red,
                  objMarkupEllipse.Border.Color.Green, objMarkupEllipse.Border.Color.Blue);
            }
            checkNoColor1.Visible = true;

            labelColor2.Text = Language.Str(6186);
            if (objMarkupEllipse.FillColor == null)
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
              checkNoColor2.Checked = true;
            }
            else
            {
              panelColor2.BackColor = Color.FromArgb(objMarkupEllipse.FillColor.Red,
                  objMarkupEllipse.FillColor.Green, objMarkupEllipse.FillColor.Blue);
            }
            checkNoColor2.Visible = true;
            labelColor3.Visible = false;
            panelColor3.Visible = false;

            numFillOpacity.Value = objMarkupEllipse.Opacity;
            checkHighlighter.Visible = true;
            checkHighlighter.Checked = objMarkupEllipse.IsHighlighter;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.FilledEllipse:
          {
            ImGearARTFilledEllipse objMarkupFilledEllipse = (ImGearARTFilledEllipse)currentMark;
            this.Text = Language.Str(6827);
            // FilledEllipse matches FilledRectangle: one fill swatch, and opacity narrowed to 0..1
            // and driven inversely by Highlight.
            pageGeneral.Controls.Add(pageAppearance);

            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupFilledEllipse.FillColor.Red,
                objMarkupFilledEllipse.FillColor.Green, objMarkupFilledEllipse.FillColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupFilledEllipse.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.HollowEllipse:
          {
            ImGearARTHollowEllipse objMarkupHollowEllipse = (ImGearARTHollowEllipse)currentMark;
            this.Text = Language.Str(6878);
            // HollowEllipse matches HollowRectangle: hidden style row, BorderWidth in the width
            // box, BorderColor in slot one and the 0..1 opacity switch.
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Visible = false;
            comboBorderStyle.Visible = false;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupHollowEllipse.BorderWidth);
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupHollowEllipse.BorderColor.Red,
                objMarkupHollowEllipse.BorderColor.Green, objMarkupHollowEllipse.BorderColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupHollowEllipse.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Line:
          {
            ImGearARTLine objMarkupLine = (ImGearARTLine)currentMark;
            this.Text = Language.Str(6929);
            pageGeneral.Controls.Add(pageLine);

            // For a line, comboBorderStyle shows the line's own Style under a different caption.
            // Style is cast straight to an index with no null branch, so it must be 0..10.
            labelBorderStyle.Text = Language.Str(6960);
            comboBorderStyle.SelectedIndex = (int)objMarkupLine.Style;

            labelCapStyle.Visible = true;
            comboCapStyle.Visible = true;
            comboCapStyle.SelectedIndex = (int)objMarkupLine.CapStyle;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupLine.Width);

            // Each head row is a type combo with length and angle spinners. Every value passes
            // through Convert.ToDecimal and must fit its spinner's Minimum..Maximum, or the Value
            // setter throws ArgumentOutOfRangeException.
            labelStartHead.Visible = true;
            comboStartHeadType.Visible = true;
            comboStartHeadType.SelectedIndex = (int)objMarkupLine.StartHeadType;
            numStartHeadLength.Visible = true;
            numStartHeadLength.Value = Convert.ToDecimal(objMarkupLine.StartHeadLength);
            numStartHeadAngle.Visible = true;
            numStartHeadAngle.Value = Convert.ToDecimal(objMarkupLine.StartHeadAngle);

            labelEndHead.Visible = true;
            comboEndHeadType.Visible = true;
            comboEndHeadType.SelectedIndex = (int)objMarkupLine.EndHeadType;
            numEndHeadLength.Visible = true;
            numEndHeadLength.Value = Convert.ToDecimal(objMarkupLine.EndHeadLength);
            numEndHeadAngle.Visible = true;
            numEndHeadAngle.Value = Convert.ToDecimal(objMarkupLine.EndHeadAngle);

            // The captions for length and angle are separate controls from their spinners and are
            // shown here as a group. Arrow, which reuses only the start row, leaves these captions
            // as they were.
            labelStartHeadLength.Visible = true;
            labelStartHeadAngle.Visible = true;
            labelEndHeadLength.Visible = true;
            labelEndHeadAngle.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupLine.Color.Red, objMarkupLine.Color.Green, objMarkupLine.Color.Blue);
            // Slot two holds the head fill colour. A null HeadFillColor only disables the slot:
            // unlike the shape cases, no no-colour checkbox is ticked or shown for it.
            labelColor2.Text = Language.Str(6971);
            if (objMarkupLine.HeadFillColor != null)
            {
              panelColor2.BackColor = Color.FromArgb(objMarkupLine.HeadFillColor.Red, objMarkupLine.HeadFillColor.Green, objMarkupLine.HeadFillColor.Blue);
            }
            else
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
            }
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            // Lines keep the full 0..255 opacity range, unlike Arrow and Freeline, which use the
            // two-state spinner.
            numFillOpacity.Value = objMarkupLine.Opacity;
            checkHighlighter.Visible = true;
            checkHighlighter.Checked = objMarkupLine.IsHighlighter;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Arrow:
          {
            ImGearARTArrow objMarkupArrow = (ImGearARTArrow)currentMark;
            this.Text = Language.Str(7002);
            pageGeneral.Controls.Add(pageLine);

            // An arrow has a single head, shown in the start-head row. Its style row is hidden and
            // only HeadType, HeadLength and HeadAngle are copied.
            labelBorderStyle.Visible = false;
            comboBorderStyle.Visible = false;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupArrow.Width);
            labelStartHead.Visible = true;
            comboStartHeadType.Visible = true;
            comboStartHeadType.SelectedIndex = (int)objMarkupArrow.HeadType;
            numStartHeadLength.Visible = true;
            numStartHeadLength.Value = Convert.ToDecimal(objMarkupArrow.HeadLength);
            numStartHeadAngle.Visible = true;
            numStartHeadAngle.Value = Convert.ToDecimal(objMarkupArrow.HeadAngle);

            // dY is the vertical distance from the start-head row to the hidden style row. Adding
            // it to each start-head control lifts that row into the freed space. For example, with
            // labelBorderStyle.Top at 12 and labelStartHead.Top at 84, dY is -72, and the label,
            // combo and both spinners each move up 72 pixels.
            int dY = labelBorderStyle.Top - labelStartHead.Top;
            labelStartHead.Top += dY;
            comboStartHeadType.Top += dY;
            numStartHeadLength.Top += dY;
            numStartHeadAngle.Top += dY;
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupArrow.Color.Red, objMarkupArrow.Color.Green, objMarkupArrow.Color.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupArrow.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Polyline:
          {
            ImGearARTPolyline objMarkupPolyline = (ImGearARTPolyline)currentMark;
            this.Text = Language.Str(7035);
            // Polyline extends the Line layout with a join-style combo and checkClosed. Start and
            // end heads, head fill colour and the highlighter box are handled exactly as for Line.
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Text = Language.Str(6960);
            comboBorderStyle.SelectedIndex = (int)objMarkupPolyline.Style;

            labelCapStyle.Visible = true;
            comboCapStyle.Visible = true;
            comboCapStyle.SelectedIndex = (int)objMarkupPolyline.CapStyle;
            labelJoinStyle.Visible = true;
            comboJoinStyle.Visible = true;
            comboJoinStyle.SelectedIndex = (int)objMarkupPolyline.JoinStyle;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupPolyline.Width);
            // checkClosed appears only for Polyline and Freeline and mirrors the mark's IsClosed.
            checkClosed.Visible = true;
            checkClosed.Checked = objMarkupPolyline.IsClosed;

            labelStartHead.Visible = true;
            comboStartHeadType.Visible = true;
            comboStartHeadType.SelectedIndex = (int)objMarkupPolyline.StartHeadType;
            numStartHeadLength.Visible = true;
            numStartHeadLength.Value = Convert.ToDecimal(objMarkupPolyline.StartHeadLength);
            numStartHeadAngle.Visible = true;
            numStartHeadAngle.Value = Convert.ToDecimal(objMarkupPolyline.StartHeadAngle);

            labelEndHead.Visible = true;
            comboEndHeadType.Visible = true;
            comboEndHeadType.SelectedIndex = (int)objMarkupPolyline.EndHeadType;
            numEndHeadLength.Visible = true;
            numEndHeadLength.Value = Convert.ToDecimal(objMarkupPolyline.EndHeadLength);
            numEndHeadAngle.Visible = true;
            numEndHeadAngle.Value = Convert.ToDecimal(objMarkupPolyline.EndHeadAngle);

            labelStartHeadLength.Visible = true;
            labelStartHeadAngle.Visible = true;
            labelEndHeadLength.Visible = true;
            labelEndHeadAngle.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupPolyline.Color.Red, objMarkupPolyline.Color.Green, objMarkupPolyline.Color.Blue);
            labelColor2.Text = Language.Str(6971);
            if (objMarkupPolyline.HeadFillColor != null)
            {
              panelColor2.BackColor = Color.FromArgb(objMarkupPolyline.HeadFillColor.Red, objMarkupPolyline.HeadFillColor.Green, objMarkupPolyline.HeadFillColor.Blue);
            }
            else
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
            }
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objMarkupPolyline.Opacity;
            checkHighlighter.Visible = true;
            checkHighlighter.Checked = objMarkupPolyline.IsHighlighter;

            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Freeline:
          {
            ImGearARTFreeLine objMarkupFreeline = (ImGearARTFreeLine)currentMark;
            this.Text = Language.Str(7074);
            // Freeline shows no style row and no heads: only its width, the closed flag, one
            // colour swatch and the 0..1 opacity switch.
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Visible = false;
            comboBorderStyle.Visible = false;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupFreeline.Width);
            checkClosed.Visible = true;
            checkClosed.Checked = objMarkupFreeline.IsClosed;
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupFreeline.Color.Red, objMarkupFreeline.Color.Green, objMarkupFreeline.Color.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupFreeline.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Polygon:
          {
            ImGearARTPolygon objMarkupPolygon = (ImGearARTPolygon)currentMark;
            this.Text = Language.Str(7123);
            // Polygon uses the Rectangle layout plus a fill-rule combo.
            pageGeneral.Controls.Add(pageLine);
            labelBorderStyle.Text = Language.Str(6272);
            labelBorderWidth.Text = Language.Str(6297);
            if (objMarkupPolygon.Border != null)
            {
              comboBorderStyle.SelectedIndex = (int)objMarkupPolygon.Border.Style;
              numBorderWidth.Value = Convert.ToDecimal(objMarkupPolygon.Border.Width);
            }
            else
            {
              comboBorderStyle.SelectedIndex = 0;
              labelBorderStyle.Enabled = false;
              labelBorderWidth.Enabled = false;
              comboBorderStyle.Enabled = false;
              numBorderWidth.Enabled = false;
              checkBorderNoFill.Checked = true;
            }
            checkBorderNoFill.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6322);
            if ((objMarkupPolygon.Border == null) || (objMarkupPolygon.Border.Color == null))
            {
              labelColor1.Enabled = false;
              panelColor1.Enabled = false;
              checkNoColor1.Checked = true;
            }
            else
            {
              panelColor1.BackColor = Color.FromArgb(objMarkupPolygon.Border.Color.Red, objMarkupPolygon.Border.Color.Green, objMarkupPolygon.Border.Color.Blue);
            }
            checkNoColor1.Visible = true;

            labelColor2.Text = Language.Str(6186);
            if (objMarkupPolygon.FillColor == null)
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
              checkNoColor2.Checked = true;
            }
            else
            {
              panelColor2.BackColor = Color.FromArgb(objMarkupPolygon.FillColor.Red, objMarkupPolygon.FillColor.Green, objMarkupPolygon.FillColor.Blue);
            }
            checkNoColor2.Visible = true;
            labelColor3.Visible = false;
            panelColor3.Visible = false;

            numFillOpacity.Value = objMarkupPolygon.Opacity;
            checkHighlighter.Visible = true;
            checkHighlighter.Checked = objMarkupPolygon.IsHighlighter;
            comboFillRule.Visible = true;
            // comboFillRule is not filled in this method, so it must already hold items. FillRule
            // becomes an index like the other enum values and must be below the combo's item
            // count.
            comboFillRule.SelectedIndex = (int)objMarkupPolygon.FillRule;
            labelFillRule.Visible = true;

            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.FilledPolygon:
          {
            ImGearARTFilledPolygon objMarkupFilledPolygon = (ImGearARTFilledPolygon)currentMark;
            this.Text = Language.Str(7160);
            // FilledPolygon matches FilledRectangle, with one fill swatch and the 0..1 opacity
            // switch.
            pageGeneral.Controls.Add(pageAppearance);

            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupFilledPolygon.FillColor.Red,
                objMarkupFilledPolygon.FillColor.Green, objMarkupFilledPolygon.FillColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupFilledPolygon.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.HollowPolygon:
          {
            ImGearARTHollowPolygon objMarkupHollowPolygon = (ImGearARTHollowPolygon)currentMark;
            this.Text = Language.Str(7211);
            // HollowPolygon matches the other hollow shapes, with a hidden style row, BorderWidth,
            // BorderColor and the 0..1 opacity switch.
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Visible = false;
            comboBorderStyle.Visible = false;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupHollowPolygon.BorderWidth);
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupHollowPolygon.BorderColor.Red, objMarkupHollowPolygon.BorderColor.Green,
                objMarkupHollowPolygon.BorderColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Maximum = 1;
            numFillOpacity.Value = objMarkupHollowPolygon.Highlight ? 0 : 1;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.RichText:
          {
            ImGearARTRichText objMarkupRichText = (ImGearARTRichText)currentMark;
            this.Text = Language.Str(7262);
            // RichText adds the content page first and selects it at the end. The page's caption
            // is changed for this type.
            pageGeneral.Controls.Add(pageContent);

            pageContent.Text = Language.Str(7303);
            // The Rtf string is assigned to the box's Text, so it appears as markup rather than
            // formatted text. ReadOnly stops the content from being edited here.
            textText.Text = objMarkupRichText.Rtf;
            textText.ReadOnly = true;

            // After the content page, RichText follows the shape layout: the border block, border
            // and fill colour slots, and full-range opacity. It has no highlighter checkbox.
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Text = Language.Str(6272);
            labelBorderWidth.Text = Language.Str(6297);
            if (objMarkupRichText.Border != null)
            {
              comboBorderStyle.SelectedIndex = (int)objMarkupRichText.Border.Style;
              numBorderWidth.Value = Convert.ToDecimal(objMarkupRichText.Border.Width);
            }
            else
            {
              comboBorderStyle.SelectedIndex = 0;
              labelBorderStyle.Enabled = false;
              labelBorderWidth.Enabled = false;
              comboBorderStyle.Enabled = false;
              numBorderWidth.Enabled = false;
              checkBorderNoFill.Checked = true;
            }
            checkBorderNoFill.Visible = true;
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6322);
            if ((objMarkupRichText.Border == null) || (objMarkupRichText.Border.Color == null))
            {
              labelColor1.Enabled = false;
              panelColor1.Enabled = false;
              checkNoColor1.Checked = true;
            }
            else
            {
              panelColor1.BackColor = Color.FromArgb(objMarkupRichText.Border.Color.Red, objMarkupRichText.Border.Color.Green, objMarkupRichText.Border.Color.Blue);
            }
            checkNoColor1.Visible = true;

            labelColor2.Text = Language.Str(6186);
            if (objMarkupRichText.FillColor == null)
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
              checkNoColor2.Checked = true;
            }
            else
            {
              panelColor2.BackColor = Color.FromArgb(objMarkupRichText.FillColor.Red,
                  objMarkupRichText.FillColor.Green, objMarkupRichText.FillColor.Blue);
            }
            checkNoColor2.Visible = true;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objMarkupRichText.Opacity;
            pageGeneral.SelectedTab = pageContent;
            break;
          }

        case ImGearARTMarkType.Text:
          {
            ImGearARTText objMarkupText = (ImGearARTText)currentMark;
            this.Text = Language.Str(7310);
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);
            // Text is the fullest case. It adds text, content, line, appearance, region and
            // callout pages, and also runs the thumbnail and viewing-mode setup.
            textText.Text = objMarkupText.Text;
            // TextType must be 0 or 1 to index the two-entry typed-text list.
            comboTypedTextType.SelectedIndex = (int)objMarkupText.TextType;
            comboTypedTextType.Visible = true;
            // Only the left padding is shown. Padding.Left passes through Convert.ToDecimal into
            // numMarginLeft.
            numMarginLeft.Value = Convert.ToDecimal(objMarkupText.Padding.Left);
            numMarginLeft.Visible = true;
            labelMarginLeft.Visible = true;

            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Text = Language.Str(6272);
            labelBorderWidth.Text = Language.Str(6297);
            // Text shows both the border-shading and autosize checkboxes. BorderShading is copied
            // only when a Border exists; otherwise checkBorderShading keeps its previous state.
            checkBorderShading.Visible = true;
            checkAutosize.Visible = true;
            checkAutosize.Checked = objMarkupText.AutoSize;
            if (objMarkupText.Border != null)
            {
              comboBorderStyle.SelectedIndex = (int)objMarkupText.Border.Style;
              numBorderWidth.Value = Convert.ToDecimal(objMarkupText.Border.Width);
              checkBorderShading.Checked = objMarkupText.BorderShading;
            }
            else
            {
              comboBorderStyle.SelectedIndex = 0;
              labelBorderStyle.Enabled = false;
              labelBorderWidth.Enabled = false;
              comboBorderStyle.Enabled = false;
              numBorderWidth.Enabled = false;
              checkBorderNoFill.Checked = true;
            }
            checkBorderNoFill.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6322);
            if ((objMarkupText.Border == null) || (objMarkupText.Border.Color == null))
            {
              labelColor1.Enabled = false;
              panelColor1.Enabled = false;
              checkNoColor1.Checked = true;
            }
            else
            {
              panelColor1.BackColor = Color.FromArgb(objMarkupText.Border.Color.Red, objMarkupText.Border.Color.Green, objMarkupText.Border.Color.Blue);
            }
            checkNoColor1.Visible = true;

            labelColor2.Text = Language.Str(6186);
            if (objMarkupText.FillColor == null)
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
              checkNoColor2.Checked = true;
            }
            else
            {
              panelColor2.BackColor = Color.FromArgb(objMarkupText.FillColor.Red, objMarkupText.FillColor.Green, objMarkupText.FillColor.Blue);
            }
            checkNoColor2.Visible = true;

            // Text is one of two cases that use all three colour slots: border, fill and text.
            // Slot three follows the same null rule, ticking checkNoColor3 when TextColor is null.
            labelColor3.Text = Language.Str(6207);
            if (objMarkupText.TextColor == null)
            {
              labelColor3.Enabled = false;
              panelColor3.Enabled = false;
              checkNoColor3.Checked = true;
            }
            else
            {
              panelColor3.BackColor = Color.FromArgb(objMarkupText.TextColor.Red, objMarkupText.TextColor.Green, objMarkupText.TextColor.Blue);
            }
            checkNoColor3.Visible = true;

            // The pin colour has its own swatch apart from the three shared slots. A null Pin or
            // Pin.Color disables the swatch, ticks checkPinNone and leaves that checkbox enabled.
            labelPinColor.Text = Language.Str(7341);
            labelPinColor.Visible = true;
            panelPinColor.Visible = true;
            if ((objMarkupText.Pin == null) || (objMarkupText.Pin.Color == null))
            {
              labelPinColor.Enabled = false;
              panelPinColor.Enabled = false;
              checkPinNone.Checked = true;
              checkPinNone.Enabled = true;
            }
            else
            {
              panelPinColor.BackColor = Color.FromArgb(objMarkupText.Pin.Color.Red, objMarkupText.Pin.Color.Green, objMarkupText.Pin.Color.Blue);
            }
            checkPinNone.Visible = true;
            numFillOpacity.Value = objMarkupText.Opacity;
            pageGeneral.Controls.Add(pageRegion);

            // comboRegionType is cleared before its four entries are added, so it holds exactly
            // four items. Pin.Alignment must then be 0..3 when a Pin exists.
            comboRegionType.Items.Clear();
            comboRegionType.Items.Add(Language.Str(5817));
            comboRegionType.Items.Add(Language.Str(7360));
            comboRegionType.Items.Add(Language.Str(7383));
            comboRegionType.Items.Add(Language.Str(5879));
            checkAbsolute.Visible = true;

            // Without a Pin, the region type falls back to index 0, and both the position group
            // and the combo are disabled with checkAbsolute ticked.
            if (objMarkupText.Pin != null)
            {
              comboRegionType.SelectedIndex = (int)objMarkupText.Pin.Alignment;
            }
            else
            {
              comboRegionType.SelectedIndex = 0;
              groupRegionPosition.Enabled = false;
              comboRegionType.Enabled = false;
              checkAbsolute.Checked = true;
            }
            checkAbsolute.Visible = true;

            InitializeForm_Controls_ForThumbnail();
            InitializeForm_Controls_ForViewingMode();
            pageGeneral.Controls.Add(pageCallout);

            // Callout handling, shared with TextCallout, has three levels. No Callout selects
            // format index 1 and line style 0 and ticks checkCalloutNoFill. A Callout without a
            // Line selects its Type and line style 0 and ticks checkLineNoFill. A Line without a
            // Color sets style and width, then ticks checkLineNoColor.
            if (objMarkupText.Callout != null)
            {
              comboCalloutFormatType.SelectedIndex = (int)objMarkupText.Callout.Type;
              if (objMarkupText.Callout.Line != null)
              {
                comboCalloutLineStyle.SelectedIndex = (int)objMarkupText.Callout.Line.Style;
                numCalloutLineWidth.Value = Convert.ToDecimal(objMarkupText.Callout.Line.Width);
                // checkLineNoFill is cleared explicitly when a line exists, so the box shows the
                // mark's state in both branches.
                checkLineNoFill.Checked = false;
                if (objMarkupText.Callout.Line.Color != null)
                {
                  panelCalloutLineColor.BackColor = Color.FromArgb(objMarkupText.Callout.Line.Color.Red, objMarkupText.Callout.Line.Color.Green, objMarkupText.Callout.Line.Color.Blue);
                }
                else
                {
                  checkLineNoColor.Checked = true;
                }
              }
              else
              {
                comboCalloutLineStyle.SelectedIndex = 0;
                checkLineNoFill.Checked = true;
              }
            }
            else
            {
              comboCalloutFormatType.SelectedIndex = 1;
              comboCalloutLineStyle.SelectedIndex = 0;
              checkCalloutNoFill.Checked = true;
            }
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.TextCallout:
          {
            ImGearARTTextCallout objMarkupTextCallout = (ImGearARTTextCallout)currentMark;
            this.Text = Language.Str(7402);
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);
            // TextCallout adds text, content, appearance and callout pages. Unlike Text, it has no
            // border, region or pin controls.
            textText.Text = objMarkupTextCallout.Text;
            pageGeneral.Controls.Add(pageAppearance);
            // TextCallout, TextFromFile, TextStamp, TypedText and PinUpText put the text colour in
            // slot one and hide the opacity label and spinner.
            labelColor1.Text = Language.Str(6207);
            panelColor1.BackColor = Color.FromArgb(objMarkupTextCallout.TextColor.Red,
                objMarkupTextCallout.TextColor.Green, objMarkupTextCallout.TextColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;

            pageGeneral.Controls.Add(pageCallout);

            if (objMarkupTextCallout.Callout != null)
            {
              comboCalloutFormatType.SelectedIndex = (int)objMarkupTextCallout.Callout.Type;
              if (objMarkupTextCallout.Callout.Line != null)
              {
                comboCalloutLineStyle.SelectedIndex = (int)objMarkupTextCallout.Callout.Line.Style;
                numCalloutLineWidth.Value = Convert.ToDecimal(objMarkupTextCallout.Callout.Line.Width);
                checkLineNoFill.Checked = false;
                if (objMarkupTextCallout.Callout.Line.Color != null)
                {
                  panelCalloutLineColor.BackColor = Color.FromArgb(objMarkupTextCallout.Callout.Line.Color.Red,
                                                                   objMarkupTextCallout.Callout.Line.Color.Green,
                                                                   objMarkupTextCallout.Callout.Line.Color.Blue);
                }
                else
                {
                  checkLineNoColor.Checked = true;
                }
              }
              else
              {
                comboCalloutLineStyle.SelectedIndex = 0;
                checkLineNoFill.Checked = true;
              }
            }
            else
            {
              comboCalloutFormatType.SelectedIndex = 1;
              comboCalloutLineStyle.SelectedIndex = 0;
              checkCalloutNoFill.Checked = true;
            }
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.Note:
          {
            ImGearARTNote objNote = (ImGearARTNote)currentMark;
            this.Text = Language.Str(7449);
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);
            textText.Text = objNote.Text;
            pageGeneral.Controls.Add(pageAppearance);
            // Note reuses the Button layout for its colours, fill in slot one and text in slot
            // two, but hides the opacity label and spinner.
            labelColor1.Text = Language.Str(6186);
            panelColor1.BackColor = Color.FromArgb(objNote.FillColor.Red, objNote.FillColor.Green, objNote.FillColor.Blue);
            labelColor2.Text = Language.Str(6207);
            panelColor2.BackColor = Color.FromArgb(objNote.TextColor.Red, objNote.TextColor.Green, objNote.TextColor.Blue);
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.TextFromFile:
          {
            ImGearARTTextFromFile objMarkupTextFromFile = (ImGearARTTextFromFile)currentMark;
            this.Text = Language.Str(7498);
            // TextFromFile adds text, appearance and image pages but no content page. The image
            // page's file-name box receives the mark's Text.
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6207);
            panelColor1.BackColor = Color.FromArgb(objMarkupTextFromFile.TextColor.Red,
                objMarkupTextFromFile.TextColor.Green, objMarkupTextFromFile.TextColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;

            pageGeneral.Controls.Add(pageImage);
            textFileName.Text = objMarkupTextFromFile.Text;
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.TextStamp:
          {
            ImGearARTTextStamp objTextStamp = (ImGearARTTextStamp)currentMark;
            this.Text = Language.Str(7549);
            // TextStamp shows its text and a single text-colour swatch, with opacity hidden.
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);
            textText.Text = objTextStamp.Text;
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6207);
            panelColor1.BackColor = Color.FromArgb(objTextStamp.TextColor.Red,
                objTextStamp.TextColor.Green, objTextStamp.TextColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.TypedText:
          {
            ImGearARTTypedText objTypedText = (ImGearARTTypedText)currentMark;
            this.Text = Language.Str(7592);
            // TypedText uses the same layout as TextStamp, with the typed-text combo left hidden.
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);
            textText.Text = objTypedText.Text;
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6207);
            panelColor1.BackColor = Color.FromArgb(objTypedText.TextColor.Red,
                objTypedText.TextColor.Green, objTypedText.TextColor.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.PinUpText:
          {
            ImGearARTPinUpText objMarkupPinUpText = (ImGearARTPinUpText)currentMark;
            this.Text = Language.Str(7635);
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);
            textText.Text = objMarkupPinUpText.Text;
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6207);
            panelColor1.BackColor = Color.FromArgb(objMarkupPinUpText.TextColor.Red,
                objMarkupPinUpText.TextColor.Green, objMarkupPinUpText.TextColor.Blue);
            // Slot two holds the pin colour here, captioned with the same string that Text uses
            // for its separate pin swatch. Neither PinColor nor TextColor has a null branch.
            labelColor2.Text = Language.Str(7341);
            panelColor2.BackColor = Color.FromArgb(objMarkupPinUpText.PinColor.Red,
                objMarkupPinUpText.PinColor.Green, objMarkupPinUpText.PinColor.Blue);
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            labelOpacity.Visible = false;
            numFillOpacity.Visible = false;
            pageGeneral.SelectedTab = pageText;
            break;
          }

        case ImGearARTMarkType.Ruler:
          {
            ImGearARTRuler objMarkupRuler = (ImGearARTRuler)currentMark;
            this.Text = Language.Str(7680);
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageLine);

            // The line page keeps whatever captions it had, since this case relabels nothing on
            // it. Style must be 0..10 to index comboBorderStyle.
            comboBorderStyle.SelectedIndex = (int)objMarkupRuler.Style;

            labelCapStyle.Visible = true;
            comboCapStyle.Visible = true;
            comboCapStyle.SelectedIndex = (int)objMarkupRuler.CapStyle;
            numBorderWidth.Value = Convert.ToDecimal(objMarkupRuler.Width);
            // The label-visibility checkbox appears only for Ruler, PolyRuler and Protractor.
            checkLabelVisible.Visible = true;
            checkLabelVisible.Checked = objMarkupRuler.IsLabelVisible;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupRuler.Color.Red, objMarkupRuler.Color.Green, objMarkupRuler.Color.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objMarkupRuler.Opacity;

            pageGeneral.Controls.Add(pageRuler);
            numRulerPrecision.Value = Convert.ToDecimal(objMarkupRuler.Precision);
            labelStartArcRadius.Text = Language.Str(7713);
            // The start and end radius spinners are reused for the ruler's start and end line
            // lengths, each under a new caption. Protractor uses only the start spinner, for its
            // arc radius.
            numStartArcRadius.Value = Convert.ToDecimal(objMarkupRuler.StartLineLength);
            labelEndArcRadius.Text = Language.Str(7748);
            numEndArcRadius.Value = Convert.ToDecimal(objMarkupRuler.EndLineLength);

            // Label must not be null, because Replace is called on it. Replace removes every
            // occurrence of one localized string, and the remainder is passed to
            // GetMeasurementUnitFromLabel.
            string sLabel = objMarkupRuler.Label;
            sLabel = sLabel.Replace(Language.Str(7779), "");

            ImGearARTMeasurementUnit enumeration;
            // A label that the lookup does not recognise raises KeyNotFoundException, which is
            // caught and turned into Inch. Any other exception type is not caught here and escapes
            // this method.
            try
            {
              enumeration = GetMeasurementUnitFromLabel(sLabel);
            }
            catch (KeyNotFoundException)
            {
              enumeration = ImGearARTMeasurementUnit.Inch;
            }

            // The unit's ToString() text is matched against the display text of the units added to
            // the list above. FindStringExact ignores case and returns -1 when nothing matches,
            // and assigning -1 clears the selection instead of throwing.
            sLabel = enumeration.ToString();
            comboRulerMeasureUnit.SelectedIndex = comboRulerMeasureUnit.FindStringExact(sLabel);

            pageGeneral.SelectedTab = pageRuler;
            break;
          }

        case ImGearARTMarkType.PolyRuler:
          {
            ImGearARTPolyRuler objMarkupPolyRuler = (ImGearARTPolyRuler)currentMark;
            this.Text = Language.Str(7786);
            // PolyRuler is the Ruler case plus a join-style combo. The label parsing and the
            // fallback to Inch are identical.
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageLine);

            comboBorderStyle.SelectedIndex = (int)objMarkupPolyRuler.Style;

            labelCapStyle.Visible = true;
            comboCapStyle.Visible = true;
            comboCapStyle.SelectedIndex = (int)objMarkupPolyRuler.CapStyle;
            labelJoinStyle.Visible = true;
            comboJoinStyle.Visible = true;
            comboJoinStyle.SelectedIndex = (int)objMarkupPolyRuler.JoinStyle;
            numBorderWidth.Value = Convert.ToDecimal(objMarkupPolyRuler.Width);
            checkLabelVisible.Visible = true;
            checkLabelVisible.Checked = objMarkupPolyRuler.IsLabelVisible;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupPolyRuler.Color.Red, objMarkupPolyRuler.Color.Green, objMarkupPolyRuler.Color.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objMarkupPolyRuler.Opacity;

            pageGeneral.Controls.Add(pageRuler);
            numRulerPrecision.Value = Convert.ToDecimal(objMarkupPolyRuler.Precision);
            labelStartArcRadius.Text = Language.Str(7713);
            numStartArcRadius.Value = Convert.ToDecimal(objMarkupPolyRuler.StartLineLength);
            labelEndArcRadius.Text = Language.Str(7748);
            numEndArcRadius.Value = Convert.ToDecimal(objMarkupPolyRuler.EndLineLength);

            string sLabel = objMarkupPolyRuler.Label;
            sLabel = sLabel.Replace(Language.Str(7779), "");

            ImGearARTMeasurementUnit enumeration;
            try
            {
              enumeration = GetMeasurementUnitFromLabel(sLabel);
            }
            catch (KeyNotFoundException)
            {
              enumeration = ImGearARTMeasurementUnit.Inch;
            }

            sLabel = enumeration.ToString();
            comboRulerMeasureUnit.SelectedIndex = comboRulerMeasureUnit.FindStringExact(sLabel);

            pageGeneral.SelectedTab = pageRuler;
            break;
          }

        case ImGearARTMarkType.Protractor:
          {
            // Protractor shares the ruler layout, including cap and join styles, the
            // label-visibility box and the precision spinner.
            ImGearARTProtractor objProtractor = (ImGearARTProtractor)currentMark;
            this.Text = Language.Str(7837);
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageLine);

            comboBorderStyle.SelectedIndex = (int)objProtractor.Style;

            labelCapStyle.Visible = true;
            comboCapStyle.Visible = true;
            comboCapStyle.SelectedIndex = (int)objProtractor.CapStyle;
            labelJoinStyle.Visible = true;
            comboJoinStyle.Visible = true;
            comboJoinStyle.SelectedIndex = (int)objProtractor.JoinStyle;
            numBorderWidth.Value = Convert.ToDecimal(objProtractor.Width);
            checkLabelVisible.Visible = true;
            checkLabelVisible.Checked = objProtractor.IsLabelVisible;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objProtractor.Color.Red, objProtractor.Color.Green, objProtractor.Color.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objProtractor.Opacity;

            pageGeneral.Controls.Add(pageRuler);
            numRulerPrecision.Value = Convert.ToDecimal(objProtractor.Precision);
            // Only one radius applies, so the end-radius row and the measurement-unit row are
            // hidden. The start-radius spinner shows ArcRadius under its own caption.
            labelStartArcRadius.Text = Language.Str(7880);
            numStartArcRadius.Value = Convert.ToDecimal(objProtractor.ArcRadius);
            labelEndArcRadius.Visible = false;
            numEndArcRadius.Visible = false;
            labelRulerMeasureUnit.Visible = false;
            comboRulerMeasureUnit.Visible = false;

            pageGeneral.SelectedTab = pageRuler;
            break;
          }

        case ImGearARTMarkType.Point:
          {
            ImGearARTPoint objPoint = (ImGearARTPoint)currentMark;
            this.Text = Language.Str(7901);
            // Point shows only its width, one colour swatch and full-range opacity.
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Visible = false;
            comboBorderStyle.Visible = false;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objPoint.Width);
            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objPoint.Color.Red, objPoint.Color.Green, objPoint.Color.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objPoint.Opacity;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.Curve:
          {
            ImGearARTCurve objMarkupCurve = (ImGearARTCurve)currentMark;
            this.Text = Language.Str(7934);
            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Text = Language.Str(6960);
            comboBorderStyle.SelectedIndex = (int)objMarkupCurve.Style;

            labelCapStyle.Visible = true;
            comboCapStyle.Visible = true;
            comboCapStyle.SelectedIndex = (int)objMarkupCurve.CapStyle;
            labelBorderWidth.Text = Language.Str(6693);
            numBorderWidth.Value = Convert.ToDecimal(objMarkupCurve.Width);

            // Curve reuses the start-head row for its tension. The row's caption is changed,
            // numStartHeadLength takes the head-type combo's location, and the combo is not made
            // visible in this case.
            labelStartHead.Text = Language.Str(7967);
            labelStartHead.Visible = true;
            numStartHeadLength.Location = comboStartHeadType.Location;
            numStartHeadLength.Visible = true;
            // Tension is multiplied by 100 for display, so 0.5 appears as 50. The scaled value
            // must fit the spinner's range, or the Value setter throws.
            numStartHeadLength.Value = Convert.ToDecimal(objMarkupCurve.Tension) * 100;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6531);
            panelColor1.BackColor = Color.FromArgb(objMarkupCurve.Color.Red, objMarkupCurve.Color.Green, objMarkupCurve.Color.Blue);
            labelColor2.Visible = false;
            panelColor2.Visible = false;
            labelColor3.Visible = false;
            panelColor3.Visible = false;
            numFillOpacity.Value = objMarkupCurve.Opacity;
            pageGeneral.SelectedTab = pageLine;
            break;
          }

        case ImGearARTMarkType.PopupText:
          {
            ImGearARTPopupText objPopupText = (ImGearARTPopupText)currentMark;
            this.Text = Language.Str(7982);
            pageGeneral.Controls.Add(pageText);
            pageGeneral.Controls.Add(pageContent);
            textText.Text = objPopupText.Text;
            comboTypedTextType.SelectedIndex = (int)objPopupText.TextType;
            comboTypedTextType.Visible = true;
            numMarginLeft.Value = Convert.ToDecimal(objPopupText.Padding.Left);
            numMarginLeft.Visible = true;
            labelMarginLeft.Visible = true;
            // PopupText matches the content setup of Text but hides numMarginTop as well, so only
            // the left padding stays visible.
            numMarginTop.Visible = false;

            pageGeneral.Controls.Add(pageLine);

            labelBorderStyle.Text = Language.Str(6272);
            labelBorderWidth.Text = Language.Str(6297);
            // Popup text hides the border-shading checkbox that Text shows. The border block and
            // all three colour slots otherwise follow the Text case.
            checkBorderShading.Visible = false;
            checkAutosize.Visible = true;
            checkAutosize.Checked = objPopupText.AutoSize;
            if (objPopupText.Border != null)
            {
              comboBorderStyle.SelectedIndex = (int)objPopupText.Border.Style;
              numBorderWidth.Value = Convert.ToDecimal(objPopupText.Border.Width);
            }
            else
            {
              comboBorderStyle.SelectedIndex = 0;
              labelBorderStyle.Enabled = false;
              labelBorderWidth.Enabled = false;
              comboBorderStyle.Enabled = false;
              numBorderWidth.Enabled = false;
              checkBorderNoFill.Checked = true;
            }
            checkBorderNoFill.Visible = true;

            pageGeneral.Controls.Add(pageAppearance);
            labelColor1.Text = Language.Str(6322);
            if ((objPopupText.Border == null) || (objPopupText.Border.Color == null))
            {
              labelColor1.Enabled = false;
              panelColor1.Enabled = false;
              checkNoColor1.Checked = true;
            }
            else
            {
              panelColor1.BackColor = Color.FromArgb(objPopupText.Border.Color.Red, objPopupText.Border.Color.Green, objPopupText.Border.Color.Blue);
            }
            checkNoColor1.Visible = true;

            labelColor2.Text = Language.Str(6186);
            if (objPopupText.FillColor == null)
            {
              labelColor2.Enabled = false;
              panelColor2.Enabled = false;
              checkNoColor2.Checked = true;
            }
            else
            {
              panelColor2.BackColor = Color.FromArgb(objPopupText.FillColor.Red, objPopupText.FillColor.Green, objPopupText.FillColor.Blue);
            }
            checkNoColor2.Visible = true;

            labelColor3.Text = Language.Str(6207);
            if (objPopupText.TextColor == null)
            {
              labelColor3.Enabled = false;
              panelColor3.Enabled = false;
              checkNoColor3.Checked = true;
            }
            else
            {
              panelColor3.BackColor = Color.FromArgb(objPopupText.TextColor.Red, objPopupText.TextColor.Green, objPopupText.TextColor.Blue);
            }
            checkNoColor3.Visible = true;

            // The thumbnail and viewing-mode setup runs after opacity. No pin, region or callout
            // page is added for popup text.
            numFillOpacity.Value = objPopupText.Opacity;
            InitializeForm_Controls_ForThumbnail();
            InitializeForm_Controls_ForViewingMode();

            pageGeneral.SelectedTab = pageText;
            break;
          }

        // PolyLine2 and MetaContour change nothing. The dialog keeps whatever title it had and
        // shows only the pages never removed, plus the data-monitor page.
        case ImGearARTMarkType.PolyLine2:
          break;

        case ImGearARTMarkType.MetaContour:
          break;
      }
      // Appended after the switch, so the data-monitor page is the last tab for every mark type,
      // including those whose case adds nothing.
      pageGeneral.Controls.Add(pageDataMonitor);
      // Called only after every case has attached its pages and filled its controls.
      PopulateViewingMode();
    }
  }
}
