/*
 * Internal subclass that passes its image and method arguments unchanged to the base constructor.
 */
using ImageGear.Processing;

namespace AlmeRa.Interop
{
    internal class EdgeMapFilter : EdgeMapFilterBase
    {
        public EdgeMapFilter(ImageContext image, ImGearEdgeMapMethods method) : base(image, method)
        {
        }
    }
}
