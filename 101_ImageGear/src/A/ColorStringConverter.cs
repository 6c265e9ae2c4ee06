#region Using Directives
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using ImageGear.Formats.PDF;
using ImageGear.Processing;
using ImageGear.Core;
#endregion

namespace A {

  /// <summary>Provide colors</summary>
  /// Converts color specs to color strings, using the current colorspaces.
  internal sealed class ColorStringConverter {
    #region Public methods

    /// <summary>Constructs the class.</summary>
    public ColorStringConverter(XmlDocument document) {
      this.document = document;
    }

    #endregion

    /// <summary>Gets the color space to use for rgb colors.</summary>
    private ImGearPDEColorSpace RgbColorSpace {
      get { 
        // Peek throws InvalidOperationException on an empty stack, so PushColorSpaces must run
        // before any device color is converted.
        return colorSpaceStack.Peek().Rgb; 
      }
    }
    /// <summary>Gets the color space to use for cmyk colors.</summary>
    private ImGearPDEColorSpace CmykColorSpace {
      get { 
        return colorSpaceStack.Peek().Cmyk; 
      }
    }
    /// <summary>Gets the color space to use for gray colors.</summary>
    private ImGearPDEColorSpace GrayColorSpace {
      get { 
        return colorSpaceStack.Peek().Gray; 
      }
    }

    #region Public colorspace methods, mainly used by artwork

    /// <summary>Reads the current colorspace set.</summary>
    public void SetColorSpaces() {
      // Only peeks the stack, so it changes no state but still throws if nothing has been pushed.
      ColorSpaceSet colorSpaces = colorSpaceStack.Peek();
    }

    /// <summary>Gets a default colorspace of the content, or null if it is not usable.</summary>
    internal ImGearPDEColorSpace GetDefaultColorSpace(
        ImGearPDEContent content,
        string name) {
      // The returned space is owned by the caller: either disposed here when rejected, or held in
      // a ColorSpaceSet until PopColorSpaces disposes it.
      ImGearPDEColorSpace colorSpace = content.GetDefaultColorSpace(
        new ImGearPDFAtom(name));
      try {
        // A default space is kept only if its type is known, its name is not empty and it is not
        // the ICC-based name; any other result is disposed and replaced by null.
        if (colorSpace.Type != ImGearPDEType.UNKNOWN &&
            (colorSpace.Name.String != string.Empty) &&
            (colorSpace.Name.String != JRD.B(852)))
          {
            // ok
          }
          else {
            colorSpace.Dispose();
            colorSpace = null;
          }
      }
      catch (Exception ) {
        // Any failure while reading the type or name also yields null, so callers fall back to the
        // plain device formulas.
        colorSpace.Dispose();
        colorSpace = null;
      }
      return colorSpace;
    }

    /// <summary>Pushes the default colorspaces of the content.</summary>
    public void PushColorSpaces(ImGearPDEContent content) {
      ColorSpaceSet colorSpaces = new ColorSpaceSet();
      colorSpaces.Rgb = GetDefaultColorSpace(content, JRD.B(869));
      colorSpaces.Cmyk = GetDefaultColorSpace(content, JRD.B(890));
      colorSpaces.Gray = GetDefaultColorSpace(content, JRD.B(913));
      // Each push must be matched by one PopColorSpaces, which disposes the three spaces pushed
      // here.
      colorSpaceStack.Push(colorSpaces);
    }

    /// <summary>Removes a colorspace set from the stack.</summary>
    public void PopColorSpaces() {
      // Pop throws InvalidOperationException on an empty stack; the null checks cover defaults
      // GetDefaultColorSpace rejected.
      ColorSpaceSet colorSpaces = colorSpaceStack.Pop();
      if (colorSpaces.Rgb != null) {
        colorSpaces.Rgb.Dispose();
      }
      if (colorSpaces.Cmyk != null) {
        colorSpaces.Cmyk.Dispose();
      }
      if (colorSpaces.Gray != null) {
        colorSpaces.Gray.Dispose();
      }
    }


