namespace ImageGear.Formats.Office.OpenXml.Renderer
{
    /// <summary>
    /// The tokens of the VML value syntax that the renderer's parsers look for: a hex colour, an
    /// rgb() colour, a percentage and a 16.16 fixed-point number; and the transform list of an element.
    /// </summary>
    internal static class StaticStrings
    {
        public const string HashColor = "#";
        public const string RgbColor = "RGB";
        public const string Percent = "%";
        public const string Fixed = "f";

        /// <summary>
        /// The transform attribute and its function names as the layout elements (CQC) write them,
        /// so the transforms read back (AAD) are those written; the patterns are the syntax of an
        /// SVG transform list.
        /// </summary>
        public static readonly string Transform = WLD.B(850);
        public static readonly string Translate = WLD.B(894);
        public static readonly string Scale = WLD.B(913);
        public static readonly string Rotate = WLD.B(957);
        public static readonly string SkewX = WLD.B(1224);
        public static readonly string SkewY = WLD.B(1235);
        public static readonly string Matrix = WLD.B(1026);
        public const string TransformPattern = @"[^\s,()]+\s*\([^)]*\)";
        public const string TransformArgumentsStart = "(";
        public const string ArgumentSeparatorPattern = @"\s*,\s*|\s+";
        public const string ArgumentSeparator = ",";
    }
}
