/*
 * Implementers need supply only the RequerySuggested event, raised through a plain EventHandler.
 */
using System;

namespace ImageGear.Windows.Controls
{
    public interface IImGearCommandManager
    {
        event EventHandler RequerySuggested;
    }
}