    /// <summary>Converts a color spec into a color string, using the current colorspaces.</summary>
    /// <param name="colorSpec">The color spec to convert.</param>
    /// <returns>The color as a string.</returns>
    public string ToColorString(ImGearPDEColorSpec colorSpec) {
      // The colorspec is in natural components
      int[] values = colorSpec.Value.Color;
      // Corresponding to the specification color space
      ImGearPDEColorSpace colorSpace = colorSpec.Space;
      return ToColorString(values, colorSpace);
    }

    /// <summary>Converts the color by the name of its colorspace.</summary>
    private string ToColorString(int[] values, ImGearPDEColorSpace colorSpace) {
      // Dispatch is by the color space name rather than by type; a name that matches none of the
      // branches gets a fixed fallback string.
      string name = colorSpace.Name.String;
      if (name == JRD.B(936)) {
        return GrayToString(values, colorSpace);
      }
      if (name == JRD.B(957)) {
        return RgbToString(values, colorSpace);
      }
      if (name == JRD.B(976)) {
        return CmykToString(values, colorSpace);
      }
      if (name == JRD.B(997)) {
        return CalGrayToString(values, colorSpace);
      }
      if (name == JRD.B(1012)) {
        return CalRgbToString(values, colorSpace);
      }
      if (name == JRD.B(1025)) {
        return LabToString(values, colorSpace);
      }
      if (name == JRD.B(852)) {
        return IccBasedToString(values, colorSpace);
      }
      if (name == JRD.B(1032)) {
        // This color space family gets one constant result and its values are not read.
        return JRD.B(1098);
      }
      if (name == JRD.B(1047)) {
        return IndexedToString(values, colorSpace);
      }
      if (name == JRD.B(1062)) {
        return SeparationToString(values, colorSpace);
      }
      if (name == JRD.B(1083)) {
        return DeviceNToString(values, colorSpace);
      }

      return JRD.B(1113);    
    }


    /// <summary>Converts a fixed DeviceGray color to a string using the gray colorspace.</summary>
    /// <param name="values">The color to convert</param>
    /// <param name="colorSpace">The DeviceGray colorspace to use as a basis.</param>
    /// <returns>A string containing the gray color.</returns>
    private string GrayToString(int[] values, ImGearPDEColorSpace colorSpace) {
      // A page default gray space, when present, replaces DeviceGray; GetDefaultColorSpace
      // rejected any default bearing the DeviceGray name, so this redirection does not loop back
      // here.
      if (GrayColorSpace != null) {
        return ToColorString(values, GrayColorSpace);
      }
      // Fixed to double, then scaled to 0-255 and truncated: 0.5 gives 127, not 128.
      int gray = (int)(ImGearPDF.FixedToDouble(values[0]) * 255); 
      return string.Format(JRD.B(1128), gray);
    }
  
    /// <summary>Converts a fixed DeviceRGB color to a string using the RGB colorspace.</summary>
    /// <param name="values">The color to convert</param>
    /// <param name="colorSpace">The DeviceRGB colorspace to use as a basis.</param>
    /// <returns>A string containing RGB colors.</returns>
    private string RgbToString(int[] values, ImGearPDEColorSpace colorSpace) {
      int channelCount = 3;
      if (RgbColorSpace != null) {
        return ToColorString(values, RgbColorSpace);
      }
      // The RGB-to-RGB result comes from converting RGB to CMYK with the RGB profile and then CMYK
      // back to RGB with no profile.
      if (ImGearColorProfileManager.RgbProfile != null) {
        // The key covers every value in the array, so spaces with different component counts never
        // share an entry.
        string key = MakeCacheKey(values);
        if (rgbCache.ContainsKey(key)) {
          return rgbCache[key];
        }
        ImGearPixel pixel = ToPixel(values, channelCount);
        ImGearColorProfile cmykProfile = ImGearColorProfileManager.CmykProfile;
        // The CMYK profile is cleared for the round trip and restored afterwards; an exception in
        // ConvertPixel would leave it cleared.
        ImGearColorProfileManager.CmykProfile = null;
        pixel = ConvertPixel(pixel, ImGearColorProfileManager.RgbProfile);
        pixel = ConvertPixel(pixel, null);
        ImGearColorProfileManager.CmykProfile = cmykProfile;
        string result = PixelToString(pixel);
        rgbCache[key] = result;
        return result;
      } else { 
        // Without a profile each channel is scaled and truncated, for example fixed 1.0 gives 255.
        return string.Format(JRD.B(1179),
                             (int)(ImGearPDF.FixedToDouble(values[0]) * 255),
                             (int)(ImGearPDF.FixedToDouble(values[1]) * 255),
                             (int)(ImGearPDF.FixedToDouble(values[2]) * 255));
      }
    } 


