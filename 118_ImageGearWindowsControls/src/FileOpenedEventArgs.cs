using System;
using System.IO;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Raised after the page view opened a file dropped on it, with what it loaded: the page (and
    /// its document, when the whole document was opened) and the annotation page.
    /// </summary>
    public class FileOpenedEventArgs : EventArgs
    {
        public FileOpenedEventArgs(FileInfo fileInfo, int pageNumber, ImGearPage page, ImGearDocument document, ImGearAnnotationPage annotationPage)
        {
            FileInfo = fileInfo;
            PageNumber = pageNumber;
            Page = page;
            Document = document;
            AnnotationPage = annotationPage;
        }

        public FileInfo FileInfo { get; private set; }

        public int PageNumber { get; private set; }

        public ImGearPage Page { get; private set; }

        public ImGearDocument Document { get; private set; }

        public ImGearAnnotationPage AnnotationPage { get; private set; }
    }
}
