namespace A
{
    using System.Windows.Media.TextFormatting;
    using System.Xml;

    /// <summary>
    /// One text node of a text run (OZC): the element that holds the run's text, or one character
    /// of it once the run is split into characters. Made with its run, it joins the run's
    /// Content and takes the run's text; HE gives the text formatter its characters in the run's
    /// style.
    /// </summary>
    internal class BID : OPC, QPC
    {
        private readonly OZC owner;

        public BID(JSD element, OZC owner)
            : base(element)
        {
            this.owner = owner;
            if (owner != null)
            {
                if (owner.Text != null)
                {
                    BindingElement.InnerText = owner.Text;
                }

                owner.Content.Add(this);
            }
        }

        public TextRun HE(FKD context)
        {
            return new TextCharacters(BindingElement.InnerText, new QUC(owner != null ? owner.Style : null, context));
        }

        public override OPC XD(OIE document)
        {
            BID node = new BID(document.CreateElement(string.Empty, WLD.B(24343), WLD.B(1738)) as JSD, null);
            node.IF(this);
            node.BindingElement.InnerText = BindingElement.InnerText;
            return node;
        }

        /// <summary>
        /// The node is placed under the parent after the run's element.
        /// </summary>
        public override void AE(XmlNode parent, XmlNode sibling)
        {
            if (sibling != null && sibling.ParentNode == parent)
            {
                parent.InsertAfter(BindingElement, sibling);
            }
            else
            {
                parent.AppendChild(BindingElement);
            }
        }
    }
}
