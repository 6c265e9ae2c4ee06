namespace A
{
    /// <summary>
    /// Told by a shape (OED) when its style or content is brought up to date, so that what hangs
    /// on the shape can follow.
    /// </summary>
    internal interface WJD
    {
        void Q(OED shape);
    }
}
