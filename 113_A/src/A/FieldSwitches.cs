namespace A
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// The switches of the simple fields NWC renders, read from the text after the field keyword:
    /// EB the file size's numeric picture (\#) and unit (\k or \m), DB the date and time picture
    /// (\@), FB the page number's general format (\*). A picture is quoted or one word; the groups
    /// take the names NWC reads them by. NWC calls this class GQC, which the chart map gives to an
    /// axis.
    /// </summary>
    internal static class FieldSwitches
    {
        public static readonly Regex EB = new Regex(@"(\\#\s*(?<" + WLD.B(2331) + @">""[^""]*""|[^\s\\]+))?\s*(?<" + WLD.B(2416) + @">\\[A-Za-z])?", RegexOptions.CultureInvariant);

        public static readonly Regex DB = new Regex(@"\\@\s*(?<" + WLD.B(2331) + @">""[^""]*""|[^\s\\]+)", RegexOptions.CultureInvariant);

        public static readonly Regex FB = new Regex(@"\\\*\s*(?<" + WLD.B(2473) + @">""[^""]*""|[^\s\\]+)", RegexOptions.CultureInvariant);
    }
}
