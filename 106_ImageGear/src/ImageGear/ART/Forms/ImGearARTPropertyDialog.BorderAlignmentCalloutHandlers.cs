/*
 * Event handlers for the mark property dialog. Each one copies a control change onto currentMark,
 * the annotation being edited, and then calls UpdateAndRender. Most handlers switch on
 * currentMark.Type, cast to the concrete mark class and set only the properties that class has.
 * Types with no case are left unchanged, but the redraw still runs. Checkbox handlers also enable
 * or disable the related labels and colour swatches, and some of them set other checkboxes, which
 * makes WinForms run those checkboxes' handlers at once, so the order of steps inside them
 * matters. Combo box indexes are cast straight into enum values, so item order in the combos has
 * to match the enums. i_vb_g fills the alignment combos, and InitAlignmentTab then loads them from
 * the mark.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;
using ImageGear.Windows.Forms;
using ImageGear.ART;

namespace ImageGear.ART.Forms
{
	public partial class ImGearARTPropertyDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Turns the border colour of the mark on or off. When checked, it clears Border.Color if a
		/// border exists and greys out the colour swatch. When unchecked, it resets the colour to
		/// black (0,0,0) and paints pbxColor1 from the stored red, green and blue. This handler
		/// also runs when ckbNoBorder_CheckedChanged changes ckbBGNone.Checked, so by then the mark
		/// must already hold the border whose colour is written here.
		/// </summary>
		private void ckbBGNone_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (ckbBGNone.Checked)  //if set border as invisible - make unavailable controls 
			{
				this.Label15.Enabled = false;
				pbxColor1.Enabled = false;
				// Painting the swatch with the form's own background makes it look empty while no
				// colour is set.
				pbxColor1.BackColor = this.BackColor;
			}
			else  //make available controls
			{
				this.Label15.Enabled = true;
				pbxColor1.Enabled = true;
			}
			ImGearARTRichText pTempMarkRichText;
			ImGearARTText pTempMarkText;
			ImGearARTRectangle pTempMarkRectangle;
			ImGearARTEllipse pTempMarkEllipse;
			ImGearARTPolygon pTempMarkPolygon;
			ImGearARTImage pTempMarkImage;
			ImGearARTPopupText pTempMarkPopupText;

			// Seven mark types are handled, and each exposes Border through its own class, so each
			// case needs its own cast. Any other type only gets the control state change above and
			// the redraw below.
			switch (currentMark.Type)        
			{						//set border color based on type
				case ImGearARTMarkType.RichText:
					pTempMarkRichText = currentMark as ImGearARTRichText;
					if (ckbBGNone.Checked)		//if checked remove the border color
					{
						if (pTempMarkRichText.Border != null)
							pTempMarkRichText.Border.Color = null;
					}
					else
					{
						pTempMarkRichText.Border.Color = new ImGearRGBQuad(0,0,0); //else set border color to black
						// The swatch is built from the colour just stored on the mark rather than
						// from a literal, so it shows what the mark actually holds.
						pbxColor1.BackColor = Color.FromArgb(pTempMarkRichText.Border.Color.Red, pTempMarkRichText.Border.Color.Green, pTempMarkRichText.Border.Color.Blue);
					}
					break;		
				case ImGearARTMarkType.Text: 
					pTempMarkText = currentMark as ImGearARTText;
					if (ckbBGNone.Checked)		//if checked remove the border color
					{
						if (pTempMarkText.Border != null)
							pTempMarkText.Border.Color = null;
					}
					else
					{
						pTempMarkText.Border.Color = new ImGearRGBQuad(0,0,0); //else set border color to black
						pbxColor1.BackColor = Color.FromArgb(pTempMarkText.Border.Color.Red,pTempMarkText.Border.Color.Green, pTempMarkText.Border.Color.Blue);
					}
					break;				
				case ImGearARTMarkType.Rectangle:
					pTempMarkRectangle = currentMark as ImGearARTRectangle;
					if (ckbBGNone.Checked)		//if checked remove the border color
					{
						if (pTempMarkRectangle.Border != null)
							pTempMarkRectangle.Border.Color = null;
					}
					else
					{
						pTempMarkRectangle.Border.Color = new ImGearRGBQuad(0,0,0); //else set border color to black
						pbxColor1.BackColor = Color.FromArgb(pTempMarkRectangle.Border.Color.Red, pTempMarkRectangle.Border.Color.Green, pTempMarkRectangle.Border.Color.Blue);
					}
					break;
				case ImGearARTMarkType.Ellipse:
					pTempMarkEllipse = currentMark as ImGearARTEllipse;
					if (ckbBGNone.Checked)		//if checked remove the border color
					{
						if (pTempMarkEllipse.Border != null)
							pTempMarkEllipse.Border.Color = null;
					}
					else
					{
						pTempMarkEllipse.Border.Color = new ImGearRGBQuad(0,0,0); //else set border color to black
						pbxColor1.BackColor = Color.FromArgb(pTempMarkEllipse.Border.Color.Red, pTempMarkEllipse.Border.Color.Green, pTempMarkEllipse.Border.Color.Blue);
					}
					break;
				case ImGearARTMarkType.Polygon:
					pTempMarkPolygon = currentMark as ImGearARTPolygon;
					if (ckbBGNone.Checked)		//if checked remove the border color
					{
						if (pTempMarkPolygon.Border != null)
							pTempMarkPolygon.Border.Color = null;
					}
					else
					{
						pTempMarkPolygon.Border.Color = new ImGearRGBQuad(0,0,0); //else set border color to black
						pbxColor1.BackColor = Color.FromArgb(pTempMarkPolygon.Border.Color.Red, pTempMarkPolygon.Border.Color.Green, pTempMarkPolygon.Border.Color.Blue);
					}
					break;
				case ImGearARTMarkType.Image:
					pTempMarkImage = currentMark as ImGearARTImage;
					if (ckbBGNone.Checked)		//if checked remove the border color
					{
						if (pTempMarkImage.Border != null)
							pTempMarkImage.Border.Color = null;
					}
					else
					{
						pTempMarkImage.Border.Color = new ImGearRGBQuad(0,0,0); //else set border color to black
						pbxColor1.BackColor = Color.FromArgb(pTempMarkImage.Border.Color.Red, pTempMarkImage.Border.Color.Green, pTempMarkImage.Border.Color.Blue);
					}
					break;
				case ImGearARTMarkType.PopupText:
					pTempMarkPopupText = currentMark as ImGearARTPopupText;
					if (ckbBGNone.Checked)		//if checked remove the border color
					{
						if (pTempMarkPopupText.Border != null)
							pTempMarkPopupText.Border.Color = null;
					}
					else
					{
						pTempMarkPopupText.Border.Color = new ImGearRGBQuad(0,0,0); //else set border color to black
						pbxColor1.BackColor = Color.FromArgb(pTempMarkPopupText.Border.Color.Red, pTempMarkPopupText.Border.Color.Green, pTempMarkPopupText.Border.Color.Blue);
					}
					break;
				
			}
			
			UpdateAndRender();
			
		}

		/// <summary>
		/// Turns the fill colour on or off. When checked, FillColor becomes null and pbxColor2 is
		/// blanked. When unchecked, each type gets a default: yellow (255,255,0) for rich text,
		/// text, ellipse and popup text, red (255,0,0) for rectangles and blue (0,0,255) for
		/// polygons. Image marks have no case here, so this box leaves their fill untouched.
		/// </summary>
		private void ckbBGColor_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (ckbBGColor.Checked)  //if no fill color - make unavailable color controls
			{
				this.Label16.Enabled = false;
				pbxColor2.Enabled = false;
				pbxColor2.BackColor = this.BackColor;
			}
			else //make available color controls
			{
				this.Label16.Enabled = true;
				pbxColor2.Enabled = true;
			}
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.RichText:
					ImGearARTRichText pTempMarkRichText = currentMark as ImGearARTRichText;
					if (ckbBGColor.Checked)		//if checked remove the fill color
						pTempMarkRichText.FillColor = null;
					else	//otherwise yellow
					{
						pTempMarkRichText.FillColor = new ImGearRGBQuad(255,255,0);
						if (pTempMarkRichText.FillColor!=null)
							pbxColor2.BackColor = Color.FromArgb(pTempMarkRichText.FillColor.Red,pTempMarkRichText.FillColor.Green, pTempMarkRichText.FillColor.Blue);
					}
					break;
				case ImGearARTMarkType.Text: // Text
					ImGearARTText pTempMarkText = currentMark as ImGearARTText;
					if (ckbBGColor.Checked)	  //if checked remove the fill color
						pTempMarkText.FillColor = null;
					else	//otherwise yellow
					{
						pTempMarkText.FillColor = new ImGearRGBQuad(255,255,0);
						pbxColor2.BackColor = Color.FromArgb(pTempMarkText.FillColor.Red,pTempMarkText.FillColor.Green, pTempMarkText.FillColor.Blue);
					}
					break;
				case ImGearARTMarkType.Rectangle: 
					ImGearARTRectangle pTempMarkRectangle = currentMark as ImGearARTRectangle;
					if (ckbBGColor.Checked)		//if checked remove the fill color
						pTempMarkRectangle.FillColor = null;
					else	//otherwise red
					{
						pTempMarkRectangle.FillColor = new ImGearRGBQuad(255,0,0);
						pbxColor2.BackColor = Color.FromArgb(pTempMarkRectangle.FillColor.Red, pTempMarkRectangle.FillColor.Green, pTempMarkRectangle.FillColor.Blue);
					}
					break;
				case ImGearARTMarkType.Ellipse: 
					ImGearARTEllipse pTempMarkEllipse = currentMark as ImGearARTEllipse;
					if (ckbBGColor.Checked)	//if checked remove the fill color
						pTempMarkEllipse.FillColor = null;
					else	//otherwise yellow
					{
						pTempMarkEllipse.FillColor = new ImGearRGBQuad(255,255,0);
						pbxColor2.BackColor = Color.FromArgb(pTempMarkEllipse.FillColor.Red, pTempMarkEllipse.FillColor.Green, pTempMarkEllipse.FillColor.Blue);
					}
					break;
				case ImGearARTMarkType.Polygon:
					ImGearARTPolygon pTempMarkPolygon = currentMark as ImGearARTPolygon;
					if (ckbBGColor.Checked)	//if checked remove the fill color
						pTempMarkPolygon.FillColor = null;
					else
					{ 	//otherwise blue
						pTempMarkPolygon.FillColor = new ImGearRGBQuad(0,0,255);
						pbxColor2.BackColor = Color.FromArgb(pTempMarkPolygon.FillColor.Red, pTempMarkPolygon.FillColor.Green, pTempMarkPolygon.FillColor.Blue);
					}
					break;
				case ImGearARTMarkType.PopupText:
					ImGearARTPopupText pTempMarkPopupText = currentMark as ImGearARTPopupText;
					if (ckbBGColor.Checked)	//if checked remove the fill color
						pTempMarkPopupText.FillColor = null;
					else	//otherwise yellow
					{
						pTempMarkPopupText.FillColor = new ImGearRGBQuad(255,255,0);
						pbxColor2.BackColor = Color.FromArgb(pTempMarkPopupText.FillColor.Red,pTempMarkPopupText.FillColor.Green, pTempMarkPopupText.FillColor.Blue);
					}
					break;
			}
			UpdateAndRender();
			
		}

		/// <summary>
		/// Turns the text colour of text and popup text marks on or off. When checked, TextColor is
		/// set to null. When unchecked, it is restored to black (0,0,0) and shown in pbxColor6.
		/// </summary>
		private void ckbTransparentText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ckbTransparentText.Checked)  //if no text color - make unavailable color controls
			{
				this.Label25.Enabled = false;
				pbxColor6.Enabled = false;
				pbxColor6.BackColor = this.BackColor;
			}
			else	//make available color controls
			{
				this.Label25.Enabled = true;
				pbxColor6.Enabled = true;
			}
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Text:	 // Text
					ImGearARTText pTempMarkText = currentMark as ImGearARTText;
					if (ckbTransparentText.Checked)		//if checked remove the text color
						pTempMarkText.TextColor = null;
					else			//otherwise black
					{
						pTempMarkText.TextColor = new ImGearRGBQuad(0,0,0);
						pbxColor6.BackColor = Color.FromArgb(pTempMarkText.TextColor.Red,pTempMarkText.TextColor.Green, pTempMarkText.TextColor.Blue);
					}
					break;
				case ImGearARTMarkType.PopupText:
					ImGearARTPopupText pTempMarkPopupText = currentMark as ImGearARTPopupText;
					if (ckbTransparentText.Checked)		//if checked remove the text color
						pTempMarkPopupText.TextColor = null;
					else			//otherwise black
					{
						pTempMarkPopupText.TextColor = new ImGearRGBQuad(0,0,0);
						pbxColor6.BackColor = Color.FromArgb(pTempMarkPopupText.TextColor.Red,pTempMarkPopupText.TextColor.Green, pTempMarkPopupText.TextColor.Blue);
					}
					break;
			}

			UpdateAndRender();
			
		}

		/// <summary>
		/// Adds or removes the whole border object. The border is set on the mark before the
		/// control block below runs, because changing ckbBGNone.Checked there makes WinForms raise
		/// ckbBGNone_CheckStateChanged, and that handler writes Border.Color.
		/// </summary>
		private void ckbNoBorder_CheckedChanged(object sender, System.EventArgs e)
		{
			ImGearARTText pTempMarkText;
			ImGearARTRectangle pTempMarkRectangle;
			ImGearARTEllipse pTempMarkEllipse;
			ImGearARTPolygon pTempMarkPolygon;
			ImGearARTRichText pTempMarkRichText;
			ImGearARTImage pTempMarkImage;
			ImGearARTPopupText pTempMarkPopupText;

			switch (currentMark.Type)
			{
				case ImGearARTMarkType.RichText:
					pTempMarkRichText = currentMark as ImGearARTRichText;
					if (ckbNoBorder.Checked)	//if NoBorder checked set border to null
					{
						pTempMarkRichText.Border = null;
					}
					else		//otherwise set a black border
					{
						// The new border starts black. Its width comes from spinnWidth2 and its
						// pen style is cmbBorderStyle.SelectedIndex cast to ImGearARTPenStyle, so
						// the order of items in that combo must match the enum.
						pTempMarkRichText.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0,0), (int)spinnWidth2.Value, (ImGearARTPenStyle)cmbBorderStyle.SelectedIndex);
					}
					break;
				case ImGearARTMarkType.Text:
					// For text marks, the shading checkbox is also synced from BorderShading once
					// the new border exists. When that changes the box's value, it runs
					// ckbShading_CheckedChanged.
					pTempMarkText = currentMark as ImGearARTText;
					if (ckbNoBorder.Checked)	//if NoBorder checked set border to null
					{
						pTempMarkText.Border = null;
					}
					else		//otherwise set a black border
					{
						pTempMarkText.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0,0), (int)spinnWidth2.Value, (ImGearARTPenStyle)cmbBorderStyle.SelectedIndex);
						//Shadow
						ckbBorderShading.Checked = pTempMarkText.BorderShading;
					}
					break;
				case ImGearARTMarkType.Rectangle: 
					pTempMarkRectangle = currentMark as ImGearARTRectangle;
					if (ckbNoBorder.Checked)	//if NoBorder checked set border to null
					{
						pTempMarkRectangle.Border = null;
					}
					else		//otherwise set a black border
					{
						pTempMarkRectangle.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0,0), (int)spinnWidth2.Value, (ImGearARTPenStyle)cmbBorderStyle.SelectedIndex);
					}
					break;
				case ImGearARTMarkType.Ellipse: 
					pTempMarkEllipse = currentMark as ImGearARTEllipse;
					if (ckbNoBorder.Checked)	//if NoBorder checked set border to null
					{
						pTempMarkEllipse.Border = null;
					}
					else		//otherwise set a black border
					{
						pTempMarkEllipse.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0,0), (int)spinnWidth2.Value, (ImGearARTPenStyle)cmbBorderStyle.SelectedIndex);
					}
					break;
				case ImGearARTMarkType.Polygon: 
					pTempMarkPolygon = currentMark as ImGearARTPolygon;
					if (ckbNoBorder.Checked)	//if NoBorder checked set border to null
					{
						pTempMarkPolygon.Border = null;
						
					}
					else		//otherwise set a black border
					{
						pTempMarkPolygon.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0,0), (int)spinnWidth2.Value, (ImGearARTPenStyle)cmbBorderStyle.SelectedIndex);
					}
					break;
				case ImGearARTMarkType.Image:
					pTempMarkImage = currentMark as ImGearARTImage;
					if (ckbNoBorder.Checked)	//if NoBorder checked set border to null
					{
						pTempMarkImage.Border = null;
						
					}
					else		//otherwise set a black border
					{
						pTempMarkImage.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0,0), (int)spinnWidth2.Value, (ImGearARTPenStyle)cmbBorderStyle.SelectedIndex);
					}
					break;
				case ImGearARTMarkType.PopupText:
					pTempMarkPopupText = currentMark as ImGearARTPopupText;
					if (ckbNoBorder.Checked)	//if NoBorder checked set border to null
					{
						pTempMarkPopupText.Border = null;
						
					}
					else		//otherwise set a black border
					{
						pTempMarkPopupText.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0,0), (int)spinnWidth2.Value, (ImGearARTPenStyle)cmbBorderStyle.SelectedIndex);
					}
					break;
				
			}

			// Set the state of some controls depending on the "NO BORDER" checkbox
			if (ckbNoBorder.Checked)
			{
				// With no border, the style, width and shading controls are disabled and ckbBGNone
				// is forced checked; its handler then finds a null border and only greys the
				// swatch. Unchecking does the reverse, and through the same handler it paints the
				// new border black and redraws, so one click can call UpdateAndRender twice.
				this.Label21.Enabled = false;
				this.Label20.Enabled = false;
				this.cmbBorderStyle.Enabled = false;
				this.spinnWidth2.Enabled = false;
				this.ckbBGNone.Checked = true;				
				this.ckbBGNone.Enabled = false;
				this.ckbBorderShading.Enabled = false;
			}
			else
			{
				this.Label21.Enabled = true;
				this.Label20.Enabled = true;
				this.cmbBorderStyle.Enabled = true;
				this.spinnWidth2.Enabled = true;
				this.ckbBGNone.Checked = false;
				this.ckbBGNone.Enabled = true;
				this.ckbBorderShading.Enabled = true;
			}
			
			UpdateAndRender();
		}
		/// <summary>
		/// Copies the shading checkbox into BorderShading. Only text marks have a case, so for any
		/// other type only the redraw happens.
		/// </summary>
		private void ckbShading_CheckedChanged(object sender, System.EventArgs e)
		{
			//---------------------------
			// Check the type of the mark
			//---------------------------
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Text:
					ImGearARTText txt = currentMark as ImGearARTText;
					// Set the border as Shading
					txt.BorderShading = ckbBorderShading.Checked;
					break;
			}
			// Redraw
			UpdateAndRender();
		}

		/// <summary>
		/// Controls the pin colour of text marks. When checked, it clears Pin.Color if a pin exists
		/// and blanks pbxColor5. When unchecked, it sets the pin colour to yellow (255,255,0).
		/// ckbNoPin_CheckedChanged sets this box, which runs this handler after the pin has been
		/// created or removed.
		/// </summary>
		private void ckbTransparentBG_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ckbTransparentBG.Checked)  //if no pin color - make unavailable color controls
			{
				this.Label26.Enabled = false;
				pbxColor5.Enabled = false;
				pbxColor5.BackColor = this.BackColor;
			}
			else	//make available color controls
			{
				this.Label26.Enabled = true;
				pbxColor5.Enabled = true;
			}
			ImGearARTText pTempMarkText;
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Text:
					pTempMarkText = currentMark as ImGearARTText;
					if (ckbTransparentBG.Checked)		//if checked remove the pin color
					{
						if (pTempMarkText.Pin != null)
							pTempMarkText.Pin.Color = null;
					}
					else			//otherwise yellow
					{
						pTempMarkText.Pin.Color = new ImGearRGBQuad(255,255,0);
						pbxColor5.BackColor = Color.FromArgb(pTempMarkText.Pin.Color.Red, pTempMarkText.Pin.Color.Green, pTempMarkText.Pin.Color.Blue);
					}
					break;
			}

			UpdateAndRender();
		}

		/// <summary>
		/// Adds or removes the pin of a text mark; a new pin is yellow. The pin is replaced before
		/// ckbTransparentBG is set below, because that assignment runs
		/// ckbTransparentBG_CheckedChanged, which reads and writes Pin.Color.
		/// </summary>
		private void ckbNoPin_CheckedChanged(object sender, System.EventArgs e)
		{
			ImGearARTText pTempMarkText;
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Text: 
					pTempMarkText = currentMark as ImGearARTText;	
					if (ckbNoPin.Checked)	//if NoPin checked remove the pin
					{
						pTempMarkText.Pin = null;
					}
					else		//otherwise create a yellow pin
					{
						// The pin alignment is cast from the pin alignment combo index.
						pTempMarkText.Pin = new ImGearARTPin(new ImGearRGBQuad(255,255,0), (ImGearARTPinAlignment)cmbPinAlignment.SelectedIndex);
					}
					break;	
			}
			// Without a pin, the size and alignment controls are disabled and the pin colour is
			// forced off. These control changes happen for every mark type, not only text marks.
			if (ckbNoPin.Checked)
			{
				this.spinnPinSize.Enabled = false;
				this.cmbPinAlignment.Enabled = false;
				this.ckbTransparentBG.Checked = true;
				this.ckbTransparentBG.Enabled = false;
			}
			else
			{
				this.spinnPinSize.Enabled = true;
				this.cmbPinAlignment.Enabled = true;
				this.ckbTransparentBG.Checked = false;
				this.ckbTransparentBG.Enabled = true;
			}
			UpdateAndRender();
		}

		/// <summary>
		/// Horizontal alignment is stored as the combo index shifted four bits left: index 0 gives
		/// 0, index 1 gives 16 and index 2 gives 32. InitAlignmentTab shifts right by four to get
		/// the index back, so the two sides must change together. Text, image, embedded image,
		/// referenced image and popup text marks are handled.
		/// </summary>
		private void cmbAlignmentH_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Text:
					ImGearARTText pTempMarkText = currentMark as ImGearARTText;
					pTempMarkText.AlignmentH = (ImGearAlignmentHModes)(cmbAlignmentH.SelectedIndex<<4);
					break;
				case ImGearARTMarkType.Image:
					ImGearARTImage pTempMarkImage = currentMark as ImGearARTImage;
					pTempMarkImage.AlignmentH = (ImGearAlignmentHModes)(cmbAlignmentH.SelectedIndex<<4);
					break;
				case ImGearARTMarkType.ImageEmb:
					ImGearARTImageEmb pTempMarkImageEmb = currentMark as ImGearARTImageEmb;
					pTempMarkImageEmb.AlignmentH = (ImGearAlignmentHModes)(cmbAlignmentH.SelectedIndex<<4);
					break;
				case ImGearARTMarkType.ImageRef:
					ImGearARTImageRef pTempMarkImageRef = currentMark as ImGearARTImageRef;
					pTempMarkImageRef.AlignmentH = (ImGearAlignmentHModes)(cmbAlignmentH.SelectedIndex<<4);
					break;
				case ImGearARTMarkType.PopupText:
					ImGearARTPopupText pTempMarkPopupText = currentMark as ImGearARTPopupText;
					pTempMarkPopupText.AlignmentH = (ImGearAlignmentHModes)(cmbAlignmentH.SelectedIndex<<4);
					break;
			}
			
			UpdateAndRender();
			
		}
		//set alignmentV for marks
		private void cmbAlignmentV_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Vertical alignment is the combo index cast directly to the enum, so the Top, Center,
			// Bottom order set in i_vb_g must stay in step with the enum's order.
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Text:
					ImGearARTText pTempMarkText = currentMark as ImGearARTText;
					pTempMarkText.AlignmentV = (ImGearAlignmentVModes)(cmbAlignmentV.SelectedIndex);
					break;
				case ImGearARTMarkType.Image:
					ImGearARTImage pTempMarkImage = currentMark as ImGearARTImage;	
					pTempMarkImage.AlignmentV = (ImGearAlignmentVModes)(cmbAlignmentV.SelectedIndex);			
					break;
				case ImGearARTMarkType.ImageEmb:
					ImGearARTImageEmb pTempMarkImageEmb = currentMark as ImGearARTImageEmb;	
					pTempMarkImageEmb.AlignmentV = (ImGearAlignmentVModes)(cmbAlignmentV.SelectedIndex);			
					break;
				case ImGearARTMarkType.ImageRef:
					ImGearARTImageRef pTempMarkImageRef = currentMark as ImGearARTImageRef;	
					pTempMarkImageRef.AlignmentV = (ImGearAlignmentVModes)(cmbAlignmentV.SelectedIndex);			
					break;
				
				case ImGearARTMarkType.PopupText:
					ImGearARTPopupText pTempMarkPopupText = currentMark as ImGearARTPopupText;	
					pTempMarkPopupText.AlignmentV = (ImGearAlignmentVModes)(cmbAlignmentV.SelectedIndex);			
					break;
			}
			
			UpdateAndRender();
			
		}

		/// <summary>
		/// The orientation value is one more than the combo index: index 0 stores 1 and index 3
		/// stores 4. InitAlignmentTab subtracts one when it loads the combo.
		/// </summary>
		private void cmbOrientation_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Image:
					ImGearARTImage pTempMarkImage = currentMark as ImGearARTImage;	
					pTempMarkImage.Orientation = (ImGearOrientationModes)(cmbOrientation.SelectedIndex + 1);
					break;	
				case ImGearARTMarkType.ImageEmb:
					ImGearARTImageEmb pTempMarkImageEmb = currentMark as ImGearARTImageEmb;	
					pTempMarkImageEmb.Orientation = (ImGearOrientationModes)(cmbOrientation.SelectedIndex + 1);
					break;
				case ImGearARTMarkType.ImageRef:
					ImGearARTImageRef pTempMarkImageRef = currentMark as ImGearARTImageRef;	
					pTempMarkImageRef.Orientation = (ImGearOrientationModes)(cmbOrientation.SelectedIndex + 1);
					break;
				case ImGearARTMarkType.Text:
					ImGearARTText pTempMarkText = currentMark as ImGearARTText;	
					pTempMarkText.Orientation = (ImGearOrientationModes)(cmbOrientation.SelectedIndex + 1);
					break;
				case ImGearARTMarkType.PopupText:
					ImGearARTPopupText pTempMarkPopupText = currentMark as ImGearARTPopupText;	
					pTempMarkPopupText.Orientation = (ImGearOrientationModes)(cmbOrientation.SelectedIndex + 1);
					break;
			}
			
			UpdateAndRender();
			
		}

		/// <summary>
		/// Fit mode is the combo index cast directly to the enum, and only the three image mark
		/// types take it.
		/// </summary>
		private void cmbFitMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Image:
					ImGearARTImage pTempMarkImage = currentMark as ImGearARTImage;	
					pTempMarkImage.FitMode = (ImGearFitModes)(cmbFitMode.SelectedIndex);
					break;	
				case ImGearARTMarkType.ImageEmb:
					ImGearARTImageEmb pTempMarkImageEmb = currentMark as ImGearARTImageEmb;	
					pTempMarkImageEmb.FitMode = (ImGearFitModes)(cmbFitMode.SelectedIndex);	
					break;
				case ImGearARTMarkType.ImageRef:
					ImGearARTImageRef pTempMarkImageRef = currentMark as ImGearARTImageRef;	
					pTempMarkImageRef.FitMode = (ImGearFitModes)(cmbFitMode.SelectedIndex);	
					break;
			}
			
			UpdateAndRender();
			
		}

		/// <summary>
		/// Validation runs when focus leaves the box. Empty text, a leading space, or text that
		/// double.TryParse rejects under the current culture shows a warning and selects the text
		/// for retyping. It then returns before the mark or the display changes. Leading spaces are
		/// turned away by the explicit check even though TryParse on its own would accept them.
		/// </summary>
		private void txtAspectRatio_LostFocus(object sender, EventArgs e)
		{
			double aspectRatio;
			if(txtAspectRatio.Text == "" || txtAspectRatio.Text.StartsWith(" ") || !double.TryParse(txtAspectRatio.Text, out aspectRatio))
			{
				txtAspectRatio.SelectAll();
				MessageBox.Show("Specify AspectRatio.", "Custom", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// For example, "1.5" stores 1.5 on image, embedded image or referenced image marks.
			// Other types ignore the value but are still redrawn.
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Image:
					ImGearARTImage pTempMarkImage = currentMark as ImGearARTImage;	
					pTempMarkImage.AspectRatio = aspectRatio;
					break;	
				case ImGearARTMarkType.ImageEmb:
					ImGearARTImageEmb pTempMarkImageEmb = currentMark as ImGearARTImageEmb;	
					pTempMarkImageEmb.AspectRatio = aspectRatio;
					break;
				case ImGearARTMarkType.ImageRef:
					ImGearARTImageRef pTempMarkImageRef = currentMark as ImGearARTImageRef;	
					pTempMarkImageRef.AspectRatio = aspectRatio;
					break;
			}
			
			UpdateAndRender();
		}

		/// <summary>
		/// Sets TextType from the combo index, for text and popup text marks only. The plain Text
		/// type keeps the bounds-and-pins group usable, removes the edit pane tab and returns to
		/// the General tab. Any other type disables that group, adds the edit pane, copies the
		/// mark's current Text into txtEditPane and shows that tab.
		/// </summary>
		private void cmbTextType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ImGearARTText pTempMarkText;
			ImGearARTPopupText pTempMarkPopupText;
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Text: 
					pTempMarkText = currentMark as ImGearARTText;
					pTempMarkText.TextType = (ImGearARTTextType)cmbTextType.SelectedIndex;
					if(pTempMarkText.TextType == ImGearARTTextType.Text)
					{
						grpBoundsPins.Enabled = true;
						tabcProperties.Controls.Remove(TabEditPane);
						tabcProperties.SelectedTab=TabGeneral;
					}
					else
					{
						grpBoundsPins.Enabled = false;
						tabcProperties.Controls.Add(TabEditPane);
						txtEditPane.Text = pTempMarkText.Text;
						tabcProperties.SelectedTab=TabEditPane;
					}
					break;
				case ImGearARTMarkType.PopupText:
					pTempMarkPopupText = currentMark as ImGearARTPopupText;
					pTempMarkPopupText.TextType = (ImGearARTTextType)cmbTextType.SelectedIndex;
					if(pTempMarkPopupText.TextType == ImGearARTTextType.Text)
					{
						grpBoundsPins.Enabled = true;
						tabcProperties.Controls.Remove(TabEditPane);
						tabcProperties.SelectedTab=TabGeneral;
					}
					else
					{
						grpBoundsPins.Enabled = false;
						tabcProperties.Controls.Add(TabEditPane);
						txtEditPane.Text = pTempMarkPopupText.Text;
						tabcProperties.SelectedTab=TabEditPane;
					}
					break;
			}
			
			UpdateAndRender();
			
		}

		/// <summary>
		/// Adds the alignment tab, titles GroupBox3 and fills both alignment combos. The item order
		/// is the index order the alignment handlers cast into enums. The items must exist before
		/// InitAlignmentTab sets SelectedIndex, because a ComboBox throws for an index beyond its
		/// item count.
		/// </summary>
		void i_vb_g()
		{
			tabcProperties.Controls.Add(TabAlignment);
			this.GroupBox3.Text = "  Bounds and Pins: ";
			cmbAlignmentH.Items.Add("  Left");
			cmbAlignmentH.Items.Add("  Center");
			cmbAlignmentH.Items.Add("  Right");
			
			cmbAlignmentV.Items.Add("  Top");
			cmbAlignmentV.Items.Add("  Center");
			cmbAlignmentV.Items.Add("  Bottom");
		}

		//fill the alignment controls from the mark
		void InitAlignmentTab()
		{
			ImGearARTImage pTempMarkImage;
			ImGearARTImageEmb pTempMarkImageEmb;
			ImGearARTImageRef pTempMarkImageRef;
			ImGearARTText pTempMarkText;
			ImGearARTPopupText pTempMarkPopupText;
			// Loads the alignment-tab controls from the mark, reversing the handler conversions:
			// AlignmentH is shifted right four bits (32 becomes 2) and Orientation is reduced by
			// one. Setting SelectedIndex raises the matching SelectedIndexChanged handler whenever
			// the index changes, so those handlers write the same values back and redraw. Text and
			// popup text marks hide the fit mode and aspect ratio controls and clear the tab
			// caption.
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Image:
					pTempMarkImage = currentMark as ImGearARTImage;
					cmbAlignmentH.SelectedIndex = (int)pTempMarkImage.AlignmentH >> 4;
					cmbAlignmentV.SelectedIndex = (int)pTempMarkImage.AlignmentV;
					cmbOrientation.SelectedIndex = (int)pTempMarkImage.Orientation - 1;
					cmbFitMode.SelectedIndex = (int)pTempMarkImage.FitMode;
					txtAspectRatio.Text = pTempMarkImage.AspectRatio.ToString();
					break;
				case ImGearARTMarkType.ImageEmb:
					pTempMarkImageEmb = currentMark as ImGearARTImageEmb;
					cmbAlignmentH.SelectedIndex = (int)pTempMarkImageEmb.AlignmentH >> 4;
					cmbAlignmentV.SelectedIndex = (int)pTempMarkImageEmb.AlignmentV;
					cmbOrientation.SelectedIndex = (int)pTempMarkImageEmb.Orientation - 1;
					cmbFitMode.SelectedIndex = (int)pTempMarkImageEmb.FitMode;
					txtAspectRatio.Text = pTempMarkImageEmb.AspectRatio.ToString();
					break;
				case ImGearARTMarkType.ImageRef:
					pTempMarkImageRef = currentMark as ImGearARTImageRef;
					cmbAlignmentH.SelectedIndex = (int)pTempMarkImageRef.AlignmentH >> 4;
					cmbAlignmentV.SelectedIndex = (int)pTempMarkImageRef.AlignmentV;
					cmbOrientation.SelectedIndex = (int)pTempMarkImageRef.Orientation - 1;
					cmbFitMode.SelectedIndex = (int)pTempMarkImageRef.FitMode;
					txtAspectRatio.Text = pTempMarkImageRef.AspectRatio.ToString();
					break;
				case ImGearARTMarkType.Text:
					pTempMarkText = currentMark as ImGearARTText;
					cmbAlignmentH.SelectedIndex = (int)pTempMarkText.AlignmentH >> 4;
					cmbAlignmentV.SelectedIndex = (int)pTempMarkText.AlignmentV;
					cmbOrientation.SelectedIndex = (int)pTempMarkText.Orientation - 1;
					//text marks have no fit mode and aspect ratio
					cmbFitMode.Visible = false;
					txtAspectRatio.Visible = false;
					lbFitMode.Visible = false;
					lbAspectRatio.Visible = false;
					TabAlignment.Text = "";
					break;
				case ImGearARTMarkType.PopupText:
					pTempMarkPopupText = currentMark as ImGearARTPopupText;
					cmbAlignmentH.SelectedIndex = (int)pTempMarkPopupText.AlignmentH >> 4;
					cmbAlignmentV.SelectedIndex = (int)pTempMarkPopupText.AlignmentV;
					cmbOrientation.SelectedIndex = (int)pTempMarkPopupText.Orientation - 1;
					cmbFitMode.Visible = false;
					txtAspectRatio.Visible = false;
					lbFitMode.Visible = false;
					lbAspectRatio.Visible = false;
					TabAlignment.Text = "";
					break;
			}
		}

		/// <summary>
		/// Precision applies to rulers, poly rulers and protractors, each through its own cast.
		/// Other types are only redrawn.
		/// </summary>
		private void spinnPrecision_ValueChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Ruler:
					((ImGearARTRuler)currentMark).Precision = (int)spinnPrecision.Value;
					break;
				case ImGearARTMarkType.PolyRuler:
					((ImGearARTPolyRuler)currentMark).Precision = (int)spinnPrecision.Value;
					break;
				case ImGearARTMarkType.Protractor:
					((ImGearARTProtractor)currentMark).Precision = (int)spinnPrecision.Value;
					break;
			}
			UpdateAndRender();
		}

		/// <summary>
		/// For rulers and poly rulers this spinner sets StartLineLength, but for a protractor the
		/// same value becomes ArcRadius.
		/// </summary>
		private void spinnStartLineLength_ValueChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Ruler:
					((ImGearARTRuler)currentMark).StartLineLength = (int)spinnStartLineLength.Value;
					break;
				case ImGearARTMarkType.PolyRuler:
					((ImGearARTPolyRuler)currentMark).StartLineLength = (int)spinnStartLineLength.Value;
					break;
				case ImGearARTMarkType.Protractor:
					((ImGearARTProtractor)currentMark).ArcRadius = (int)spinnStartLineLength.Value;
					break;
			}
			UpdateAndRender();
		}

		/// <summary>
		/// End line length exists only on the two ruler types; protractors have no case here.
		/// </summary>
		private void spinnEndLineLength_ValueChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
				case ImGearARTMarkType.Ruler:
					((ImGearARTRuler)currentMark).EndLineLength = (int)spinnEndLineLength.Value;
					break;
				case ImGearARTMarkType.PolyRuler:
					((ImGearARTPolyRuler)currentMark).EndLineLength = (int)spinnEndLineLength.Value;
					break;
			}
			UpdateAndRender();
		}

		/// <summary>
		/// Copies cbxViewOnScreen.Checked into the mark's Visible flag for any mark type, then
		/// redraws.
		/// </summary>
		private void ckbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			currentMark.Visible = cbxViewOnScreen.Checked;
			UpdateAndRender();
		}

		/// <summary>
		/// Writes the callout line pen style from cmbCalloutLines.SelectedIndex for text callout
		/// and text marks. It only does so when both Callout and Callout.Line exist; otherwise the
		/// mark is just redrawn.
		/// </summary>
		private void cmbCalloutType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
                case ImGearARTMarkType.TextCallout:
                    if (((ImGearARTTextCallout)currentMark).Callout != null)
					{
                        if (((ImGearARTTextCallout)currentMark).Callout.Line != null)
                            ((ImGearARTTextCallout)currentMark).Callout.Line.Style = (ImGearARTPenStyle)cmbCalloutLines.SelectedIndex;
					}
					break;
				case ImGearARTMarkType.Text: 
					if (((ImGearARTText)currentMark).Callout!=null)
					{
						if (((ImGearARTText)currentMark).Callout.Line!=null)
							((ImGearARTText)currentMark).Callout.Line.Style = (ImGearARTPenStyle)cmbCalloutLines.SelectedIndex;
					}
					break;
			}
			UpdateAndRender();
			
		}

		/// <summary>
		/// Sets the callout line width of text callout and text marks from the spinner value, cast
		/// to int.
		/// </summary>
		private void spinnCalloutLineWidth_ValueChanged(object sender, System.EventArgs e)
		{
			switch (currentMark.Type)
			{
                case ImGearARTMarkType.TextCallout:
                    ((ImGearARTTextCallout)currentMark).Callout.Line.Width = (int)spinnCalloutLineWidth.Value;
                    break;
				case ImGearARTMarkType.Text: 
					((ImGearARTText)currentMark).Callout.Line.Width=(int)spinnCalloutLineWidth.Value;
					break;
			}
			UpdateAndRender();
			
		}

		/// <summary>
		/// Adds or removes the callout of text callout and text marks. ckbCalloutLine is checked
		/// first; when that changes its value, ckbCalloutLine_CheckedChanged runs at once and drops
		/// the line of the callout that is about to be replaced. A new callout takes its type from
		/// cmbCalloutType.SelectedIndex, the mark's width and one and a half times its height, so a
		/// 100 by 40 mark gives 100 and 60.
		/// </summary>
		private void ckbNoCallout_CheckedChanged(object sender, System.EventArgs e)
		{
			ckbCalloutLine.Checked=true;
			switch (currentMark.Type)
			{
                case ImGearARTMarkType.TextCallout:
                    {
                        ImGearARTTextCallout pTempMarkTextCallout = currentMark as ImGearARTTextCallout;
                        if (ckbNoCallout.Checked)
                            pTempMarkTextCallout.Callout = null;
						else
                            pTempMarkTextCallout.Callout = new ImGearARTCallout((ImGearARTCalloutType)cmbCalloutType.SelectedIndex, pTempMarkTextCallout.Bounds.Width, pTempMarkTextCallout.Bounds.Height * 3 / 2);
					}
					break;
				case ImGearARTMarkType.Text: 
					ImGearARTText pTempMarkText = currentMark as ImGearARTText;
					if (ckbNoCallout.Checked)
						pTempMarkText.Callout=null;
					else
                        pTempMarkText.Callout = new ImGearARTCallout((ImGearARTCalloutType)cmbCalloutType.SelectedIndex, pTempMarkText.Bounds.Width, pTempMarkText.Bounds.Height * 3 / 2);
					break;
			}
			// With no callout, the type combo and the line checkbox are disabled, since there is
			// no callout for them to edit.
			if( ckbNoCallout.Checked )
			{
				this.lbCalloutType.Enabled = false;
				this.cmbCalloutType.Enabled = false;
				this.ckbCalloutLine.Enabled = false;
			}
			else
			{
				this.lbCalloutType.Enabled = true;
				this.cmbCalloutType.Enabled = true;
				this.ckbCalloutLine.Enabled = true;
			}
			UpdateAndRender();
			
		}

		/// <summary>
		/// Checking this box removes the callout line. Unchecking builds a new line with no colour,
		/// the width from spinnCalloutLineWidth and the pen style from cmbCalloutLines, so those
		/// controls need valid values first. ckbNoCalloutLineColor is checked before the line
		/// changes. A mark with no callout gets no line change.
		/// </summary>
		private void ckbCalloutLine_CheckedChanged(object sender, System.EventArgs e)
		{
			ckbNoCalloutLineColor.Checked=true;
			switch (currentMark.Type)
			{
                case ImGearARTMarkType.TextCallout:
                    {
                        ImGearARTTextCallout pTempMarkTextCallout = currentMark as ImGearARTTextCallout;
                        if (ckbCalloutLine.Checked)
						{
                            if (pTempMarkTextCallout.Callout != null)
                                pTempMarkTextCallout.Callout.Line = null;
						}
						else
						{
                            if (pTempMarkTextCallout.Callout != null)
                                pTempMarkTextCallout.Callout.Line = new ImGearARTBorder(null, (int)spinnCalloutLineWidth.Value, (ImGearARTPenStyle)cmbCalloutLines.SelectedIndex);
						}
					}
					break;
				case ImGearARTMarkType.Text: 
					ImGearARTText pTempMarkText = currentMark as ImGearARTText;
					if (ckbCalloutLine.Checked)
					{
						if (((ImGearARTText)currentMark).Callout!=null)
							((ImGearARTText)currentMark).Callout.Line=null;
					}
					else
					{
						if (((ImGearARTText)currentMark).Callout!=null)
							pTempMarkText.Callout.Line = new ImGearARTBorder(null, (int)spinnCalloutLineWidth.Value, (ImGearARTPenStyle)cmbCalloutLines.SelectedIndex);
					}
					break;
				
			}
			
			// The line colour, style and width controls are usable only while a line exists, that
			// is, while this box is unchecked.
			if( ckbCalloutLine.Checked )
			{
				this.lbCalloutLineColor.Enabled = false;
				this.cmbCalloutLines.Enabled = false;
				this.lbCalloutLineType.Enabled = false;
				this.spinnCalloutLineWidth.Enabled = false;
				this.ckbNoCalloutLineColor.Enabled = false;
			}
			else
			{
				this.lbCalloutLineColor.Enabled = true;
				this.cmbCalloutLines.Enabled = true;
				this.lbCalloutLineType.Enabled = true;
				this.spinnCalloutLineWidth.Enabled = true;
				this.ckbNoCalloutLineColor.Enabled = true;
			}
			
			UpdateAndRender();
			
		} 
	}
}
