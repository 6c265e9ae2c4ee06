namespace A
{
    /// <summary>
    /// A factory that creates an instance of class derived from <see cref="OPC"/> that is associated with this xml
    /// node.
    /// </summary>
    internal interface DSC
    {
        /// <summary>
        /// gets the associated instance of xml element.
        /// </summary>
        JSD BindingElement { get; }

        /// <summary>
        /// Adds an instance of <see cref="OPC"/> to the global list of registered instances.
        /// </summary>
        void KE(OPC instance, bool loaded);

        /// <summary>
        /// Creates an instance of <see cref="OPC"/> that's ideally associated with the specified style.
        /// </summary>
        OPC LE(string styleId);
    }
}
