using System;

namespace ImageGear.ART
{
    /// <summary>
    /// The names of mark properties that property change notifications carry.
    /// </summary>
    internal static class ImGearARTProperty
    {
        public const string UserData = "UserData";

        public const string X = "X";

        public const string Y = "Y";

        public const string Width = "Width";

        public const string Height = "Height";

        public const string Visible = "Visible";

        public const string OpacityFillColor = "Opacity";

        public const string IsHighlighter = "IsHighlighter";
    }
}
