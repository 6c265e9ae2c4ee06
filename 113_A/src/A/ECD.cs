namespace A
{
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// A line break among a paragraph's inlines (a:br): one character that ends the line and draws
    /// nothing.
    /// </summary>
    internal class ECD : RPC
    {
        public ECD()
            : base(null)
        {
        }

        public override int GE
        {
            get
            {
                return 1;
            }
        }

        public override TextRun HE(ExcelCore context)
        {
            return new TextEndOfLine(1);
        }

        public override OPC XD(OIE document)
        {
            return new ECD();
        }
    }
}
