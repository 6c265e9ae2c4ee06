/*
 * Wraps a spreadsheet drawing Shape. The static JE builds the wrapper and runs the whole load
 * sequence at once, so callers only ever receive a fully built shape.
 */
namespace A
{
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing.Spreadsheet;

    internal class LSC : KSC
    {
        private readonly global::DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape shape;

        private LSC(global::DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape shape, GXC worksheet, OIE owner, IHD parentGroup, OTD bounds)
            : base(worksheet, owner, parentGroup, bounds)
        {
            this.shape = shape;
        }

        /// <summary>
        /// The returned object is already loaded, and the private constructor prevents building one
        /// without loading.
        /// </summary>
        public static KSC JE(global::DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape shape, GXC worksheet, OIE owner, IHD parentGroup, OTD bounds)
        {
            LSC result = new LSC(shape, worksheet, owner, parentGroup, bounds);
            result.JE();
            return result;
        }

        /// <summary>
        /// The order is fixed. BF runs before CF so that CF's rectangle rule can drop a
        /// style-derived LineStyle. GF needs the transform and geometry that CF loaded, and FF lays
        /// text into the rectangle and bounds that GF returns.
        /// </summary>
        private void JE()
        {
            string name;
            if (shape.NonVisualShapeProperties != null)
            {
                if (shape.NonVisualShapeProperties.NonVisualDrawingProperties != null)
                {
                    name = shape.NonVisualShapeProperties.NonVisualDrawingProperties.Name;
                    // An empty or missing name leaves QE.XE untouched.
                    if (!string.IsNullOrEmpty(name))
                    {
                        QE.XE = name;
                    }
                }
            }

            BF(shape.ShapeStyle);
            CF(shape.ShapeProperties);
            OTD textBounds = null;
            SKD textRectangle = GF(out textBounds);
            FF(shape.TextBody, textRectangle, textBounds);
        }
    }
}
