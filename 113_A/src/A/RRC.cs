namespace A
{
    /// <summary>
    /// The style of a numbering marker SRC (NumberingStyle under its twin's map, in no file),
    /// written from its callers: SRC names its members, in the order its level format reader
    /// first gives them. The page number field NWC calls four of them by the Word map's letters,
    /// which follow that order (P to S are the 16th to 19th members).
    /// </summary>
    internal enum RRC
    {
        None,
        Disc,
        Circle,
        Square,
        HollowSquare,
        Chicago,
        Decimal,
        DecimalFullWidth,
        DecimalFullWidth2,
        DecimalHalfWidth,
        DecimalEnclosedCircle,
        DecimalEnclosedFullstop,
        DecimalEnclosedParen,
        DecimalLeadingZero,
        Hex,
        LowerRoman,
        UpperRoman,
        LowerAlpha,
        UpperAlpha,
        RussianLower,
        RussianUpper,
        NumberInDash,
        P = LowerRoman,
        Q = UpperRoman,
        R = LowerAlpha,
        S = UpperAlpha,
    }
}
