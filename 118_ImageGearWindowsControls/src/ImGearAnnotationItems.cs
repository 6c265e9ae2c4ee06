using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The items the page view's context menu shows for a mark under the mouse: one collection per
    /// mark type, the items shown for every mark (Common), and those of custom mark types, keyed
    /// by the name of the mark's class.
    /// </summary>
    public class ImGearAnnotationItems
    {
        public ImGearAnnotationItems()
        {
            Common = new ObservableCollection<object>();
            Curve = new ObservableCollection<object>();
            Ellipse = new ObservableCollection<object>();
            Image = new ObservableCollection<object>();
            Line = new ObservableCollection<object>();
            Point = new ObservableCollection<object>();
            PolyRuler = new ObservableCollection<object>();
            Polygon = new ObservableCollection<object>();
            Polyline = new ObservableCollection<object>();
            PopupText = new ObservableCollection<object>();
            Protractor = new ObservableCollection<object>();
            Rectangle = new ObservableCollection<object>();
            Ruler = new ObservableCollection<object>();
            Text = new ObservableCollection<object>();
            Custom = new Dictionary<string, ImGearCustomMarkMenuItemCollection>();
        }

        public ObservableCollection<object> Common { get; set; }

        public ObservableCollection<object> Curve { get; set; }

        public ObservableCollection<object> Ellipse { get; set; }

        public ObservableCollection<object> Image { get; set; }

        public ObservableCollection<object> Line { get; set; }

        public ObservableCollection<object> Point { get; set; }

        public ObservableCollection<object> PolyRuler { get; set; }

        public ObservableCollection<object> Polygon { get; set; }

        public ObservableCollection<object> Polyline { get; set; }

        public ObservableCollection<object> PopupText { get; set; }

        public ObservableCollection<object> Protractor { get; set; }

        public ObservableCollection<object> Rectangle { get; set; }

        public ObservableCollection<object> Ruler { get; set; }

        public ObservableCollection<object> Text { get; set; }

        public Dictionary<string, ImGearCustomMarkMenuItemCollection> Custom { get; set; }
    }
}
