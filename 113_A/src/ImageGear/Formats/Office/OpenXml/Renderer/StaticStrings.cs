namespace ImageGear.Formats.Office.OpenXml.Renderer
{
    /// <summary>
    /// The tokens of the VML value syntax that the renderer's parsers look for: a hex colour, an
    /// rgb() colour, a percentage and a 16.16 fixed-point number.
    /// </summary>
    internal static class StaticStrings
    {
        public const string HashColor = "#";
        public const string RgbColor = "RGB";
        public const string Percent = "%";
        public const string Fixed = "f";
    }
}
