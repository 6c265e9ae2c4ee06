using System.Drawing;

namespace A
{
    /// <summary>The area a page is cropped to: B, in pixels.</summary>
    internal sealed class OY
    {
        public Rectangle B;
    }
}
