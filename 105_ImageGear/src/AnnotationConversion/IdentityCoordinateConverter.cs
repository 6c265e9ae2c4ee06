/*
 * All conversions here hand values back unchanged: rectangles and points are copied field by
 * field, the point arrays are left as they are, the page resolution is fixed at 96, and
 * Orientation is always TOP_LEFT. MeasureSize and MeasureSizeByRect go through ToScreenRectangle
 * and ToPageRectangle, so a measured size equals its input, and the pixel-length helpers only
 * clamp it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using AnnotationConversion;
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.Display;
using ImageGear.ART.XML;

namespace AnnotationConversion
{
    /// <summary>
    /// Pass-through ViewTransform. Because ToPixelLength and the other helpers are defined in terms
    /// of each other, they stay consistent with the identity mapping.
    /// </summary>
    internal class IdentityCoordinateConverter : ViewTransform
    {
        /// <summary>
        /// Backs Origin. The constructor does not assign it.
        /// </summary>
        ImGearPoint displayStart;

        /// <summary>
        /// Every argument is ignored; the instance keeps no view, display or graphics.
        /// </summary>
        public IdentityCoordinateConverter( IImGearScrollableView view, ImGearPageDisplay display, Graphics g )
        {
           
        }

        /// <summary>
        /// Reported by GetPageResolution. BaseDpi is declared alongside it but unused by this
        /// class.
        /// </summary>
        public static float DefaultDpi = (float)96;
        public static float BaseDpi = (float)72;


        public int GetPageResolution()
        {
            return (int)DefaultDpi;
        }

        public float ScaleLength(float fontsize)
        {
            return fontsize;
        }

     
        /// <summary>
        /// The dpiX argument is ignored, like the single-argument overload.
        /// </summary>
        public float ScaleLength(float fth, float dpiX)
        {
            return fth;
        }

        public Font ScaleFont( ImGearARTXMLfont ufi )
        {
            return ScaleFont(ufi, DefaultDpi);
        }

        /// <summary>
        /// The dpi argument is ignored. The three-argument Font constructor uses its default unit,
        /// points, and not pixels.
        /// </summary>
        public Font ScaleFont(ImGearARTXMLfont ufi, float stubdpi)
        {
            Font font = null;

            font = new Font(ufi.Name, ufi.Size, (FontStyle)ufi.Style);

            return font;
        }

        /// <summary>
        /// The array is left untouched, which is the identity mapping.
        /// </summary>
        public void ConvertToPage( System.Array pt )
        {
          
        }

        public void ConvertToDisplay( System.Array pt )
        {
          
        }

        public Rectangle ToScreenRectangle( IImGearRectangle rc )
        {
            return new Rectangle(rc.Left, rc.Top, rc.Width, rc.Height);
        }

        public Rectangle ToPageRectangle( IImGearRectangle rect)
        {
            return new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        public Point ToScreenPoint( IImGearPoint pt )
        {
            Point result = new System.Drawing.Point();
            result.X = pt.X;
            result.Y = pt.Y;

            return result;
        }

        public ImGearPoint ToPagePoint( IImGearPoint pt )
        {
            ImGearPoint ret = new ImGearPoint();
            ret.X = pt.X;
            ret.Y = pt.Y;

            return ret;
        }

        /// <summary>
        /// Input is clamped to at least 1 and passed through MeasureSize unchanged. For example, 12
        /// gives 12, while 0 or -5 give 1.
        /// </summary>
        public int ToPixelLength( int val )
        {
            ImGearSize size = new ImGearSize();
            size.cX = System.Math.Max( val, 1 );
            size.cY = System.Math.Max( val, 1 );

            Size sz = this.MeasureSize( size );
            return System.Math.Max( System.Math.Max( sz.Width, sz.Height ), 1 );
        }

        public int ToPixelLengthBounds( int val )
        {
            ImGearSize size = new ImGearSize();
            size.cX = System.Math.Max( val, 1 );
            size.cY = System.Math.Max( val, 1 );

            Size sz = this.MeasureSizeByRect( size );
            return System.Math.Max( System.Math.Max( sz.Width, sz.Height ), 1 );
        }

        public Size MeasureSize( IImGearSize size )
        {
            Rectangle rect1 = this.ToScreenRectangle(new ImGearRectangle(0,0,size.cX,size.cY));
            Size sz1 = new Size(rect1.Width, rect1.Height);
            return sz1;
        }

        public Size MeasureSizeByRect(IImGearSize size)
        {
            ImGearRectangle rect2 = new ImGearRectangle(0, 0, size.cX, size.cY);

            Rectangle rect1 = this.ToPageRectangle(rect2);

            Size sz1 = new Size(rect1.Width, rect1.Height);
            return sz1;
        }

        public IImGearPoint Origin
        {
            // Returns and updates displayStart directly.
            get
            { return (IImGearPoint) displayStart; }
            set
            {
                displayStart.X = value.X;
                displayStart.Y = value.Y;
            }
        }

        public ImGearOrientationModes Orientation
        {
            get
            {
                ImGearOrientation orientation = new ImGearOrientation( ImGearOrientationModes.TOP_LEFT );
                return orientation.Value;
            }
        }

        /// <summary>
        /// Nothing is done, so points keep their values in either direction.
        /// </summary>
        public void ApplyTransform( ImGearPage page, IImGearScrollableView view, Graphics g, ImGearCoordConvModes mode, Array pt )
        {
           
        }
    }
}
