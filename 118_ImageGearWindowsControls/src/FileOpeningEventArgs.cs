using System.ComponentModel;
using System.IO;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Raised before the page view opens a file dropped on it: the handler may cancel, or choose
    /// what is opened (the image, its annotations, the whole document, which page) and whether the
    /// view gets a new page display for it.
    /// </summary>
    public class FileOpeningEventArgs : CancelEventArgs
    {
        public FileOpeningEventArgs(FileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public FileInfo FileInfo { get; private set; }

        public bool OpenImages { get; set; }

        public bool OpenAnnotations { get; set; }

        public bool OpenDocument { get; set; }

        public bool CreateNewPageDisplayForImage { get; set; }

        public int PageNumber { get; set; }
    }
}
