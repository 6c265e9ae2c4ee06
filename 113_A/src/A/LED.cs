namespace A
{
    /// <summary>
    /// Represents rendering engine definition.
    /// </summary>
    internal enum LED
    {
        /// <summary>
        /// This rendering engine should render the document as if it is directly shown as PPT.
        /// </summary>
        PowerPoint,

        /// <summary>
        /// This rendering engine should render the document as if shown in 4-up print layout.
        /// </summary>
        FourUpPrint,

        /// <summary>
        /// This rendering engine should render the document as if shown as a thumbnail.
        /// </summary>
        Thumbnail
    };
}
