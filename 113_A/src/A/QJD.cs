namespace A
{
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// Represents text contained in a <see cref="VHD"/>.
    /// </summary>
    internal class QJD : KRC, CWC
    {
        /// <summary>
        /// The <see cref="VHD"/> that contains this text.
        /// </summary>
        private VHD containingBody;

        /// <summary>
        /// Initializes a new instance of the <see cref="QJD"/> class.
        /// </summary>
        /// <param name="theme">
        /// A <see cref="JSD"/> that specifies formatting
        /// for this body.
        /// </param>
        /// <param name="body">
        /// A <see cref="VHD"/> that specifies the body that
        /// contains this text.
        /// </param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", 
            Justification = "By design overriden method cannot be called in the constructor.")]
        public QJD(JSD theme, VHD body)
            : base(theme)
        {
            // body must not be null. This is checked only in debug builds, and body is
            // dereferenced immediately afterwards.
            Debug.Assert(null != body);

            // We set the element text.
            BindingElement.InnerText = body.Text;

            // OD is called with the text already set and before the element is attached to the
            // body.
            OD<string>("sz", "spcPct");

            containingBody = body;
            // The element is appended under the body's XML element and registered in the body's
            // content list, so it belongs to exactly that body.
            System.Xml.XmlNode paragraph = containingBody.BindingElement.AppendChild(BindingElement);
            containingBody.Content.Add(this);
        }

        /// <summary>
        /// Gets the zero-based index of the paragraph that contains this text sequence.
        /// </summary>
        public int CD
        {
            get
            {
                // A text sequence has no paragraph index of its own and reports the one of its
                // containing body.
                return containingBody.CD;
            }
        }

        /// <summary>
        /// Creates a shape as a child of current <see cref="KRC"/>.
        /// </summary>
        /// <param name="adjustValues">Adjust value list.</param>
        /// <returns>The created child shape.</returns>
        public override KRC SC(OIE adjustValues)
        {
            // Text cannot contain child shapes, so this always returns null.
            return null;
        }

        /// <summary>
        /// Gets a <see cref="TextRun"/> that represents this text sequence.
        /// </summary>
        /// <param name="theme">
        /// A <see cref="PowerPointCore"/> that specifies formatting
        /// for the current text.
        /// </param>
        /// <returns>
        /// An instance of the <see cref="TextRun"/> container class.
        /// </returns>
        public TextRun DD(PowerPointCore theme)
        {
            // Use body style, which knows the paragraph level.
            return new VFD(containingBody.Text, 0, containingBody.Text.Length, new DCD(containingBody.Style, theme), containingBody);
        }

        /// <summary>
        /// Returns a string that identifies this text sequence.
        /// </summary>
        /// <returns>
        /// The format used to create the string is 
        /// "AUD at (x,y) ({Box Width}, {Box height}) "Text of AOD"".
        /// This member never returns a null value.
        /// </returns>
        public override string ToString()
        {
            const string format = "AUD at ({0},{1}) ({2}, {3}) \"{4}\"";
            return string.Format(CultureInfo.InvariantCulture, format,
                QC, RC, BoundingBox.H, BoundingBox.I, BindingElement.InnerText);
        }
    }

}
