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

        // The names the typed metadata model (ImageGear.Formats.XMP) gives the same nodes: a
        // schema is a namespace node, its description the alias node that holds the properties.
        SCHEMA = NameSpace,
        NAMESPACE = NameSpaceDecl,
        NAMESPACE_PREFIX = NameSpacePrefix,
        NAMESPACE_URI = NameSpaceURI,
        DESCRIPTION = Alias,
        PROPERTY = Li,
        LI = Li,
        VALUE = Value,
        ALT = Alt,
        BAG = Bag,
        SEQ = Seq,
        STRUCTURE = Struct,
        LANG = 17,
        XMPDateTimeArray = Seq,
    }
}
