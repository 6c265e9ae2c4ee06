namespace A
{
    /// <summary>
    /// What a frame or anchor position is measured from (FramePosition.Kind), written from its callers,
    /// which name its values under two maps: A (Page) when nothing else is set, B (Paragraph) for
    /// text-anchored positions and D (Margin) for margin-anchored ones.
    /// </summary>
    internal enum XRC
    {
        A,
        B,
        D,
        Page = A,
        Paragraph = B,
        Margin = D,
    }
}
