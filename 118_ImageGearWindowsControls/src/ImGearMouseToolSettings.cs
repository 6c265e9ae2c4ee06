/*
 * Groups seven per-tool mouse settings objects as dependency properties of one DependencyObject.
 * Every property is registered with a null default. The constructor therefore gives each instance
 * its own fresh settings objects, so two ImGearMouseToolSettings never start out sharing one. The
 * typed getters simply cast whatever value is currently stored.
 */
using System.Windows;

namespace ImageGear.Windows.Controls
{

    public class ImGearMouseToolSettings:DependencyObject
    {
        /// <summary>
        /// Each assignment goes through the property setter and stores a local value on this
        /// instance. Because the registered default is null, dropping any of these lines leaves
        /// that getter returning null until something assigns it.
        /// </summary>
        public ImGearMouseToolSettings()
        {
            HandPan = new ImGearHandPanSettings();
            Select = new ImGearSelectSettings();
            ZoomIn = new ImGearZoomInSettings();
            ZoomOut = new ImGearZoomOutSettings();
            Magnifier = new ImGearMagnifierSettings();
            RectangleZoom = new ImGearRectangleZoomSettings();
            Annotation = new ImGearAnnotationSettings();
        }

        #region Dependency Properties
        /// <summary>
        /// The default is null for every property here. Real values come only from the constructor
        /// or a later assignment or binding.
        /// </summary>
        public static readonly DependencyProperty AnnotationProperty =
                DependencyProperty.Register("Annotation", typeof(ImGearAnnotationSettings), typeof(ImGearMouseToolSettings), new PropertyMetadata(null));
        
        public static readonly DependencyProperty SelectProperty =
                DependencyProperty.Register("Select", typeof(ImGearSelectSettings), typeof(ImGearMouseToolSettings), new PropertyMetadata(null));

        public static readonly DependencyProperty RectangleZoomProperty =
                DependencyProperty.Register("RectangleZoom", typeof(ImGearRectangleZoomSettings), typeof(ImGearMouseToolSettings), new PropertyMetadata(null));

        public static readonly DependencyProperty ZoomInProperty =
                DependencyProperty.Register("ZoomIn", typeof(ImGearZoomInSettings), typeof(ImGearMouseToolSettings), new PropertyMetadata(null));

        public static readonly DependencyProperty ZoomOutProperty =
                DependencyProperty.Register("ZoomOut", typeof(ImGearZoomOutSettings), typeof(ImGearMouseToolSettings), new PropertyMetadata(null));

        public static readonly DependencyProperty MagnifierProperty =
                DependencyProperty.Register("Magnifier", typeof(ImGearMagnifierSettings), typeof(ImGearMouseToolSettings), new PropertyMetadata(null));

        public static readonly DependencyProperty HandPanProperty =
                DependencyProperty.Register("HandPan", typeof(ImGearHandPanSettings), typeof(ImGearMouseToolSettings), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// The getter casts the stored value directly, so an explicit null assignment reads back as
        /// null. SetValue rejects objects that are not of the registered type.
        /// </summary>
        public ImGearAnnotationSettings Annotation
        {
            get { return (ImGearAnnotationSettings)this.GetValue(AnnotationProperty); }
            set { this.SetValue(AnnotationProperty, value); }
        }

        public ImGearSelectSettings Select
        {
            get { return (ImGearSelectSettings)this.GetValue(SelectProperty); }
            set { this.SetValue(SelectProperty, value); }
        }

        public ImGearRectangleZoomSettings RectangleZoom
        {
            get { return (ImGearRectangleZoomSettings)this.GetValue(RectangleZoomProperty); }
            set { this.SetValue(RectangleZoomProperty, value); }
        }

        public ImGearZoomInSettings ZoomIn
        {
            get { return (ImGearZoomInSettings)this.GetValue(ZoomInProperty); }
            set { this.SetValue(ZoomInProperty, value); }
        }

        public ImGearZoomOutSettings ZoomOut
        {
            get { return (ImGearZoomOutSettings)this.GetValue(ZoomOutProperty); }
            set { this.SetValue(ZoomOutProperty, value); }
        }

        public ImGearMagnifierSettings Magnifier
        {
            get { return (ImGearMagnifierSettings)this.GetValue(MagnifierProperty); }
            set { this.SetValue(MagnifierProperty, value); }
        }

        public ImGearHandPanSettings HandPan
        {
            get { return (ImGearHandPanSettings)this.GetValue(HandPanProperty); }
            set { this.SetValue(HandPanProperty, value); }
        }
    }
}
