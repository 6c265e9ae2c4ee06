namespace ImageGear.Formats
{
    /// <summary>The fields of the PNG chunks in a PNG metadata tree.</summary>
    public enum ImGearPNGTagIDs
    {
        XML = 1,
        Keyword = 2,
        Compresses = 3,
        Language = 4,
        Keyword2 = 5,
        XMPPacket = 6,
        gIFxIdentifier = 7,
        gIFxAuthenticationCode = 8,
    }
}