    /// <summary>Converts a fixed DeviceCMYK color to a string using the CMYK colorspace.</summary>
    /// <param name="values">The color to convert</param>
    /// <param name="colorSpace">The DeviceCMYK colorspace to use as a basis.</param>
    /// <returns>A string containing RGB colors.</returns>
    private string CmykToString(int[] values, ImGearPDEColorSpace colorSpace) {
      int channelCount = 4;
      // The default CMYK space, when present, takes precedence over the profile and the formula
      // below.
      if (CmykColorSpace != null) {
        return ToColorString(values, CmykColorSpace);
      }
      // The CMYK result is cached per component set, so a later change to the CMYK profile is not
      // reflected for colors already converted.
      if (ImGearColorProfileManager.CmykProfile != null) {
        string key = MakeCacheKey(values);
        if (cmykCache.ContainsKey(key)) {
          return cmykCache[key];
        }
        ImGearPixel pixel = ToPixel(values, channelCount);
        pixel = ConvertPixel(pixel, ImGearColorProfileManager.CmykProfile);
        string result = PixelToString(pixel);
        cmykCache[key] = result;
        return result;
      } else {
        int red, green, blue; 
        double cyan = ImGearPDF.FixedToDouble(values[0]);
        double magenta = ImGearPDF.FixedToDouble(values[1]);
        double yellow = ImGearPDF.FixedToDouble(values[2]);
        double black = ImGearPDF.FixedToDouble(values[3]);
        // Naive conversion: cyan 0.2 with black 0.5 gives red (int)(255 * 0.8 * 0.5) = 102.
        red = (int)(255 * (1 - cyan) * (1 - black));
        green = (int)(255 * (1 - magenta) * (1 - black)); 
        blue = (int)(255 * (1 - yellow) * (1 - black)); 
        return string.Format(JRD.B(1179), red, green, blue);
      }
    }


    /// <summary>Creates a unique string containing each element of an int array.</summary>
    /// <param name="values">The array to stringify.</param>
    /// <returns>String made up of elements of the array.</returns>
    private string MakeCacheKey(int[] values) {
      StringBuilder builder = 
        new StringBuilder(32);
      for (int i = 0; i < values.Length; i++) {
        // AppendLine puts a newline after each value, so arrays such as {1, 23} and {12, 3} give
        // different keys.
        builder.AppendLine(values[i].ToString());
      }
      return builder.ToString();
    }


    /// <summary>Converts a fixed int color into a ImGearPixel.</summary>
    /// <param name="values">The color to convert</param>
    /// <param name="size">Size of the pixel.</param>
    /// <returns>The ImGearPixel that contains the color.</returns>
    private static ImGearPixel ToPixel(int[] values, int size) {
      // Only the first size values are read, so values must hold at least that many entries.
      ImGearPixel pixel = new ImGearPixel(size, 8); 
      for (int i = 0; i < size; i++) {
        pixel[i] = (int) (255 * ImGearPDF.FixedToDouble(values[i]));
      }
      return pixel;
    }


    /// <summary>Converts a RGB ImGearPixel to a color string.</summary>
    /// <param name="pixel">The pixel to convert</param>
    /// <returns>A string representing the pixel</returns>
    private static string PixelToString(ImGearPixel pixel) {
      // Reads channels 0 to 2, so the pixel must already be RGB.
      return string.Format(JRD.B(1179), pixel[0], pixel[1], pixel[2]);
    }


