namespace ImageGear.Web
{
    /// <summary>
    /// Handles ComponentControlNotifier.ComponentControlChanged.
    /// </summary>
    internal delegate void ComponentControlEventHandler(object sender, ComponentControlEventArgs e);
}
