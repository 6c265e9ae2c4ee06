/*
 * Event handlers of the annotation property dialog copy control values onto currentMark and then
 * refresh it. Most handlers switch on currentMark.Type, cast to the matching mark class and set
 * one property. Types without a case are left unchanged. UpdateAndRender recomputes the statistics
 * text through set_statistics and then repaints ImGearPageView, so it relies on a page with a DIB.
 * The ruler unit handler derives aspect ratios either from the chosen unit on real-aspect pages or
 * from the image resolution. It uses GetMeasurementUnitFromLabel to stop early when the unit has
 * not changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ImageGear.Windows.Forms;
using ImageGear.ART;
using ImageGear.Core;
using ART.Forms;

namespace ImageGear.ART.Forms
{
    /// <summary>
    /// Summary description for ImGearARTPropertyDialog.
    /// </summary>
    public partial class ImGearARTPropertyDialog : System.Windows.Forms.Form
    {
        #region Event handlers
        /// <summary>
        /// The selected index is cast straight to ImGearARTCalloutType, so the item order of FD has
        /// to match that enum. Marks other than TextCallout and Text, or marks without a Callout,
        /// are left alone but are still re-rendered.
        /// </summary>
        private void cbCalloutStyle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
          switch (currentMark.Type)
          {
            case ImGearARTMarkType.TextCallout:
              if (((ImGearARTTextCallout)currentMark).Callout != null)
                ((ImGearARTTextCallout)currentMark).Callout.Type = (ImGearARTCalloutType)FD.SelectedIndex;
              break;
            case ImGearARTMarkType.Text:
              if (((ImGearARTText)currentMark).Callout != null)
                ((ImGearARTText)currentMark).Callout.Type = (ImGearARTCalloutType)FD.SelectedIndex;
              break;
          } // switch

          UpdateAndRender();
        }
        /// <summary>
        /// Checking ID hides the callout line by setting its color to null and showing the form's
        /// own BackColor on HD. Unchecking restores a white line (255, 255, 255) and shows that
        /// color on HD.
        /// </summary>
        private void cbNoCalloutLine_CheckedChanged(object sender, System.EventArgs e)
        {
          switch (currentMark.Type)
          {
            case ImGearARTMarkType.TextCallout:
              ImGearARTTextCallout marktc = (ImGearARTTextCallout)currentMark;
              if (ID.Checked == true)
              {
                if ((marktc.Callout != null) && (marktc.Callout.Line != null))
                  marktc.Callout.Line.Color = null;
                HD.BackColor = this.BackColor;
              }
              else
              {
                // With no callout or no line, the unchecked branch changes nothing, so HD keeps
                // whatever color it had.
                if ((marktc.Callout != null) && (marktc.Callout.Line != null))
                {
                  marktc.Callout.Line.Color = new ImGearRGBQuad(255, 255, 255);
                  HD.BackColor = Color.FromArgb(marktc.Callout.Line.Color.Red,
                    marktc.Callout.Line.Color.Green, marktc.Callout.Line.Color.Blue);
                }
              }
              break;
            case ImGearARTMarkType.Text:
              ImGearARTText markt = (ImGearARTText)currentMark;
              if (ID.Checked == true)
              {
                if ((markt.Callout != null) && (markt.Callout.Line != null))
                  markt.Callout.Line.Color = null;
                HD.BackColor = this.BackColor;
              }
              else
              {
                if ((markt.Callout != null) && (markt.Callout.Line != null))
                {
                  markt.Callout.Line.Color = new ImGearRGBQuad(255, 255, 255);
                  HD.BackColor = Color.FromArgb(markt.Callout.Line.Color.Red,
                    markt.Callout.Line.Color.Green, markt.Callout.Line.Color.Blue);
                }
              }
              break;
          }
          // GD and HD are enabled only while ID is unchecked, and this runs for every mark type,
          // not just the two handled above.
          if (ID.Checked == true)
          {
            GD.Enabled = false;
            HD.Enabled = false;
          }
          else
          {
            GD.Enabled = true;
            HD.Enabled = true;
          }

          UpdateAndRender();
        }
        private void set_statistics()
        {
          ImGearARTMarkStatistics stat = currentMark.Statistics;
          // Assumes ImGearPageView.Page and its DIB are non-null; every handler that calls this relies on that
          // assumption.
          stat.Resolution = ImGearPageView.Page.DIB.ImageResolution;
          // These fields are filled only after Resolution has been assigned, so every value shown
          // is read with the page's resolution in place.
          TD.Text = stat.BoundsArea.ToString();
          UD.Text = stat.BoundsPerimeter.ToString();
          VD.Text = stat.Area.ToString();
          SD.Text = stat.Perimeter.ToString();
          RD.Text = stat.Length.ToString();
        }
        /// <summary>
        /// The statistics are refreshed before the page view repaints. Most handlers here end with
        /// this call, so the numbers and the drawing follow the edited mark.
        /// </summary>
        private void UpdateAndRender()
        {
          set_statistics();
          ImGearPageView.Update();
        }
        /// <summary>
        /// Applies the unit chosen in comboRulerMeasureUnit to a ruler or poly ruler by rewriting
        /// its four aspect values and its label. If no item is chosen, or the page or its DIB is
        /// missing, the mark is not changed but UpdateAndRender still runs.
        /// </summary>
        private void cbUnit_SelectedIndexChanged(object sender, System.EventArgs e)
        {

          if (comboRulerMeasureUnit.SelectedItem != null)
          {
            if (ImGearPageView.Page != null)
            {
              if (ImGearPageView.Page.DIB != null)
              {
                // All four ratio parts start at 1 and are then overwritten by exactly one of the
                // two branches below.
                int numX = 1;
                int denX = 1;
                int numY = 1;
                int denY = 1;

                ImGearARTMeasurementUnit Maxunits = (ImGearARTMeasurementUnit)comboRulerMeasureUnit.SelectedItem;
                bool realAspect = false;

                if ((ImGearPageView.Display != null))
                {
                  if (ImGearPageView.Display.ARTPage is ImGearARTPage)
                  {
                    // On a real-aspect page the unit's own aspect fraction is used for both axes,
                    // and the resolution-based calibration is skipped.
                    if(((ImGearARTPage)ImGearPageView.Display.ARTPage).AspectKind == ImGearARTAspectKind.Real )
                    {
                      // we are in real aspect mode; do not mess with aspect settings
                      numX = Maxunits.AspectNumerator;
                      denX = Maxunits.AspectDenominator;
                      numY = Maxunits.AspectNumerator;
                      denY = Maxunits.AspectDenominator;
                      realAspect = true;
                    }
                  }
                }

                if (!realAspect)
                {
                  // ScaleCalibration is given the image resolution and the chosen unit before
                  // UpdatePixelDimensions is called. The four values are read only after that
                  // call.
                  AnnotationConversion.ScaleCalibration ARTCallbacks = new AnnotationConversion.ScaleCalibration();
                  ARTCallbacks.Resolution = ImGearPageView.Page.DIB.ImageResolution;
                  ARTCallbacks.MeasurementUnit = Maxunits;
                  ARTCallbacks.UpdatePixelDimensions();
                  // For each axis, the aspect value becomes the numerator and the pixel count
                  // becomes the denominator.
                  numX = ARTCallbacks.XAspect;
                  denX = ARTCallbacks.XPixels;
                  numY = ARTCallbacks.YAspect;
                  denY = ARTCallbacks.YPixels;
                }

                switch (currentMark.Type)
                {
                  case ImGearARTMarkType.Ruler: // ruler mark
            
                    ImGearARTRuler unitruler = (ImGearARTRuler)currentMark;
                    string currentLabel = unitruler.Label;
                    // Any "/Inch" text is removed before the lookup, so a per-inch label is
                    // matched on its unit part alone.
                    currentLabel = currentLabel.Replace("/Inch", "");

                    // A label that names no unit counts as inches, as when the dialog is set up.
                    ImGearARTMeasurementUnit currentMU;
                    try
                    {
                      currentMU = GetMeasurementUnitFromLabel(currentLabel);
                    }
                    catch (KeyNotFoundException)
                    {
                      currentMU = ImGearARTMeasurementUnit.Inch;
                    }

                    // When the chosen unit has the same Name as the unit the label already shows,
                    // the handler returns at once. This skips both the mark update and
                    // UpdateAndRender.
                    if (currentMU.Name == Maxunits.Name)
                      return;
                    
                    unitruler.AspectNumeratorX = numX;
                    unitruler.AspectNumeratorY = numY;
                    unitruler.AspectDenominatorX= denX;
                    unitruler.AspectDenominatorY = denY;
                    // The new label is the unit's abbreviation, which a later selection parses
                    // back through GetMeasurementUnitFromLabel.
                    unitruler.Label = Maxunits.Abbreviation;
                    break;
                  // These are the same steps as the ruler case, applied to the poly ruler's aspect
                  // values and label, with the same early return.
                  case ImGearARTMarkType.PolyRuler: // poly ruler mark

                    ImGearARTPolyRuler unitpolyruler = (ImGearARTPolyRuler)currentMark;
                    string pCurrentLabel = unitpolyruler.Label;
                    pCurrentLabel = pCurrentLabel.Replace("/Inch", "");

                    ImGearARTMeasurementUnit pCurrentMU;
                    try
                    {
                      pCurrentMU = GetMeasurementUnitFromLabel(pCurrentLabel);
                    }
                    catch (KeyNotFoundException)
                    {
                      pCurrentMU = ImGearARTMeasurementUnit.Inch;
                    }

                    if (pCurrentMU.Name == Maxunits.Name)
                      return;
                     
                    unitpolyruler.AspectNumeratorX = numX;
                    unitpolyruler.AspectNumeratorY = numY;
                    unitpolyruler.AspectDenominatorX= denX;
                    unitpolyruler.AspectDenominatorY = denY;
                    unitpolyruler.Label = Maxunits.Abbreviation;
                    break;
                }
              }
            }
          }
          UpdateAndRender();
        }
        /// <summary>
        /// Changes only the unit the statistics are reported in. Nothing else on the mark is
        /// touched, so only set_statistics runs and the page view is not repainted.
        /// </summary>
        private void cbUnit2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
          if (MeasurementsComboBox.SelectedItem != null)
          {
            // The type test keeps the cast from failing if the combo holds some other kind of
            // item.
            if (MeasurementsComboBox.SelectedItem is ImGearARTMeasurementUnit)
            {
              currentMark.Statistics.Unit = (ImGearARTMeasurementUnit)MeasurementsComboBox.SelectedItem;
              set_statistics();
            }
          }
        }
        /// <summary>
        /// AutoSize is set only on Text and PopupText marks; any other type is just re-rendered.
        /// </summary>
        private void cbAutoSize_CheckedChanged(object sender, System.EventArgs e)
        {
          switch(currentMark.Type)
          {
            case ImGearARTMarkType.Text:
            ((ImGearARTText)currentMark).AutoSize = checkAutosize.Checked;
              break;
            case ImGearARTMarkType.PopupText:
            ((ImGearARTPopupText)currentMark).AutoSize = checkAutosize.Checked;
              break;
          }
          UpdateAndRender();
        }
        private void nudPadding_ValueChanged(object sender, System.EventArgs e)
        {
          // When GE is null, no padding is set and no re-render happens.
          if (GE != null)
          {
            switch (currentMark.Type)
            {
              // The same padding is applied to all sides. The int cast drops any fraction, so a
              // value of 2.7 becomes 2.
              case ImGearARTMarkType.Text:
                ((ImGearARTText)currentMark).Padding = new ImGearARTThickness((int)GE.Value);
                break;
              case ImGearARTMarkType.PopupText:
                ((ImGearARTPopupText)currentMark).Padding = new ImGearARTThickness((int)GE.Value);
                break;
            }
            UpdateAndRender();
          }
        }
        /// <summary>
        /// Label visibility is set only on protractor, ruler and poly ruler marks.
        /// </summary>
        private void cbShowLabel_CheckedChanged(object sender, System.EventArgs e)
        {
          switch (currentMark.Type)
          {
            case ImGearARTMarkType.Protractor:
              ((ImGearARTProtractor)currentMark).IsLabelVisible = checkLabelVisible.Checked;
              break;
            case ImGearARTMarkType.Ruler:
              ((ImGearARTRuler)currentMark).IsLabelVisible = checkLabelVisible.Checked;
              break;
            case ImGearARTMarkType.PolyRuler:
              ((ImGearARTPolyRuler)currentMark).IsLabelVisible = checkLabelVisible.Checked;
              break;
          }
          UpdateAndRender();
        }
        /// <summary>
        /// As with the callout style, SelectedIndex is cast directly to ImGearARTCapStyle, so the
        /// combo's item order must match the enum. Six mark types accept the value.
        /// </summary>
        private void cbCapStyle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
          switch (currentMark.Type)
          {
            case ImGearARTMarkType.Line:
              ((ImGearARTLine)currentMark).CapStyle = (ImGearARTCapStyle)comboCapStyle.SelectedIndex;
              break;
            case ImGearARTMarkType.Polyline:
              ((ImGearARTPolyline)currentMark).CapStyle = (ImGearARTCapStyle)comboCapStyle.SelectedIndex;
              break;
            case ImGearARTMarkType.Ruler:
              ((ImGearARTRuler)currentMark).CapStyle = (ImGearARTCapStyle)comboCapStyle.SelectedIndex;
              break;

            case ImGearARTMarkType.PolyRuler:
              ((ImGearARTPolyRuler)currentMark).CapStyle = (ImGearARTCapStyle)comboCapStyle.SelectedIndex;
              break;
            case ImGearARTMarkType.Protractor:
              ((ImGearARTProtractor)currentMark).CapStyle = (ImGearARTCapStyle)comboCapStyle.SelectedIndex;
              break;
            case ImGearARTMarkType.Curve:
              ((ImGearARTCurve)currentMark).CapStyle = (ImGearARTCapStyle)comboCapStyle.SelectedIndex;
              break;
          }
          UpdateAndRender();
        }
        /// <summary>
        /// Join style is cast from comboJoinStyle.SelectedIndex in the same way and applies only to
        /// polyline, poly ruler and protractor marks.
        /// </summary>
        private void cbJoinStyle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
          switch (currentMark.Type)
          {
            case ImGearARTMarkType.Polyline:
              ((ImGearARTPolyline)currentMark).JoinStyle = (ImGearARTJoinStyle)comboJoinStyle.SelectedIndex;
              break;
            case ImGearARTMarkType.PolyRuler:
              ((ImGearARTPolyRuler)currentMark).JoinStyle = (ImGearARTJoinStyle)comboJoinStyle.SelectedIndex;
              break;
            case ImGearARTMarkType.Protractor:
              ((ImGearARTProtractor)currentMark).JoinStyle = (ImGearARTJoinStyle)comboJoinStyle.SelectedIndex;
              break;
          }
          UpdateAndRender();
        }

        /// <summary>
        /// Finds a unit from a label. An exact key match in dictionaryUnits is tried first, then the first unit
        /// whose name appears anywhere in the label, ignoring case. Because of this, the order in
        /// which dictionaryUnits is enumerated decides which unit wins when names overlap.
        /// </summary>
        private ImGearARTMeasurementUnit GetMeasurementUnitFromLabel(string LabelText)
        {
          ImGearARTMeasurementUnit currentMU;
          if (dictionaryUnits.ContainsKey(LabelText))
            currentMU = (ImGearARTMeasurementUnit)dictionaryUnits[LabelText];
          else
          { // some unit abbreviations overlap, so
            // loop through the unit map
            // returning the first Measurement Unit whose name
            // is contained in the label
            foreach (ImGearARTMeasurementUnit CurrMeasurementUnit in dictionaryUnits.Values)
            {
              // This is a substring test that ignores case. For example, a name "meter" is found
              // at index 5 of "millimeter", so a longer label can match a shorter unit name.
              if (LabelText.IndexOf(CurrMeasurementUnit.Name, StringComparison.OrdinalIgnoreCase) >= 0)
              {
                currentMU = CurrMeasurementUnit;
                return currentMU;
              }
            }

            // still did not find anything; the foot symbol means feet
            if (String.Compare(LabelText, "'", StringComparison.OrdinalIgnoreCase) == 0)
              return ImGearARTMeasurementUnit.Foot;

            // If this last key lookup raises KeyNotFoundException, the ruler cases in
            // cbUnit_SelectedIndexChanged catch it and assume inches.
            currentMU = (ImGearARTMeasurementUnit)dictionaryUnits[LabelText];
          }

          return currentMU;
          
        }
        /// <summary>
        /// IsHighlighter is set on line, polyline, polygon, rectangle and ellipse marks; any other
        /// type is only re-rendered.
        /// </summary>
        private void cbHighlighter_CheckedChanged(object sender, System.EventArgs e)
        {
          switch (currentMark.Type)
          {
            case ImGearARTMarkType.Line:
              ((ImGearARTLine)currentMark).IsHighlighter = checkHighlighter.Checked;
              break;
            case ImGearARTMarkType.Polyline:
              ((ImGearARTPolyline)currentMark).IsHighlighter = checkHighlighter.Checked;
              break;
            case ImGearARTMarkType.Polygon:
              ((ImGearARTPolygon)currentMark).IsHighlighter = checkHighlighter.Checked;
              break;
            case ImGearARTMarkType.Rectangle:
              ((ImGearARTRectangle)currentMark).IsHighlighter = checkHighlighter.Checked;
              break;
            case ImGearARTMarkType.Ellipse:
              ((ImGearARTEllipse)currentMark).IsHighlighter = checkHighlighter.Checked;
              break;
          }
          UpdateAndRender();
        }
        #endregion
    }
}