    /// <summary>Converts a pixel color to a colorspace</summary>
    /// <param name="pixel">The color to convert.</param>
    /// <param name="profile">A color profile to convert with.</param>
    /// <returns>A pixel of that color, with the correct space</returns>
    /// <remarks>If the pixel is CMYK, then this function returns RGB.  If the
    /// pixel is RGB, then this returns CMYK.</remarks>
    private static ImGearPixel ConvertPixel(ImGearPixel pixel, ImGearColorProfile profile) {
      ImGearColorSpace sourceSpace, targetSpace;
      int[] sourceDepths = null; 
      int[] targetDepths = null; 
      // Four channels are taken as CMYK and converted to RGB; any other count is taken as
      // 3-channel RGB and converted to CMYK.
      if (pixel.ChannelCount == 4) {
        sourceSpace = new 
          ImGearColorSpace(ImGearColorSpaceIDs.CMYK);
        sourceDepths = new int[4] {8, 8, 8, 8};
        targetSpace = new
          ImGearColorSpace(ImGearColorSpaceIDs.RGB);
        targetDepths = new int[3] {8, 8, 8};
      } else {
        sourceSpace = new
          ImGearColorSpace(ImGearColorSpaceIDs.RGB);
        sourceDepths = new int[3] {8, 8, 8};
        targetSpace = new
          ImGearColorSpace(ImGearColorSpaceIDs.CMYK);
        targetDepths = new int[4] {8, 8, 8, 8};
      }

      int channel;  
      int depth = 8;                              
      ImGearPixel result = new ImGearPixel(pixel.ChannelCount, 
                                       (depth + 7)& ~7);     
      for (channel = 0; channel < pixel.ChannelCount; channel++) result[channel] = pixel[channel];

      // The conversion runs on a single-pixel raster page so the library's profile-based raster
      // conversion can be applied to one color.
      ImGearRasterPage page = new 
        ImGearRasterPage(1, 1, sourceSpace, sourceDepths, true); 
      page.DIB.UpdatePixelFrom(0, 0, result); 
      // A null profile leaves the page without a profile, which the RGB round trip uses for its
      // second step.
      page.ColorProfile = profile;
      ImGearRasterProcessing.ConvertColorSpace(page, targetSpace, false);
      ImGearRasterProcessing.ChangeChannelDepths(page, targetDepths);
      result = page.DIB.GetPixelCopy(0, 0);
      pixel.F(result);
      return pixel;
    }


    /// <summary>Converts a DeviceN color to a string.</summary>
    private string DeviceNToString(int[] values, 
                        ImGearPDEColorSpace colorSpace) {
      // DeviceN is handled like Separation, through index 3 of the color space array and its
      // alternate space.
      return SeparationToString(values, colorSpace);  
    }


    /// <summary>Converts a color, through the tint transform of its colorspace, into a string.</summary>
    /// <param name="values">The colors to convert</param>
    /// <param name="colorSpace">The colorspace to use as a basis</param>
    /// <returns>Returns a string of the color.</returns>
    private string SeparationToString(int[] values, 
                        ImGearPDEColorSpace colorSpace) {
      string result = "";
      using (ImGearPDFBasArray array =             
        colorSpace.VK()) {
        // Index 3 of the Separation and DeviceN arrays holds the tint transform; a shorter array
        // cannot be converted here.
        using (ImGearPDFBasObj tintTransform = array.Get(3)) {
          float[] inputs = new float[colorSpace.ColorComponents];
          for (int i = 0; i < colorSpace.ColorComponents; i++) {
            inputs[i] = (float)ImGearPDF.FixedToDouble(values[i]);
          }
          // Run the values through the tint transform
          float[] outputs = MND.JD(tintTransform.C, inputs);
          using (ImGearPDEColorSpace alternateSpace = 
                 colorSpace.XK()) {
            using (ImGearPDEColorSpec colorSpec = 
                   new ImGearPDEColorSpec()) {
              // The tint outputs are converted again as a color in the alternate space, so nesting
              // recurses through ToColorString.
              colorSpec.Value.Color = ToFixedArray(outputs);
              colorSpec.Space = alternateSpace;
              result = ToColorString(colorSpec); 
            }
          }
        }
      }
      return result;
    }


