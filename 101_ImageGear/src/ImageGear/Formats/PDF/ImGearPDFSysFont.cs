namespace ImageGear.Formats.PDF
{
    /// <summary>A font installed on the system, found by its attributes.</summary>
    public sealed class ImGearPDFSysFont
    {
        internal readonly ImGearPDEFontAttrs Attributes;

        private ImGearPDFSysFont(ImGearPDEFontAttrs attrs)
        {
            Attributes = attrs;
        }

        /// <summary>
        /// The system font of those attributes. The engine has no font programs: the base font
        /// of that name stands for it.
        /// </summary>
        public static ImGearPDFSysFont FindSysFont(ImGearPDEFontAttrs attrs, ImGearPDESysFontMatchFlags flags)
        {
            return new ImGearPDFSysFont(attrs);
        }
    }
}
