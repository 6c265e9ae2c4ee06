using System;

namespace ImageGear.Core
{
    /// <summary>
    /// Colour space identifiers. The low byte (ColorMask) selects the colour model; the bits above
    /// it add alpha, premultiplied alpha, extra channels and gamma to that model.
    /// </summary>
    [Flags]
    public enum ImGearColorSpaceIDs
    {
        NONE = 0,
        RGB = 1,
        B8G8R8 = RGB,
        Gy = 2,
        I = 3,
        Indexed = I,
        IHS = 4,
        HLS = 5,
        LAB = 6,
        YIQ = 7,
        CMY = 8,
        CMYK = 9,
        YCbCr = 10,
        YPcPr = YCbCr,
        YUV = 11,
        YCCK = 12,
        ColorMask = 0xFF,
        ImG_CS_ID = ColorMask,
        Alpha = 0x100,
        Premultiplied = 0x200,
        Ex = 0x400,
        Extra = 0x800,
        Gamma = 0x1000,
        WholePixelFlag = 0x2000,
        RGBA = RGB | Alpha,
        RGBPA = RGB | Alpha | Premultiplied,
        RGBAEx = RGBA | Ex,
        RGBPAEx = RGBPA | Ex,
        IP = Indexed,
        RGBAp = RGBPA,
        CMYKEx = CMYK | Ex,
        Palette = I,
        CIELab = LAB,
        Unassociated = Alpha,
        Associated = Alpha | Premultiplied,
        Unspecified = Extra,
        IG_IDEAL_RGBA = RGBA,
        IG_IDEAL_RGB_I = RGB,
    }
}
