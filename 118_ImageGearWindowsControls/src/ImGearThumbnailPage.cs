using System;
using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// One page shown in a thumbnail list: the source it comes from (an ImGearPage, an
    /// ImGearDocument, a Stream or a file name), the number of the page in that source and the
    /// caption shown under it. Two thumbnails of the same page of the same source are equal, so
    /// the list's caches find a page again under a new thumbnail made for it.
    /// </summary>
    public class ImGearThumbnailPage
    {
        public ImGearThumbnailPage(object source)
            : this(source, 0, "")
        {
        }

        public ImGearThumbnailPage(ImGearPage page, string caption)
            : this(page, 0, caption)
        {
        }

        public ImGearThumbnailPage(object source, int pageNumber, string caption)
        {
            Source = source;
            PageNumber = pageNumber;
            Caption = caption;
        }

        public object Source { get; private set; }

        public int PageNumber { get; private set; }

        public string Caption { get; set; }

        public override bool Equals(object obj)
        {
            ImGearThumbnailPage other = obj as ImGearThumbnailPage;
            return other != null && Equals(Source, other.Source) && PageNumber == other.PageNumber;
        }

        public override int GetHashCode()
        {
            return (Source == null ? 0 : Source.GetHashCode()) ^ PageNumber;
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
