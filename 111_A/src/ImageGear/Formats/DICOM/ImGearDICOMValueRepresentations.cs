namespace ImageGear.Formats.DICOM
{
    /// <summary>The DICOM value representations (VR) of data elements; None is an element with no representation given.</summary>
    public enum ImGearDICOMValueRepresentations
    {
        None = 0,
        ApplicationEntity = 1,
        AgeString = 2,
        AttributeTag = 3,
        CodeString = 4,
        Date = 5,
        DecimalString = 6,
        DateTime = 7,
        FloatingPointSingle = 8,
        FloatingPointDouble = 9,
        IntegerString = 10,
        LongString = 11,
        LongText = 12,
        OtherByteString = 13,
        OtherFloatString = 14,
        OtherWordString = 15,
        PersonName = 16,
        ShortString = 17,
        SignedLong = 18,
        SequenceOfItems = 19,
        SignedShort = 20,
        ShortText = 21,
        Time = 22,
        UniqueIdentifier = 23,
        UnsignedLong = 24,
        UnsignedShort = 25,
        UnlimitedText = 26,
        Unknown = 27
    }
}
