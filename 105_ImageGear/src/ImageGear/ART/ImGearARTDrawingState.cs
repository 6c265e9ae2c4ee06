using System;
using System.Drawing;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// What a custom drawing controller draws a custom mark with: the graphics of the target and
    /// whether the mark is drawn in an interactive view (false for a burn-in).
    /// </summary>
    public class ImGearARTDrawingState
    {
        internal ImGearARTDrawingState(ViewState view, Graphics graphics, bool isInteractive)
        {
            View = view;
            Graphics = graphics;
            IsInteractive = isInteractive;
        }

        internal ViewState View { get; private set; }

        public Graphics Graphics { get; private set; }

        public bool IsInteractive { get; private set; }
    }
}
