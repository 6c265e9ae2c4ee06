/*
 * Event handlers that copy values from the dialog's controls onto currentMark; most of them then
 * call UpdateAndRender so the change shows at once. Most handlers switch on currentMark.Type, cast
 * currentMark to the class for that type and write one property, so one control can feed a
 * different property per type; for example, the head-length box sets Tension on curves.
 * AnnotationColorDialog, OpenFileDialog and FontDialog are single instances shared by several
 * handlers, which set them up before showing them. The two browse handlers only write into
 * textFileName. Storing that text on the annotation is left to fileNameTextBox_TextChanged, which
 * reads the same box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ImageGear.Formats;
using ImageGear.Core;
using ImageGear.ART;

namespace ImageGear.ART.Forms
{
	public partial class ImGearARTPropertyDialog : System.Windows.Forms.Form
	{
        #region EventHandler functions

        /// <summary>
        /// Applies the chosen fill rule to polygon annotations. Any other kind of mark makes the
        /// whole handler a no-op, including the refresh.
        /// </summary>
        private void fillRuleCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as cast yields null for every mark that is not an ImGearARTPolygon. That null
            // check is what skips non-polygons, unlike the switch-based handlers below, which
            // still call UpdateAndRender for unlisted types.
            ImGearARTPolygon polygon = currentMark as ImGearARTPolygon;

            if(polygon != null)
            {
                int st = comboFillRule.SelectedIndex;
                // SelectedIndex is -1 when the combo box has no selected item. Returning here
                // keeps -1 from being cast to ImGearARTFillRule.
                if(st == -1)
                    return;

                // The combo box order must match the numeric values of ImGearARTFillRule, since
                // the index is cast straight to the enum. Skipping an unchanged value avoids a
                // needless refresh through UpdateAndRender.
                if((int)polygon.FillRule != st)
                {
                    polygon.FillRule = (ImGearARTFillRule)st;
                    UpdateAndRender();
                }
            }            
        }
        /// <summary>
        /// The selected index of LD is cast directly to ImGearARTPinAlignment, so the list order
        /// must follow that enum's numeric values.
        /// </summary>
        private void comboBoxAlignment_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The alignment is written only when the text annotation has a pin; UpdateAndRender still runs
            // either way. The cast to ImGearARTText assumes this handler is wired only while a
            // text annotation is being edited.
            if(((ImGearARTText)currentMark).Pin != null)
                ((ImGearARTText)currentMark).Pin.Alignment = (ImGearARTPinAlignment)LD.SelectedIndex;
            UpdateAndRender();
        }

        /// <summary>
        /// AnnotationColorDialog is one instance shared by all five color handlers, so each one
        /// first sets its Color from its own swatch (here F). Without that, the picker would open
        /// on whatever color the previous handler last chose. On Cancel nothing is written and no
        /// refresh runs.
        /// </summary>
        private void backgndColorButton_Click(object sender, System.EventArgs e)
        {
            AnnotationColorDialog.Color = F.BackColor;
            if(AnnotationColorDialog.ShowDialog() == DialogResult.OK) 
            {
                // The swatch is updated first, so it keeps showing the value just chosen, and the
                // next click reopens the picker on it.
                F.BackColor = AnnotationColorDialog.Color;
                // currentMark and the chosen color are handed to global::A.AE.A. The refresh that
                // follows makes the result visible.
                global::A.AE.A(currentMark, AnnotationColorDialog.Color);
                UpdateAndRender();
            }
        }

        /// <summary>
        /// Same sequence as the background handler: seed from I.BackColor, and on OK write back to
        /// I. Then pass currentMark and the color to global::A.AE.B and refresh.
        /// </summary>
        private void fontColorButton_Click(object sender, System.EventArgs e)
        {
            AnnotationColorDialog.Color = I.BackColor;
            if(AnnotationColorDialog.ShowDialog() == DialogResult.OK) 
            {
                I.BackColor = AnnotationColorDialog.Color;
                global::A.AE.B(currentMark, AnnotationColorDialog.Color);
                UpdateAndRender();
            }
        }

        /// <summary>
        /// Same sequence with K as the swatch and global::A.AE.C as the call that receives
        /// currentMark and the chosen color.
        /// </summary>
        private void penColorButton_Click(object sender, System.EventArgs e)
        {
            AnnotationColorDialog.Color = K.BackColor;
            if(AnnotationColorDialog.ShowDialog() == DialogResult.OK) 
            {
                K.BackColor = AnnotationColorDialog.Color;
                global::A.AE.C(currentMark, AnnotationColorDialog.Color);
                UpdateAndRender();
            }
        }

        /// <summary>
        /// Same sequence with BC as the swatch and global::A.AE.D receiving currentMark and the
        /// color. Cancel leaves both unchanged.
        /// </summary>
        private void fourthColorButton_Click(object sender, System.EventArgs e)
        {
            AnnotationColorDialog.Color = BC.BackColor;
            if(AnnotationColorDialog.ShowDialog() == DialogResult.OK) 
            {
                BC.BackColor = AnnotationColorDialog.Color;
                global::A.AE.D(currentMark, AnnotationColorDialog.Color);
                UpdateAndRender();
            }
        }

        /// <summary>
        /// Same sequence with HD as the swatch and global::A.AE.E receiving currentMark and the
        /// color.
        /// </summary>
        private void fifthColorButton_Click(object sender, System.EventArgs e)
        {
            AnnotationColorDialog.Color = HD.BackColor;
            if(AnnotationColorDialog.ShowDialog() == DialogResult.OK) 
            {
                HD.BackColor = AnnotationColorDialog.Color;
                global::A.AE.E(currentMark, AnnotationColorDialog.Color);
                UpdateAndRender();
            }
        }

        /// <summary>
        /// Runs on each Scroll event, so the annotation and the view are updated repeatedly while
        /// the slider moves, not once on release. The value from L is passed with currentMark to
        /// global::A.AE.F as is, with no scaling here.
        /// </summary>
        private void transparencyTrackBar_Scroll(object sender, System.EventArgs e)
        {
            global::A.AE.F(currentMark, L.Value);
            UpdateAndRender();
        }
        /// <summary>
        /// The combo box order must match ImGearARTPenStyle, because the selected index is cast
        /// directly. Types whose stroke lives in a Border object are guarded against a null Border;
        /// types with a Style of their own are set directly. Types not listed here keep their
        /// style, but UpdateAndRender still runs.
        /// </summary>
        private void penStyleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Each case casts currentMark to the class matching its Type. If Type and the runtime
            // class ever disagree, the explicit cast throws InvalidCastException. Hollow shapes,
            // arrows, free lines and points are handled by the width handler but not here, so this
            // combo box leaves their style as it was.
            switch(currentMark.Type)
            {
                /* Rectangles */
                case ImGearARTMarkType.ART_ANNOTATION_RECTANGLE:
                    if(((ImGearARTRectangle)currentMark).Border != null)
                    ((ImGearARTRectangle)currentMark).Border.Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Ellipses */
                case ImGearARTMarkType.ART_ANNOTATION_ELLIPSE:
                    if(((ImGearARTEllipse)currentMark).Border != null)
                        ((ImGearARTEllipse)currentMark).Border.Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Polygons */
                case ImGearARTMarkType.ART_ANNOTATION_POLYGON:
                    if(((ImGearARTPolygon)currentMark).Border != null)
                        ((ImGearARTPolygon)currentMark).Border.Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    if(((ImGearARTText)currentMark).Border != null)
                        ((ImGearARTText)currentMark).Border.Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Rulers */
                case ImGearARTMarkType.ART_ANNOTATION_RULER:
                    ((ImGearARTRuler)currentMark).Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* PolyRulers */
                case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                    ((ImGearARTPolyRuler)currentMark).Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Protractors */
                case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                    ((ImGearARTProtractor)currentMark).Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    if(((ImGearARTRichText)currentMark).Border != null)
                        ((ImGearARTRichText)currentMark).Border.Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Curve */
                case ImGearARTMarkType.ART_ANNOTATION_CURVE:
                    ((ImGearARTCurve)currentMark).Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
                /* Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                    if(((ImGearARTImage)currentMark).Border != null)
                        ((ImGearARTImage)currentMark).Border.Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
                    break;
				/* PopupText */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					if(((ImGearARTPopupText)currentMark).Border != null)
						((ImGearARTPopupText)currentMark).Border.Style = (ImGearARTPenStyle)comboBorderStyle.SelectedIndex;
					break;
            }
            UpdateAndRender();
        }

        /// <summary>
        /// Sends the width to whichever property holds the stroke width for each mark. That is
        /// Border.Width for rectangles, ellipses, polygons, text-out, rich text and popup text;
        /// BorderWidth for the hollow shapes; and Width for lines, arrows, polylines, free lines,
        /// rulers, protractors, points, curves and image annotations.
        /// </summary>
        private void penWidthNumUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            // (int) on the decimal Value truncates toward zero, so a control value of 2.9 stores
            // 2. Every case below uses the same conversion.
            switch(currentMark.Type)
            {
                /* Rectangles */
                case ImGearARTMarkType.ART_ANNOTATION_RECTANGLE:
                    ((ImGearARTRectangle)currentMark).Border.Width = (int)numBorderWidth.Value;
                    break;
                /* Rectangles - hollow*/
                case ImGearARTMarkType.ART_ANNOTATION_HOLLOWRECTANGLE:
                    ((ImGearARTHollowRectangle)currentMark).BorderWidth = (int)numBorderWidth.Value;
                    break;
                /* Ellipses */
                case ImGearARTMarkType.ART_ANNOTATION_ELLIPSE:
                    ((ImGearARTEllipse)currentMark).Border.Width = (int)numBorderWidth.Value;
                    break;
                /* Ellipses - hollow */
                case ImGearARTMarkType.ART_ANNOTATION_HOLLOWELLIPSE:
                    ((ImGearARTHollowEllipse)currentMark).BorderWidth = (int)numBorderWidth.Value;
                    break;
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* Free lines */
                case ImGearARTMarkType.ART_ANNOTATION_FREELINE:
                    ((ImGearARTFreeLine)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* Polygons */
                case ImGearARTMarkType.ART_ANNOTATION_POLYGON:
                    ((ImGearARTPolygon)currentMark).Border.Width = (int)numBorderWidth.Value;
                    break;
                /* Polygons - hollow */
                case ImGearARTMarkType.ART_ANNOTATION_HOLLOWPOLYGON:
                    ((ImGearARTHollowPolygon)currentMark).BorderWidth = (int)numBorderWidth.Value;
                    break;
                /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    ((ImGearARTText)currentMark).Border.Width = (int)numBorderWidth.Value;
                    break;
                /* Rulers */
                case ImGearARTMarkType.ART_ANNOTATION_RULER:
                    ((ImGearARTRuler)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* PolyRulers */
                case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                    ((ImGearARTPolyRuler)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* Protractors */
                case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                    ((ImGearARTProtractor)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    ((ImGearARTRichText)currentMark).Border.Width = (int)numBorderWidth.Value;
                    break;
                /* Point */
                case ImGearARTMarkType.ART_ANNOTATION_POINT:
                    ((ImGearARTPoint)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* Curve */
                case ImGearARTMarkType.ART_ANNOTATION_CURVE:
                    ((ImGearARTCurve)currentMark).Width = (int)numBorderWidth.Value;
                    break;
                /* Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                    ((ImGearARTImage)currentMark).Width = (int)numBorderWidth.Value;
                    break;
				/* PopupText */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					((ImGearARTPopupText)currentMark).Border.Width = (int)numBorderWidth.Value;
					break;
            }

            // Runs for every mark type, including those with no case above, so each change of the
            // value triggers a refresh.
            UpdateAndRender();
        }

        /// <summary>
        /// With word wrap on, horizontal scrolling has no use, so only the vertical bar is shown.
        /// With it off, long lines need both bars. The annotation itself is not touched, so UpdateAndRender is
        /// not called.
        /// </summary>
        private void wordWrapCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // V.Checked drives both the wrap setting and the scroll bar choice, so the two stay
            // consistent.
            textText.WordWrap = V.Checked;
            if(V.Checked)
            {
                textText.ScrollBars = ScrollBars.Vertical;
                // The early return keeps the Both assignment below from overriding the
                // vertical-only setting.
                return;
            }
            textText.ScrollBars = ScrollBars.Both;
        }

        /// <summary>
        /// Copies the edit box into the text property of the current annotation on every keystroke.
        /// Rich text receives the box content as RTF markup. TextIn is deliberately left unchanged
        /// here, but UpdateAndRender still runs.
        /// </summary>
        private void annotTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // TextOut, TextFromFile and PopupText marks also get Text written from
            // fileNameTextBox_TextChanged. Whichever of the two boxes changed last decides their
            // stored text.
            switch(currentMark.Type)
            {
                /* TypedText */
                case ImGearARTMarkType.ART_ANNOTATION_TYPEDTEXT:
                    ((ImGearARTTypedText)currentMark).Text = textText.Text;
                    break;
                /* Button */
                case ImGearARTMarkType.ART_ANNOTATION_BUTTON:
                    ((ImGearARTButton)currentMark).Text = textText.Text;
                    break;
                /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    ((ImGearARTRichText)currentMark).Rtf = textText.Text;
                    break;
                /* TextIn */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTIN:
                    /* do nothing */
                    break;
                /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    ((ImGearARTText)currentMark).Text = textText.Text;
                    break;
                /* TextFromFile */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                    ((ImGearARTTextFromFile)currentMark).Text = textText.Text;
                    break;
                /* TextStamp */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTSTAMP:
                    ((ImGearARTTextStamp)currentMark).Text = textText.Text;
                    break;
                /* TextCallout */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTCALLOUT:
                    ((ImGearARTTextCallout)currentMark).Text = textText.Text;
                    break;
                /* Note */
                case ImGearARTMarkType.ART_ANNOTATION_NOTE:
                    ((ImGearARTNote)currentMark).Text = textText.Text;
                    break;
                /* PinUpText */
                case ImGearARTMarkType.ART_ANNOTATION_PINUPTEXT:
                    ((ImGearARTPinUpText)currentMark).Text = textText.Text;
                    break;
                /* PopupText */
                case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
                    ((ImGearARTPopupText)currentMark).Text = textText.Text;
                    break;
            }

            UpdateAndRender();
        }

        /// <summary>
        /// Lines and polylines store this choice as their start head. Arrows have one head, so the
        /// same combo box sets HeadType for them. The index is cast straight to
        /// ImGearARTLineHeadType, so the item order must follow that enum.
        /// </summary>
        private void headTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).StartHeadType = (ImGearARTLineHeadType)(comboStartHeadType.SelectedIndex);
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).StartHeadType = (ImGearARTLineHeadType)(comboStartHeadType.SelectedIndex);
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)currentMark).HeadType = (ImGearARTLineHeadType)(comboStartHeadType.SelectedIndex);
                    break;
            }

            UpdateAndRender();
        }

        /// <summary>
        /// Writes the head length, truncated to int, for lines, polylines and arrows. For curves
        /// the same control carries the curve tension instead.
        /// </summary>
        private void headLengthNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).StartHeadLength = (int)numStartHeadLength.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).StartHeadLength = (int)numStartHeadLength.Value;
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)currentMark).HeadLength = (int)numStartHeadLength.Value;
                    break;
                /* Curve */
                case ImGearARTMarkType.ART_ANNOTATION_CURVE:
                    ((ImGearARTCurve)currentMark).Tension = (float)numStartHeadLength.Value / 100;
                    break;
            }
            UpdateAndRender();
        }

        /// <summary>
        /// Arrows write HeadAngle, while lines and polylines write StartHeadAngle. The decimal
        /// Value is truncated to int, so 45.7 stores 45.
        /// </summary>
        private void headAngleNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).StartHeadAngle = (int)numStartHeadAngle.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).StartHeadAngle = (int)numStartHeadAngle.Value;
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)currentMark).HeadAngle = (int)numStartHeadAngle.Value;
                    break;
            }
            UpdateAndRender();
        }

        /// <summary>
        /// Only lines and polylines have an end head, so every other type is ignored here apart
        /// from the refresh through UpdateAndRender.
        /// </summary>
        private void endHeadTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).EndHeadType = (ImGearARTLineHeadType)(comboEndHeadType.SelectedIndex);
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).EndHeadType = (ImGearARTLineHeadType)(comboEndHeadType.SelectedIndex);
                    break;
            }

            UpdateAndRender();
        }

        /// <summary>
        /// Only lines and polylines get the end-head length; for every other type the handler just
        /// refreshes. Truncation applies as in the start-head handler, e.g. 7.6 stores 7.
        /// </summary>
        private void endHeadLengthNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).EndHeadLength = (int)numEndHeadLength.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).EndHeadLength = (int)numEndHeadLength.Value;
                    break;
            }

            UpdateAndRender();
        }

        /// <summary>
        /// Same two cases as the end-head length handler, writing EndHeadAngle from numEndHeadAngle
        /// truncated to int.
        /// </summary>
        private void endHeadAngleNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)currentMark).EndHeadAngle = (int)numEndHeadAngle.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).EndHeadAngle = (int)numEndHeadAngle.Value;
                    break;
            }

            UpdateAndRender();
        }

        /// <summary>
        /// Only polylines and free lines have IsClosed set here. Polygons and other types are not
        /// listed, so toggling the box for them changes nothing but the refresh.
        /// </summary>
        private void isClosedCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)currentMark).IsClosed = checkClosed.Checked;
                    break;
                /* Free lines */
                case ImGearARTMarkType.ART_ANNOTATION_FREELINE:
                    ((ImGearARTFreeLine)currentMark).IsClosed = checkClosed.Checked;
                    break;
            }
            UpdateAndRender();
        }

        /// <summary>
        /// For image references and image annotations, UpdateAndRender runs after the file name changes. For the
        /// text types, this box writes into Text rather than into a file name, so whatever the box
        /// holds becomes the annotation text.
        /// </summary>
        private void fileNameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // The type is read once into a local, so every case below tests the same value.
            ImGearARTMarkType type = currentMark.Type;
            switch(type)
            {
                    /* Image refernce */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGEREF:
                    ((ImGearARTImageRef)currentMark).FileName = textFileName.Text;
                    UpdateAndRender();
                    break;
                    /* Audio */
                case ImGearARTMarkType.ART_ANNOTATION_AUDIO:
                    ((ImGearARTAudio)currentMark).FileName = textFileName.Text;
                    break;
                    /* Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                        // An empty box is stored as null rather than as an empty string, and
                        // OC.Enabled follows whether a file name is set. Only a truly empty string
                        // counts as empty: a box holding a single space takes the else branch and
                        // is stored as the name.
                        if (textFileName.Text == "")
                        {
                            ((ImGearARTImage)currentMark).FileName = null;
                            OC.Enabled = false;
                            UpdateAndRender();
                        }
                        else
                        {
                            ((ImGearARTImage)currentMark).FileName = textFileName.Text;
                            OC.Enabled = true;
                            UpdateAndRender();
                        }
                        break;
                    /* Text from file */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                    ((ImGearARTTextFromFile)currentMark).Text = textFileName.Text;
                    break;
                    /* Text file */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    ((ImGearARTText)currentMark).Text = textFileName.Text;
                    break;
				/* PopupText File */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					((ImGearARTPopupText)currentMark).Text = textFileName.Text;
					break;
            }

            UpdateAndRender();
        }

        /// <summary>
        /// One button serves two roles depending on the mark. For audio, the path in the box is
        /// passed to global::A.NativeSound.Play; for image annotations, the box is emptied. Other
        /// types do nothing and no refresh runs.
        /// </summary>
        private void browseFileButton_Click(object sender, System.EventArgs e)
        {
            ImGearARTMarkType type = currentMark.Type;

            switch(type)
            {
                case ImGearARTMarkType.ART_ANNOTATION_AUDIO: /* Audio */
                    global::A.NativeSound.Play(textFileName.Text);
                    break;
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE: /* Image */
                    // Clearing the box does not touch the annotation directly. The change reaches
                    // it only through a TextChanged handler on the box;
                    // fileNameTextBox_TextChanged reads that box and for images stores null and
                    // disables OC. If the box is already empty, assigning an empty string raises
                    // no TextChanged.
                    textFileName.Text = "";
                    break;
            }
        }

        /// <summary>
        /// Sets up the shared OpenFileDialog for the current mark type, shows it, and on OK puts
        /// the chosen path into textFileName. The annotation itself is never written here.
        /// </summary>
        private void browseFileButton_Click_1(object sender, System.EventArgs e)
        {
            ImGearARTMarkType type = currentMark.Type;
            /* --- Determine how to show user dialog --- */
            switch(type)
            {
                    /* Image refernce and Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGEREF:
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                    // Filter and DefaultExt come from global::A.VF.B with fixed arguments. Image
                    // and image-reference marks share one pair, audio uses a second, and the three
                    // text types below share a third.
                    OpenFileDialog.Filter = global::A.VF.B(5086);
                    OpenFileDialog.DefaultExt = global::A.VF.B(5125);
                    break;
                    /* Audio */
                case ImGearARTMarkType.ART_ANNOTATION_AUDIO:
                    OpenFileDialog.Filter = global::A.VF.B(11645);
                    OpenFileDialog.DefaultExt = global::A.VF.B(11734);
                    break;
                    /* TextFile and TextFromFile*/
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
                    OpenFileDialog.Filter = global::A.VF.B(11745);
                    OpenFileDialog.DefaultExt = global::A.VF.B(4950);
                    break;
            }
            /* --- Use dialog --- */
            {
                // FilterIndex is 1-based in OpenFileDialog, so 1 selects the first entry of the
                // filter. For mark types with no case above, Filter and DefaultExt keep whatever
                // the previous call set, because the same dialog instance is reused.
                OpenFileDialog.FilterIndex = 1;
                // With RestoreDirectory set, the dialog puts the process's current directory back
                // when it closes. Browsing therefore does not change how relative paths resolve
                // elsewhere.
                OpenFileDialog.RestoreDirectory = true;
                
                if(DialogResult.OK == OpenFileDialog.ShowDialog() )
                {
                    // Only the text box receives the path. Cancel leaves both the box and the
                    // annotation unchanged.
                    textFileName.Text = OpenFileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Seeds the font dialog from the annotation, then writes the choice back only on OK. Rich
        /// text is skipped in both passes because its font lives in its RTF, so the dialog opens
        /// with whatever font it last held. UpdateAndRender runs only when the dialog returns OK.
        /// </summary>
        private void doChangeFont(object sender, System.EventArgs e)
        {
            // The seeding switch uses this local copy, while the save switch after ShowDialog
            // reads currentMark.Type again.
            ImGearARTMarkType type = currentMark.Type;

            /* --- Set Font Dialog to current Annotation Font settings --- */
            switch(type)
            {
                    /* TypedText */
                case ImGearARTMarkType.ART_ANNOTATION_TYPEDTEXT:
                {
                    ImGearARTTypedText annotTypedText = (ImGearARTTypedText)currentMark;
                        // The stored style is cast to FontStyle, which relies on
                        // ImGearARTFontStyles sharing FontStyle's flag values. For example, bold
                        // plus italic is 1 | 2 = 3 in FontStyle.
                        FontDialog.Font = new Font(annotTypedText.FontName,annotTypedText.FontSize,(FontStyle)annotTypedText.FontStyleART);
                    break;
                }
                    /* TextFromFile */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                {
                    ImGearARTTextFromFile annotTextFromFile = (ImGearARTTextFromFile)currentMark;
                    FontDialog.Font = new Font(annotTextFromFile.FontName,annotTextFromFile.FontSize,(FontStyle)annotTextFromFile.FontStyleART);
                    break;
                }
                    /* TextStamp */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTSTAMP:
                {
                    ImGearARTTextStamp annotTextStamp = (ImGearARTTextStamp)currentMark;
                    FontDialog.Font = new Font(annotTextStamp.FontName,annotTextStamp.FontSize,(FontStyle)annotTextStamp.FontStyleART);
                    break;
                }
                    /* Note */
                case ImGearARTMarkType.ART_ANNOTATION_NOTE:
                {
                    ImGearARTNote annotNote = (ImGearARTNote)currentMark;
                    FontDialog.Font = new Font(annotNote.FontName,annotNote.FontSize,(FontStyle)annotNote.FontStyleART);
                    break;
                }
                    /* Button */
                case ImGearARTMarkType.ART_ANNOTATION_BUTTON:
                {
                    ImGearARTButton annotButton = (ImGearARTButton)currentMark;
                    FontDialog.Font = new Font(annotButton.FontName,annotButton.FontSize,(FontStyle)annotButton.FontStyleART);
                    break;
                }
                    /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    break;
                    /* TextCallout */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTCALLOUT:
                {
                    ImGearARTTextCallout annotTextCallout = (ImGearARTTextCallout)currentMark;
                    FontDialog.Font = new Font(annotTextCallout.FontName,annotTextCallout.FontSize,(FontStyle)annotTextCallout.FontStyleART);
                    break;
                }
                    /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                {
                    ImGearARTText annotText = (ImGearARTText)currentMark;
                    FontDialog.Font = new Font(annotText.FontName,annotText.FontSize,(FontStyle)annotText.FontStyleART);
                    break;
                }
                    /* PinUpText */
                case ImGearARTMarkType.ART_ANNOTATION_PINUPTEXT:
                {
                    ImGearARTPinUpText annotPinUpText = (ImGearARTPinUpText)currentMark;
                    FontDialog.Font = new Font(annotPinUpText.FontName,annotPinUpText.FontSize,(FontStyle)annotPinUpText.FontStyleART);
                    break;
                }
                    /* Ruler */
                case ImGearARTMarkType.ART_ANNOTATION_RULER:
                {
                    ImGearARTRuler annotRuler = (ImGearARTRuler)currentMark;
                    FontDialog.Font = new Font(annotRuler.FontName,annotRuler.FontSize,(FontStyle)annotRuler.FontStyleART);
                    break;
                }
                    /* PolyRuler */
                case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                {
                    ImGearARTPolyRuler annotPolyRuler = (ImGearARTPolyRuler)currentMark;
                    FontDialog.Font = new Font(annotPolyRuler.FontName,annotPolyRuler.FontSize,(FontStyle)annotPolyRuler.FontStyleART);
                    break;
                }
                    /* Protractor */
                case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                {
                    ImGearARTProtractor annotProtractor = (ImGearARTProtractor)currentMark;
                    FontDialog.Font = new Font(annotProtractor.FontName,annotProtractor.FontSize,(FontStyle)annotProtractor.FontStyleART);
                    break;
                }
				/* PopupText */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					{
					ImGearARTPopupText annotPopupText = (ImGearARTPopupText)currentMark;
					FontDialog.Font = new Font(annotPopupText.FontName,annotPopupText.FontSize,(FontStyle)annotPopupText.FontStyleART);
					break;
					}
			}
            /* --- show Font Dialog --- */
            if(DialogResult.OK == FontDialog.ShowDialog() )
            {
                /* --- Save new annotation's Font settings --- */
				switch(currentMark.Type)
                {
                    /* TypedText */
                    case ImGearARTMarkType.ART_ANNOTATION_TYPEDTEXT:
                    {
                        ImGearARTTypedText annotTypedText = (ImGearARTTypedText)currentMark;
                        // Only the family name is kept, so the face picked in the dialog is stored
                        // as a family name plus the style flags.
                        annotTypedText.FontName = FontDialog.Font.FontFamily.Name;
                        // (int) truncates the float point size, so 10.5 from the dialog is stored
                        // as 10. When the dialog is next seeded, it opens at 10.
                        annotTypedText.FontSize = (int)FontDialog.Font.Size;
                        // The reverse cast carries FontStyle flags such as Underline (4) or
                        // Strikeout (8) straight across. That relies on the same shared numbering
                        // as the seeding pass.
                        annotTypedText.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* TextFromFile */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                    {
                        ImGearARTTextFromFile annotTextFromFile = (ImGearARTTextFromFile)currentMark;
                        annotTextFromFile.FontName = FontDialog.Font.FontFamily.Name;
                        annotTextFromFile.FontSize = (int)FontDialog.Font.Size;
                        annotTextFromFile.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* TextStamp */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTSTAMP:
                    {
                            ImGearARTTextStamp    annotTextStamp = (ImGearARTTextStamp)currentMark;
                        annotTextStamp.FontName = FontDialog.Font.FontFamily.Name;
                        annotTextStamp.FontSize = (int)FontDialog.Font.Size;
                        annotTextStamp.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* Note */
                    case ImGearARTMarkType.ART_ANNOTATION_NOTE:
                    {
                        ImGearARTNote annotNote = (ImGearARTNote)currentMark;
                        annotNote.FontName = FontDialog.Font.FontFamily.Name;
                        annotNote.FontSize = (int)FontDialog.Font.Size;
                        annotNote.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* Button */
                    case ImGearARTMarkType.ART_ANNOTATION_BUTTON:
                    {
                        ImGearARTButton annotButton = (ImGearARTButton)currentMark;
                        annotButton.FontName = FontDialog.Font.FontFamily.Name;
                        annotButton.FontSize = (int)FontDialog.Font.Size;
                        annotButton.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* RichText */
                    case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                        break;
                    /* TextCallout */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTCALLOUT:
                    {
                        ImGearARTTextCallout annotTextCallout = (ImGearARTTextCallout)currentMark;
                        annotTextCallout.FontName = FontDialog.Font.FontFamily.Name;
                        annotTextCallout.FontSize = (int)FontDialog.Font.Size;
                        annotTextCallout.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* TextOut */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    {
                            ImGearARTText annotText = (ImGearARTText)currentMark;
                        annotText.FontName = FontDialog.Font.FontFamily.Name;
                        annotText.FontSize = (int)FontDialog.Font.Size;
                        annotText.FontStyleART = (ImGearARTFontStyles)(FontDialog.Font.Style);
                        break;
                    }
                    /* PinUpText */
                    case ImGearARTMarkType.ART_ANNOTATION_PINUPTEXT:
                    {
                        ImGearARTPinUpText annotPinUpText = (ImGearARTPinUpText)currentMark;
                        annotPinUpText.FontName = FontDialog.Font.FontFamily.Name;
                        annotPinUpText.FontSize = (int)FontDialog.Font.Size;
                        annotPinUpText.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* Ruler */
                    case ImGearARTMarkType.ART_ANNOTATION_RULER:
                    {
                        ImGearARTRuler annotRuler = (ImGearARTRuler)currentMark;
                        annotRuler.FontName = FontDialog.Font.FontFamily.Name;
                        annotRuler.FontSize = (int)FontDialog.Font.Size;
                        annotRuler.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* PolyRuler */
                    case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                    {
                        ImGearARTPolyRuler annotPolyRuler = (ImGearARTPolyRuler)currentMark;
                        annotPolyRuler.FontName = FontDialog.Font.FontFamily.Name;
                        annotPolyRuler.FontSize = (int)FontDialog.Font.Size;
                        annotPolyRuler.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
                    /* Protractor */
                    case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                    {
                        ImGearARTProtractor annotProtractor = (ImGearARTProtractor)currentMark;
                        annotProtractor.FontName = FontDialog.Font.FontFamily.Name;
                        annotProtractor.FontSize = (int)FontDialog.Font.Size;
                        annotProtractor.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
                        break;
                    }
					/* PopupText */
					case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					{
						ImGearARTPopupText annotPopupText = (ImGearARTPopupText)currentMark;
						annotPopupText.FontName = FontDialog.Font.FontFamily.Name;
						annotPopupText.FontSize = (int)FontDialog.Font.Size;
						annotPopupText.FontStyleART = (ImGearARTFontStyles)FontDialog.Font.Style;
						break;
					}
                }
                UpdateAndRender();
            }
        }

        /// <summary>
        /// The password is assigned on each keystroke, but only to encryption annotations. UpdateAndRender runs
        /// for every type.
        /// </summary>
        private void passwordTextbox_TextChanged(object sender, System.EventArgs e)
        {
            switch(currentMark.Type)
            {
                case ImGearARTMarkType.ART_ANNOTATION_ENCRYPTION:
                    ImGearARTEncryption enc = (ImGearARTEncryption)currentMark;
                    // Each keystroke replaces the whole Password with the box's current text
                    // rather than appending to it. No other mark type keeps the value.
                    enc.Password = textPassword.Text;
                    break;
            }
            UpdateAndRender();
        }
        #endregion
    }
}
