namespace ImageGear.ART
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This class represents a callout which is part of the SCL object.
    /// </summary>
    public class ImGearARTCallout : INotifyPropertyChanged
    {
        // This is the XML element of the callout
        internal ImageGear.ART.XML.ImGearARTXMLcallout XmlCallout;

        /// <summary>
        /// This constructor wraps an existing XML element of the callout
        /// </summary>
        internal ImGearARTCallout(ImageGear.ART.XML.ImGearARTXMLcallout XMLCalloutElement)
        {
            this.XmlCallout = XMLCalloutElement;
        }

        // Public constructor
        /// <summary>
        /// This constructor creates a new callout.
        /// </summary>
        /// <param name="type">
        /// The type of the callout
        /// </param>
        /// <param name="pointX">
        /// Callout X-axis point (origin point).
        /// </param>
        /// <param name="pointY">
        /// Callout Y-axis point (origin point).
        /// </param>
        // Public constructor
        public ImGearARTCallout(ImGearARTCalloutType type, int pointX, int pointY)
        {
            // This constructor creates an XML callout element with type, x and y.
            this.XmlCallout = AnnotationConversion.ArtPageConverter.CreateXmlCallout((int)type, pointX, pointY);
        }

        /// <summary>
        /// This constructor creates a new callout.
        /// </summary>
        /// <param name="type">
        /// The type of the callout
        /// </param>
        /// <param name="pointX">
        /// Callout X-axis point (origin point).
        /// </param>
        /// <param name="pointY">
        /// Callout Y-axis point (origin point).
        /// </param>
        /// <param name="line">
        /// Callout line.
        /// Each callout has a line associated with it.
        /// </param>
        // Public constructor
        public ImGearARTCallout(ImGearARTCalloutType type, int pointX, int pointY, ImGearARTBorder line)
        {
            // This constructor creates an XML callout element with type, x, y and line.
            this.XmlCallout = AnnotationConversion.ArtPageConverter.CreateXmlCalloutWithLine((int)type, pointX, pointY, line);
        }

        /// <summary>
        /// Callout property changed event handler
        /// This handler deals with notification standard to .NET
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callout property changed event handler
        /// This handler only deals with IG ART properties.
        /// </summary>
        public event ARTPropertyChangedEventHandler ARTPropertyChanged;

        /// <summary>
        /// Event invocation mechanism for .NET PropertyChangedEventHandler
        /// </summary>
		protected void OnPropertyChanged(String name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Event invocation mechanism for ART PropertyChangedEventHandler.
        /// This event is fired when changes are made to this objects'
        /// properties. Properties fire their own events too.
        /// </summary>
        /// <param name="name">Name of the property that changed.</param>
        /// <param name="oldValue">The old value of this property.</param>
        /// <param name="newValue">The new value of this property.</param>
        protected void OnPropertyChanged(String name, object oldValue, object newValue)
        {
            if (ARTPropertyChanged != null)
                ARTPropertyChanged(this, new ImGearARTPropertyChangedEventArgs(name, oldValue, newValue));
        }
     
        /// <summary>
        /// The type of the callout.
        /// </summary>
        public ImGearARTCalloutType Type
        {
            get 
            {
                return (ImGearARTCalloutType)this.XmlCallout.Type;
            }

            set 
            {
                if (this.XmlCallout.Type != (int)value)
                {
                    // The old value must be captured before the XML element is overwritten.
                    ImGearARTCalloutType oldValue = Type;
                    this.XmlCallout.Type = (int)value;

                    // The standard event fires first and then the ART event carrying the old and
                    // new values. Both fire only when the stored value actually changes.
                    OnPropertyChanged("Type");
                    OnPropertyChanged("Type", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Callout X-axis point (origin point).
        /// </summary>
        public int X
        {
            get 
            {
                return this.XmlCallout.X;
            }

            set 
            {
                if (this.XmlCallout.X != value)
                {
                    int oldValue = X;
                    this.XmlCallout.X = value;

                    OnPropertyChanged("X");
                    OnPropertyChanged("X", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Callout Y-axis point (origin point).
        /// </summary>
        public int Y
        {
            get 
            {
                return this.XmlCallout.Y;
            }

            set 
            {
                if (this.XmlCallout.Y != value)
                {
                    int oldValue = Y;
                    this.XmlCallout.Y = value;

                    OnPropertyChanged("Y");
                    OnPropertyChanged("Y", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Callout border line.
        /// Each callout has a line associated with it.
        /// </summary>
        public ImGearARTBorder Line
        {
            get 
            {
                ImGearARTBorder ret = AnnotationConversion.ArtPageConverter.BorderFromXml(this.XmlCallout.Line);

                // Hook on the event handler from the line so that changes will raise
                // events from this object.
                if (ret != null)
                {
                    // A new border is built on every get, and handlers are attached to each
                    // instance. Events from a line are forwarded only while that line's XML
                    // element is still the one this callout holds.
                    ret.PropertyChanged     += new PropertyChangedEventHandler(OnPropertyChangeFromLine);
                    ret.ARTPropertyChanged  += new ARTPropertyChangedEventHandler(OnARTPropertyChangeFromLine);
                }
                return ret;
            }

            set 
            {
                ImageGear.ART.XML.ImGearARTXMLline xmlLineElement = AnnotationConversion.ArtPageConverter.XmlLineFromBorder(value);

                // The comparison is by reference, so a converter that returns a new element on
                // each call marks every assignment as a change.
                if ((object)this.XmlCallout.Line != (object)xmlLineElement)
                {
                    // The old value is read before the element is replaced. Reading it afterwards
                    // would return the new line.
                    ImGearARTBorder oldValue = Line;
                    
                    this.XmlCallout.Line = xmlLineElement;

                    OnPropertyChanged("Line");
                    OnPropertyChanged("Line", oldValue, (object)value);
                }
            }            
        }

        // This event handler deals with notification when the line associated with the callout changes.
        private void OnPropertyChangeFromLine(Object sourceObj, PropertyChangedEventArgs pceEvArg)
        {
            ImGearARTBorder line = (ImGearARTBorder)sourceObj;

            // Its our line
            if ((object)line.XmlLine == (object)this.XmlCallout.Line)
                OnPropertyChanged("Line");
        }  

        // This event handler deals with notification when the line associated with the callout changes.
        private void OnARTPropertyChangeFromLine(Object sourceObj, ImGearARTPropertyChangedEventArgs eArg)
        {
            ImGearARTBorder line = (ImGearARTBorder)sourceObj;

            // Its our line
            if ((object)line.XmlLine == (object)this.XmlCallout.Line)
                OnPropertyChanged("Line" + eArg.PropertyName, eArg.OldPropertyValue, eArg.NewPropertyValue);
        }  

        internal object DrawCallout(Graphics g, Pen outline, Brush fill, Rectangle outlineBox, System.Drawing.Point pcp)
        {
            System.Drawing.Point sp;
            System.Drawing.Point[] arrow=new System.Drawing.Point[3];
            int dx=0;
            int dy=0;
            int boxHeight = outlineBox.Height == 0 ? 1 : outlineBox.Height;

            // Decides which side of the box the callout leaves from by testing the anchor against
            // the box's two diagonals. Both tests divide by the box height, with a zero
            // height treated as one. The products use integer division, so the
            // boundary is rounded toward zero.
            sp = new System.Drawing.Point(pcp.X - outlineBox.Left, pcp.Y - outlineBox.Top);
            // A positive value means the anchor lies above or to the right of the top-left to
            // bottom-right diagonal. Example: a 100x50 box at (0,0) with the anchor at (120,10)
            // gives 120 - 10*100/50 = 100, which is above zero.
            if (sp.X-sp.Y*outlineBox.Width/boxHeight > 0)
            {
                sp = new System.Drawing.Point(pcp.X - outlineBox.Right, pcp.Y - outlineBox.Top);
                // This tests against the other diagonal, measured from the top-right corner. When
                // the anchor is also past it, the right side wins. Otherwise the top side is used.
                if (sp.X+sp.Y*outlineBox.Width/boxHeight > 0)
                {
                    // The base half-width runs along the side being used. On a vertical side it is
                    // an eighth of the height, so the triangle base spans a quarter of that side.
                    dy=outlineBox.Height/8;
                    // The base sits at the quarter or three-quarter mark of the side, whichever is
                    // on the anchor's half. Example: with a height of 50, the quarter mark is
                    // Top+12 and the three-quarter mark is Top+37.
                    if (pcp.Y < (outlineBox.Top + outlineBox.Height/2))
                        sp = new System.Drawing.Point(outlineBox.Right,outlineBox.Top+outlineBox.Height/4);
                    else
                        sp = new System.Drawing.Point(outlineBox.Right,outlineBox.Top+outlineBox.Height*3/4);
                }                
                else
                {
                    dx=outlineBox.Width/8;
                    if (pcp.X < (outlineBox.Left + outlineBox.Width/2))
                        sp = new System.Drawing.Point(outlineBox.Left+outlineBox.Width/4,outlineBox.Top);
                    else
                        sp = new System.Drawing.Point(outlineBox.Left+outlineBox.Width*3/4,outlineBox.Top);
                }
            }
            else
            {
                // This is the same second-diagonal test as the branch above. Here a positive
                // result picks the bottom side and anything else picks the left side.
                sp = new System.Drawing.Point(pcp.X - outlineBox.Right, pcp.Y - outlineBox.Top);
                if (sp.X+sp.Y*outlineBox.Width/boxHeight > 0)
                {
                    dx=outlineBox.Width/8;
                    if (pcp.X < (outlineBox.Left + outlineBox.Width/2))
                        sp = new System.Drawing.Point(outlineBox.Left+outlineBox.Width/4,outlineBox.Bottom);
                    else
                        sp = new System.Drawing.Point(outlineBox.Left+outlineBox.Width*3/4,outlineBox.Bottom);
                }
                else
                {
                    dy=outlineBox.Height/8;
                    if (pcp.Y < (outlineBox.Top + outlineBox.Height/2))
                    {                    
                        sp = new System.Drawing.Point(outlineBox.Left,outlineBox.Top+outlineBox.Height/4);
                    }
                    else
                        sp = new System.Drawing.Point(outlineBox.Left,outlineBox.Top+outlineBox.Height*3/4);
                }
            }

            // Any type other than LINE or TRIANGLE draws nothing and returns null.
            switch (Type)
            {
                case ImGearARTCalloutType.LINE:
                    if (outline != null)
                        g.DrawLine(outline,sp,pcp);
                    // A line callout returns the unchanged outline box. Callers must therefore be
                    // ready for either a Rectangle or a Point[] result.
                    return (outlineBox);

                case ImGearARTCalloutType.TRIANGLE:
                    // The two base points straddle sp along its side. Only one of dx or dy is
                    // non-zero, so the base lies flat on the box edge and the tip is the anchor.
                    arrow[0].X=sp.X-dx;
                    arrow[0].Y=sp.Y-dy;
                    arrow[1].X=sp.X+dx;
                    arrow[1].Y=sp.Y+dy;
                    arrow[2].X=pcp.X;
                    arrow[2].Y=pcp.Y;
                    if (fill != null)
                        g.FillPolygon(fill,arrow);                    
                    if (outline != null)
                    {
                        // Only the two slanted edges are stroked. The base edge lies on the box
                        // side and is left for the box outline, so stroking it would show a seam
                        // between the triangle and the box.
                        g.DrawLine(outline,pcp,arrow[0]);
                        g.DrawLine(outline,pcp,arrow[1]);
                    }
                    // Builds a six-point outline that runs through the triangle base and the box
                    // corners, so box and pointer can be used as one shape. The corner order
                    // depends on which side the base is on.
                    System.Drawing.Point[] cal = new System.Drawing.Point[6];
                    cal[0]=arrow[0];
                    cal[5]=arrow[1];
                    // The side is identified by exact coordinate equality with sp. When the box is
                    // degenerate and two sides coincide, the earlier test wins. If no test
                    // matches, cal[1] to cal[4] stay at (0,0).
                    if (sp.X==outlineBox.Left)
                    {
                        cal[1] = new System.Drawing.Point(outlineBox.Left,outlineBox.Top);
                        cal[2] = new System.Drawing.Point(outlineBox.Right,outlineBox.Top);
                        cal[3] = new System.Drawing.Point(outlineBox.Right,outlineBox.Bottom);
                        cal[4] = new System.Drawing.Point(outlineBox.Left,outlineBox.Bottom);
                    }                
                    else if (sp.X==outlineBox.Right)
                    {
                        cal[1] = new System.Drawing.Point(outlineBox.Right,outlineBox.Top);
                        cal[2] = new System.Drawing.Point(outlineBox.Left,outlineBox.Top);
                        cal[3]=new System.Drawing.Point(outlineBox.Left,outlineBox.Bottom);
                        cal[4]=new System.Drawing.Point(outlineBox.Right,outlineBox.Bottom);
                    }
                    else if (sp.Y==outlineBox.Top)
                    {
                        cal[1] = new System.Drawing.Point(outlineBox.Left,outlineBox.Top);
                        cal[2]=new System.Drawing.Point(outlineBox.Left,outlineBox.Bottom);
                        cal[3]=new System.Drawing.Point(outlineBox.Right,outlineBox.Bottom);
                        cal[4] = new System.Drawing.Point(outlineBox.Right,outlineBox.Top);
                    }
                    else if (sp.Y==outlineBox.Bottom)
                    {
                        cal[1]=new System.Drawing.Point(outlineBox.Left,outlineBox.Bottom);
                        cal[2] = new System.Drawing.Point(outlineBox.Left,outlineBox.Top);
                        cal[3] = new System.Drawing.Point(outlineBox.Right,outlineBox.Top);
                        cal[4]=new System.Drawing.Point(outlineBox.Right,outlineBox.Bottom);
                    } 
                    return (cal);
                            
            }

            return null;
        }
    }
}