    /// <summary>Validates an array and converts to fixed.</summary>
    /// <param name="floats">The array to convert.</param>
    /// <returns>Returns the array with NANs removed.</returns>
    private int[] ToFixedArray(float[] floats) {
      int[] values = null;
      if (floats != null) {
        //Count number of not NaN
        int count = 0;
        for (int i = 0; i < floats.GetLength(0); i++) {
          // Counts only the non-NaN entries; when every entry is NaN or the array is null, the
          // method returns null.
          if (!float.IsNaN(floats[i])) count++;
        }
        if (count > 0) {
          values = new int[count];
          // Copies the non-NaN entries in order, so NaN values are kept out wherever they sit.
          int j = 0;
          for (int i = 0; i < floats.GetLength(0); i++) {
            if (!float.IsNaN(floats[i])) values[j++] = ImGearPDF.DoubleToFixed(floats[i]);
          }
        }
      }
      return values;
    }


    /// <summary>Looks up an indexed color and converts it by the base colorspace.</summary>
    private string IndexedToString(int[] values, ImGearPDEColorSpace colorSpace) {
      byte[] table = colorSpace.GetCTable();
      int[] baseValues = new int[colorSpace.BaseColorComponents];
      for (int i = 0; i < colorSpace.BaseColorComponents; i++) {
        // values[0] is the palette index; with three base components, index 2 reads table bytes 6
        // to 8.
        baseValues[i] = ImGearPDF.DoubleToFixed(table[colorSpace.BaseColorComponents * values[0] + i] / 255.0);
      }
      string baseName = colorSpace.BaseName.String;
      if (baseName == JRD.B(936)) {
        // The table bytes are scaled to fixed values, with the indexed space itself as the color
        // space argument.
        return GrayToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(957)) {
        return RgbToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(976)) {
        return CmykToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(997)) {
        return CalGrayToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(1012)) {
        return CalRgbToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(1025)) {
        return LabToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(852)) {
        return IccBasedToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(1062)) {
        return SeparationToString(baseValues, colorSpace);
      }
      if (baseName == JRD.B(1083)) {
        return DeviceNToString(baseValues, colorSpace);
      }

      // Any base name not listed gets a separate fallback string.
      return JRD.B(1230);
    }

    /// <summary>Converts an ICC-based color by its number of components.</summary>
    private string IccBasedToString(int[] values, ImGearPDEColorSpace colorSpace) {
      // ICC-based colors are routed by component count to the device handlers, which apply the
      // page defaults and profiles.
      switch (colorSpace.ColorComponents) {
        case 1:
          return GrayToString(values, colorSpace);

        case 3:
          return RgbToString(values, colorSpace);

        case 4: 
          return CmykToString(values, colorSpace);
      }
      // Any other component count is treated as gray and only the first value is read.
      return GrayToString(values, colorSpace);
    }

    /// <summary>Converts a CIE XYZ color to 0-255 RGB.</summary>
    private double[] XyzToRgb(double x, double y, double z) {
      double[] rgb = new double[3]; 
      // Results are rounded but not clamped, so they can fall outside 0 to 255 for out-of-gamut
      // colors.
      rgb[0] = System.Math.Round(255 * (3.063 * x - 1.393 * y - 0.476 * z));
      rgb[1] = System.Math.Round(255 * (-0.969 * x + 1.876 * y + 0.042 * z));
      rgb[2] = System.Math.Round(255 * (0.068 * x - 0.229 * y + 1.069 * z));
      return rgb; 
    }

