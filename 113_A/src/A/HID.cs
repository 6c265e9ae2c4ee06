using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace A
{
    /// <summary>
    /// Represents a DrawingML group shape structure in memory.
    /// </summary>
    internal class HID : KSC
    {
        private readonly GroupShape groupShape;
        private readonly OpenXmlCompositeElement anchorElement;
        /// <summary>
        /// This stays null unless the group carries a transform group, and children are then parsed
        /// with no group transform.
        /// </summary>
        private IHD groupTransform;

        private HID(GroupShape A, GXC B, OIE C, IHD D, OTD E) : base(B, C, D, E)
        {
            groupShape = A;
        }
        private HID(OpenXmlCompositeElement A, GXC B, OIE C, IHD D, OTD E) : base(B, C, D, E)
        {
            anchorElement = A;
        }

        /// <summary>
        /// Parses a GroupShape to its ShapeDocument representation.
        /// </summary>
        /// <param name="A">The GroupShape object.</param>
        /// <param name="B">The Worksheet object where the GroupShape belongs to.</param>
        /// <param name="C">The OpenXML document where the GroupShape belongs to.</param>
        /// <param name="D">The transformation applied on the containing group, if any.</param>
        /// <param name="E">The Bounds of the parent container, if any.</param>
        /// <returns>The ShapeDocument object corresponding to the parsed GroupShape.</returns>
        public static ESC JE(GroupShape A, GXC B, OIE C, IHD D, OTD E)
        {
            HID a = new HID(A, B, C, D, E);
            a.Parse(C);
            return a.QE;
        }

        /// <summary>
        /// Parses a AbsoluteAnchor to its ShapeDocument representation.
        /// </summary>
        /// <param name="A">The AbsoluteAnchor object.</param>
        /// <param name="B">The Worksheet object where the anchor belongs to.</param>
        /// <param name="C">The OpenXML document where the anchor belongs to.</param>
        /// <param name="D">The transformation applied on the containing group, if any.</param>
        /// <param name="E">The Bounds of the parent container, if any.</param>
        /// <returns>The ShapeDocument object corresponding to the parsed anchor.</returns>
        public static ESC JE(AbsoluteAnchor A, GXC B, OIE C, IHD D, OTD E)
        {
            HID a = new HID(A, B, C, D, E);
            a.Parse(C);
            return a.QE;
        }

        /// <summary>
        /// Parses a OneCellAnchor to its ShapeDocument representation.
        /// </summary>
        /// <param name="A">The OneCellAnchor object.</param>
        /// <param name="B">The Worksheet object where the anchor belongs to.</param>
        /// <param name="C">The OpenXML document where the anchor belongs to.</param>
        /// <param name="D">The transformation applied on the containing group, if any.</param>
        /// <param name="E">The Bounds of the parent container, if any.</param>
        /// <returns>The ShapeDocument object corresponding to the parsed anchor.</returns>
        public static ESC JE(OneCellAnchor A, GXC B, OIE C, IHD D, OTD E)
        {
            HID a = new HID(A, B, C, D, E);
            a.Parse(C);
            return a.QE;
        }

        /// <summary>
        /// Parses a TwoCellAnchor to its ShapeDocument representation.
        /// </summary>
        /// <param name="A">The TwoCellAnchor object.</param>
        /// <param name="B">The Worksheet object where the anchor belongs to.</param>
        /// <param name="C">The OpenXML document where the anchor belongs to.</param>
        /// <param name="D">The transformation applied on the containing group, if any.</param>
        /// <param name="E">The Bounds of the parent container, if any.</param>
        /// <returns>The ShapeDocument object corresponding to the parsed anchor.</returns>
        public static ESC JE(TwoCellAnchor A, GXC B, OIE C, IHD D, OTD E)
        {
            HID a = new HID(A, B, C, D, E);
            a.Parse(C);
            return a.QE;
        }

        private void Parse(OIE document)
        {
            OpenXmlCompositeElement openXmlCompositeElement;
            // Exactly one of groupShape and anchorElement is set, depending on which constructor
            // ran, and this test picks the element whose children are walked.
            if (groupShape != null)
            {
                openXmlCompositeElement = groupShape;
                if (groupShape.NonVisualGroupShapeProperties != null)
                {
                    if (groupShape.NonVisualGroupShapeProperties.NonVisualDrawingProperties != null)
                    {
                        string group_name = (string)groupShape.NonVisualGroupShapeProperties.NonVisualDrawingProperties.Name;
                        if (!string.IsNullOrEmpty(group_name))
                        {
                            QE.XE = group_name;
                        }
                    }
                }
                // Group properties are applied before the children are read, because they set
                // groupTransform and clear ShapeBounds, and every child below receives both.
                ApplyGroupShapeProperties(groupShape.GroupShapeProperties);
            }
            else
            {
                openXmlCompositeElement = anchorElement;
                // Anchors carry no drawing name, so a fixed name is given to them.
                QE.XE = WLD.B(30552);
            }

            foreach (OpenXmlElement elment in openXmlCompositeElement.Elements())
            {
                if (elment is DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape)
                {
                    DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape s1 = elment as DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape;
                    var shape = LSC.JE(s1, Worksheet, document, groupTransform, ShapeBounds);

                    // A parsed shape can carry a second element, which is added before the shape
                    // so that it comes first among the group's children.
                    if (shape.YE != null)
                    {
                        QE.QG(shape.YE);
                    }
                    QE.QG(shape.QE);
                }
                else if (elment is DocumentFormat.OpenXml.Drawing.Spreadsheet.GroupShape)
                {
                    DocumentFormat.OpenXml.Drawing.Spreadsheet.GroupShape gs = elment as DocumentFormat.OpenXml.Drawing.Spreadsheet.GroupShape;
                    // Nested groups recurse with this group's transform, so child coordinates
                    // compose level by level.
                    var s = JE(gs, Worksheet, document, groupTransform, ShapeBounds);
                    QE.QG(s);
                }
                else if (elment is DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape)
                {
                    var s1 = elment as DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape;
                    var shape = KID.JE(s1, Worksheet, document, groupTransform, ShapeBounds);
                    QE.QG(shape);
                }
                else if (elment is DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture)
                {
                    var s1 = elment as DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;
                    var shape = NBD.JE(s1, Worksheet, document, groupTransform, ShapeBounds);
                    QE.QG(shape);
                }
                else if (elment is DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame)
                {
                    var gFrame = elment as DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame;
                    var s1 = TXC.PG(gFrame, Worksheet, document, groupTransform, ShapeBounds);
                    // A graphic frame can produce nothing, and it is skipped in that case; child
                    // element types not listed here are ignored.
                    if (s1 != null)
                    {
                        QE.QG(s1);
                    }
                }
            }
        }

        private void ApplyGroupShapeProperties(GroupShapeProperties properties)
        {
            if (properties == null)
            {
                return;
            }

            DocumentFormat.OpenXml.Drawing.TransformGroup transformGroup = properties.TransformGroup;
            if (transformGroup != null)
            {
                groupTransform = IHD.H(transformGroup);
                HF(groupTransform.BoundingBox);
                EF(groupTransform);

                // Don't use any relatedShapeBound for child parsing, because the coordinates here are already in child coordinate system.
                ShapeBounds = null;

                // The group's own bounds are copied field by field from the transform's bounding
                // box, so the group occupies the area declared in its transform.
                QE.BoundingBox.F = groupTransform.BoundingBox.F;
                QE.BoundingBox.G = groupTransform.BoundingBox.G;
                QE.BoundingBox.H = groupTransform.BoundingBox.H;
                QE.BoundingBox.I = groupTransform.BoundingBox.I;             
            }
        }
    }
}    
