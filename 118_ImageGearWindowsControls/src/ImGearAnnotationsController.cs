namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The bridge from the page view to the annotation component that sets the view's annotation
    /// mode (PageView.AnnotationMode): mark editing, running the marks' actions, or viewing only.
    /// The component implements it; the view finds the component by a name from its string table
    /// (see the annotation loading in PageView.EventsAndFileOpen.cs).
    /// </summary>
    public abstract class ImGearAnnotationsController
    {
        public abstract void SetEditMode();

        public abstract void SetRunMode();

        public abstract void SetViewMode();
    }
}
