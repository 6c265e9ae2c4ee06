namespace A
{
    using System.Windows.Media.TextFormatting;
    using System.Xml;

    /// <summary>
    /// One text node of a text run (OZC): the element that holds the run's text, or one character
    /// of it once the run is split into characters. Made with its run, it joins the run's
    /// Content, takes the run's text and is placed under the run's element; HE gives the text
    /// formatter its characters in the run's style.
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
                if (owner.BindingElement != null && BindingElement != null)
                {
                    owner.BindingElement.AppendChild(BindingElement);
                }
            }
        }

        public TextRun HE(ExcelCore context)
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
        /// A node already under its run stays there; one without a place goes last under the
        /// parent.
        /// </summary>
        public override void AE(XmlNode parent, XmlNode sibling)
        {
            if (BindingElement.ParentNode == null)
            {
                parent.AppendChild(BindingElement);
            }
        }
    }
}
