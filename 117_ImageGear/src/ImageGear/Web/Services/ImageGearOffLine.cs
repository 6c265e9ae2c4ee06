/*
 * A user control whose constructor loads its XAML layout and builds an all-zero pixel exposed as
 * TransparentColor. It also reports fixed design dimensions of 475 by 459.
 */
using ImageGear.Core;
using System.Windows.Controls;

namespace ImageGear.Web.Services
{
	/// <summary>
	/// Interaction logic for ImageGearOffLine.xaml
	/// </summary>
	internal partial class ImageGearOffLine : UserControl
	{
        private ImGearPixel trans;

		public ImageGearOffLine()
		{
			this.InitializeComponent();

			trans = new ImGearPixel(3,8);

			// Indexes 0 to 2 are set to zero, which is the value TransparentColor returns.
			trans[0] = 0;
			trans[1] = 0;
			trans[2] = 0;
		}
		
		public int DesignWidth
		{
			get {
					return 475;
				}
		}

		public int DesignHeight
		{
			get {
					return 459;
				}
		}

		public ImGearPixel TransparentColor
		{
			get {
					return trans;
				}
		}
	}
}
