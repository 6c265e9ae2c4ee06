namespace A
{
    /// <summary>
    /// The root svg element of a page document (OIE); the page size stands in its width, height
    /// and viewBox attributes.
    /// </summary>
    internal class UME : JSD
    {
        public UME(string prefix, string localName, string namespaceURI, OIE document)
            : base(prefix, localName, namespaceURI, document)
        {
        }
    }
}
