/*
 * Builds a shape document from a spreadsheet connection shape. JE wraps the element together with
 * the base state, runs Parse and returns QE. Parse copies a non-empty name into QE.XE, then passes
 * the shape style to BF and the shape properties to CF, in that order, and calls GF.
 */
namespace A
{
    /// <summary>
    /// Represents a DrawingML connection shape structure in memory.
    /// </summary>
    internal class KID : KSC
    {
        private DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape connectionShape;

        private KID(DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape A, GXC B, OIE C, IHD D, OTD E) : base(B, C, D, E)
        {
            connectionShape = A;
        }

        public static ESC JE(DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape A, GXC B, OIE C, IHD D, OTD E)
        {
            KID a = new KID(A, B, C, D, E);
            a.Parse();
            return a.QE;
        }

        private void Parse()
        {
            // Each property level is null-checked, so a shape without a name leaves QE.XE
            // unchanged.
            if (connectionShape.NonVisualConnectionShapeProperties != null)
            {
                if (connectionShape.NonVisualConnectionShapeProperties.NonVisualDrawingProperties != null)
                {
                    string str = connectionShape.NonVisualConnectionShapeProperties.NonVisualDrawingProperties.Name;
                    if (!string.IsNullOrEmpty(str))
                    {
                        QE.XE = str;
                    }
                }
            }

            BF(connectionShape.ShapeStyle);
            CF(connectionShape.ShapeProperties);
            SKD geometry = GF();
        }
    }
}
