namespace ImageGear.FreqIP
{
    /// <summary>
    /// Types of frequency domain filters.
    /// </summary>    
    public enum ImGearFreqIPFilterBrands
    {
        /// <summary>
        /// The ideal perfect filter shape.
        /// </summary>
        IDEAL = 0, // must be zero
        /// <summary>
        /// The smooth filter shape.
        /// </summary>
        BUTTERWORTH,
        /// <summary>
        /// The bell shape filter.
        /// </summary>
        GAUSSIAN,
        /// <summary>
        /// Chebyshev Type I.
        /// </summary>
        CHEBYSHEV_I,
        /// <summary>
        /// Chebyshev Type II.
        /// </summary>
        CHEBYSHEV_II
    }
}
