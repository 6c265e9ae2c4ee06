/*
 * Pairs a page number with a string of that page's annotation marks. Both values are set in the
 * constructor and can be changed later, with no checks on either.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using ImageGear.Core;
using ImageGear.Formats;
using System.ServiceModel.Dispatcher;
using ImageGear.ART;
using ImageGear.ART.XML;

namespace ImageGear.Web.UI
{
    public class ArtPageJsonPair
    {
        private int _pageNumber;
        private string _artMarks;
        public ArtPageJsonPair(int pageNumber, string artMark)
        {
            _pageNumber = pageNumber;
            _artMarks = artMark;
        }

        public int PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        public string ArtMarks
        {
            get { return _artMarks; }
            set { _artMarks = value; }
        }
    }
}
