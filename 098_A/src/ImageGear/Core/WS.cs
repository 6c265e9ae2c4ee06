using System;

namespace ImageGear.Core
{
    /// <summary>
    /// The evaluation module the licence calls when no licence is set: H gives its trial dialog a
    /// turn, I stamps its watermark on a page, a bitmap or a device drawing, G tells whether it
    /// watermarks.
    /// </summary>
    public abstract class WS
    {
        public abstract bool G { get; }

        public abstract void H(bool closing);

        public abstract ImGearPage I(ImGearPage page);

        public abstract object I(object image);

        public abstract object I(object image, ImGearRectangle view, ImGearOrientationModes orientation);
    }
}
