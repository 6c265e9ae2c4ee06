using System;
using ImageGear.Core;

namespace AnnotationConversion
{
    /// <summary>
    /// The page's own copy of the bounds it is given, so a later change to the caller's rectangle
    /// does not move them.
    /// </summary>
    [Serializable]
    internal class BoundsWrapper : ImGearRectangle
    {
        public BoundsWrapper(IImGearRectangle rectangle)
            : base(rectangle)
        {
        }
    }
}
