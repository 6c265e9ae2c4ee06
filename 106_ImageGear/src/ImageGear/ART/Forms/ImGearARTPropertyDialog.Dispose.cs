/*
 * Releases the dialog's designer components on explicit disposal, then lets the base form clean
 * up.
 */
using ImageGear.Core;

namespace ImageGear.ART.Forms
{
	public partial class ImGearARTPropertyDialog : System.Windows.Forms.Form
	{
		protected override void Dispose( bool disposing )
		{
			// When disposing is false (finalizer path), components are left alone.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

	}
}
