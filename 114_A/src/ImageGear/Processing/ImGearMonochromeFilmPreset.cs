namespace ImageGear.Processing
{
    /// <summary>
    /// Preset combinations for the image processing filter <see cref="ImGearProcessingFunctions.ConvertToMonochrome">ConvertToMonochrome</see>.
    /// </summary>
    /// <unmanaged group="Advanced_Processing_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='enum_ImGearMonochromeFilmPreset']/*"/>
    /// </unmanaged>
    public enum ImGearMonochromeFilmPreset
    {
        /// <summary>
        /// Agfa Pan APX film.
        /// </summary>
        AgfaPanAPX = 0,

        /// <summary>
        ///  Ilford Delta 3200 / 400 film.
        /// </summary>
        IIfordDelta,

        /// <summary>
        ///  Iiford FP4 film.
        /// </summary>
        IIfordFP4,

        /// <summary>
        /// Kodak Tri-X film.
        /// </summary>
        KodakTriX,

        /// <summary>
        /// Straight linear conversion.
        /// </summary>
        Linear,

        /// <summary>
        /// Generic silver halide black-and-white emulsion.
        /// </summary>
        SilverHalide
    }
}
