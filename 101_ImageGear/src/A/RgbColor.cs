#region Using Directives
#endregion

namespace A {  
  /// <summary>Represents a color.</summary>
  internal class RgbColor {
    #region public

    /// <summary>Red.</summary>
    public double Red;

    /// <summary>Green.</summary>
    public double Green;
    
    /// <summary>Blue.</summary>
    public double Blue;
    #endregion
  }
}
