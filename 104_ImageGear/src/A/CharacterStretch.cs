namespace A {
    /// <summary>
    /// Character positions description.
    /// </summary>
    internal struct CharacterStretch {
        #region Properties
        /// <summary>
        /// Number of stretches of text passed so far.
        /// </summary>
        internal int Count { get; set; }

        /// <summary>
        /// Position of first character in the stretch of text.
        /// </summary>
        internal int Start { get; set; }

        /// <summary>
        /// Position of last character in the stretch of text.
        /// </summary>
        internal int End { get; set; }

        /// <summary>
        /// Length of the stretch of text (in number of characters).
        /// </summary>
        internal int Length {
            // End is taken as exclusive: with Start 3 and End 8 the length is 5. While End is
            // reset to 0 between stretches, the value is negative, so it must only be read after
            // End is set.
            get {
                return End - Start;
            }
        }
        #endregion
    }
}