    /// <summary>Converts a fixed CIE L*a*b* color to an RGB string.</summary>
    private string LabToString(int[] values, ImGearPDEColorSpace colorSpace) {
      CieColorSpaceParameters parameters = new CieColorSpaceParameters(colorSpace);
      double lightness = ImGearPDF.FixedToDouble(values[0]);
      double a = ImGearPDF.FixedToDouble(values[1]);
      double b = ImGearPDF.FixedToDouble(values[2]);
        
      double fx, fy, fz;
      double x, y, z;
      // Standard L*a*b* inverse: L* 100 with a* and b* 0 gives fx = fy = fz = 1, so XYZ equals the
      // white point.
      fx = fy = fz = (lightness + 16) / 116;
      fx += a / 500;
      fz -= b / 200; 
      x = parameters.WhitePoint[0] * LabInverse(fx);
      y = parameters.WhitePoint[1] * LabInverse(fy); 
      z = parameters.WhitePoint[2] * LabInverse(fz);
      double[] rgb = XyzToRgb(x, y, z);
      return string.Format(JRD.B(1245), (int)rgb[0], (int)rgb[1], (int)rgb[2]);
    }

    /// <summary>The inverse of the L*a*b* companding function.</summary>
    private double LabInverse(double value) {
      // 6/29 is the break between the cubic part and the linear part near black.
      if (value >= 6.0/29) return (double)(value * value * value); 
      else return (value - 4.0/29) * 108.0/841;
    }

    /// <summary>Converts a fixed CalRGB color to an sRGB string.</summary>
    private string CalRgbToString(int[] values, ImGearPDEColorSpace colorSpace) {
      CieColorSpaceParameters parameters = new CieColorSpaceParameters(colorSpace);
      double red = ImGearPDF.FixedToDouble(values[0]);
      double green = ImGearPDF.FixedToDouble(values[1]);
      double blue = ImGearPDF.FixedToDouble(values[2]);
      // Each channel is raised to its own gamma from the color space dictionary, 1.0 when no gamma
      // array was given.
      red = System.Math.Pow(red, parameters.Gamma[0]);
      green = System.Math.Pow(green, parameters.Gamma[1]);
      blue = System.Math.Pow(blue, parameters.Gamma[2]);
      // Matrix is read column by column: entries 0, 3 and 6 weight red, green and blue into X.
      double x = parameters.Matrix[0] * red + 
                  parameters.Matrix[3] * green + 
                  parameters.Matrix[6] * blue; 
      double y = parameters.Matrix[1] * red + 
                  parameters.Matrix[4] * green + 
                  parameters.Matrix[7] * blue; 
      double z = parameters.Matrix[2] * red + 
                  parameters.Matrix[5] * green + 
                  parameters.Matrix[8] * blue; 

      // adapt the white point to D65
      double l = 0.40024 * x + 0.7076 * y - 0.08081 * z; 
      double m = -0.2263 * x + 1.16532 * y + 0.0457 * z;
      double s = 0.0 * x + 0.0 * y + 0.91822 * z;
      l *= 0.95047 / parameters.WhitePoint[0];
      m *= 1.0 / parameters.WhitePoint[1];
      s *= 1.08883 / parameters.WhitePoint[2];
      x = 1.8599364 * l - 1.1293816 * m + 0.2198974 * s;
      y = 0.3611914 * l + 0.6388125 * m - 0.0000064 * s;
      z = 0.0 * l + 0.0 * m + 1.0890636 * s;
      // XYZ to sRGB
      double linearRed = 3.2406 * x - 1.5372 * y - 0.4986 * z; 
      double linearGreen = -0.9689 * x + 1.8758 * y + 0.0415 * z;
      double linearBlue = 0.0557 * x - 0.2040 * y + 1.0570 * z;
      double correctedRed = GammaCorrect(linearRed);
      double correctedGreen = GammaCorrect(linearGreen);
      double correctedBlue = GammaCorrect(linearBlue);
      double[] rgb = new double[3];
      rgb[0] = correctedRed * 255; 
      rgb[1] = correctedGreen * 255; 
      rgb[2] = correctedBlue * 255;
      return string.Format(JRD.B(1179), (int)rgb[0], (int)rgb[1], (int)rgb[2]);
    } 

    /// <summary>Converts a color from linear to gamma corrected by 2.4.</summary> 
    private double GammaCorrect(double linear) {
      double corrected = linear; 
      if (corrected <= 0.0031308) 
        corrected *= 12.92; 
      else 
        corrected = (float)(1.055 * System.Math.Pow(corrected, 1/2.4) - 0.055);
      // Results are clamped to 0 to 1, so out-of-gamut channels end at 0 or 255.
      if (corrected > 1) corrected = 1;
      if (corrected < 0) corrected = 0;
      return corrected;
    }

