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
        /// Handles a change of fill rule for polygon annotations only; any other annotation type
        /// leaves this handler without effect.
        /// </summary>
        private void fillRuleCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ImGearARTPolygon polygon = AE as ImGearARTPolygon;

            if(polygon != null)
            {
                int st = NE.SelectedIndex;
                // SelectedIndex is -1 when the combo box has no selection, and that value must not
                // be cast into the fill rule enum.
                if(st == -1)
                    return;

                // The combo box order must match the numeric values of ImGearARTFillRule, since
                // the index is cast straight to the enum. Skipping an unchanged value avoids a
                // needless refresh through QG.
                if((int)polygon.FillRule != st)
                {
                    polygon.FillRule = (ImGearARTFillRule)st;
                    QG();
                }
            }            
        }
        private void comboBoxAlignment_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The alignment is written only when the text annotation has a pin; QG still runs
            // either way. The cast to ImGearARTText assumes this handler is wired only while a
            // text annotation is being edited.
            if(((ImGearARTText)AE).Pin != null)
                ((ImGearARTText)AE).Pin.Alignment = (ImGearARTPinAlignment)LD.SelectedIndex;
            QG();
        }

        private void backgndColorButton_Click(object sender, System.EventArgs e)
        {
            // The colour dialog is shared by all colour buttons, so it is seeded from the swatch
            // each button owns before it is shown. A cancelled dialog leaves both the swatch and
            // the annotation unchanged.
            C.Color = F.BackColor;
            if(C.ShowDialog() == DialogResult.OK) 
            {
                F.BackColor = C.Color;
                // The swatch is updated before the annotation so the dialog shows the chosen
                // colour even if the annotation type has no matching colour slot.
                global::A.AE.A(AE, C.Color);
                QG();
            }
        }

        private void fontColorButton_Click(object sender, System.EventArgs e)
        {
            C.Color = I.BackColor;
            if(C.ShowDialog() == DialogResult.OK) 
            {
                I.BackColor = C.Color;
                global::A.AE.B(AE, C.Color);
                QG();
            }
        }

        private void penColorButton_Click(object sender, System.EventArgs e)
        {
            C.Color = K.BackColor;
            if(C.ShowDialog() == DialogResult.OK) 
            {
                K.BackColor = C.Color;
                global::A.AE.C(AE, C.Color);
                QG();
            }
        }

        private void fourthColorButton_Click(object sender, System.EventArgs e)
        {
            C.Color = BC.BackColor;
            if(C.ShowDialog() == DialogResult.OK) 
            {
                BC.BackColor = C.Color;
                global::A.AE.D(AE, C.Color);
                QG();
            }
        }

        private void fifthColorButton_Click(object sender, System.EventArgs e)
        {
            C.Color = HD.BackColor;
            if(C.ShowDialog() == DialogResult.OK) 
            {
                HD.BackColor = C.Color;
                global::A.AE.E(AE, C.Color);
                QG();
            }
        }

        private void transparencyTrackBar_Scroll(object sender, System.EventArgs e)
        {
            // The track bar value is passed on unchanged as the transparency; its range is set
            // where the track bar is configured.
            global::A.AE.F(AE, L.Value);
            QG();
        }
        /// <summary>
        /// The combo box order must match ImGearARTPenStyle, because the selected index is cast
        /// directly. Types whose stroke lives in a Border object are guarded against a null Border;
        /// types with a Style of their own are set directly. Types not listed here keep their
        /// style, but QG still runs.
        /// </summary>
        private void penStyleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Rectangles */
                case ImGearARTMarkType.ART_ANNOTATION_RECTANGLE:
                    if(((ImGearARTRectangle)AE).Border != null)
                    ((ImGearARTRectangle)AE).Border.Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Ellipses */
                case ImGearARTMarkType.ART_ANNOTATION_ELLIPSE:
                    if(((ImGearARTEllipse)AE).Border != null)
                        ((ImGearARTEllipse)AE).Border.Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Polygons */
                case ImGearARTMarkType.ART_ANNOTATION_POLYGON:
                    if(((ImGearARTPolygon)AE).Border != null)
                        ((ImGearARTPolygon)AE).Border.Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    if(((ImGearARTText)AE).Border != null)
                        ((ImGearARTText)AE).Border.Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Rulers */
                case ImGearARTMarkType.ART_ANNOTATION_RULER:
                    ((ImGearARTRuler)AE).Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* PolyRulers */
                case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                    ((ImGearARTPolyRuler)AE).Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Protractors */
                case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                    ((ImGearARTProtractor)AE).Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    if(((ImGearARTRichText)AE).Border != null)
                        ((ImGearARTRichText)AE).Border.Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Curve */
                case ImGearARTMarkType.ART_ANNOTATION_CURVE:
                    ((ImGearARTCurve)AE).Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
                /* Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                    if(((ImGearARTImage)AE).Border != null)
                        ((ImGearARTImage)AE).Border.Style = (ImGearARTPenStyle)P.SelectedIndex;
                    break;
				/* PopupText */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					if(((ImGearARTPopupText)AE).Border != null)
						((ImGearARTPopupText)AE).Border.Style = (ImGearARTPenStyle)P.SelectedIndex;
					break;
            }
            QG();
        }

        /// <summary>
        /// The decimal value of the width control is truncated to int, so 2.9 becomes 2. Filled
        /// shapes set Border.Width and hollow shapes set BorderWidth; unlike the pen style handler,
        /// no Border here is checked for null.
        /// </summary>
        private void penWidthNumUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Rectangles */
                case ImGearARTMarkType.ART_ANNOTATION_RECTANGLE:
                    ((ImGearARTRectangle)AE).Border.Width = (int)S.Value;
                    break;
                /* Rectangles - hollow*/
                case ImGearARTMarkType.ART_ANNOTATION_HOLLOWRECTANGLE:
                    ((ImGearARTHollowRectangle)AE).BorderWidth = (int)S.Value;
                    break;
                /* Ellipses */
                case ImGearARTMarkType.ART_ANNOTATION_ELLIPSE:
                    ((ImGearARTEllipse)AE).Border.Width = (int)S.Value;
                    break;
                /* Ellipses - hollow */
                case ImGearARTMarkType.ART_ANNOTATION_HOLLOWELLIPSE:
                    ((ImGearARTHollowEllipse)AE).BorderWidth = (int)S.Value;
                    break;
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).Width = (int)S.Value;
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)AE).Width = (int)S.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).Width = (int)S.Value;
                    break;
                /* Free lines */
                case ImGearARTMarkType.ART_ANNOTATION_FREELINE:
                    ((ImGearARTFreeLine)AE).Width = (int)S.Value;
                    break;
                /* Polygons */
                case ImGearARTMarkType.ART_ANNOTATION_POLYGON:
                    ((ImGearARTPolygon)AE).Border.Width = (int)S.Value;
                    break;
                /* Polygons - hollow */
                case ImGearARTMarkType.ART_ANNOTATION_HOLLOWPOLYGON:
                    ((ImGearARTHollowPolygon)AE).BorderWidth = (int)S.Value;
                    break;
                /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    ((ImGearARTText)AE).Border.Width = (int)S.Value;
                    break;
                /* Rulers */
                case ImGearARTMarkType.ART_ANNOTATION_RULER:
                    ((ImGearARTRuler)AE).Width = (int)S.Value;
                    break;
                /* PolyRulers */
                case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                    ((ImGearARTPolyRuler)AE).Width = (int)S.Value;
                    break;
                /* Protractors */
                case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                    ((ImGearARTProtractor)AE).Width = (int)S.Value;
                    break;
                /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    ((ImGearARTRichText)AE).Border.Width = (int)S.Value;
                    break;
                /* Point */
                case ImGearARTMarkType.ART_ANNOTATION_POINT:
                    ((ImGearARTPoint)AE).Width = (int)S.Value;
                    break;
                /* Curve */
                case ImGearARTMarkType.ART_ANNOTATION_CURVE:
                    ((ImGearARTCurve)AE).Width = (int)S.Value;
                    break;
                /* Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                    ((ImGearARTImage)AE).Width = (int)S.Value;
                    break;
				/* PopupText */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					((ImGearARTPopupText)AE).Border.Width = (int)S.Value;
					break;
            }

            QG();
        }

        /// <summary>
        /// With word wrap on, horizontal scrolling has no use, so only the vertical bar is shown.
        /// With it off, long lines need both bars. The annotation itself is not touched, so QG is
        /// not called.
        /// </summary>
        private void wordWrapCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            U.WordWrap = V.Checked;
            if(V.Checked)
            {
                U.ScrollBars = ScrollBars.Vertical;
                return;
            }
            U.ScrollBars = ScrollBars.Both;
        }

        /// <summary>
        /// Copies the edit box into the text property of the current annotation on every keystroke.
        /// Rich text receives the box content as RTF markup. TextIn is deliberately left unchanged
        /// here, but QG still runs.
        /// </summary>
        private void annotTextBox_TextChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* TypedText */
                case ImGearARTMarkType.ART_ANNOTATION_TYPEDTEXT:
                    ((ImGearARTTypedText)AE).Text = U.Text;
                    break;
                /* Button */
                case ImGearARTMarkType.ART_ANNOTATION_BUTTON:
                    ((ImGearARTButton)AE).Text = U.Text;
                    break;
                /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    ((ImGearARTRichText)AE).Rtf = U.Text;
                    break;
                /* TextIn */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTIN:
                    /* do nothing */
                    break;
                /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    ((ImGearARTText)AE).Text = U.Text;
                    break;
                /* TextFromFile */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                    ((ImGearARTTextFromFile)AE).Text = U.Text;
                    break;
                /* TextStamp */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTSTAMP:
                    ((ImGearARTTextStamp)AE).Text = U.Text;
                    break;
                /* TextCallout */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTCALLOUT:
                    ((ImGearARTTextCallout)AE).Text = U.Text;
                    break;
                /* Note */
                case ImGearARTMarkType.ART_ANNOTATION_NOTE:
                    ((ImGearARTNote)AE).Text = U.Text;
                    break;
                /* PinUpText */
                case ImGearARTMarkType.ART_ANNOTATION_PINUPTEXT:
                    ((ImGearARTPinUpText)AE).Text = U.Text;
                    break;
                /* PopupText */
                case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
                    ((ImGearARTPopupText)AE).Text = U.Text;
                    break;
            }

            QG();
        }

        /// <summary>
        /// The combo box order must match ImGearARTLineHeadType. Lines and polylines store this as
        /// their start head, while an arrow has only a single head.
        /// </summary>
        private void headTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).StartHeadType = (ImGearARTLineHeadType)(Y.SelectedIndex);
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).StartHeadType = (ImGearARTLineHeadType)(Y.SelectedIndex);
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)AE).HeadType = (ImGearARTLineHeadType)(Y.SelectedIndex);
                    break;
            }

            QG();
        }

        /// <summary>
        /// This control does double duty: for curves it holds the tension in hundredths, so a value
        /// of 50 gives a tension of 0.5. For the other types it is a head length truncated to int.
        /// </summary>
        private void headLengthNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).StartHeadLength = (int)AB.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).StartHeadLength = (int)AB.Value;
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)AE).HeadLength = (int)AB.Value;
                    break;
                /* Curve */
                case ImGearARTMarkType.ART_ANNOTATION_CURVE:
                    ((ImGearARTCurve)AE).Tension = (float)AB.Value / 100;
                    break;
            }
            QG();
        }

        /// <summary>
        /// The angle is truncated to int before it is stored; lines and polylines use it for the
        /// start head, arrows for their single head.
        /// </summary>
        private void headAngleNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).StartHeadAngle = (int)CB.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).StartHeadAngle = (int)CB.Value;
                    break;
                /* Arrows */
                case ImGearARTMarkType.ART_ANNOTATION_ARROW:
                    ((ImGearARTArrow)AE).HeadAngle = (int)CB.Value;
                    break;
            }
            QG();
        }

        /// <summary>
        /// Only lines and polylines have an end head, so every other type is ignored here apart
        /// from the refresh through QG.
        /// </summary>
        private void endHeadTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).EndHeadType = (ImGearARTLineHeadType)(Z.SelectedIndex);
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).EndHeadType = (ImGearARTLineHeadType)(Z.SelectedIndex);
                    break;
            }

            QG();
        }

        private void endHeadLengthNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).EndHeadLength = (int)BB.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).EndHeadLength = (int)BB.Value;
                    break;
            }

            QG();
        }

        private void endHeadAngleNumericUpDown_ValueChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Lines */
                case ImGearARTMarkType.ART_ANNOTATION_LINE:
                    ((ImGearARTLine)AE).EndHeadAngle = (int)HB.Value;
                    break;
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).EndHeadAngle = (int)HB.Value;
                    break;
            }

            QG();
        }

        /// <summary>
        /// Only polylines and free lines can be closed; this checkbox has no effect on other types.
        /// </summary>
        private void isClosedCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                /* Poly-lines */
                case ImGearARTMarkType.ART_ANNOTATION_POLYLINE:
                    ((ImGearARTPolyline)AE).IsClosed = IB.Checked;
                    break;
                /* Free lines */
                case ImGearARTMarkType.ART_ANNOTATION_FREELINE:
                    ((ImGearARTFreeLine)AE).IsClosed = IB.Checked;
                    break;
            }
            QG();
        }

        /// <summary>
        /// For image references and image annotations, EG runs after the file name changes. For the
        /// text types, this box writes into Text rather than into a file name, so whatever the box
        /// holds becomes the annotation text.
        /// </summary>
        private void fileNameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            ImGearARTMarkType type = AE.Type;
            switch(type)
            {
                    /* Image refernce */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGEREF:
                    ((ImGearARTImageRef)AE).FileName = JB.Text;
                    EG();
                    break;
                    /* Audio */
                case ImGearARTMarkType.ART_ANNOTATION_AUDIO:
                    ((ImGearARTAudio)AE).FileName = JB.Text;
                    break;
                    /* Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                        // An empty box clears the file name to null instead of storing an empty
                        // string, and it disables OC because there is no image to act on.
                        if (JB.Text == "")
                        {
                            ((ImGearARTImage)AE).FileName = null;
                            OC.Enabled = false;
                            EG();
                        }
                        else
                        {
                            ((ImGearARTImage)AE).FileName = JB.Text;
                            OC.Enabled = true;
                            EG();
                        }
                        break;
                    /* Text from file */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                    ((ImGearARTTextFromFile)AE).Text = JB.Text;
                    break;
                    /* Text file */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    ((ImGearARTText)AE).Text = JB.Text;
                    break;
				/* PopupText File */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					((ImGearARTPopupText)AE).Text = JB.Text;
					break;
            }

            QG();
        }

        /// <summary>
        /// For audio annotations the current file name is passed to TE.A. For image annotations the
        /// box is cleared, and the TextChanged handler then sets the file name to null and disables
        /// OC.
        /// </summary>
        private void browseFileButton_Click(object sender, System.EventArgs e)
        {
            ImGearARTMarkType type = AE.Type;

            switch(type)
            {
                case ImGearARTMarkType.ART_ANNOTATION_AUDIO: /* Audio */
                    global::A.TE.A(JB.Text);
                    break;
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE: /* Image */
                    JB.Text = "";
                    break;
            }
        }

        /// <summary>
        /// Picks the file filter and default extension for the annotation type, then opens the file
        /// dialog. Any other type keeps the filter left over from the last use of the dialog.
        /// </summary>
        private void browseFileButton_Click_1(object sender, System.EventArgs e)
        {
            ImGearARTMarkType type = AE.Type;
            /* --- Determine how to show user dialog --- */
            switch(type)
            {
                    /* Image refernce and Image annot */
                case ImGearARTMarkType.ART_ANNOTATION_IMAGEREF:
                case ImGearARTMarkType.ART_ANNOTATION_IMAGE:
                    MB.Filter = global::A.VF.B(5086);
                    MB.DefaultExt = global::A.VF.B(5125);
                    break;
                    /* Audio */
                case ImGearARTMarkType.ART_ANNOTATION_AUDIO:
                    MB.Filter = global::A.VF.B(11645);
                    MB.DefaultExt = global::A.VF.B(11734);
                    break;
                    /* TextFile and TextFromFile*/
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
                    MB.Filter = global::A.VF.B(11745);
                    MB.DefaultExt = global::A.VF.B(4950);
                    break;
            }
            /* --- Use dialog --- */
            {
                // The dialog is reused, so the first filter is selected again each time.
                // RestoreDirectory puts back the process working directory after the dialog
                // closes.
                MB.FilterIndex = 1;
                MB.RestoreDirectory = true;
                
                if(DialogResult.OK == MB.ShowDialog() )
                {
                    // Setting the text raises fileNameTextBox_TextChanged, and that handler is
                    // what stores the chosen path on the annotation.
                    JB.Text = MB.FileName;
                }
            }
        }

        /// <summary>
        /// Seeds the font dialog from the annotation, then writes the choice back only on OK. Rich
        /// text is skipped in both passes because its font lives in its RTF, so the dialog opens
        /// with whatever font it last held. QG runs only when the dialog returns OK.
        /// </summary>
        private void doChangeFont(object sender, System.EventArgs e)
        {
            ImGearARTMarkType type = AE.Type;

            /* --- Set Font Dialog to current Annotation Font settings --- */
            switch(type)
            {
                    /* TypedText */
                case ImGearARTMarkType.ART_ANNOTATION_TYPEDTEXT:
                {
                    ImGearARTTypedText annotTypedText = (ImGearARTTypedText)AE;
                        // The ART font style value is cast straight to FontStyle, so both enums
                        // are assumed to share bit values.
                        PB.Font = new Font(annotTypedText.FontName,annotTypedText.FontSize,(FontStyle)annotTypedText.FontStyleART);
                    break;
                }
                    /* TextFromFile */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                {
                    ImGearARTTextFromFile annotTextFromFile = (ImGearARTTextFromFile)AE;
                    PB.Font = new Font(annotTextFromFile.FontName,annotTextFromFile.FontSize,(FontStyle)annotTextFromFile.FontStyleART);
                    break;
                }
                    /* TextStamp */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTSTAMP:
                {
                    ImGearARTTextStamp annotTextStamp = (ImGearARTTextStamp)AE;
                    PB.Font = new Font(annotTextStamp.FontName,annotTextStamp.FontSize,(FontStyle)annotTextStamp.FontStyleART);
                    break;
                }
                    /* Note */
                case ImGearARTMarkType.ART_ANNOTATION_NOTE:
                {
                    ImGearARTNote annotNote = (ImGearARTNote)AE;
                    PB.Font = new Font(annotNote.FontName,annotNote.FontSize,(FontStyle)annotNote.FontStyleART);
                    break;
                }
                    /* Button */
                case ImGearARTMarkType.ART_ANNOTATION_BUTTON:
                {
                    ImGearARTButton annotButton = (ImGearARTButton)AE;
                    PB.Font = new Font(annotButton.FontName,annotButton.FontSize,(FontStyle)annotButton.FontStyleART);
                    break;
                }
                    /* RichText */
                case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                    break;
                    /* TextCallout */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTCALLOUT:
                {
                    ImGearARTTextCallout annotTextCallout = (ImGearARTTextCallout)AE;
                    PB.Font = new Font(annotTextCallout.FontName,annotTextCallout.FontSize,(FontStyle)annotTextCallout.FontStyleART);
                    break;
                }
                    /* TextOut */
                case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                {
                    ImGearARTText annotText = (ImGearARTText)AE;
                    PB.Font = new Font(annotText.FontName,annotText.FontSize,(FontStyle)annotText.FontStyleART);
                    break;
                }
                    /* PinUpText */
                case ImGearARTMarkType.ART_ANNOTATION_PINUPTEXT:
                {
                    ImGearARTPinUpText annotPinUpText = (ImGearARTPinUpText)AE;
                    PB.Font = new Font(annotPinUpText.FontName,annotPinUpText.FontSize,(FontStyle)annotPinUpText.FontStyleART);
                    break;
                }
                    /* Ruler */
                case ImGearARTMarkType.ART_ANNOTATION_RULER:
                {
                    ImGearARTRuler annotRuler = (ImGearARTRuler)AE;
                    PB.Font = new Font(annotRuler.FontName,annotRuler.FontSize,(FontStyle)annotRuler.FontStyleART);
                    break;
                }
                    /* PolyRuler */
                case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                {
                    ImGearARTPolyRuler annotPolyRuler = (ImGearARTPolyRuler)AE;
                    PB.Font = new Font(annotPolyRuler.FontName,annotPolyRuler.FontSize,(FontStyle)annotPolyRuler.FontStyleART);
                    break;
                }
                    /* Protractor */
                case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                {
                    ImGearARTProtractor annotProtractor = (ImGearARTProtractor)AE;
                    PB.Font = new Font(annotProtractor.FontName,annotProtractor.FontSize,(FontStyle)annotProtractor.FontStyleART);
                    break;
                }
				/* PopupText */
				case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					{
					ImGearARTPopupText annotPopupText = (ImGearARTPopupText)AE;
					PB.Font = new Font(annotPopupText.FontName,annotPopupText.FontSize,(FontStyle)annotPopupText.FontStyleART);
					break;
					}
			}
            /* --- show Font Dialog --- */
            if(DialogResult.OK == PB.ShowDialog() )
            {
                /* --- Save new annotation's Font settings --- */
				switch(AE.Type)
                {
                    /* TypedText */
                    case ImGearARTMarkType.ART_ANNOTATION_TYPEDTEXT:
                    {
                        ImGearARTTypedText annotTypedText = (ImGearARTTypedText)AE;
                        annotTypedText.FontName = PB.Font.FontFamily.Name;
                        // The font size is truncated to int, so 10.5 points is stored as 10.
                        annotTypedText.FontSize = (int)PB.Font.Size;
                        annotTypedText.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* TextFromFile */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTFROMFILE:
                    {
                        ImGearARTTextFromFile annotTextFromFile = (ImGearARTTextFromFile)AE;
                        annotTextFromFile.FontName = PB.Font.FontFamily.Name;
                        annotTextFromFile.FontSize = (int)PB.Font.Size;
                        annotTextFromFile.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* TextStamp */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTSTAMP:
                    {
                            ImGearARTTextStamp    annotTextStamp = (ImGearARTTextStamp)AE;
                        annotTextStamp.FontName = PB.Font.FontFamily.Name;
                        annotTextStamp.FontSize = (int)PB.Font.Size;
                        annotTextStamp.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* Note */
                    case ImGearARTMarkType.ART_ANNOTATION_NOTE:
                    {
                        ImGearARTNote annotNote = (ImGearARTNote)AE;
                        annotNote.FontName = PB.Font.FontFamily.Name;
                        annotNote.FontSize = (int)PB.Font.Size;
                        annotNote.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* Button */
                    case ImGearARTMarkType.ART_ANNOTATION_BUTTON:
                    {
                        ImGearARTButton annotButton = (ImGearARTButton)AE;
                        annotButton.FontName = PB.Font.FontFamily.Name;
                        annotButton.FontSize = (int)PB.Font.Size;
                        annotButton.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* RichText */
                    case ImGearARTMarkType.ART_ANNOTATION_RICHTEXT:
                        break;
                    /* TextCallout */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTCALLOUT:
                    {
                        ImGearARTTextCallout annotTextCallout = (ImGearARTTextCallout)AE;
                        annotTextCallout.FontName = PB.Font.FontFamily.Name;
                        annotTextCallout.FontSize = (int)PB.Font.Size;
                        annotTextCallout.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* TextOut */
                    case ImGearARTMarkType.ART_ANNOTATION_TEXTOUT:
                    {
                            ImGearARTText annotText = (ImGearARTText)AE;
                        annotText.FontName = PB.Font.FontFamily.Name;
                        annotText.FontSize = (int)PB.Font.Size;
                        annotText.FontStyleART = (ImGearARTFontStyles)(PB.Font.Style);
                        break;
                    }
                    /* PinUpText */
                    case ImGearARTMarkType.ART_ANNOTATION_PINUPTEXT:
                    {
                        ImGearARTPinUpText annotPinUpText = (ImGearARTPinUpText)AE;
                        annotPinUpText.FontName = PB.Font.FontFamily.Name;
                        annotPinUpText.FontSize = (int)PB.Font.Size;
                        annotPinUpText.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* Ruler */
                    case ImGearARTMarkType.ART_ANNOTATION_RULER:
                    {
                        ImGearARTRuler annotRuler = (ImGearARTRuler)AE;
                        annotRuler.FontName = PB.Font.FontFamily.Name;
                        annotRuler.FontSize = (int)PB.Font.Size;
                        annotRuler.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* PolyRuler */
                    case ImGearARTMarkType.ART_ANNOTATION_POLYRULER:
                    {
                        ImGearARTPolyRuler annotPolyRuler = (ImGearARTPolyRuler)AE;
                        annotPolyRuler.FontName = PB.Font.FontFamily.Name;
                        annotPolyRuler.FontSize = (int)PB.Font.Size;
                        annotPolyRuler.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
                    /* Protractor */
                    case ImGearARTMarkType.ART_ANNOTATION_PROTRACTOR:
                    {
                        ImGearARTProtractor annotProtractor = (ImGearARTProtractor)AE;
                        annotProtractor.FontName = PB.Font.FontFamily.Name;
                        annotProtractor.FontSize = (int)PB.Font.Size;
                        annotProtractor.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
                        break;
                    }
					/* PopupText */
					case ImGearARTMarkType.ART_ANNOTATION_POPUPTEXT:
					{
						ImGearARTPopupText annotPopupText = (ImGearARTPopupText)AE;
						annotPopupText.FontName = PB.Font.FontFamily.Name;
						annotPopupText.FontSize = (int)PB.Font.Size;
						annotPopupText.FontStyleART = (ImGearARTFontStyles)PB.Font.Style;
						break;
					}
                }
                QG();
            }
        }

        /// <summary>
        /// The password is assigned on each keystroke, but only to encryption annotations. QG runs
        /// for every type.
        /// </summary>
        private void passwordTextbox_TextChanged(object sender, System.EventArgs e)
        {
            switch(AE.Type)
            {
                case ImGearARTMarkType.ART_ANNOTATION_ENCRYPTION:
                    ImGearARTEncryption enc = (ImGearARTEncryption)AE;
                    enc.Password = SB.Text;
                    break;
            }
            QG();
        }
        #endregion
    }
}
