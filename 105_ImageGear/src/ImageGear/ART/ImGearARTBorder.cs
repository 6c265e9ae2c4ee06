/*
 * Wraps a line record that holds a border's width, pen style and color, and exposes them as
 * properties. Each setter writes through to that record, but only when the value actually changes.
 * On a change it raises two events: PropertyChanged carries just the property name, and
 * ARTPropertyChanged also carries the old and new values. Handlers are added and removed with
 * lock-free compare-exchange loops. A static helper turns a pen style into a GDI+ dash setting for
 * drawing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using AnnotationConversion;
using ImageGear.ART.XML;
using ImageGear.Core;

namespace ImageGear.ART
{
    /// <summary>
    /// The ImGearARTBorder class defines the border's appearance.
    /// </summary>
    public class ImGearARTBorder : INotifyPropertyChanged
    {
        /// <summary>
        /// Sole storage for the border's state; every property reads and writes through this
        /// record, so borders built on the same record see each other's edits.
        /// </summary>
        internal ImGearARTXMLline XmlLine;

        private PropertyChangedEventHandler propertyChanged;
        private ARTPropertyChangedEventHandler artPropertyChanged;

        /// <summary>
        /// Keeps the given record by reference, so changes made through this border land in that
        /// record directly.
        /// </summary>
        internal ImGearARTBorder(ImGearARTXMLline line)
        {
            this.XmlLine = line;
        }

        /// <summary>
        /// Constructs an ImGearARTBorder object with the specified color and width.
        /// </summary>
        /// <param name="color">The color of the border.</param>
        /// <param name="width">The width of the border.</param>
        public ImGearARTBorder(IImGearRGBQuad color, int width)
        {
            // Same as the three-argument constructor, but passes style value 0.
            XmlLine = ArtPageConverter.CreateXmlLineStyled(width, 0, color);
        }

        /// <summary>
        /// Constructs an ImGearARTBorder object with the specified parameters.
        /// </summary>
        /// <param name="color">The color of the border.</param>
        /// <param name="width">The width of the border.</param>
        /// <param name="style">The style of the border.</param>
        public ImGearARTBorder(IImGearRGBQuad color, int width, ImGearARTPenStyle style)
        {
            XmlLine = ArtPageConverter.CreateXmlLineStyled(width, (int)style, color);
        }

        /// <include file='..\docs.xml' path='docs/halpha1/value[@name="PropertyChanged"]/*'></include>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: build the combined delegate from a snapshot, then install
                // it only if the field still holds that snapshot. If another thread subscribed in
                // between, CompareExchange returns that thread's delegate, which differs from
                // expected, so the loop retries from it and no handler is lost.
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = this.propertyChanged;
                do
                {
                    expected = current;
                    current = Interlocked.CompareExchange
                        <PropertyChangedEventHandler>(
                        ref this.propertyChanged,
                        expected + value,
                        expected);
                }
                while (!ReferenceEquals(current, expected));
            }

            remove
            {
                // Same retry loop as add; removing a handler that was never subscribed leaves the
                // delegate as it was.
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = this.propertyChanged;
                do
                {
                    expected = current;
                    current = Interlocked.CompareExchange
                        <PropertyChangedEventHandler>(
                        ref this.propertyChanged,
                        expected - value,
                        expected);
                }
                while (!ReferenceEquals(current, expected));
            }
        }

        /// <include file='..\docs.xml' path='docs/halpha1/value[@name="ARTPropertyChanged"]/*'></include>
        public event ARTPropertyChangedEventHandler ARTPropertyChanged
        {
            add
            {
                // Same compare-exchange pattern as PropertyChanged, applied to the handler that
                // receives old and new values.
                ARTPropertyChangedEventHandler expected;
                ARTPropertyChangedEventHandler current = this.artPropertyChanged;
                do
                {
                    expected = current;
                    current = Interlocked.CompareExchange
                        <ARTPropertyChangedEventHandler>(
                        ref this.artPropertyChanged,
                        expected + value,
                        expected);
                }
                while (!ReferenceEquals(current, expected));
            }

            remove
            {
                ARTPropertyChangedEventHandler expected;
                ARTPropertyChangedEventHandler current = this.artPropertyChanged;
                do
                {
                    expected = current;
                    current = Interlocked.CompareExchange
                        <ARTPropertyChangedEventHandler>(
                        ref this.artPropertyChanged,
                        expected - value,
                        expected);
                }
                while (!ReferenceEquals(current, expected));
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // Copied to a local so an unsubscribe on another thread between the null check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>Raises the ARTPropertyChanged event with the old and new values.</summary>
        protected void OnPropertyChanged(string name, object oldValue, object newValue)
        {
            // Local copy for the same reason as in the name-only overload.
            ARTPropertyChangedEventHandler artHandler = artPropertyChanged;
            if (artHandler != null)
            {
                artHandler(this, new ImGearARTPropertyChangedEventArgs(name, oldValue, newValue));
            }
        }

        /// <summary>
        /// The width of the border.
        /// </summary>
        public int Width
        {
            get { return XmlLine.Width; }

            set
            {
                // Setting the current value raises no events.
                if (XmlLine.Width != value)
                {
                    // The old value must be read before the write, because Width reads XmlLine and
                    // would already return the new width afterwards.
                    int width = Width;
                    XmlLine.Width = value;
                    // The name-only event is raised first, then the event with old and new values.
                    OnPropertyChanged("Width");
                    OnPropertyChanged("Width", width, value);
                }
            }
        }

        /// <summary>
        /// The style of the border.
        /// </summary>
        public ImGearARTPenStyle Style
        {
            get { return (ImGearARTPenStyle)XmlLine.Style; }

            set
            {
                // Compared as the stored integer, since the record keeps the style as an int.
                if (XmlLine.Style != (int)value)
                {
                    ImGearARTPenStyle style = Style;
                    XmlLine.Style = (int)value;
                    OnPropertyChanged("Style");
                    OnPropertyChanged("Style", style, value);
                }
            }
        }

        /// <summary>
        /// The color of the border.
        /// </summary>
        public IImGearRGBQuad Color
        {
            get { return ArtPageConverter.RgbQuadFromXml(XmlLine.Color); }

            set
            {
                // The comparison below is by reference to the stored color object, not by color
                // components.
                ImGearARTXMLrgb color = ArtPageConverter.XmlRgbFromQuad(value);
                if (!ReferenceEquals(XmlLine.Color, color))
                {
                    // The old color is read before XmlLine.Color is replaced, for the same reason
                    // as in Width.
                    IImGearRGBQuad borderColor = Color;
                    XmlLine.Color = color;
                    OnPropertyChanged("Color");
                    OnPropertyChanged("Color", borderColor, value);
                }
            }
        }

        /// <summary>
        /// Set border style
        /// </summary>
        /// <param name="pen">pen whose dash style is set</param>
        /// <param name="style">border style</param>
        internal static void ApplyDashStyle(Pen pen, ImGearARTPenStyle style)
        {
            // Named styles map directly onto GDI+ dash styles. The PDFDASH styles use a Custom
            // pattern in which the entries alternate dash and gap lengths, in multiples of the pen
            // width. For example, PDFDASH4 {4,3,2,3} with a 2-pixel pen draws 8 on, 6 off, 4 on, 6
            // off.
            switch (style)
            {
                case ImGearARTPenStyle.DASH:
                    pen.DashStyle = DashStyle.Dash;
                    break;

                case ImGearARTPenStyle.DASHDOT:
                    pen.DashStyle = DashStyle.DashDot;
                    break;

                case ImGearARTPenStyle.DASHDOTDOT:
                    pen.DashStyle = DashStyle.DashDotDot;
                    break;

                case ImGearARTPenStyle.DOT:
                    pen.DashStyle = DashStyle.Dot;
                    break;

                case ImGearARTPenStyle.PDFDASH1:
                    // DashStyle is set to Custom before DashPattern is given.
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new[] { 2.0f, 2.0f };
                    break;

                case ImGearARTPenStyle.PDFDASH2:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new[] { 3.0f, 3.0f };
                    break;

                case ImGearARTPenStyle.PDFDASH3:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new[] { 4.0f, 4.0f };
                    break;

                case ImGearARTPenStyle.PDFDASH4:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new[] { 4.0f, 3.0f, 2.0f, 3.0f };
                    break;

                case ImGearARTPenStyle.PDFDASH5:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new[] { 4.0f, 3.0f, 16.0f, 3.0f };
                    break;

                case ImGearARTPenStyle.PDFDASH6:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new[] { 8.0f, 4.0f, 4.0f, 4.0f };
                    break;

                // Any style not listed, including undefined enum values, draws a solid line.
                default:
                    pen.DashStyle = DashStyle.Solid;
                    break;
            }
        }
    }
}
