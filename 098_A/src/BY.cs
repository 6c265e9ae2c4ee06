using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The renderer of the vector pages that show WPF content (ImGearVectorPage.WpfRenderer): B
    /// draws a page as the request asks, C turns a page into a raster page.
    /// </summary>
    internal interface BY
    {
        void B(ImGearVectorPage page, ZX request);

        ImGearRasterPage C(ImGearVectorPage page);
    }
}
