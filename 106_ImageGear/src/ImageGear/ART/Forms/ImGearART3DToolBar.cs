using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
    /// <summary>
    /// The tool window the run mode shows above an image mark that holds a page. A press of the
    /// left button on the mark picks its image, which the run mode is told of; a drag or release
    /// on the mark has nothing more to turn in this plain window.
    /// </summary>
    internal class ImGearART3DToolBar : Form
    {
        /// <summary>Tells of the image picked on the mark.</summary>
        internal delegate void ImageSelectedHandler(ImGearARTMark mark);

        private ImageSelectedHandler imageSelected;
        private ImGearARTMark mark;

        internal ImGearART3DToolBar(ImageSelectedHandler imageSelected, ImGearARTMark mark)
        {
            this.imageSelected = imageSelected;
            this.mark = mark;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
        }

        /// <summary>A left button press on the mark, forwarded from the page view.</summary>
        internal new void OnMouseDown(MouseEventArgs e)
        {
            if (imageSelected != null)
            {
                imageSelected(mark);
            }
        }

        /// <summary>A drag on the mark, forwarded from the page view.</summary>
        internal new void OnMouseMove(MouseEventArgs e)
        {
        }

        /// <summary>The release of the left button on the mark.</summary>
        internal void OnMouseUp()
        {
        }
    }
}
