namespace A
{
    /// <summary>
    /// The marker of a list paragraph (LUC.Style). Its callers name it KUC, a name that the
    /// presentation object types hold here.
    /// </summary>
    internal enum ListMarkerStyle
    {
        /// <summary>No marker.</summary>
        A,
        /// <summary>Lower-case letters in parentheses.</summary>
        B,
        /// <summary>Lower-case letters with a closing parenthesis.</summary>
        C,
        /// <summary>Lower-case letters with a period.</summary>
        D,
        /// <summary>Upper-case letters in parentheses.</summary>
        E,
        /// <summary>Upper-case letters with a closing parenthesis.</summary>
        F,
        /// <summary>Upper-case letters with a period.</summary>
        G,
        /// <summary>Arabic numbers in parentheses.</summary>
        H,
        /// <summary>Arabic numbers with a closing parenthesis.</summary>
        I,
        /// <summary>Arabic numbers with a period.</summary>
        J,
        /// <summary>A bullet character, or plain arabic numbers.</summary>
        K,
        /// <summary>Lower-case roman numbers in parentheses.</summary>
        L,
        /// <summary>Lower-case roman numbers with a closing parenthesis.</summary>
        M,
        /// <summary>Lower-case roman numbers with a period.</summary>
        N,
        /// <summary>Upper-case roman numbers in parentheses.</summary>
        O,
        /// <summary>Upper-case roman numbers with a closing parenthesis.</summary>
        P,
        /// <summary>Upper-case roman numbers with a period.</summary>
        Q,
        /// <summary>A picture.</summary>
        R,
    }
}
