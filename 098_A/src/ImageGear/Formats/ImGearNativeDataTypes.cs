namespace ImageGear.Formats
{
    /// <summary>The type of the data a metadata leaf holds, numbered as TIFF field types.</summary>
    public enum ImGearNativeDataTypes
    {
        UNDEFINED_TYPE = 0,
        BYTE = 1,
        ASCII = 2,
        SHORT = 3,
        LONG = 4,
        RATIONAL = 5,
        SBYTE = 6,
        UNDEFINED = 7,
        SSHORT = 8,
        SLONG = 9,
        SRATIONAL = 10,
        FLOAT = 11,
        DOUBLE = 12,
        STRING = 13,
    }
}
