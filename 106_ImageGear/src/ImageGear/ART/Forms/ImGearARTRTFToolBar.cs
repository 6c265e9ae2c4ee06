using System.Windows.Forms;
using ImageGear.Windows.Forms;

namespace ImageGear.ART.Forms
{
    /// <summary>
    /// The tool window shown over a page view while a rich text mark is edited in place; the edit
    /// mode shows it on a double click and hides it when the edit ends.
    /// </summary>
    internal class ImGearARTRTFToolBar : Form
    {
        internal ImGearARTRTFToolBar(ImGearPageView pageView, ImGearARTRichText mark)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Owner = pageView.FindForm();
        }
    }
}
