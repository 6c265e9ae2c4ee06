namespace A
{
    /// <summary>
    /// Represents size information about a <see cref="UJD"/>.
    /// </summary>
    internal class VJD
    {
        /// <summary>
        /// The minimum width of the line.
        /// </summary>
        private double? minWidth;

        /// <summary>
        /// The maximum width of the line.
        /// </summary>
        private double? maxWidth;

        /// <summary>
        /// The minimum initial height. Used to ensure that line spacing does not appear
        /// unusually squished at the beginning of a <see cref="UJD"/>.
        /// </summary>
        private double? firstLineHeight;

        /// <summary>
        /// The minimum final height. Used to ensure that line spacing does not appear
        /// unusually squished at the end of a <see cref="UJD"/>.
        /// </summary>
        private double? lastLineHeight;

        /// <summary>
        /// The global min height. Used to ensure that line spacing does not appear
        /// unusually squished. Does not affect the first of last line of this
        /// <see cref="UJD"/>.
        /// </summary>
        private double? maxLineHeight;

        /// <summary>
        /// Initializes a new instance of the <see cref="VJD"/> class.
        /// </summary>
        public VJD()
        {
            // Null means no constraint is set. Each value is set individually by the layout code.
            MinWidth = null;
            MaxWidth = null;
            FirstLineHeight = null;
            LastLineHeight = null;
            MaxLineHeight = null;
        }

        /// <summary>
        /// Gets or sets the minimum width of the line.
        /// </summary>
        public double? MinWidth
        {
            get
            {
                return minWidth;
            }
            set
            {
                minWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of the line.
        /// </summary>
        public double? MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                maxWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum initial height. Used to ensure that line spacing does not appear
        /// unusually squished at the beginning of a <see cref="UJD"/>.
        /// </summary>
        public double? FirstLineHeight
        {
            get
            {
                return firstLineHeight;
            }
            set
            {
                firstLineHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum final height. Used to ensure that line spacing does not appear
        /// unusually squished at the end of a <see cref="UJD"/>.
        /// </summary>
        public double? LastLineHeight
        {
            get
            {
                return lastLineHeight;
            }
            set
            {
                lastLineHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the global min height. Used to ensure that line spacing does not appear
        /// unusually squished.
        /// </summary>
        public double? MaxLineHeight
        {
            get
            {
                return maxLineHeight;
            }
            set
            {
                maxLineHeight = value;
            }
        }
    }

}
