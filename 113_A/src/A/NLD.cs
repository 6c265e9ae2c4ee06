/*
 * Holds the text body layout of a shape or table cell: insets, vertical anchor, autofit font
 * scale, line space reduction, text orientation and rotation. An instance starts from fixed
 * defaults in the private constructor and is then filled by one of the LoadInstance overloads. In
 * those, each attribute present in the Open XML element overrides the current value, and an absent
 * one keeps it. Create is the entry point for shape body properties, and the copy constructor
 * duplicates another instance's values into the Insets object built by the default constructor.
 */
using Drawing = DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// Defines the body properties of a Shape.
    /// </summary>
    internal class NLD
    {
        /// <summary>
        /// Text insets (internal margin) for text box, table cell, etc.
        /// </summary>
        public Insets Inset { get; private set; }

        /// <summary>
        /// Anchor type
        /// </summary>
        public Drawing.TextAnchoringTypeValues Anchor { get; private set; }

        /// <summary>
        /// bool value
        /// </summary>
        public bool AnchorCenter { get; private set; }

        /// <summary>
        /// font scale
        /// </summary>
        public double FontScale { get; private set; }

        /// <summary>
        /// linespace reduction
        /// </summary>
        public double LineSpaceReduction { get; private set; }

        /// <summary>
        /// Text orientation type.
        /// </summary>
        public Drawing.TextVerticalValues TextOrientation { get; private set; }

        /// <summary>
        /// Gets the text rotation angle in degree.
        /// </summary>
        public double RotationAngle { get; set; }

        /// <summary>
        /// Constructor: copy constructor
        /// </summary>
        public NLD(NLD srcProperties)
            : this()
        {
            // A null source leaves the defaults set by the chained private constructor.
            if (srcProperties == null)
                return;

            // Sides are copied one by one into the Insets created by this(), so the copy and the
            // source never share an Insets object.
            this.Inset.Left = srcProperties.Inset.Left;
            this.Inset.Right = srcProperties.Inset.Right;
            this.Inset.Top = srcProperties.Inset.Top;
            this.Inset.Bottom = srcProperties.Inset.Bottom;

            this.Anchor = srcProperties.Anchor;
            this.AnchorCenter = srcProperties.AnchorCenter;
            this.FontScale = srcProperties.FontScale;
            this.LineSpaceReduction = srcProperties.LineSpaceReduction;
            this.TextOrientation = srcProperties.TextOrientation;
            this.RotationAngle = srcProperties.RotationAngle;
        }

        /// <summary>
        /// Constructor: default constructor
        /// </summary>
        private NLD()
        {
            // The left and right defaults are twice the top and bottom ones before conversion by
            // TSC.EmuToDIPs.
            this.Inset = new Insets();
            this.Inset.Left = TSC.EmuToDIPs(91440L);
            this.Inset.Right = TSC.EmuToDIPs(91440L);
            this.Inset.Top = TSC.EmuToDIPs(45720L);
            this.Inset.Bottom = TSC.EmuToDIPs(45720L);

            this.Anchor = Drawing.TextAnchoringTypeValues.Top;
            this.AnchorCenter = false;
            // FontScale is a percentage, so 100 means unscaled text.
            this.FontScale = 100;
            this.LineSpaceReduction = 0;
            this.TextOrientation = Drawing.TextVerticalValues.Horizontal;
            this.RotationAngle = 0;
        }

        /// <summary>
        /// Factory method with an Drawing.BodyProperties instance.
        /// </summary>
        public static NLD Create(Drawing.BodyProperties bodyProperties)
        {
            NLD bodyProps = new NLD();
            bodyProps.LoadInstance(bodyProperties);
            return bodyProps;
        }

        /// <summary>
        /// Loads the values from an instance of Drawing.BodyProperties.
        /// </summary>
        public void LoadInstance(Drawing.BodyProperties bodyProperties)
        {
            if (bodyProperties == null)
                return;

            this.Inset.Apply(bodyProperties);

            // The ?? keeps the current value when the attribute is absent, so repeated loads layer
            // values over earlier ones.
            this.Anchor = bodyProperties.Anchor ?? this.Anchor;
            this.AnchorCenter = bodyProperties.AnchorCenter ?? this.AnchorCenter;

            // Children are applied in document order, so a later autofit element overrides an
            // earlier one.
            foreach (var element in bodyProperties.Elements())
            {
                // Both of these autofit kinds reset scaling to 100 percent and no reduction.
                if (element is Drawing.NoAutoFit || element is Drawing.ShapeAutoFit)
                {
                    this.FontScale = 100;
                    this.LineSpaceReduction = 0;
                }
                else
                {
                    var normAutoFit = element as Drawing.NormalAutoFit;
                    if (normAutoFit != null)
                    {
                        // Attribute values are in thousandths of a percent, so a fontScale of
                        // 62500 becomes 62.5 and a lnSpcReduction of 20000 becomes 20.
                        this.FontScale = normAutoFit.FontScale != null ? normAutoFit.FontScale / 1000.0 : this.FontScale;
                        this.LineSpaceReduction = normAutoFit.LineSpaceReduction != null ? normAutoFit.LineSpaceReduction / 1000.0 : this.LineSpaceReduction;
                    }
                }
            }

            this.TextOrientation = bodyProperties.Vertical ?? this.TextOrientation;
            // The rotation is only replaced when present and is converted by TSC.Deg.
            if (bodyProperties.Rotation != null)
                this.RotationAngle = TSC.Deg(bodyProperties.Rotation);
        }

        /// <summary>
        /// Loads the values from an instance of Drawing.TableCellProperties.
        /// </summary>
        public void LoadInstance(Drawing.TableCellProperties cellProperties)
        {
            // Table cells carry no autofit or rotation, so FontScale, LineSpaceReduction and
            // RotationAngle keep their current values.
            if (cellProperties == null)
                return;

            this.Inset.Apply(cellProperties);

            this.Anchor = cellProperties.Anchor ?? this.Anchor;
            this.AnchorCenter = cellProperties.AnchorCenter ?? this.AnchorCenter;
            this.TextOrientation = cellProperties.Vertical ?? this.TextOrientation;
        }
    }
}
