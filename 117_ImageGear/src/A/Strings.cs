namespace A
{
    /// <summary>The SQL document writer's log messages.</summary>
    internal static class Strings
    {
        internal const string EmptyImagePath = "The image's row holds no file path.";
        internal const string DocumentIDNotFound = "No row holds the document ";
        internal const string SqlImageDataProviderOperation = "Reading the document from the database failed: ";
    }
}
