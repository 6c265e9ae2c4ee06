namespace ImageGear.Web.UI
{
    /// <summary>How the page is fitted into the view.</summary>
    public enum FitType
    {
        FullWidth,
        FullHeight,
        OneToOne,
        Rectangle,
        ActualSize,
    }
}
