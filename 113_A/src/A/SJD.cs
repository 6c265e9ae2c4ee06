namespace A
{
    using System.Diagnostics.CodeAnalysis;

    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// Represents line spacing applied to a paragraph.
    /// </summary>
    internal class SJD
    {
        /// <summary>
        /// The spacing value.
        /// </summary>
        private double spacingValue;

        /// <summary>
        /// The spacing type.
        /// </summary>
        private RJD spacingType;

        /// <summary>
        /// Initializes a new instance of the <see cref="SJD"/> class.
        /// </summary>
        public SJD()
        {
            // A new spacing starts at value 0 with type RJD.A until a caller sets both.
            Value = 0.0;
            SpacingType = RJD.A;
        }

        /// <summary>
        /// Gets or sets the spacing value.
        /// </summary>
        public double Value
        {
            get
            {
                return spacingValue;
            }
            set
            {
                spacingValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the spacing type.
        /// </summary>
        public RJD SpacingType
        {
            get
            {
                return spacingType;
            }
            set
            {
                spacingType = value;
            }
        }
    }

}
