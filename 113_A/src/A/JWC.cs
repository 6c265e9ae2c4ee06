namespace A
{
    /// <summary>
    /// A factory that creates an instance of class derived from <see cref="CQC"/> that is associated with this
    /// xml node.
    /// </summary>
    internal interface JWC
    {
        /// <summary>
        /// gets the associated instance of xml element.
        /// </summary>
        JSD BindingElement { get; }

        /// <summary>
        /// Adds an instance of <see cref="CQC"/> to the global list of registered instances.
        /// </summary>
        void KF(CQC instance, bool loaded);

        /// <summary>
        /// Creates an instance of <see cref="CQC"/> that's ideally associated with the specified style.
        /// </summary>
        CQC LF(string styleId);

        /// <summary>
        /// Determines whether the style corresponding to this node is loaded.
        /// </summary>
        bool MF(CQC style);
    }
}
