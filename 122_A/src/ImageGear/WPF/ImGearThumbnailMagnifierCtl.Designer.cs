namespace ImageGear.WPF
{
    // The designer part of ImGearThumbnailMagnifierCtl.xaml, which is not compiled here (its
    // xmlns names the WinForms assembly by another name): the same tree built in code.
    public partial class ImGearThumbnailMagnifierCtl
    {
        internal System.Windows.Forms.Integration.WindowsFormsHost formsHost;

        internal ImageGear.Windows.Forms.ImGearPageView pageView;

        public void InitializeComponent()
        {
            formsHost = new System.Windows.Forms.Integration.WindowsFormsHost();
            pageView = new ImageGear.Windows.Forms.ImGearPageView();
            formsHost.Child = pageView;
            this.Content = formsHost;
        }
    }
}
