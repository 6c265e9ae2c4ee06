/*
 * Fits a page into one third of a display area and works out where and how to draw it for a given
 * orientation. The constructor does all the work once, and the properties only return its results:
 * the scale from page to display, the scaled size, the drawing origin in display coordinates, and
 * a transform group that mirrors first and then rotates.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Computes the scale, size, position and transform for drawing a page
    /// into a display area.
    /// </summary>
    internal class NZE
    {
        public NZE(int pageWidth, int pageHeight, int displayX, int displayY, int displayWidth, int displayHeight, ImGearOrientationModes orientation)

        {
            int temparea = 0;
            // For the four orientations that swap width and height, the available length is one
            // third of the display height; otherwise it is one third of the display width. Integer
            // division truncates, so a display 800 wide gives 266.
            if (orientation == ImGearOrientationModes.RightTop ||
                orientation == ImGearOrientationModes.LeftTop ||
                orientation == ImGearOrientationModes.LeftBottom ||
                orientation == ImGearOrientationModes.RightBottom)
            {
                temparea = displayHeight / 3; // 1/3
            }
            else
            {
                temparea = displayWidth / 3; // 1/3
            }


            // The scale maps the page width onto that length. For example, 266 / 1000 gives 0.266,
            // so a page 1400 high becomes 372.4 high. A pageWidth of 0 gives an infinite or NaN
            // scale.
            this._resolution = (double)temparea / pageWidth;
            double height = this._resolution * pageHeight;

            // Height and width are raised to at least 1, but the scale is computed before this and
            // is not adjusted to match.
            if (height < 1)
            {
                height = 1;
            }
            if (temparea < 1)
            {
                temparea = 1;
            }

            // Width always follows the page width and Height the page height, even when the page
            // is drawn turned.
            this._actualSize = new Size(temparea, height);

            double drawX = 0;
            double drawY = 0;

            // Get the Rotation transform
            var SMed = new ScaleTransform();
            var Rtrans = new RotateTransform();

            // Each origin centres the page in the display. Where a flip or turn moves the drawn
            // area, the origin shifts by the page width or height so the transformed image lands
            // back in the centred box, and for the swapped orientations Width and Height trade
            // places. Example for TopLeft: display 800 by 600 and size 266 by 372.4 give drawX 267
            // and drawY 113.8. Any other value leaves both offsets at 0 and the transforms at
            // identity.
            switch (orientation)
            {
                case (ImGearOrientationModes.TopLeft):
                    drawX = (displayWidth - this._actualSize.Width) / 2;
                    drawY = (displayHeight - this._actualSize.Height) / 2;
                    break;
                case (ImGearOrientationModes.TopRight):
                    SMed.ScaleX = -SMed.ScaleX;
                    drawX = ((displayWidth - this._actualSize.Width) / 2) + this._actualSize.Width;
                    drawY = (displayHeight - this._actualSize.Height) / 2;
                    break;
                case (ImGearOrientationModes.BottomRight):
                    Rtrans.Angle = 180;
                    drawX = ((displayWidth - this._actualSize.Width) / 2) + this._actualSize.Width;
                    drawY = ((displayHeight - this._actualSize.Height) / 2) + this._actualSize.Height;
                    break;
                case (ImGearOrientationModes.BottomLeft):
                    SMed.ScaleY = -SMed.ScaleY;
                    drawX = (displayWidth - this._actualSize.Width) / 2;
                    drawY = ((displayHeight - this._actualSize.Height) / 2) + this._actualSize.Height;
                    break;
                case (ImGearOrientationModes.LeftTop):
                    SMed.ScaleX = -SMed.ScaleX;
                    Rtrans.Angle = -90;
                    drawX = (displayWidth - this._actualSize.Height) / 2;
                    drawY = (displayHeight - this._actualSize.Width) / 2;
                    break;
                case (ImGearOrientationModes.RightTop):
                    Rtrans.Angle = 90;
                    drawX = ((displayWidth - this._actualSize.Height) / 2) + this._actualSize.Height;
                    drawY = (displayHeight - this._actualSize.Width) / 2;
                    break;
                case (ImGearOrientationModes.RightBottom):
                    SMed.ScaleX = -SMed.ScaleX;
                    Rtrans.Angle = 90;
                    drawX = ((displayWidth - this._actualSize.Height) / 2) + this._actualSize.Height;
                    drawY = ((displayHeight - this._actualSize.Width) / 2) + this._actualSize.Width;
                    break;
                case (ImGearOrientationModes.LeftBottom):
                    Rtrans.Angle = -90;
                    drawX = (displayWidth - this._actualSize.Height) / 2;
                    drawY = ((displayHeight - this._actualSize.Width) / 2) + this._actualSize.Width;
                    break;
            }
            // Offsets are truncated to int before the display position is added, so 113.8 becomes
            // 113.
            this._topleft = new ImGearPoint(displayX + (int)drawX, displayY + (int)drawY);

            // The scale is added before the rotation, so the mirror is applied first and then the
            // turn.
            var tg = new TransformGroup();
            tg.Children.Add(SMed);
            tg.Children.Add(Rtrans);
            this._transform = tg;
        }

        private double _resolution;
        /// <summary>
        /// Scale factor from page to display
        /// </summary>
        public double Resolution
        {
            get
            {
                return this._resolution;
            }
        }

        private Size _actualSize;

        public Size ActualSize
        {
            get
            {
                return this._actualSize;
            }
        }

        private ImGearPoint _topleft;

        public ImGearPoint TopLeft
        {
            get
            {
                return this._topleft;
            }
        }

        private Transform _transform;
        public Transform Transform
        {
            get
            {
                return this._transform;
            }
        }
    }
}
