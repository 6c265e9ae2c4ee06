namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Represents the method that will handle the the <see cref="ImGearPageView.MarksLoading"/>.
    /// </summary>
    public delegate void ImGearMarksLoadingEventHandler(object sender, ImGearMarksLoadingEventArgs e);
}
