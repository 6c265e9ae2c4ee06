#region Using Directives
#endregion
 
namespace A {  
  /// <summary>An axial gradient fill.</summary>
  internal class AxialGradient {
    #region public
    public RgbColor StartColor;     // color of start

    public RgbColor EndColor;     // color of end

    /// <summary>
    /// The parameter interval running from StartColor to EndColor.
    /// </summary>
    public double[] Domain;
    #endregion
  }
}
