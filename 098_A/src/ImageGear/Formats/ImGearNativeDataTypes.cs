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
        BOOL = 14,
        Int64 = 16,
        UnsignedInt64 = 17,
        NullTerminatedString = ASCII,
        UnsignedByte = BYTE,
        Byte = SBYTE,
        Char = UNDEFINED,
        UInt16 = SHORT,
        Int16 = SSHORT,
        UInt32 = LONG,
        Int32 = SLONG,
        Rational = RATIONAL,
        Single = FLOAT,
        Float = DOUBLE,
        StringSequence = STRING,
        Boolean = BOOL,
        Text = ASCII,
        NChar = ASCII,
        UInt64 = UnsignedInt64,
        Char8 = ASCII,
        U16 = SHORT,
        U32 = LONG,
        S16 = SSHORT,
        S32 = SLONG,
        Undefined = UNDEFINED,
        Unknown = UNDEFINED_TYPE,
    }

    /// <summary>Sizes of the native data types.</summary>
    internal static class ImGearNativeDataTypeHelper
    {
        /// <summary>The size in bytes of one value of the type.</summary>
        public static int GetValueSize(ImGearNativeDataTypes type)
        {
            switch (type)
            {
                case ImGearNativeDataTypes.SHORT:
                case ImGearNativeDataTypes.SSHORT:
                    return 2;
                case ImGearNativeDataTypes.LONG:
                case ImGearNativeDataTypes.SLONG:
                case ImGearNativeDataTypes.FLOAT:
                    return 4;
                case ImGearNativeDataTypes.RATIONAL:
                case ImGearNativeDataTypes.SRATIONAL:
                case ImGearNativeDataTypes.DOUBLE:
                    return 8;
                default:
                    return 1;
            }
        }
    }
}