    /// <summary>Converts a PDF CalGray color to RGB.</summary>
    private string CalGrayToString(int[] values, 
                        ImGearPDEColorSpace colorSpace) 
    {
      CieColorSpaceParameters parameters = new CieColorSpaceParameters(colorSpace);
      double gray = ImGearPDF.FixedToDouble(values[0]);
      double gamma = parameters.GammaGray;
      // CalGray's single gamma is used; a gamma array in the dictionary only sets the
      // three-channel Gamma and leaves GammaGray at 1.0.
      gray = System.Math.Pow(gray, gamma);
      double x = parameters.WhitePoint[0] * gray;
      double y = parameters.WhitePoint[1] * gray;
      double z = parameters.WhitePoint[2] * gray;
      double[] rgb = XyzToRgb(x, y, z);
      return string.Format(JRD.B(1179), (int)rgb[0], (int)rgb[1], (int)rgb[2]);
    }

    /// <summary>Represents colorspace information.</summary>
    internal class ColorSpaceSet {
      #region Internal properties

      /// <summary>Gets or sets the rgb colorspace.</summary>
      /// <value>The RGB colorspace</value>
      internal ImGearPDEColorSpace Rgb {
        get { return rgb; }
        set { rgb = value; }
      }


      /// <summary>Gets or sets the cmyk colorspace.</summary>
      /// <value>The cmyk colorspace</value>
      internal ImGearPDEColorSpace Cmyk {
        get { return cmyk; }
        set { cmyk = value; }
      }


      /// <summary>Gets or sets the gray colorspace.</summary>
      /// <value>The gray colorspace</value>
      internal ImGearPDEColorSpace Gray {
        get { return gray; }
        set { gray = value; }
      }
      #endregion

      #region private
      private ImGearPDEColorSpace rgb;
      private ImGearPDEColorSpace cmyk;
      private ImGearPDEColorSpace gray;
      #endregion
    }


    /// <summary>Holds the parameters of a CIE-based colorspace.</summary>
    internal class CieColorSpaceParameters {
      #region Public Methods

      /// <summary>Constructor</summary> 
      public CieColorSpaceParameters(ImGearPDEColorSpace colorSpace) {
        gammaGray = 1.0;
        // Defaults are identity gamma, zero black point, a D65-like white point and an identity
        // matrix, so missing entries leave the color unchanged.
        gamma = new double[3];
        gamma[0] = gamma[1] = gamma[2] = 1.0;
        blackPoint = new double[3];
        whitePoint = new double[3];
        blackPoint[0] = blackPoint[1] = blackPoint[2] = 0.0;
        range = new double[4];
        range[0] = range[2] = -100; range[1] = range[3] = 100;
        whitePoint[0] = 0.9505; whitePoint[1] = 1.0; whitePoint[2] = 1.089;
        matrix = new double[9];
        for (int i = 0; i < 9; i++) matrix[i] = 0;
        matrix[0] = matrix[4] = matrix[8] = 1;
        using (ImGearPDFBasArray array = 
               colorSpace.VK()) {
          // Index 1 of a CIE-based color space array holds its parameter dictionary; without it
          // every default stays.
          if (array.Length >= 2) {
            using (ImGearPDFBasObj entry = array.Get(1)) {
              if (entry.Type == ImGearPDFBasicType.DICTIONARY) {
                ImGearPDFBasDict dict = 
                  (ImGearPDFBasDict) entry;
                double[] numbers = null;
                numbers = GetNumbers(dict, 3, new ImGearPDFAtom(JRD.B(1284))); 
                if (numbers != null) WhitePoint = numbers;
                numbers = GetNumbers(dict, 3, new ImGearPDFAtom(JRD.B(1305)));
                if (numbers != null) BlackPoint = numbers;
                ImGearPDFAtom gammaKey = 
                  new ImGearPDFAtom(JRD.B(1326));
                if (dict.Known(gammaKey)) {
                  using (ImGearPDFBasObj gammaObj = 
                         dict.Get(gammaKey)) {
                    // A single number is taken as the CalGray gamma and an array as the three
                    // CalRGB gammas.
                    if (gammaObj.Type == ImGearPDFBasicType.FIXED) {
                      ImGearPDFBasFixed gammaValue =  
                        (ImGearPDFBasFixed) gammaObj;
                      GammaGray = ImGearPDF.FixedToDouble(gammaValue.Value);
                    } else if (gammaObj is ImGearPDFBasInt) {
                      GammaGray = ((ImGearPDFBasInt) gammaObj).Value;
                    } else {
                      numbers = GetNumbers(dict, 3, gammaKey); 
                      if (numbers != null) Gamma = numbers;
                    }
                  }
                }
                ImGearPDFAtom matrixKey = 
                  new ImGearPDFAtom(JRD.B(1337));
                numbers = GetNumbers(dict, 9, matrixKey); 
                if (numbers != null) Matrix = numbers;
                ImGearPDFAtom rangeKey = 
                  new ImGearPDFAtom(JRD.B(1350));
                numbers = GetNumbers(dict, 4, rangeKey);
                if (numbers != null) Range = numbers;
              }
            }
          }
        }
      }
      #endregion

