/*
 * Static conversions between OpenXML drawing units and WPF values: scaling EMUs, angles and
 * percentages, parsing invariant-culture numbers, colors and language tags, computing gradient
 * endpoints for an angle, turning WPF font and flow settings into CSS-style keywords, and color
 * math. RGBToHSL and HSLToRGB work as a pair through a hue, saturation and lightness triple stored
 * on a 0 to 255 scale. ComponentProcessingRGB and ComponentProcessingRGBInv move between encoded
 * and linear light, and the bright and dark helpers wrap a scale between them. No method keeps
 * mutable state, so they can be called in any order.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using A;

namespace Drarivan.ImagXpressSDK
{
	internal static class TSC
	{
		/// <summary>
		/// 96 device-independent pixels per inch over 72 points per inch, about 1.333, converts
		/// points to WPF units.
		/// </summary>
		private static double k_fLeftRightRatio = 96.0 / 72.0;

		public static double LeftRightRatio
		{
			get { return (k_fLeftRightRatio); }
		}

		public static double EmuToDIPs(long value)
		{
			// 12700 EMUs per point, then points to pixels: 914400 EMUs (one inch) gives 96.0.
			const Double scaleEMU = 96.0 / (72.0 * 12700.0);
			return value * scaleEMU;
		}

		public static double Deg(Int32 value)
		{
			const Double scale = 60000.0;
			// Angles arrive in 60000ths of a degree, so 5400000 gives 90.0.
			return value / scale;
		}

		public static double Pct(Int32 value)
		{
			// 100000 means 100 percent, so 50000 gives 0.5.
			const Double scale = 1.0 / 1000.0 / 100.0;
			return value * scale;
		}

		public static double Emu(Int32 value)
		{
			// Returns points, not pixels: 12700 gives 1.0.
			const Double scale = 12700.0;
			return value / scale;
		}

		public static double HalfPointsToDouble(String value)
		{
			// Sizes are stored in half-points, so "24" is 12 points, which becomes 16 DIPs;
			// non-numeric text throws from Convert.
			double fSize = Convert.ToDouble(value, CultureInfo.InvariantCulture) / 2.0;
			return (fSize * LeftRightRatio);
		}

		public static XmlLanguage LanguageFromString(String language)
		{
			try
			{
				var languageConverter = new XmlLanguageConverter();
				// A malformed or unsupported tag yields null instead of an exception.
				var langObject = languageConverter.ConvertFromInvariantString(language);
				return langObject as XmlLanguage;
			}
			catch (ArgumentException)
			{
				return null;
			}
			catch (NotSupportedException)
			{
				return null;
			}
		}

		public static double StringToDouble(string value)
		{
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		public static Int32 StringToInt(string value)
		{
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static void CalculationOfGradientVector(double rotationAngle, out double x1, out double y1, out double x2, 
			out double y2)
		{
			// Takes the two ends of a diameter of radius 0.5 at opposite angles and shifts them
			// into the unit box; angle 0 gives (0, 0.5) to (1, 0.5), and 90 gives (0.5, 0) to
			// (0.5, 1).
			var focalPoint = new Point(0, 0);

			double x1Data = 0.5 *
				Math.Cos((180.0 - rotationAngle) * System.Math.PI / 180.0) + focalPoint.X;
			double y1Data = 0.5 *
				Math.Sin((180.0 - rotationAngle) * System.Math.PI / 180.0) + focalPoint.Y;
			double x2Data = 0.5 *
				Math.Cos((360 - rotationAngle) * System.Math.PI / 180.0) + focalPoint.X;
			double y2Data = 0.5 *
				Math.Sin((360 - rotationAngle) * System.Math.PI / 180.0) + focalPoint.Y;

			x1 = Math.Round((x1Data + 0.5), 2);
			// Y is flipped because screen Y grows downward, and rounding to two places removes
			// tiny sine and cosine residues near zero.
			y1 = 1.0 - Math.Round((y1Data + 0.5), 2);
			x2 = Math.Round((x2Data + 0.5), 2);
			y2 = 1.0 - Math.Round((y2Data + 0.5), 2);
		}


		public static void CalculationOfGradientVector(double angle, double width, double height, out double x1, out double y1,
			out double x2, out double y2)
		{
			double angleDegree = angle * Math.PI / 180.0;

			// Projects the four corners of the width by height box onto the direction (cos, -sin);
			// the smallest and largest projections mark where the gradient must start and end to
			// cover the box.
			double[] xPoints = new double[4] { 0, width * Math.Cos(angleDegree), -height * Math.Sin(angleDegree), width * Math.Cos(angleDegree) - height * Math.Sin(angleDegree) };
			double minX = Math.Min(Math.Min(xPoints[0], xPoints[1]), Math.Min(xPoints[2], xPoints[3]));
			double maxX = Math.Max(Math.Max(xPoints[0], xPoints[1]), Math.Max(xPoints[2], xPoints[3]));

			// Places the extreme projections back on the direction line through the origin.
			x1 = minX * Math.Cos(angleDegree);
			y1 = minX * -Math.Sin(angleDegree);
			x2 = maxX * Math.Cos(angleDegree);
			y2 = maxX * -Math.Sin(angleDegree);

			//revers gradient
			y1 = height - y1;
			y2 = height - y2;

			// Divides by the box size to get relative coordinates; angle 0 with a 100 by 50 box
			// gives (0, 1) to (1, 1).
			x1 = x1 / width;
			y1 = y1 / height;
			x2 = x2 / width;
			y2 = y2 / height;
		}

		public static Color ColorFromString(string color)
		{
			if (String.IsNullOrEmpty(color))
			{
				// A null or empty string gives opaque black.
				return new Color { A = 255, R = 0, G = 0, B = 0 };
			}

			if (color.StartsWith("#", StringComparison.Ordinal))
			{
				// Strings that start with "#" go to the WPF ColorConverter; anything else is read
				// as bare hex with alpha forced to 255, so "FF8000" gives R 255, G 128, B 0, and
				// non-hex text throws.
				return (Color)ColorConverter.ConvertFromString(color);
			}

			uint c = Convert.ToUInt32(color, 16);
			return new Color { A = 255, R = (Byte)((c >> 16) & 0x0000FF), G = (Byte)((c >> 8) & 0x0000FF), B = (Byte)(c & 0x0000FF) };
		}

		public static String StringFromColor(Color color, bool isUpper)
		{
			if (isUpper)
			{
				// Writes uppercase two-digit hex and drops alpha.
				return String.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
			}

			String s = "#";
			s += color.R.ToString(WLD.B(10703), CultureInfo.InvariantCulture);
			s += color.G.ToString(WLD.B(10703), CultureInfo.InvariantCulture);
			s += color.B.ToString(WLD.B(10703), CultureInfo.InvariantCulture);
			return (s);
		}

		public static  string StringFromFontFamily(FontFamily fontFamily)
		{
			var str = String.Empty;

			// Splits the family list at commas and quotes each name without trimming, so "Arial,
			// Segoe UI" becomes "'Arial',' Segoe UI'".
			var family = fontFamily.Source.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			if (family.Length == 0) { return str; }

			for (var i = 0; i < family.Length; ++i)
			{
				str += "'" + family[i] + "'";
				if (i < family.Length - 1) { str += ","; }
			}
			return (str);
		}

		public static  string StringFromFontStretch(FontStretch fontStretch)
		{
			if (fontStretch == FontStretches.Normal) { return ("normal"); }
			if (fontStretch == FontStretches.Condensed) { return ("condensed"); }
			if (fontStretch == FontStretches.Expanded) { return ("expanded"); }
			if (fontStretch == FontStretches.ExtraCondensed) { return ("extra-condensed"); }
			if (fontStretch == FontStretches.ExtraExpanded) { return ("extra-expanded"); }
			if (fontStretch == FontStretches.Medium) { return ("medium"); }
			if (fontStretch == FontStretches.SemiCondensed) { return ("semi-condensed"); }
			if (fontStretch == FontStretches.SemiExpanded) { return ("semi-expanded"); }
			if (fontStretch == FontStretches.UltraCondensed) { return ("ultra-condensed"); }
			if (fontStretch == FontStretches.UltraExpanded) { return ("ultra-expanded"); }
			// Any stretch not listed above maps to "inherit", as do unmatched values in the style
			// and weight helpers below.
			return ("inherit");
		}

		public static  string StringFromFontStyle(FontStyle fontStyle)
		{
			if (fontStyle == FontStyles.Normal) { return ("normal"); }
			if (fontStyle == FontStyles.Italic) { return ("italic"); }
			if (fontStyle == FontStyles.Oblique) { return ("oblique"); }
			return ("inherit");
		}

		public static  string StringFromFontWeight(FontWeight fontWeight)
		{

			// Paired WPF names denote one weight, so both map to the same CSS value; 400 and 700
			// use the keywords normal and bold.
			if (fontWeight == FontWeights.Normal || fontWeight == FontWeights.Regular) { return ("normal"); }
			if (fontWeight == FontWeights.Bold) { return ("bold"); }

			if (fontWeight == FontWeights.ExtraBlack || fontWeight == FontWeights.UltraBlack) { return ("1000"); }
			if (fontWeight == FontWeights.Black || fontWeight == FontWeights.Heavy) { return ("900"); }
			if (fontWeight == FontWeights.ExtraBold || fontWeight == FontWeights.UltraBold) { return ("800"); }
			if (fontWeight == FontWeights.SemiBold || fontWeight == FontWeights.DemiBold) { return ("600"); }
			if (fontWeight == FontWeights.Medium) { return ("500"); }
			if (fontWeight == FontWeights.Light) { return ("300"); }
			if (fontWeight == FontWeights.ExtraLight || fontWeight == FontWeights.UltraLight) { return ("200"); }
			if (fontWeight == FontWeights.Thin) { return ("100"); }
			return ("inherit");
		}

		public static  string StringFromFontCapitals(FontCapitals fontCapitals)
		{
			// Only small caps has a counterpart here; every other capitals setting maps to normal.
			switch (fontCapitals)
			{
				case FontCapitals.SmallCaps:
					return ("small-caps");
				default:
					return ("normal");
			}
		}

		public static  string StringFromFlowDirection(FlowDirection flowDirection)
		{
			switch (flowDirection)
			{
				case FlowDirection.LeftToRight:
					return ("ltr");
				case FlowDirection.RightToLeft:
					return ("rtl");
				default:
					return ("inherit");
			}
		}

		//http://en.wikipedia.org/wiki/HSV_color_space
		#region HSV <---> RGB
		internal struct SSC
		{
			public  double H { get; set; }

			public  double S { get; set; }

			public  double V { get; set; }

			/// <summary>
			/// Normalize(true) scales H, S and V from 0..1 up to 0..255, and false divides them
			/// back.
			/// </summary>
			public  void Normalize(bool isFromDecToHex)
			{
				if (isFromDecToHex)
				{
					H *= 255;
					S *= 255;
					V *= 255;
					return;
				}
				H /= 255;
				S /= 255;
				V /= 255;
			}
		}

		//http://en.wikipedia.org/wiki/HSV_color_space
		public static SSC RGBToHSL(Color color)
		{
			double red = color.R /255.0;
			double green = color.G / 255.0;
			double blue = color.B /255.0;

            // Lightness is the mean of the largest and smallest channel, and saturation divides
            // their spread by a lightness-dependent sum; pure red (255, 0, 0) gives H 0, S 255 and
            // V 127.5.
            double max = Math.Max(red, Math.Max(green, blue));
            double min = Math.Min(red, Math.Min(green, blue));

			double hue, saturation;
			double luminance = hue = saturation = 0.0;
            luminance = (max + min) / 2;

            if (max != min)
            {
                double diff = max - min;
                saturation = luminance <= 0.5 ? diff / (max + min) : diff / (2.0 - max - min);

                if (red == max)
                    hue = (green - blue) / diff;
                else if (green == max)
                    hue = 2.0 + (blue - red) / diff;
                else if (blue == max)
                    hue = 4.0 + (red - green) / diff;
                hue *= 60;
                if (hue < 0.0) hue += 360;
            }
			// Hue in degrees becomes a fraction of a turn and is scaled to 0..255 like the others;
			// a gray leaves hue and saturation at 0.
			hue /= 360;
            return new SSC
            {
                H = Math.Max(0, Math.Min(hue * 255, 255)),
                S = Math.Max(0, Math.Min(saturation * 255, 255)),
                V = Math.Max(0, Math.Min(luminance * 255, 255))
            };
		}

		//http://en.wikipedia.org/wiki/HSV_color_space
		public static Color HSLToRGB(SSC color)
		{
			double red, green, blue;
			// Undoes the 0..255 scaling and turns hue back into degrees.
			double hue = color.H / 255 * 360;

			double saturation = color.S / 255;
			double luminance = color.V / 255;

			if (saturation == 0)
			{
				red = green = blue = luminance;
			}
			else
			{
				// temp2 and temp1 are the upper and lower channel levels, and each channel samples
				// the hue profile shifted by 120 degrees; H 0, S 255, V 127.5 gives temp2 1 and
				// temp1 0, and the result is red (255, 0, 0).
				double temp2 = luminance <= 0.5 ? luminance * (1.0 + saturation) : luminance + saturation - (luminance * saturation);
				double temp1 = 2.0 * luminance - temp2;

				red = HueHandler(temp1, temp2, hue + 120);
				green = HueHandler(temp1, temp2, hue);
				blue = HueHandler(temp1, temp2, hue - 120);
			}
            // The byte cast truncates, so 127.5 becomes 127.
            return new Color
            {
                A = 255,
                R = (byte)Math.Max(0, Math.Min(red * 255, 255)),
                G = (byte)Math.Max(0, Math.Min(green * 255, 255)),
                B = (byte)Math.Max(0, Math.Min(blue * 255, 255))
            };
		}
        #endregion

        //http://www.w3.org/TR/WCAG20/#relativeluminancedef
        //http://www.w3.org/TR/WCAG20/#relativeluminance
        public static double ComponentProcessingRGB(double value)
		{
			// Applies the sRGB transfer curve to get linear light, kept on the 0..255 scale; 128
			// gives about 55, and out-of-range input is clamped.
			var newValue = value / 255;

			if (newValue < 0.0) { newValue = 0.0; }
			else if (newValue <= 0.04045) { newValue /= 12.92; }
			else if (newValue <= 1) { newValue = Math.Pow((newValue + 0.055) / 1.055, 2.4); }
			else { newValue = 1.0; }
			return (newValue * 255);
		}

		//http://www.w3.org/TR/WCAG20/#relativeluminancedef
		//http://www.w3.org/TR/WCAG20/#relativeluminance
		public static double ComponentProcessingRGBInv(double value)
		{
			// Re-encodes linear light, so about 55 returns to about 128; inputs of 255 or more go
			// to the last branch and give 255.
			var newValue = value / 255;

			if (newValue < 0.0) { newValue = 0.0; }
			else if (newValue <= 0.0031308) { newValue *= 12.92; }
			else if (newValue < 1.0) { newValue = 1.055 * Math.Pow(newValue, (1 / 2.4)) - 0.055; }
			else { newValue = 1.0; }
			return (newValue * 255);
		}

		public static double RGBbrightSV(double value, double scale, bool isLinear)
		{
			var newValue = value;

			// With isLinear the scale is applied in linear light: 128 at scale 0.5 gives about 92,
			// against 64 without it; the result is clamped to 0..255.
			if (isLinear) { newValue = ComponentProcessingRGB(newValue); }
			newValue *= scale;
			if (isLinear) { newValue = ComponentProcessingRGBInv(newValue); }

			return (Math.Max(0.0, Math.Min(255.0, newValue)));
		}

		public static double RGBdarkSV(double value, double scale, bool isLinear)
		{
			var newValue = value;

			if (isLinear) { newValue = ComponentProcessingRGB(newValue); }
			// Multiplies by 1 plus scale, so a scale of -0.25 keeps 75 percent.
			newValue *= 1 + scale;
			if (isLinear) { newValue = ComponentProcessingRGBInv(newValue); }

			return (Math.Max(0.0, Math.Min(255.0, newValue)));
		}

		public static double Round(double value, double size, bool isCeiling)
		{
			// A zero step returns the value as is; otherwise Round(7.3, 2, false) gives 6, and
			// with isCeiling it gives 8.
			if (size == 0.0) { return (value); }
			return (
				isCeiling == false
					? Math.Floor(value / size) * size
					: Math.Ceiling(value / size) * size
			);
		}

		public static double MinMax(double min, double value, double max)
		{
			if (value < min) { return (min); }
			if (value > max) { return (max); }
			return (value);
		}

		private static double HueHandler(double a, double b, double hue)
		{
			// One wrap is enough for the range of -120 to 480 that HSLToRGB produces with its
			// 120-degree offsets.
			if (360 <= hue) { hue -= 360; }
			else if (0 > hue) { hue += 360; }

			// Piecewise profile: rises from a to b over 0 to 60 degrees, stays at b up to 180,
			// falls back to a by 240, and stays at a after that.
			if (hue < 60)
			{
				return a + (b - a) * hue / 60;
			}
			if (hue < 180)
			{
				return b;
			}
			if (hue < 240)
			{
				return a + (b - a) * (240 - hue) / 60;
			}
			return a;
		}
	}
}
