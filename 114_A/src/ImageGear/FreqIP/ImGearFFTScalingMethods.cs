namespace ImageGear.FreqIP
{
    /// <summary>
    /// Scaling methods to be used in the Fast Fourier Transform algorithm.
    /// </summary>
    /// <seealso cref="ImGearFreqIPRemoveNoise"/>
    /// <unmanaged group="Fourier_and_Discrete_Cosine_Transform_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='enum_ImGearFFTScalingMethods']/*"/>
    /// </unmanaged>
    public enum ImGearFFTScalingMethods
    {
        /// <summary>
        /// y = x
        /// </summary>
        UNITY,

        /// <summary>
        /// y = x / N
        /// </summary>
        N,

        /// <summary>
        /// y = x / sqrt( N ).
        /// </summary>
        SQRTN
    }
}
