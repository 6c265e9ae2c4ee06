namespace ImageGear.Web.UI
{
    /// <summary>The thumbnail list's default colors and its trace message.</summary>
    internal static class ConstantsWeb
    {
        internal const string ControlDefaultBorderColor = "#808080";
        internal const string ControlDefaultBgColor = "#ffffff";
        internal const string ControlDefaultSelBgColor = "#c0c0ff";
        internal const string StartTagsWithUAMsg = "Thumbnail list requested by {0}";
    }
}
