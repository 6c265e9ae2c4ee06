using System.Windows;

namespace A {
  /// <summary>
  /// Custom dependency object used for providing property value inheritance
  /// </summary>
  internal class LWC : DependencyObject {
    /// <summary>
    /// Text scale property
    /// </summary>
    public static readonly DependencyProperty A = DependencyProperty.Register(WLD.B(20823), typeof(uint), typeof(LWC), new PropertyMetadata(0u));

    /// <summary>
    /// Font capitals property
    /// </summary>
    public static readonly DependencyProperty B = DependencyProperty.Register(WLD.B(20838), typeof(FontCapitals), typeof(LWC), new PropertyMetadata(FontCapitals.Normal));

    /// <summary>
    /// Font letter spacing property
    /// </summary>
    public static readonly DependencyProperty C = DependencyProperty.Register(WLD.B(20855), typeof(bool), typeof(LWC), new PropertyMetadata(false));
  }
}
