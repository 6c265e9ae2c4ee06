namespace A
{
    /// <summary>
    /// Where a slide's background comes from (FED resolves its picture against that part): the
    /// slide itself, its master or its layout. Written from FED and its twin in
    /// Drarivan/PPTXTool/PPTX/Background.cs.
    /// </summary>
    internal enum BackgroundSource
    {
        SlideElement,

        MasterElement,

        LayoutElement,
    }
}
