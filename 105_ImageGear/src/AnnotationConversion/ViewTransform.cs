using System;
using System.Drawing;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART.XML;

namespace AnnotationConversion
{
    /// <summary>
    /// Maps marks between page (image) and display coordinates: points, rectangles, lengths and
    /// fonts. PageCoordinateConverter maps through a page display, IdentityCoordinateConverter
    /// draws 1:1.
    /// </summary>
    internal interface ViewTransform
    {
        int GetPageResolution();

        float ScaleLength(float fontsize);

        float ScaleLength(float fontsize, float dpiX);

        Font ScaleFont(ImGearARTXMLfont ufi);

        Font ScaleFont(ImGearARTXMLfont ufi, float dpiX);

        void ConvertToPage(System.Array pt);

        void ConvertToDisplay(System.Array pt);

        Rectangle ToScreenRectangle(IImGearRectangle rc);

        Rectangle ToPageRectangle(IImGearRectangle rect);

        Point ToScreenPoint(IImGearPoint pt);

        ImGearPoint ToPagePoint(IImGearPoint pt);

        int ToPixelLength(int val);

        int ToPixelLengthBounds(int val);

        Size MeasureSize(IImGearSize size);

        Size MeasureSizeByRect(IImGearSize size);

        IImGearPoint Origin { get; set; }

        ImGearOrientationModes Orientation { get; }

        void ApplyTransform(ImGearPage page, IImGearScrollableView view, Graphics g, ImGearCoordConvModes mode, Array pt);
    }
}
