#region Using Directives
#endregion

namespace A {  
  /// <summary>A radial gradient fill with a transform.</summary>
  internal class TransformedRadialGradient {
    #region public
    public RgbColor CenterColor;     // color of center

    public RgbColor EdgeColor;     // color of edge

    public double Radius;   // radius of edge

    /// <summary>
    /// Holds nine numbers, filled in by its users.
    /// </summary>
    public double[] Matrix = new double[9];    
    #endregion
  }
}
