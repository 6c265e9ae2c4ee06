namespace ImageGear.WPF {
    public partial class ImGearThumbnailMagnifierCtl : System.Windows.Controls.UserControl {
        public ImGearThumbnailMagnifierCtl(ImageGear.Core.ImGearPage page, int width, int height) {
            InitializeComponent();
            MagWidth = width;
            MagHeight = height;
            // The control binds to its own properties, so the data context is set to itself.
            this.DataContext = this;
            pageView.Page = page;
            pageView.Width = width;
            pageView.Height = height;
            pageView.Update();
        }

        /// <summary>
        /// The property is registered with ImGearMagnifierCtl as its owner type, not this control,
        /// and both properties default to 10.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MagWidthProperty = System.Windows.DependencyProperty.Register(global::A.VHF.B(178), typeof(int), typeof(ImGearMagnifierCtl), new System.Windows.FrameworkPropertyMetadata(10));

        public static readonly System.Windows.DependencyProperty MagHeightProperty = System.Windows.DependencyProperty.Register(global::A.VHF.B(195), typeof(int), typeof(ImGearMagnifierCtl), new System.Windows.FrameworkPropertyMetadata(10));

        public int MagWidth {
            get {
                return (int)this.GetValue(MagWidthProperty);
            }
            set {
                this.SetValue(MagWidthProperty, value);
            }
        }

        public int MagHeight {
            get {
                return (int)this.GetValue(MagHeightProperty);
            }
            set {
                this.SetValue(MagHeightProperty, value);
            }
        }
    }
}
