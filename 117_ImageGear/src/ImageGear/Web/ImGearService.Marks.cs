using System;
using System.Globalization;

using A;

namespace ImageGear.Web
{
    /// <summary>
    /// The colors, JSON key names and value conversions the marks read and write through the
    /// service. The keys are the text mark's data member names.
    /// </summary>
    public partial class ImGearService
    {
        internal const string ColorBlack = "#000000";
        internal const string ColorWhite = "#ffffff";
        internal const string ColorRed = "#ff0000";
        internal const string FontNameArial = "Arial";
        internal const string TRUE = "true";

        internal const string KEYOBJECTTYPE = "";
        internal const string KEYTEXTMARK = "ns";
        internal const string KEYPOINTX = "x";
        internal const string KEYPOINTY = "y";
        internal const string KEYBORDERVISIBLE = "lv";
        internal const string KEYFILLCOLOR = "fc";
        internal const string KEYFILLVISIBLE = "fv";
        internal const string KEYTEXTVALUE = "te";
        internal const string KEYHORIZONTALALIGNMENT = "tha";
        internal const string KEYVERTICALALIGNMENT = "tva";
        internal const string KEYTEXTCOLOR = "tc";
        internal const string KEYTEXTOPACITY = "to";
        internal const string KEYTEXTORIENTATION = "tor";
        internal const string KEYFONTNAME = "fn";
        internal const string KEYFONTSIZE = "fs";
        internal const string KEYFONTSTYLE = "fst";
        internal const string KEYCALLOUTCOLOR = "clc";
        internal const string KEYCALLOUTLINEVISIBLE = "clid";
        internal const string KEYCALLOUTLINESTYLE = "cls";
        internal const string KEYCALLOUTPOINT = "cp";
        internal const string KEYCALLOUTTYPE = "ct";
        internal const string KEYCALLOUTVISIBLE = "cv";
        internal const string KEYCALLOUTWIDTH = "clw";

        /// <summary>The color as lowercase #rrggbb.</summary>
        internal static string GetRGB(byte red, byte green, byte blue)
        {
            return JDF.P(red, green, blue);
        }

        /// <summary>The red, green and blue bytes of a #rrggbb color.</summary>
        internal static byte[] GetRGBfromString(string color)
        {
            return JDF.Q(color);
        }

        /// <summary>The number the text holds (invariant culture), or defaultValue.</summary>
        internal static float ConvertString(string text, float defaultValue = 0)
        {
            float value;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        internal static float GetFloat(string text)
        {
            return ConvertString(text);
        }

        internal static double ParseDouble(string text, double defaultValue)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        internal static double GetDouble(string text, double defaultValue = 0)
        {
            return ParseDouble(text, defaultValue);
        }

        /// <summary>The text escaped for a JSON string, without its quotes.</summary>
        internal static string ReplaceStringWithSpec(string text, ref int start)
        {
            string quoted = JDF.T(text, ref start);
            return quoted.Length < 2 ? quoted : quoted.Substring(1, quoted.Length - 2);
        }
    }
}
