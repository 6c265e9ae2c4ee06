namespace A
{
    /// <summary>
    /// Error messages the web services log.
    /// </summary>
    internal static class ErrorCodes
    {
        /// <summary>The default provider named in the imageGear section is not among its providers.</summary>
        internal const string InvalidPegasusConfigurationMsg = "The default provider of the imageGear configuration section is not one of its providers.";
    }
}
