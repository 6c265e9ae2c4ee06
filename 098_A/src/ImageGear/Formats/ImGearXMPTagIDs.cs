namespace ImageGear.Formats
{
    /// <summary>The tags of the nodes of an XMP metadata tree: namespaces, their declarations and properties, the RDF containers and their items.</summary>
    public enum ImGearXMPTagIDs
    {
        NameSpace = 1,
        NameSpaceDecl = 2,
        NameSpacePrefix = 3,
        NameSpaceURI = 4,
        Alias = 5,
        Li = 6,
        Value = 7,
        DefaultValue = 8,
        Alt = 9,
        Bag = 10,
        Seq = 11,
        Struct = 12,
        LangAlt = 13,
        ListItem = 14,
        AltItem = 15,
        AltItemLocation = 16,
    }
}
