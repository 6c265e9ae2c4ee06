namespace ImageGear.WPF
{
    // The names the magnifier's dependency properties are registered under: those of their CLR properties.
    public partial class ImGearMagnifierCtl
    {
        private const string ZoomPropertyName = "Zoom";
        private const string BorderWidthPropertyName = "BorderWidth";
        private const string IsPopUpPropertyName = "IsPopUp";
        private const string SourceViewPropertyName = "SourceView";
        private const string SourceViewHostPropertyName = "SourceViewHost";
        private const string DestinationViewPropertyName = "DestinationView";
        private const string ShapeTypePropertyName = "ShapeType";
        private const string PopupWidthPropertyName = "PopupWidth";
        private const string PopupHeightPropertyName = "PopupHeight";
    }
}
