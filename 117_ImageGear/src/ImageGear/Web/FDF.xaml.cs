/*
 * A user control that, once its XAML is loaded, builds two pixel values and exposes them through
 * read-only properties, together with a fixed design size of 475 by 459.
 */
using System.Windows;
using System.Windows.Controls;

using ImageGear.Core;
using ImageGear.Formats;

namespace ImageGear.Web
{
    partial class FDF : UserControl
    {
        private ImGearPixel _transparentColor;
        private ImGearPixel _brightColor;

        #region constructor
        public FDF()
        {
            InitializeComponent();
            // Channels 0 to 2 are set on each pixel, 0, 0 and 255 here and 255 on all three below,
            // so each pixel must hold at least three channels.
            _transparentColor = new ImGearPixel(3, 8);
            _transparentColor[0] = 0;
            _transparentColor[1] = 0;
            _transparentColor[2] = 255;

            _brightColor = new ImGearPixel(3, 8);
            _brightColor[0] = 255;
            _brightColor[1] = 255;
            _brightColor[2] = 255;
        }
        #endregion

        #region public props ...
        public int DesignWidth
        {
            get
            {
                return 475;
            }
        }
        public int DesignHeight
        {
            get
            {
                return 459;
            }
        }

        public ImGearPixel TransparentColor
        {
            get
            {
                return _transparentColor;
            }
        }

        public ImGearPixel BrightColor
        {
            get
            {
                return _brightColor;
            }
        }
        #endregion


    }
}
