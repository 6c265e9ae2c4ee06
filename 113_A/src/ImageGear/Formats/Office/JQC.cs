namespace ImageGear.Formats.Office {
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Media.TextFormatting;

  /// <summary>
  /// This is an internal type, not to be exposed - thus it does not have XML documentation; Microsoft's internal or private code suppressions will not be respected.
  /// Represents an element belonging to a parent element (Run, Table, or Paragraph).
  /// </summary>
  internal abstract class JQC : IQC {
    /// <summary>
    /// Defines a counter of already added run elements.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Shut up.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
    [ThreadStatic]
    protected static int showDifferenceX;

    /// <summary>
    /// Determines whether this element is root.
    /// </summary>
    private bool IsAtBottom;

    /// <summary>
    /// Initializes a new instance of the <see cref="JQC"/> class.
    /// </summary>
    protected JQC(JSD link)
      : base(link, true) {
    }

    /// <summary>
    /// Gets the element identifier.
    /// </summary>
    public string IH {
      get {
        // When the identifier is empty the result is an empty string, and FF then skips linking
        // the parent.
        string localUniqueID = this.OF;

        return string.IsNullOrEmpty(localUniqueID)
          ? string.Empty
          : string.Format(CultureInfo.InvariantCulture, WLD.B(3144), localUniqueID);
      }
    }

    /// <summary>
    /// Gets localElements.
    /// </summary>
    protected abstract string BF { get; }

    /// <summary>
    /// Gets validTypes.
    /// </summary>
    protected abstract string CF { get; }

    /// <summary>
    /// Gets fromAnonymous.
    /// </summary>
    protected abstract string DF { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance parses its element as root.
    /// </summary>
    protected bool IsRoot {
      get {
        return this.IsAtBottom;
      }

      set {
        this.IsAtBottom = value;
      }
    }

    public static void GF() {
      showDifferenceX = 0;
    }

    /// <summary>
    /// Adds this element to its container block in the specified package and links it to the parent element.
    /// </summary>
    /// <param name="docxPackage">Designates the output docx package.</param>
    /// <param name="parentElement">The element that refers to this element, or null.</param>
    public virtual void EF(JWC docxPackage, CQC parentElement) {
      // Each element kind shares one container block per package, looked up by CF and created on
      // first use.
      JQC primoryBlock = docxPackage.LF(this.CF) as JQC;

      if (primoryBlock == null) {
        primoryBlock = this.IF(docxPackage.BindingElement.SP);
        docxPackage.KF(primoryBlock, false);
      } else if (primoryBlock.Contains(this)) {
        if (parentElement != null) {
          this.FF(parentElement);
        }

        return;
      } else {
        this.HF(primoryBlock);
      }

      // The counter is per thread and only grows until GF resets it, so identifiers in one package
      // stay distinct as long as the counter is not reset between them.
      this.OF = string.Format(CultureInfo.InvariantCulture, WLD.B(3163), this.BF, JQC.showDifferenceX++);
      primoryBlock.Add(this);

      if (parentElement != null) {
        this.FF(parentElement);
      }
    }

    public virtual bool FF(CQC parentElement) {
      string parentID = this.IH;

      if (string.IsNullOrEmpty(parentID)) {
        return false;
      }

      parentElement.BG(this.DF, parentID);

      return true;
    }

    public virtual void GF(CQC parentElement) {
      parentElement.BG<string>(this.DF, null);
    }

    /// <summary>
    /// Clones this instance into the specified package (its "owner" document is its parent).
    /// </summary>
    /// <param name="package">Designates the element that the clone is added into - must be that element's parent document.</param>
    /// <returns>The cloned element.</returns>
    public override CQC GE(OIE package) {
      // Root elements clone as new containers and others as plain elements of the same kind.
      JQC clone = this.IsRoot ? this.IF(package) : this.JF(package);

      clone.Position = this.Position;
      clone.Metrics = this.Metrics;
      clone.Wrapping = this.Wrapping;
      clone.IsFormatted = this.IsFormatted;

      clone.CG(this);

      // Children are cloned deeply into the target package, so the clone shares no XML nodes with
      // the source.
      foreach (var child in this) {
        clone.Add(child.GE(package));
      }

      return clone;
    }

    public override void HE() {
      // By default do nothing; more work pertinent to the specific element should be done in an override of this method.
    }

    public override void IE() {
      // By default do nothing; more work pertinent to the specific element should be done in an override of this method.
    }

    /// <summary>
    /// Changes the origin of this canvas to the specified location, in points, relative to the containing canvas.
    /// </summary>
    /// <param name="originX">The X coordinate to move to.</param>
    /// <param name="originY">The Y coordinate to move to.</param>
    public override void LE(double originX, double originY) {
      // By default do nothing; more work pertinent to the specific element should be done in an override of this method.
    }

    /// <summary>
    /// Initiates the display of this element by placing its children on screen.
    /// </summary>
    /// <param name="originX">Left position, in points relative to the root canvas.</param>
    /// <param name="originY">Top position, in points relative to the root canvas.</param>
    /// <param name="showImageOriginX">X origin outside the canvas to position element from.</param>
    /// <param name="showImageOriginY">Y origin outside the canvas to position element from.</param>
    /// <param name="scale">Geometry scale.</param>
    /// <param name="flow">The direction in which glyphs flow.</param>
    /// <param name="mappingContext">Defines a context for mapping operations, which contains information about avaialble content and how to handle it.</param>
    public override void ME(double originX, double originY, double showImageOriginX, double showImageOriginY, double scale, FlowDirection flow, WordCore mappingContext) {
      // By default do nothing; more work pertinent to the specific element should be done in an override of this method.
    }

    /// <summary>
    /// Creates a new root container element in the specified package.
    /// </summary>
    protected abstract JQC IF(OIE package);

    /// <summary>
    /// Creates a new non-root element of the same kind in the specified package.
    /// </summary>
    protected abstract JQC JF(OIE package);

    /// <summary>
    /// Called before this element is added to an existing container block.
    /// </summary>
    /// <param name="before">The existing container block.</param>
    protected virtual void HF(JQC before) {
      // By default do nothing; more work pertinent to the specific element should be done in an override of this method.
    }
  }
}
