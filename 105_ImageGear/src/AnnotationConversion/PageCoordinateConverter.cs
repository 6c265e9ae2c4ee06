/*
 * Converts annotation points, rectangles, lengths and fonts between image space and the client
 * area of one page display and view. Each point conversion has two stages: in the image-to-client
 * direction, ApplyTransform applies the annotation page's orientation and
 * ImGearPageDisplay.ConvertCoordinates runs after it; in the client-to-image direction the display
 * converts first and the inverse orientation second, so each direction undoes the other.
 * Rectangles and single points pass through one shared two-slot buffer. The constructor's position
 * offset is removed from incoming client values, and Origin is subtracted from outgoing screen
 * values. Font sizes and lengths are scaled by the page resolution, measured through the display,
 * then divided by the device DPI relative to 96.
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
    internal class PageCoordinateConverter : ViewTransform
    {
        /// <summary>
        /// Scratch buffer reused by the rectangle and point methods: slot 0 holds a point or
        /// top-left corner, slot 1 the bottom-right corner. Every call overwrites it, so its
        /// contents are only meaningful until the next conversion.
        /// </summary>
        private ImGearPoint[] points;
        private IImGearScrollableView view;
        private ImGearARTPage artPage;
        private Graphics graphics;
        private ImGearCoordConvModes imageToClient;
        private ImGearCoordConvModes clientToImage;
        private ImGearPageDisplay display;
        /// <summary>
        /// Client position from the constructor. ToPageRectangle and ToPagePoint subtract it before
        /// converting.
        /// </summary>
        private int offsetX;
        private int offsetY;
        /// <summary>
        /// Backs Origin. ToScreenRectangle and ToScreenPoint subtract it from their converted
        /// results.
        /// </summary>
        private ImGearPoint displayStart;

        private PageCoordinateConverter()
        {
        }

        /// <summary>
        /// Only this constructor sets up the buffer and the conversion modes, because the
        /// parameterless one is private.
        /// </summary>
        public PageCoordinateConverter( IImGearScrollableView view, ImGearPageDisplay display, ImGearARTPage artPage, Graphics g, int positionX, int positionY )
        {
            this.points = new ImGearPoint[2];
            this.view = view;
            this.graphics = g;
            this.artPage = artPage;
            this.clientToImage = ImGearCoordConvModes.CLIENT_TO_IMAGE;
            this.imageToClient = ImGearCoordConvModes.IMAGE_TO_CLIENT;
            this.display = display;
            this.offsetX = positionX;
            this.offsetY = positionY;
        }
        public static float DefaultDpi = (float)96;
        public static float BaseDpi = (float)72;


        /// <summary>
        /// Returns the page DIB's J() value when it is positive. It falls back to 96 when that
        /// value is zero or negative, or when the display or its page is null.
        /// </summary>
        public int GetPageResolution()
        {
            if (null != this.display)
            {
                if (null != this.display.Page)
                {
                    int res = this.display.Page.DIB.J();
                    if (res > 0)
                        return res;
                    else 
                        return (int)DefaultDpi;
                }
            }
            return (int)DefaultDpi;
        }

        public float ScaleLength(float fontsize)
        {
            return ScaleLength(fontsize, graphics.DpiX);
        }


        /// <summary>
        /// Example: with a page resolution of 300, fontsize 12 becomes 300*12/72+0.5 = 50.5, which
        /// truncates to 50. If the display measures 50 as 25 pixels and dpiX is 120, the factor is
        /// 1.25 and the result is 20.
        /// </summary>
        public float ScaleLength(float fontsize, float dpiX)
        {
            int DPIPage = GetPageResolution();

            // Adding 0.5 before the int cast rounds positive values to the nearest whole number.
            fontsize = (float)(DPIPage * fontsize / BaseDpi + 0.5);

            fontsize = ToPixelLength((int)fontsize);

            float scaleFactor = (float)(dpiX / DefaultDpi);

            // A zero dpiX gives a zero factor, and the size is then returned without device
            // scaling.
            if(scaleFactor != 0)
                fontsize /= scaleFactor;

            return fontsize;
        }

        public Font ScaleFont( ImGearARTXMLfont ufi )
        {
            return this.ScaleFont(ufi, graphics.DpiX);
        }

        /// <summary>
        /// There are three paths. When PPM is disabled globally or on the font, the absolute stored
        /// size is used in the default unit, points. When legacy scaling is enabled, a square is
        /// measured through the display. Otherwise ScaleLength is used. The last two paths build
        /// the font in pixels.
        /// </summary>
        public Font ScaleFont( ImGearARTXMLfont ufi, float dpiX )
        {
            Font font = null;
            float fontsize = ufi.Size;
            if (ImGearART.DisablePPM || ufi.DisablePPM)
            {
                font = new Font(ufi.Name, (float)System.Math.Abs(fontsize), (FontStyle)ufi.Style);
            }
            else
            {
                if (ImGearART.IsLegacyFontScalingEnabled)
                {
                    ImGearSize size = new ImGearSize();

                    // The size is rounded to the nearest int, and the larger side of the measured
                    // square becomes the new size.
                    size.cX = (int)(fontsize + 0.5);
                    size.cY = (int)(fontsize + 0.5);

                    Size scaledSize = this.MeasureSize(size);
                    fontsize = System.Math.Max(scaledSize.Width, scaledSize.Height);

                    float scaleFactor = (float)(dpiX / DefaultDpi);

                    if (scaleFactor != 0)
                        fontsize /= scaleFactor;
                }
                else
                    fontsize = ScaleLength(fontsize, dpiX);

                // If Font rejects the name or size with ArgumentException, the exception is
                // swallowed and null is returned, so callers must allow for a null font.
                try
                {
                    font = new Font(ufi.Name, System.Math.Abs(fontsize), (FontStyle)ufi.Style, GraphicsUnit.Pixel);
                }
                catch (System.ArgumentException)
                {
                }               
            }

            return font;
        }

        /// <summary>
        /// Orientation is applied first and display conversion second, both in the image-to-client
        /// direction. ConvertToDisplay runs the same steps in reverse order and direction.
        /// </summary>
        public void ConvertToPage( System.Array pt )
        {
            ApplyTransform( this.display.Page, this.view, this.graphics, this.imageToClient, pt );
            this.display.ConvertCoordinates( this.view, this.graphics, this.imageToClient, pt );
        }

        /// <summary>
        /// The display converts first, then the inverse orientation runs. This is the reverse of
        /// ConvertToPage, so a round trip returns the original points.
        /// </summary>
        public void ConvertToDisplay( System.Array pt )
        {
            this.display.ConvertCoordinates( this.view, this.graphics, this.clientToImage, pt );
            ApplyTransform( this.display.Page, this.view, this.graphics, this.clientToImage, pt );
        }

        public Rectangle ToScreenRectangle( IImGearRectangle rc )
        {
            // Corners are taken from Left/Top and Right/Bottom so that both ends pass through the
            // same transforms.
            this.points[0].X = rc.Left;
            this.points[0].Y = rc.Top;
            this.points[1].X = rc.Right;
            this.points[1].Y = rc.Bottom;

            ApplyTransform( this.display.Page, this.view, this.graphics, this.imageToClient, this.points );
            this.display.ConvertCoordinates(this.view, this.graphics, this.imageToClient, this.points);
            // Orientation and display conversion can swap or mirror the corners, so they are
            // re-sorted. For example, a horizontal flip turns (10,20)-(30,50) into
            // (W-10,20)-(W-30,50); min_x is then W-30 and the width stays 21.
            int min_x = System.Math.Min(this.points[0].X, this.points[1].X), min_y = System.Math.Min(this.points[0].Y, this.points[1].Y);
            int max_x = System.Math.Max(this.points[0].X, this.points[1].X), max_y = System.Math.Max(this.points[0].Y, this.points[1].Y);


            Rectangle result = new System.Drawing.Rectangle(
                            min_x - this.Origin.X,  //Subtract ImageViewOffset relative to the Display
                            min_y - this.Origin.Y,  //Subtract ImageViewOffset relative to the Display
                            max_x - min_x + 1,
                            max_y - min_y + 1);
            return result;
        }

        public Rectangle ToPageRectangle(IImGearRectangle rect)
        {

            // Offset and the later Left/Top/Right/Bottom setters rewrite the rectangle object that
            // was passed in. Callers see it shifted and converted.
            rect.Offset(-this.offsetX, -this.offsetY);

            this.points[0].X = rect.Left;
            this.points[0].Y = rect.Top;
            this.points[1].X = rect.Right;
            this.points[1].Y = rect.Bottom;

            // This order is the reverse of ToScreenRectangle: display to image first, then the
            // inverse orientation.
            this.display.ConvertCoordinates(this.view, this.graphics, this.clientToImage, this.points);
            ApplyTransform(this.display.Page, this.view, this.graphics, this.clientToImage, this.points);

            // Corners are re-sorted after the inverse orientation, so Left ≤ Right and Top ≤
            // Bottom.
            rect.Left = System.Math.Min(this.points[0].X, this.points[1].X);
            rect.Top = System.Math.Min(this.points[0].Y, this.points[1].Y);
            rect.Right = System.Math.Max(this.points[0].X, this.points[1].X);
            rect.Bottom = System.Math.Max(this.points[0].Y, this.points[1].Y);

            Rectangle rect1 = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);

            return rect1;
        }

        public Point ToScreenPoint( IImGearPoint pt )
        {
            this.points[0].X = pt.X;
            this.points[0].Y = pt.Y;
            // ConvertToPage transforms the whole buffer, including the stale slot 1. Only slot 0
            // is read.
            this.ConvertToPage( this.points );

            int ux = this.points[0].X - this.Origin.X;  //Subtract ImageViewOffset relative to the Display
            int uy = this.points[0].Y - this.Origin.Y;  //Subtract ImageViewOffset relative to the Display

            Point result = new System.Drawing.Point(ux, uy);
            return result;
        }

        public ImGearPoint ToPagePoint( IImGearPoint pt )
        {
            // The constructor offset is removed before converting, matching ToPageRectangle.
            this.points[0].X = pt.X - this.offsetX;
            this.points[0].Y = pt.Y - this.offsetY;
            this.ConvertToDisplay( this.points );

            ImGearPoint ret = new ImGearPoint();
            ret.X = this.points[0].X;
            ret.Y = this.points[0].Y;
            return ret;
        }

        /// <summary>
        /// The value is clamped to at least 1 and measured as a square through the display; the
        /// larger side is returned, at least 1. Because MeasureSize falls back to 0×0, this method
        /// then returns 1.
        /// </summary>
        public int ToPixelLength( int val )
        {
            ImGearSize size = new ImGearSize();
            size.cX = System.Math.Max( val, 1 );
            size.cY = System.Math.Max( val, 1 );

            Size sz = this.MeasureSize( size );
            return System.Math.Max( System.Math.Max( sz.Width, sz.Height ), 1 );
        }

        /// <summary>
        /// Measures through ToPageRectangle instead, so the constructor offset is subtracted and
        /// the client-to-image direction is used.
        /// </summary>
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
            // Measures only when InternalUseOnly() returns an ImGearPageDisplay. Otherwise the
            // result is 0×0.
            if (this.display.InternalUseOnly() is ImGearPageDisplay)
            {
                ImGearPageDisplay cimg = (ImGearPageDisplay)this.display.InternalUseOnly();
                return cimg.MeasureSize(this.view, this.graphics, this.imageToClient, size);
            }

            return new Size(0, 0);
        }

        public Size MeasureSizeByRect(IImGearSize size)
        {
            // A fresh rectangle is built because ToPageRectangle offsets and rewrites the one it
            // is given.
            ImGearRectangle rect2 = new ImGearRectangle(0, 0, size.cX, size.cY);

            Rectangle rect1 = this.ToPageRectangle(rect2);

            Size sz1 = new Size(rect1.Width, rect1.Height);
            return sz1;
        }

        public IImGearPoint Origin
        {
            get
            { return (IImGearPoint)displayStart; }
            set
            {
                displayStart.X = value.X;
                displayStart.Y = value.Y;
            }
        }

        /// <summary>
        /// Starts from TOP_LEFT, then combines the art page's orientation through L, then combines
        /// the display's orientation. A null art page or display skips its step.
        /// </summary>
        public ImGearOrientationModes Orientation
        {
            get
            {
                ImGearOrientation orientation = new ImGearOrientation( ImGearOrientationModes.TOP_LEFT );
                if (null != this.artPage)
                    orientation = ImGearOrientation.L( orientation.Value, this.artPage.Orientation.Value );
                if (null != this.display)
                    orientation = ImGearOrientation.Combine(orientation, this.display.Orientation);
                return orientation.Value;
            }
        }

        /// <summary>
        /// Acts only on ImGearPoint arrays and only in the two listed modes. Any other array type
        /// or mode leaves pt unchanged.
        /// </summary>
        public void ApplyTransform( ImGearPage page, IImGearScrollableView view, Graphics g, ImGearCoordConvModes mode, Array pt )
        {
            // Only point-based functions can use this method
            if( pt is ImGearPoint[] )
            {
                ImGearPoint[] points = (ImGearPoint[])pt;

                switch ( mode )
                {
                case ImGearCoordConvModes.CLIENT_TO_IMAGE:
                    {
                        this.ApplyInverseOrientation(page, view, g, mode, points);
                        break;
                    }
                case ImGearCoordConvModes.IMAGE_TO_CLIENT:
                    {
                        this.ApplyOrientation(page, view, g, mode, points);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each point in place using the width and height of the mark bounds returned by
        /// GetMarkBounds. TOP_LEFT leaves every point as is, because the return exits before any
        /// point is written.
        /// </summary>
        internal void ApplyOrientation( ImGearPage page, IImGearScrollableView view, Graphics g, ImGearCoordConvModes mode, ImGearPoint[] points )
        {
            ImGearOrientationModes orr = this.artPage.Orientation.Value;
            ImGearRectangle bounds = this.artPage.GetMarkBounds( page, view );

            int width = bounds.Width;
            int height = bounds.Height;

            for ( int t = 0; t < points.Length; t++ )
            {
                int x = points[ t ].X;
                int y = points[ t ].Y;

                switch ( orr )
                {
                case ImGearOrientationModes.TOP_LEFT:
                    return;
                // These cases mirror across the width (X), the height (Y) or both, without
                // swapping axes.
                case ImGearOrientationModes.TOP_RIGHT:
                    {
                        int q = width - x;

                        x = q;
                        break;
                    }
                case ImGearOrientationModes.BOTTOM_RIGHT:
                    {
                        int q = width - x;
                        int r = height - y;

                        x = q;
                        y = r;

                        break;
                    }
                case ImGearOrientationModes.BOTTOM_LEFT:
                    {
                        int r = height - y;

                        y = r;

                        break;
                    }
                // LEFT_TOP swaps X and Y. The four cases from here on all swap axes.
                case ImGearOrientationModes.LEFT_TOP:
                    {
                        int q = y;
                        int r = x;

                        x = q;
                        y = r;

                        break;
                    }
                // Example with width 100: (10,20) becomes (80,10). The RIGHT_TOP case in
                // ApplyInverseOrientation maps (80,10) back to (10,20).
                case ImGearOrientationModes.RIGHT_TOP:
                    {
                        int q = -y + width;
                        int r = x;

                        x = q;
                        y = r;

                        break;
                    }
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    {
                        int q = width - y;
                        int r = -x + height;

                        x = q;
                        y = r;

                        break;
                    }
                case ImGearOrientationModes.LEFT_BOTTOM:
                    {
                        int q = y;
                        int r = -x + height;

                        x = q;
                        y = r;

                        break;
                    }
                }

                points[ t ].X = x;
                points[ t ].Y = y;
            }
        }

        /// <summary>
        /// Maps points by rotating about the centre of the mark bounds and then optionally
        /// flipping, as chosen by the switch. The int casts drop each fraction.
        /// </summary>
        internal void ApplyRotation( ImGearPage page, IImGearScrollableView view, Graphics g, ImGearCoordConvModes mode, ImGearPoint[] points )
        {
            ImGearOrientationModes orientation = this.artPage.Orientation.Value;
            ImGearRectangle rectangle1 = this.artPage.GetMarkBounds( page, view );

            double x1;
            double y1;

            double cos;
            double sin;

            double angle = 0;
            bool swap = false;

            int width;
            int height;

            int l;

            bool flipHorz = false;
            bool flipVert = false;


            // Each orientation sets a rotation angle, whether the axes swap, and which flips
            // follow. TOP_LEFT returns with the points untouched.
            switch ( orientation )
            {
            case ImGearOrientationModes.TOP_LEFT:
                return;
            case ImGearOrientationModes.TOP_RIGHT:
                flipHorz = true;
                break;
            case ImGearOrientationModes.BOTTOM_RIGHT:
                angle = 180.0;
                break;
            case ImGearOrientationModes.BOTTOM_LEFT:
                flipVert = true;
                break;
            case ImGearOrientationModes.LEFT_TOP:
                angle = 270.0;
                swap = true;
                flipVert = true;
                break;
            case ImGearOrientationModes.RIGHT_TOP:
                angle = 90.0;
                swap = true;
                break;
            case ImGearOrientationModes.RIGHT_BOTTOM:
                angle = 90.0;
                swap = true;
                flipVert = true;
                break;
            case ImGearOrientationModes.LEFT_BOTTOM:
                angle = 270.0;
                swap = true;
                break;
            }

            width = rectangle1.Width;
            height = rectangle1.Height;

            double radians = (angle * 3.141592653589793) / 180.0;

            cos = System.Math.Cos( radians );
            sin = System.Math.Sin( radians );

            double halfWidth = width / 2.0;
            double hght2 = height / 2.0;

            for ( l = 0; l < points.Length; l++ )
            {
                if ( swap )
                {
                    // When axes swap, X is centred on half the height and Y on half the width.
                    // After rotation, half the width is added back to X and half the height to Y,
                    // and the flips use the swapped extents.
                    x1 = points[ l ].X - hght2;
                    double yOffset = points[ l ].Y - halfWidth;

                    points[ l ].X = ( int )( x1 * cos - yOffset * sin + halfWidth );
                    points[ l ].Y = ( int )( x1 * sin + yOffset * cos + hght2 );

                    if (flipHorz)
                        points[l].X = height - points[ l ].X;
                    if (flipVert)
                        points[l].Y = width - points[ l ].Y;     
                }
                else
                {
                    x1 = points[ l ].X - halfWidth;
                    y1 = points[ l ].Y - hght2;

                    points[ l ].X = ( int )( x1 * cos - y1 * sin + halfWidth );
                    points[ l ].Y = ( int )( x1 * sin + y1 * cos + hght2 );

                    if (flipHorz)
                        points[l].X = width - points[l].X;

                    if (flipVert)
                        points[l].Y = height - points[l].Y;
                }
            }
        }

        /// <summary>
        /// Undoes ApplyOrientation case by case, using the same mark-bounds width and height.
        /// Mirror-only cases and LEFT_TOP are their own inverse. The other three swap-axis cases
        /// use the reverse formula; for example, RIGHT_BOTTOM maps (W-y, H-x) back to (x, y).
        /// </summary>
        internal void ApplyInverseOrientation( ImGearPage page, IImGearScrollableView view, Graphics g, ImGearCoordConvModes mode, ImGearPoint[] points )
        {
            ImGearOrientationModes orientation = this.artPage.Orientation.Value;
            ImGearRectangle rectangle1 = this.artPage.GetMarkBounds( page, view );

            int width = rectangle1.Width;
            int height = rectangle1.Height;

            for ( int l = 0; l < points.Length; l++ )
            {
                int x = points[ l ].X;
                int y = points[ l ].Y;

                switch ( orientation )
                {
                case ImGearOrientationModes.TOP_LEFT:
                    return;

                case ImGearOrientationModes.TOP_RIGHT:
                    {
                        int x1 = width - x;

                        x = x1;
                        break;
                    }

                case ImGearOrientationModes.BOTTOM_RIGHT:
                    {
                        int x1 = -x + width;
                        int y1 = -y + height;

                        x = x1;
                        y = y1;

                        break;
                    }

                case ImGearOrientationModes.BOTTOM_LEFT:
                    {
                        int y1 = height - y;

                        y = y1;
                        break;
                    }

                case ImGearOrientationModes.LEFT_TOP:
                    {
                        int x1 = y;
                        int y1 = x;

                        x = x1;
                        y = y1;

                        break;
                    }

                case ImGearOrientationModes.RIGHT_TOP:
                    {
                        int x1 = y;
                        int y1 = -x + width;

                        x = x1;
                        y = y1;

                        break;
                    }

                case ImGearOrientationModes.RIGHT_BOTTOM:
                    {
                        // RIGHT_BOTTOM is inverted here by undoing the reflections used in
                        // ApplyOrientation.
                        int nx = height - y;
                        int ny = width - x;

                        x = nx;
                        y = ny;

                        break;
                    }

                case ImGearOrientationModes.LEFT_BOTTOM:
                    {
                        int x1 = -y + height;
                        int y1 = x;

                        x = x1;
                        y = y1;

                        break;
                    }
                }

                points[ l ].X = x;
                points[ l ].Y = y;
            }
        }

        /// <summary>
        /// Only BOTTOM_RIGHT, RIGHT_TOP and LEFT_BOTTOM set an angle. Other orientations keep angle
        /// 0, so cos is 1, sin is 0, and each point comes back at its own whole-number value.
        /// </summary>
        internal void ApplyInverseRotation( ImGearPage page, IImGearScrollableView view, Graphics g, ImGearCoordConvModes mode, ImGearPoint[] points )
        {
            ImGearOrientationModes orientation = this.artPage.Orientation.Value;
            ImGearRectangle bounds = this.artPage.GetMarkBounds( page, view );
            double x1;
            double y1;

            double cos;
            double sin;

            int width;
            int height;

            double ux;
            double uy;

            int l;

            double angle = 0;
            bool flip = false;

            switch ( orientation )
            {
            case ImGearOrientationModes.TOP_LEFT:
                return;
            case ImGearOrientationModes.BOTTOM_RIGHT:
                angle = 180;
                break;
            case ImGearOrientationModes.RIGHT_TOP:
                angle = 270;
                flip = true;
                break;
            case ImGearOrientationModes.LEFT_BOTTOM:
                angle = 90;
                flip = true;
                break;
            }

            width = bounds.Width;
            height = bounds.Height;
            
            double radians = (angle * 3.141592653589793) / 180.0;

            cos = System.Math.Cos( radians );
            sin = System.Math.Sin( radians );

            ux = width / 2.0;
            uy = height / 2.0;

            for (l = 0; l < points.Length; l++)
            {
                x1 = points[l].X - ux;
                y1 = points[l].Y - uy;

                if (flip)
                {
                    // With flip set, the centres are exchanged on the way back: half the height is
                    // added to X and half the width to Y.
                    points[l].X = (int)((x1 * cos - y1 * sin) + uy);
                    points[l].Y = (int)((x1 * sin + y1 * cos) + ux);
                }
                else
                {
                    points[l].X = (int)((x1 * cos - y1 * sin) + ux);
                    points[l].Y = (int)((x1 * sin + y1 * cos) + uy);
                }
            }
        }
    }
}
