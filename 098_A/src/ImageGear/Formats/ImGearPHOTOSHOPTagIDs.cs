namespace ImageGear.Formats
{
    /// <summary>The Photoshop image resources in a Photoshop (8BIM) metadata tree, numbered as their resource IDs.</summary>
    public enum ImGearPHOTOSHOPTagIDs
    {
        DisplayInfo = 1007,
        IPTC = 1028,
        PhotoshopTAG = 1028,
    }
}
