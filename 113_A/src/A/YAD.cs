/*
 * Declares two dependency properties owned by YAD: A stores a uint defaulting to 0, and B stores a
 * FontCapitals defaulting to Normal.
 */
using System.Windows;

namespace A
{
    internal class YAD : DependencyObject
    {
        public static readonly DependencyProperty A =
            DependencyProperty.Register("FGBackgroundColorPropertyKey", typeof(uint), typeof(YAD),
                new PropertyMetadata((uint)0));

        public static readonly DependencyProperty B = DependencyProperty.Register("FontCapitalsPropertyKey",
            typeof(FontCapitals), typeof(YAD), new PropertyMetadata(FontCapitals.Normal));
    }
}
