using System.Collections.ObjectModel;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The context-menu items shown for the marks of one custom mark type.
    /// </summary>
    public class ImGearCustomMarkMenuItemCollection : ObservableCollection<object>
    {
    }
}
