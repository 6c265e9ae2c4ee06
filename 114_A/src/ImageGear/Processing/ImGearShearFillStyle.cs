namespace ImageGear.Processing
{
    /// <summary>
    /// How the pixels that a shear uncovers at the end of a line are filled.
    /// </summary>
    public enum ImGearShearFillStyle
    {
        /// <summary>The original pixels stay there.</summary>
        NONE = 0,

        /// <summary>The pixels pushed out at the other end come back in.</summary>
        WRAP,

        /// <summary>The background pixel fills them.</summary>
        BACKGROUND,

        /// <summary>The line's first pixel is repeated into them.</summary>
        EXTEND
    }
}
