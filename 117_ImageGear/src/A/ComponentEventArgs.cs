using System;

namespace A
{
    /// <summary>
    /// The data of a component event (see ComponentEventHandler).
    /// </summary>
    internal class ComponentEventArgs : EventArgs
    {
    }
}