      #region Public Properties

      /// <summary>Get/Set GammaGray</summary>
      public double GammaGray {
        get { return this.gammaGray; }
        set { this.gammaGray = value; }
      }


      /// <summary>Set/Get Gamma</summary>
      public double[] Gamma {
        get { return this.gamma; }
        set { this.gamma = value; }
      }


      /// <summary>Set/Get BlackPoint</summary>
      public double[] BlackPoint {
        get { return this.blackPoint; }
        set { this.blackPoint = value; }
      }


      /// <summary>Set/Get WhitePoint</summary>
      public double[] WhitePoint {
        get { return this.whitePoint; }
        set { this.whitePoint = value; }
      }


      /// <summary>Set/Get Matrix</summary>
      public double[] Matrix {
        get { return this.matrix; }
        set { this.matrix = value; }
      }


      /// <summary>Set or Get Range</summary>
      public double[] Range {
        get { return this.range; }
        set { this.range = value; }
      }
      #endregion

      #region Private Methods

      private double[] GetNumbers(ImGearPDFBasDict dict, 
                           int count,
                           ImGearPDFAtom key) 
      {
        double[] result = null;
        if (dict.Known(key)) {
          using (ImGearPDFBasObj entry = dict.Get(key)) {
            if (entry.Type == ImGearPDFBasicType.ARRAY) {
              ImGearPDFBasArray array = 
                (ImGearPDFBasArray) entry;
              // An array of any other length is ignored, and the caller keeps its default.
              if (array.Length == count) {
                result = new double[count];
                for (int i = 0; i < count; i++) {
                  double number = 0.0;
                  using (ImGearPDFBasObj item = 
                         array.Get((uint)i)) {
                    if (item is ImGearPDFBasFixed) {
                      ImGearPDFBasFixed fixedItem =   
                        (ImGearPDFBasFixed) item;
                      number = ImGearPDF.FixedToDouble(
                        fixedItem.Value);
                    } else {
                      // Entries that are not fixed are cast to int; any other entry type makes the
                      // cast throw.
                      ImGearPDFBasInt intItem =  
                        (ImGearPDFBasInt) item;
                      number = intItem.Value;
                    }
                  }
                  result[i] = number;
                }
              }
            }
          }
        }
        return result;
      }
      #endregion


      #region private
      private double gammaGray;
      private double[] gamma; 
      private double[] blackPoint; 
      private double[] whitePoint; 
      private double[] matrix; 
      private double[] range;
      #endregion
    }
    #endregion 

    #region private

    private XmlDocument document;
    private Dictionary<string, string> cmykCache = 
      new Dictionary<string, string>();
    private Dictionary<string, string> rgbCache = 
      new Dictionary<string, string>(); 
    private Stack<ColorSpaceSet> colorSpaceStack = 
      new Stack<ColorSpaceSet>();
    #endregion
  }
}
