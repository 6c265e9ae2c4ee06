namespace ImageGear.Formats.Office {
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Media;

  /// <summary>
  /// This is an internal type, not to be exposed - thus it does not have XML documentation; Microsoft's internal or private code suppressions will not be respected.
  /// Represents an element that is a presentation element in the graphics environment and may be use in a PresentationML element.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "This inheritance has a good maintainability - shut up.")]
  internal abstract class LQC : JQC {
    /// <summary>
    /// Initializes a new instance of the <see cref="LQC"/> class.
    /// </summary>
    protected LQC(JSD link)
      : base(link) {
    }

    /// <summary>
    /// Gets or sets the transform attributes.
    /// </summary>
    public string JH {
      get {
        return this.AG<string>(WLD.B(3176));
      }

      set {
        // Setting appends to the existing transform, separated by WLD.B(1303), instead of
        // replacing it; assigning twice keeps both values.
        string before = this.JH;

        if (!string.IsNullOrEmpty(before)) {
          before += WLD.B(1303);
        }

        before += value;

        this.BG<string>(WLD.B(3176), before);
      }
    }

    /// <summary>
    /// Gets or sets the visual properties.
    /// </summary>
    public string KH {
      get {
        return this.AG<string>(WLD.B(3211));
      }

      set {
        this.BG<string>(WLD.B(3211), value);
      }
    }

    protected override string BF {
      get {
        return WLD.B(3238);
      }
    }

    protected override string CF {
      get {
        return WLD.B(3255);
      }
    }

    protected override string DF {
      get {
        return WLD.B(799);
      }
    }

    protected static void LH(double angle, double width, double height, out double minX, out double minY, out double maxX, out double maxY) {
      // The angle is in degrees. The shape's corners are projected onto the rotated X axis to find
      // the extreme extents along it.
      double sinTheta = Math.Sin(angle * Math.PI / 180);
      double cosTheta = Math.Cos(angle * Math.PI / 180);

      double[] x = new double[4];

      x[0] = 0;
      x[1] = width * cosTheta;
      x[2] = height * -sinTheta;
      x[3] = (width * cosTheta) + (height * -sinTheta);

      double minCoverPosY = Math.Min(Math.Min(x[0], x[1]), Math.Min(x[2], x[3]));
      double Max = Math.Max(Math.Max(x[0], x[1]), Math.Max(x[2], x[3]));

      minX = minCoverPosY * cosTheta;
      minY = minCoverPosY * -sinTheta;
      maxX = Max * cosTheta;
      maxY = Max * -sinTheta;

      // Y is flipped so it is measured from the bottom edge of the shape.
      minY = height - minY;
      maxY = height - maxY;

      // Results are fractions of width and height, rounded to six places; a zero width or height
      // gives a non-finite value.
      minX = Math.Round(minX / width, 6);
      minY = Math.Round(minY / height, 6);
      maxX = Math.Round(maxX / width, 6);
      maxY = Math.Round(maxY / height, 6);
    }

    protected void MH(double offset, Color color) {
      // Opacity comes from the colour's alpha, so A 255 gives 1 and A 128 gives about 0.502.
      this.MH(offset, color, color.A / 255d);
    }

    protected void MH(double offset, Color color, double opacity) {
      string stops = string.Format(
        CultureInfo.InvariantCulture,
        WLD.B(3264),
        WLD.B(3295),
        JDD.J(color, false),
        WLD.B(3316),
        opacity);

      // Each stop is appended as a child of this element, so stops keep the order in which MH is
      // called.
      var gradStop = new GradientStop(this.BindingElement.SP.CreateElement(string.Empty, WLD.B(3341), WLD.B(1738)) as JSD);
      gradStop.BG(WLD.B(3350), offset.ToString(CultureInfo.InvariantCulture));
      gradStop.BG(WLD.B(3363), stops);
      this.Add(gradStop);
    }

    /// <summary>
    /// This is an internal type, not to be exposed - thus it does not have XML documentation; Microsoft's internal or private code suppressions will not be respected.
    /// </summary>
    private class GradientStop : CQC {
      /// <summary>
      /// Initializes a new instance of the <see cref="GradientStop"/> class.
      /// </summary>
      /// <param name="link">Defines the underlying XML element that this class wraps.</param>
      public GradientStop(JSD link)
        : base(link) {
      }

      /// <summary>
      /// Clones this instance into the specified package (its "owner" document is its parent).
      /// </summary>
      /// <param name="package">Designates the element that the clone is added into - must be that element's parent document.</param>
      /// <returns>The cloned element.</returns>
      public override CQC GE(OIE package) {
        GradientStop clone = new GradientStop(package.CreateElement(string.Empty, WLD.B(3341), WLD.B(1738)) as JSD);
        clone.CG(this);

        return clone;
      }
    }
  }
}
