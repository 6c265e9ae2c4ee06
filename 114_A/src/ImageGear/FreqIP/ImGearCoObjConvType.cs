namespace ImageGear.FreqIP
{
    /// <summary>
    /// Type of conversion for the complex object.
    /// </summary>
    /// <seealso cref="ImGearFreqIPFunctions"/>
    /// <unmanaged group="Fourier_and_Discrete_Cosine_Transform_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='enum_ImGearCoObjConvType']/*"/>
    /// </unmanaged>
    public enum ImGearCoObjConvType
    {
        /// <summary>
        /// Returns the real part of the complex object.
        /// </summary>
        REAL = 0x0000,

        /// <summary>
        /// Returns the imaginary part of the complex object.
        /// </summary>
        IMAGINARY = 0x0001,

        /// <summary>
        /// Returns the magnitude of the vector.
        /// </summary>
        MAGNITUDE = 0x0002,

        /// <summary>
        /// Returns the phase of the vector.
        /// </summary>
        PHASE = 0x0003,

        /// <summary>
        /// Returns the log-mag of the vector.
        /// </summary>
        LOGMAG = 0x0004,

        /// <summary>
        /// Returns one plus the log-mag of the vector.
        /// </summary>
        LOGMAGP1 = 0x0005,

        /// <summary>
        /// Returns the magnitude-squared of the vector.
        /// </summary>
        MAGSQ = 0x0006,

        /// <summary>
        /// Returns the log-mag-squared of the vector.
        /// </summary>
        LOGMAGSQ = 0x0007,

        /// <summary>
        /// Returns one plus the log-mag-squared of the vector.
        /// </summary>
        LOGMAGSQP1 = 0x0008,
    }
}
