using System.Windows.Controls;

namespace A
{
    /// <summary>
    /// A surface that draws on a WPF canvas, FB.
    /// </summary>
    internal interface IPE : IP
    {
        Canvas FB { get; }
    }
}
