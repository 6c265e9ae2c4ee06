namespace A
{
    /// <summary>
    /// Enum to specify the proof type.
    /// </summary>
    internal enum BUC
    {
        /// <summary>
        /// Spell checking.
        /// </summary>
        SpellingStart,

        /// <summary>
        /// Grammar checking start.
        /// </summary>
        GrammarStart,

        /// <summary>
        /// Grammar checking.
        /// </summary>
        GrammarEnd,
    }
}
