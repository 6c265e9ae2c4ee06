using ImageGear.ART;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    internal abstract partial class ArtMarkPropertyWrapper {
        /// <summary>
        /// The ART pin alignment for each ReadableImGearARTPinAlignment, in that enum's order (the
        /// two enums order their values differently).
        /// </summary>
        internal static readonly ImGearARTPinAlignment[] PinAlignments = {
            ImGearARTPinAlignment.LEFT_TOP,
            ImGearARTPinAlignment.LEFT_BOTTOM,
            ImGearARTPinAlignment.RIGHT_TOP,
            ImGearARTPinAlignment.RIGHT_BOTTON
        };
    }
}
