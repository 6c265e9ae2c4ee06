#region Using Directives
#endregion

namespace A {  
  /// <summary>A radial gradient fill.</summary>
  internal class RadialGradient {
    #region public
    /// <summary>
    /// Used as the gradient color at the center, where the radius is zero.
    /// </summary>
    public RgbColor CenterColor;     // color of center

    public RgbColor EdgeColor;     // color of edge

    /// <summary>
    /// Distance from the center at which EdgeColor applies.
    /// </summary>
    public double Radius;   // radius of edge
    #endregion
  }
}
