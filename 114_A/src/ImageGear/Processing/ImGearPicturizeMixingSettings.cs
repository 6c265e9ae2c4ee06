namespace ImageGear.Processing
{
    /// <summary>
    /// Common mixing settings for both Generation and Rendering stage.
    /// </summary>
    /// <remarks>
    /// For more information, see <see cref="Picture"/>.
    /// </remarks>
    /// <unmanaged group="Advanced_Processing_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='struct_ImGearPicturizeMixingSettings']/*"/>
    /// </unmanaged>
    public struct ImGearPicturizeMixingSettings
    {
        /// <summary>
        /// A value of how much weight might be applied to the brightness of original pixels. 0.0 means it not used at all.
        /// </summary>
        public double AllowBrightnessChange;

        /// <summary>
        /// A value of how much weight might be applied to the color channels of original pixels. 0.0 means it not used at all.
        /// </summary>
        public double AllowColorChange;

        /// <summary>
        /// A value of how much weight might be applied to the color from original pixels for particular pixel in the result. 0.0 means it not used at all.
        /// </summary>
        public double AllowPixelsChange;
    }
}
