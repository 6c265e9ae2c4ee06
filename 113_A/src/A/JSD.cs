using System.Xml;

namespace A
{
    /// <summary>
    /// An element of the SVG document (OIE) that the pages are built in: a real XmlElement whose CQ
    /// links back to the engine object (KRC, OPC) that owns and updates it.
    /// </summary>
    internal class JSD : XmlElement
    {
        public JSD(string prefix, string localName, string namespaceURI, OIE document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        /// <summary>
        /// The engine object bound to this element; set by the object's constructor.
        /// </summary>
        public object CQ { get; set; }

        /// <summary>
        /// The SVG document the element belongs to.
        /// </summary>
        public OIE SP
        {
            get { return OwnerDocument as OIE; }
        }

        public OIE Document
        {
            get { return SP; }
        }
    }
}
