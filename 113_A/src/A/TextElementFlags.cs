namespace A
{
    using System;

    /// <summary>
    /// The layout flags of a text element (PPC.TextFlags): A none; B, on a paragraph, that its
    /// anchored inlines go after the others; C, on an inline, that a space run goes before it on
    /// the line. Its callers say KYC, a name the PowerPoint map gives its text direction flags.
    /// </summary>
    [Flags]
    internal enum TextElementFlags
    {
        A = 0,
        B = 1,
        C = 2
    }
}
