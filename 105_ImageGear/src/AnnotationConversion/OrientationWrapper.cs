using System;
using ImageGear.Core;

namespace AnnotationConversion
{
    /// <summary>
    /// The page's own copy of the orientation it is given.
    /// </summary>
    [Serializable]
    internal class OrientationWrapper : ImGearOrientation
    {
        public OrientationWrapper(ImGearOrientationModes value)
            : base(value)
        {
        }
    }
}
