/*
 * Holds a rectangle annotation mark and converts it between the ImageGear ART forms and the web
 * client's text form. Four internal constructors build the mark from defaults, from an ART XML
 * mark object, from an ImGearARTRectangle, or from a SortedList of parsed parameters, and each
 * sets the three private fields for fill color, fill visibility and line visibility alongside the
 * inherited members. The output methods read those same fields back: GetMarkJsonStrings appends
 * them as text to a shared StringBuilder, GetMarkObjectXmlObject builds an XML rectangle item, and
 * GetMarkObject builds an ImGearARTRectangle. Fc, Fv and Lv expose the fields to data-contract
 * serialization as fc, fv and lv.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Collections;
using ImageGear.ART.XML;
using ImageGear.ART;
using A;
using ImGearCore = ImageGear.Core;

namespace ImageGear.Web
{
    /// <summary>
    /// A Rectangle mark
    /// </summary>
    [DataContract()]
    [KnownType(typeof (RectangleMark))]
    public class RectangleMark : AnnotationMark
    {
        #region Data members
        /// <summary>
        /// Kept as a color string; GetRGBFromHTML turns it back into red, green and blue bytes, and
        /// GetMarkJsonStrings writes it lowercased.
        /// </summary>
        private string fillColor;
        private bool lineVisible;
        private bool fillVisible;
        #endregion
        #region Constructors
        /// <summary>
        /// Defaults: fill and line both visible, fill color ImGearConstants.DefaultFillColor; the
        /// SortedList constructor starts from the same three values.
        /// </summary>
        internal RectangleMark() : base(MarkType.Rectangle)
        {
            this.fillVisible = true;
            this.fillColor = ImGearConstants.DefaultFillColor;
            this.lineVisible = true;                             
        }

        internal RectangleMark(ImGearARTMarkObjectXML objectXml)
            : base(MarkType.Rectangle)
        {
            // The cast throws InvalidCastException if objectXml.Item holds any other item type.
            ImGearARTRectangleXML rectangleMarkXML = ((ImGearARTRectangleXML)objectXml.Item);

            // Without Bounds, SetRectangle is not called and the rectangle keeps whatever the base
            // constructor left.
            if (rectangleMarkXML.Bounds != null)
            {
                this.SetRectangle(rectangleMarkXML.Bounds.X,
                               rectangleMarkXML.Bounds.Y,
                               rectangleMarkXML.Bounds.Width,
                               rectangleMarkXML.Bounds.Height);
            }

            // Border
            if (rectangleMarkXML.Border != null)
            {
                // A border with a color makes the line visible and copies color, width and style;
                // a border without a color, or no border at all, gives a hidden line with
                // DefaultLineColor, width 0 and PenStyle.Solid.
                if (rectangleMarkXML.Border.Color != null)
                {
                    this.lineVisible = true;

                    this.Lc = ArtMarkConverter.ConvertRGBTostring(rectangleMarkXML.Border.Color.Red,
                                                     rectangleMarkXML.Border.Color.Green,
                                                     rectangleMarkXML.Border.Color.Blue
                                                 );
                    this.Lw = rectangleMarkXML.Border.Width;
                    // The cast keeps the numeric style value, so each XML style maps to the
                    // PenStyle member with the same number.
                    this.Ls = (PenStyle)rectangleMarkXML.Border.Style;
                }
                else
                {
                    this.lineVisible = false;
                    this.Lc = ImGearConstants.DefaultLineColor;
                    this.Lw = 0;
                    this.Ls = PenStyle.Solid;
                }
            }
            else
            {
                this.lineVisible = false;
                this.Lc = ImGearConstants.DefaultLineColor;
                this.Lw = 0;
                this.Ls = PenStyle.Solid;
            }
            // Fill
            if (rectangleMarkXML.FillColor != null)
            {
                // Color channels become a hex string, the same form that GetMarkObjectXmlObject
                // turns back into RGB.
                this.fillColor = ArtMarkConverter.ConvertRGBTostring(rectangleMarkXML.FillColor.Red,
                                                             rectangleMarkXML.FillColor.Green,
                                                             rectangleMarkXML.FillColor.Blue
                                                         );

                this.fillVisible = true;
            }
            else
            {
                // With no fill color in the XML the fill is hidden, but the default color is still
                // stored so later output has a color to write.
                this.fillColor = ImGearConstants.DefaultFillColor;
                this.fillVisible = false;
            }

            this.O = rectangleMarkXML.Opacity;
            this.V = rectangleMarkXML.Mark.Visible;
            // Formatting with the invariant culture keeps the identifier independent of the
            // server's locale.
            this.Mi = objectXml.ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        internal RectangleMark(ImGearARTRectangle imgRect)
            : base(MarkType.Rectangle)
	    {
            ImGearARTRectangle tempImgearRect = ((ImGearARTRectangle)imgRect);            
            // The origin comes from Left and Top, the size from Width and Height.
            this.SetRectangle(tempImgearRect.Bounds.Left,
                           tempImgearRect.Bounds.Top,
                           tempImgearRect.Bounds.Width,
                           tempImgearRect.Bounds.Height
                          );

            if (imgRect.Border != null)
            {
                if (imgRect.Border.Color != null)
                {
                    this.lineVisible = true;
                    this.Lc = ArtMarkConverter.ConvertRGBTostring(imgRect.Border.Color.Red,
                                                     imgRect.Border.Color.Green,
                                                     imgRect.Border.Color.Blue
                                                    );
                    this.Lw = imgRect.Border.Width;
                    this.Ls = (PenStyle)imgRect.Border.Style;
                }
                else
                {
                    this.lineVisible = false;
                    this.Lc = ImGearConstants.DefaultLineColor;
                    this.Lw = 0;
                    this.Ls = PenStyle.Solid;
                }
            }
            else
            {
                this.lineVisible = false;
                this.Lc = ImGearConstants.DefaultLineColor;
                this.Lw = 0;
                this.Ls = PenStyle.Solid;
            }

            if (imgRect.FillColor != null)
            {
                this.fillColor = ArtMarkConverter.ConvertRGBTostring(imgRect.FillColor.Red,
                                                  imgRect.FillColor.Green,
                                                  imgRect.FillColor.Blue
                                                );
                fillVisible = true;
            }
            else
            {
                this.fillColor = ImGearConstants.DefaultLineColor;
                this.fillVisible = false;
            }
            
            int opacityValue = imgRect.Opacity;

            bool visible = imgRect.Visible;

            this.O = opacityValue;

            this.V = visible;

            this.Mi = imgRect.Id.ToString();

            // Only this constructor carries UserData over; GetMarkObjectXmlObject writes an empty
            // string instead.
            this.UserData = imgRect.UserData;
	    }

        /// <summary>
        /// Any key missing from the list leaves the default set just above; each key that is
        /// present maps to an ArrayList whose first element is read as a string.
        /// </summary>
        internal RectangleMark(SortedList list)
            : base(MarkType.Rectangle)
	    {
            this.fillVisible = true;
            this.fillColor = ImGearConstants.DefaultFillColor;
            this.lineVisible = true;

            this.CommonMarkProperties(list);
            
            ArrayList arr;
            if (list.ContainsKey(ImGearConstants.SecondToLastParamF))
            {
                arr = (ArrayList)list[ImGearConstants.SecondToLastParamF];
                this.fillColor = (string)arr[0];
            }

            if (list.ContainsKey(ImGearConstants.SecondToFirstParamLV))
            {
                arr = (ArrayList)list[ImGearConstants.SecondToFirstParamLV];
                string strVal = (string)arr[0];
                // Lowercasing and trimming make case and surrounding spaces irrelevant to the
                // match; any other value, including an empty one, hides the line.
                strVal = strVal.ToLower(System.Globalization.CultureInfo.InvariantCulture).Trim();
                if (strVal == ImGearConstants.TrueValue)
                {
                    this.lineVisible = true;
                }
                else
                {
                    this.lineVisible = false;
                }
            }

            if (list.ContainsKey(ImGearConstants.FirstParamFV))
            {
                arr = (ArrayList)list[ImGearConstants.FirstParamFV];
                // Parsed the same way as the line-visibility flag above.
                string strVal = (string)arr[0];
                strVal = strVal.ToLower(System.Globalization.CultureInfo.InvariantCulture).Trim();
                if (strVal == ImGearConstants.TrueValue)
                {
                    // Allow for the rectangle to be filed
                    this.fillVisible = true;
                }
                else
                {
                    this.fillVisible = false;
                }
            }
	    }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets fill color.
        /// </summary>
        [DataMember(Name = "fc")]
        public string Fc
        {
            get
            {
                return fillColor;
            }
            set
            {
                fillColor = value;
            }
        }

        /// <summary>
        /// Gets or sets fill visibility.
        /// </summary>
        [DataMember(Name = "fv")]
        public bool Fv
        {
            get
            {
                return fillVisible;
            }

            set
            {
                fillVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets line visibility.
        /// </summary>
        [DataMember(Name = "lv")]
        public bool Lv
        {
            get
            {
                return lineVisible;
            }
            set
            { lineVisible = value; }
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// Appends the type entry with this class's namespace, then the base members, then lv, fc
        /// (only when fillColor is not null) and fv; booleans are lowercased, so true is written as
        /// true, not True.
        /// </summary>
        internal override void GetMarkJsonStrings(ref StringBuilder inputString)
        {
            StringBuilder sb = inputString.AppendFormat(ImGearConstants.TypeXml, ImGearConstants.KeyTypeString, typeof(RectangleMark).Namespace.ToString());
            
            base.GetMarkJsonStrings(ref inputString);            

            inputString.AppendFormat(ImGearConstants.LineVisibleXML,
                                    lineVisible.ToString(System.Globalization.CultureInfo.InvariantCulture).ToLower(System.Globalization.CultureInfo.InvariantCulture));            

            if (fillColor != null)
            {
                inputString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ImGearConstants.FillColorXML,
                                          fillColor.ToLower(System.Globalization.CultureInfo.InvariantCulture));
            }
            
            inputString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ImGearConstants.FillVisibleXML,
                                     fillVisible.ToString(System.Globalization.CultureInfo.InvariantCulture).ToLower(System.Globalization.CultureInfo.InvariantCulture));

            // A trailing comma left by the last format is dropped, so a builder ending in a comma
            // loses exactly that one character.
            if (inputString[inputString.Length - 1] == ',')
            {
                inputString = inputString.Remove(inputString.Length - 1, 1);
            }        
        }

        /// <summary>
        /// Writes the border only when the line is visible and the fill color only when the fill is
        /// visible and set; a missing element is read back by the XML constructor as hidden, so the
        /// flags survive a round trip.
        /// </summary>
        internal override ImGearARTMarkObjectXML GetMarkObjectXmlObject()
        {
            ImGearARTMarkObjectXML imgMarkObjXML = base.GetMarkObjectXmlObject();
            imgMarkObjXML.ItemElementName = ItemChoiceType.RECTANGLE;

            ImGearARTRectangleXML objItem = new ImGearARTRectangleXML();
            
            if (this.lineVisible == true)
            {
                objItem.Border  =  this.CommonStyleXmlObject();
            }

            if (this.fillVisible == true)
            {
                if (fillColor != null)
                {
                    objItem.FillColor = new ImGearARTXMLrgb();
                    // Indices 0, 1 and 2 of the returned array are taken as red, green and blue.
                    byte[] rgb = ArtMarkConverter.GetRGBFromHTML(this.fillColor);
                    objItem.FillColor.Red   = rgb[0];
                    objItem.FillColor.Green = rgb[1];
                    objItem.FillColor.Blue  = rgb[2];
                }
            }

            objItem.Bounds = this.CommonMarKRectXmlObject();
            objItem.Mark = new ImGearARTMarkXML();
            objItem.Mark.Visible    = this.V;            
            objItem.Mark.Type       = 600;
            // Written as an empty string whatever the mark's UserData holds.
            objItem.Mark.UserData   = string.Empty;
            objItem.Opacity = Convert.ToInt32(this.O);
            imgMarkObjXML.Item = objItem;
            
            return imgMarkObjXML;
        }

        /// <summary>
        /// Chooses one of four ImGearARTRectangle constructors from the flags: fill and line passes
        /// fill, border color, style, width and O; fill only passes the fill color; line only
        /// passes border color, style and width; neither passes null.
        /// </summary>
        internal override ImGearARTMark GetMarkObject()
        {
            ImGearARTRectangle imgRectangle = null;
            ImGearCore.ImGearRectangle imgRect = new ImGearCore.ImGearRectangle();
            System.Drawing.RectangleF rect = this.R;
            // Convert.ToInt32 rounds the float values to the nearest integer with halves to even,
            // e.g. X 10.5 gives 10 and 11.5 gives 12; Right and Bottom add the separately rounded
            // width and height to the rounded origin.
            imgRect.Left = Convert.ToInt32(rect.X);
            imgRect.Top = Convert.ToInt32(rect.Y);
            imgRect.Right = imgRect.Left + Convert.ToInt32(this.R.Width);
            imgRect.Bottom = imgRect.Top + Convert.ToInt32(this.R.Height);
            // Ls is cast by numeric value, as the constructors cast the stored style to PenStyle.
            ImGearARTPenStyle borderStyle = (ImGearARTPenStyle)Ls;            

            // A visible fill with a null fillColor falls into the branches below that draw no
            // fill.
            if ((fillVisible == true) && (fillColor != null))
            {   
                byte[] bufRgb;
                ImGearCore.ImGearRGBQuad fillClr;
                ImGearCore.ImGearRGBQuad borderClr;

                if (lineVisible == true)
                {
                    bufRgb = ArtMarkConverter.GetRGBFromHTML(fillColor);
                    fillClr = new ImGearCore.ImGearRGBQuad((int)bufRgb[0], (int)bufRgb[1], (int)bufRgb[2]);
                    bufRgb = ArtMarkConverter.GetRGBFromHTML(Lc);
                    borderClr = new ImGearCore.ImGearRGBQuad((int)bufRgb[0], (int)bufRgb[1], (int)bufRgb[2]);
                    int lineWidthValue = Convert.ToInt32(Lw);                    
                    imgRectangle = new ImGearARTRectangle(imgRect, fillClr, borderClr, borderStyle, lineWidthValue, Convert.ToInt32(O));
                }
                else
                {
                    bufRgb = ArtMarkConverter.GetRGBFromHTML(fillColor);
                    fillClr = new ImGearCore.ImGearRGBQuad((int)bufRgb[0], (int)bufRgb[1], (int)bufRgb[2]);
                    imgRectangle = new ImGearARTRectangle(imgRect, fillClr);
                }
            }
            else
            {
                if (lineVisible == true)
                {
                    byte[] rgb = ArtMarkConverter.GetRGBFromHTML(Lc);
                    ImGearCore.ImGearRGBQuad color = new ImGearCore.ImGearRGBQuad((int)rgb[0], (int)rgb[1], (int)rgb[2]);
                    int lineWidthValue = Convert.ToInt32(Lw);
                    imgRectangle = new ImGearARTRectangle(imgRect, color, borderStyle, lineWidthValue);
                }
                else
                {
                    imgRectangle = new ImGearARTRectangle(imgRect, null);                    
                }
            }
                                           
            int opacityVal = Convert.ToInt32(this.O);
                        
            // Opacity is set only when positive, so an O of 0 or less leaves the value the
            // rectangle was constructed with.
            if (opacityVal > 0)
            {
                imgRectangle.Opacity = opacityVal;
            }
          
            imgRectangle.Visible = this.V;
            
            return imgRectangle;
        }
        
        #endregion
    }
}
