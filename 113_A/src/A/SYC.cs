namespace A
{
    using System;

    /// <summary>
    /// The kind of WordprocessingML package TYC finds by its main part's content type: A none or
    /// unknown; B a document, C a template, D a macro-enabled document, E a macro-enabled template,
    /// each with F, which marks any of the four. Written from TYC, its one caller.
    /// </summary>
    [Flags]
    internal enum SYC
    {
        A = 0,
        B = 1,
        C = 2,
        D = 4,
        E = 8,
        F = 16,
    }
}
