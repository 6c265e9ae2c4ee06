/*
 * Wraps one XML element as a group of CQC children and keeps the group list and the element's XML
 * child nodes in step through its IList members. Layout runs in passes over the children: HE and
 * IE recompute the group's bounding box as the union of the children's boxes, LE shifts the group
 * and its children by an offset, and ME places each child relative to an origin adjusted by the
 * horizontal and vertical frame positions. When AAD metrics have been attached with HH, every HE
 * or LE pass also recomputes the bounds, calls KG and then calls Q on each metric. GH creates new
 * groups, and GE deep-clones one into another package.
 */
namespace ImageGear.Formats.Office {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Media.TextFormatting;
  using System.Xml;

  internal class IQC : FQC, IList<CQC> {
    /// <summary>
    /// Created in the constructor only when isGroup is true; GE passes false and assigns a clone of
    /// the source's value instead.
    /// </summary>
    private URC formatStart;

    private List<CQC> group;

    /// <summary>
    /// Stays null until HH adds a metric; while it is null, HE and LE skip the extra bounds
    /// refresh.
    /// </summary>
    private List<AAD> pwMetrics;

    /// <summary>
    /// Set when ZE runs. IE then copies BoundingBox into it and applies the wrapping margin to it.
    /// </summary>
    private GCD groupBoundingBox;

    private FramePosition positionX;

    private FramePosition positionY;

    protected IQC(JSD link, bool isGroup)
      : base(link) {
      if (isGroup) {
        this.formatStart = new URC(this);
      }

      this.group = new List<CQC>();
    }

    public override bool IsHidden {
      get {
        return base.IsHidden;
      }

      set {
        // The hidden flag is also pushed to formatStart, because VE returns that object as this
        // element's text run.
        base.IsHidden = this.formatStart.IsHidden = value;
      }
    }

    public override int UE {
      get {
        return 1;
      }
    }

    /// <summary>
    /// Gets the horizontal positioning relationship for this instance.
    /// </summary>
    public override XRC XE {
      get {
        // With no position set, the relationship falls back to XRC.A; YE below does the same.
        return this.positionX == null ? XRC.A : positionX.Kind;
      }
    }

    /// <summary>
    /// Gets the vertical positioning relationship for this instance.
    /// </summary>
    public override XRC YE {
      get {
        return this.positionY == null ? XRC.A : positionY.Kind;
      }
    }

    public FramePosition PositionX {
      get {
        return this.positionX;
      }

      set {
        this.positionX = value;
      }
    }

    public FramePosition PositionY {
      get {
        return this.positionY;
      }

      set {
        this.positionY = value;
      }
    }

    public int Count {
      get {
        return this.group.Count;
      }
    }

    public bool IsReadOnly {
      get {
        return false;
      }
    }

    public CQC this[int index] {
      get {
        return this.group[index];
      }

      // Assigning null removes the item at index, so later items shift down. An element without an
      // XML element is ignored. Neither path through the setter recomputes the bounding box,
      // unlike Add and Remove.
      set {
        if (value == null) {
          bool valStr = this.Remove(this.group[index]);
          return;
        }

        if (value.BindingElement != null) {
          XmlNode oldElement = this.BindingElement.ReplaceChild(value.BindingElement, this.group[index].BindingElement);
          this.group[index] = value;
        }
      }
    }

    public static IQC GH(OIE package) {
      return GH(package, null);
    }

    /// <summary>
    /// The new element is created in the WLD.B(1738) namespace with isGroup true. OF is set only
    /// for a non-empty id, so the one-argument overload leaves it unset.
    /// </summary>
    public static IQC GH(OIE package, string uniqueID) {
      JSD link = package.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
      IQC element = new IQC(link, true);

      if (!string.IsNullOrEmpty(uniqueID)) {
        element.OF = uniqueID;
      }

      return element;
    }

    /// <summary>
    /// Children are cloned and added through Add, which recomputes the bounds after each one. The
    /// metrics list is copied into a new list that holds the same AAD objects.
    /// </summary>
    public override CQC GE(OIE package) {
      JSD link = package.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
      IQC clone = new IQC(link, false);

      clone.formatStart = this.formatStart.F(clone);
      clone.Position = this.Position;
      clone.Metrics = this.Metrics;
      clone.Wrapping = this.Wrapping;
      clone.IsFormatted = this.IsFormatted;
      clone.CG(this);

      foreach (var child in this.group) {
        clone.Add(child.GE(package));
      }

      if (this.Decorations != null) {
        foreach (var child in this.Decorations) {
          clone.QG(child.GE(package));
        }
      }

      if (this.pwMetrics != null) {
        clone.pwMetrics = new List<AAD>(this.pwMetrics);
      }

      return clone;
    }

    /// <summary>
    /// Children are refreshed after the base, so the metrics pass that follows sees their updated
    /// values.
    /// </summary>
    public override void HE() {
      base.HE();

      foreach (var child in this.group) {
        child.HE();
      }

      if (this.pwMetrics != null) {
        this.IE();
        this.KG();

        foreach (var metrics in this.pwMetrics) {
          metrics.Q(this);
        }
      }
    }

    public override void IE() {
      // An empty group keeps its previous bounding box.
      if (this.group.Count == 0) {
        return;
      }

      // Each child's IE runs before its DE box is read. For example, boxes (0,0,10,5) and
      // (4,2,10,10) give the left and top 0, the rightmost edge 14 and the bottom 12, so the group
      // box is (0,0,14,12).
      var originAlsoBoundsX = double.PositiveInfinity;
      var originAlsoBoundsY = double.PositiveInfinity;
      var originArgbRight = double.NegativeInfinity;
      var originArfbBottom = double.NegativeInfinity;
      RZC bounds = null;

      foreach (var child in this.group) {
        child.IE();

        bounds = child.DE;

        if (bounds.X < originAlsoBoundsX) {
          originAlsoBoundsX = bounds.X;
        }

        if (bounds.Y < originAlsoBoundsY) {
          originAlsoBoundsY = bounds.Y;
        }

        double right = bounds.X + bounds.Width;

        if (right > originArgbRight) {
          originArgbRight = right;
        }

        double bottom = bounds.Y + bounds.Height;

        if (bottom > originArfbBottom) {
          originArfbBottom = bottom;
        }
      }

      this.BoundingBox.X = originAlsoBoundsX;
      this.BoundingBox.Y = originAlsoBoundsY;
      this.BoundingBox.Width = originArgbRight - originAlsoBoundsX;
      this.BoundingBox.Height = originArfbBottom - originAlsoBoundsY;

      if (this.groupBoundingBox != null) {
        this.groupBoundingBox.X = this.BoundingBox.X;
        this.groupBoundingBox.Y = this.BoundingBox.Y;
        this.groupBoundingBox.Width = this.BoundingBox.Width;
        this.groupBoundingBox.Height = this.BoundingBox.Height;

        if (this.Wrapping != null) {
          this.Wrapping.Margin.E(this.groupBoundingBox);
        }
      }
    }

    public override void LE(double originX, double originY) {
      // For a floater, an axis with an absolute position is not shifted once formatStart is
      // positioned. When both offsets end up 0, nothing moves, and groupBoundingBox is moved here
      // because no child layout will update it.
      if (this.IsFloater) {
        if (FramePosition.IsAbsolute(this.positionX)) {
          if (this.formatStart.IsPositioned) {
            originX = 0;
          }
        }

        if (FramePosition.IsAbsolute(this.positionY)) {
          if (this.formatStart.IsPositioned) {
            originY = 0;
          }
        }

        if (originX == 0 && originY == 0) {
          return; // No move required.
        }

        // If it's a floater, no children will have their Layout updated (positions will not change),
        // so the bounding box will never be updated, so set it here since we've moved the element.
        if (this.groupBoundingBox != null) {
          this.groupBoundingBox.L(originX, originY);
        }
      }

      // Non-floaters always shift themselves and every child, even by zero.
      base.LE(originX, originY);

      foreach (var child in this.group) {
        child.LE(originX, originY);
      }

      if (this.pwMetrics != null) {
        this.IE();
        this.KG();

        foreach (var metrics in this.pwMetrics) {
          metrics.Q(this);
        }
      }
    }

    public override void ME(double originX, double originY, double showImageOriginX, double showImageOriginY, double scale, FlowDirection flow, WordCore mappingContext) {
      // For right-to-left flow the origin moves left by the group width, and the children are then
      // placed left to right.
      if (flow == FlowDirection.RightToLeft) {
        originX -= this.BoundingBox.Width;
        flow = FlowDirection.LeftToRight;
      }

      if (FramePosition.IsAbsolute(this.positionX)) {
        originX = this.positionX.Value;
      }

      if (FramePosition.IsAbsolute(this.positionY)) {
        originY = this.positionY.Value;
      }

      // The offset moves the current box to the origin, plus the position value for a margin
      // position. For example, box X 10, origin 30 and margin 5 give 25, so a child at 12 is
      // placed at 37.
      double ofsX = originX - this.BoundingBox.X;
      double ofsY = originY - this.BoundingBox.Y;

      if (FramePosition.IsMargin(this.positionX)) {
        ofsX += this.positionX.Value;
      }

      if (FramePosition.IsMargin(this.positionY)) {
        ofsY += this.positionY.Value;
      }

      // Left and top are reset so that they become the minimum over the placed children. With no
      // children they fall back to the origin, and the width and height are left unchanged.
      this.BoundingBox.X = double.PositiveInfinity;
      this.BoundingBox.Y = double.PositiveInfinity;

      foreach (var child in this.group) {
        child.ME(
          child.BoundingBox.X + ofsX,
          child.BoundingBox.Y + ofsY,
          showImageOriginX,
          showImageOriginY,
          scale,
          flow,
          mappingContext);

        if (child.BoundingBox.X < this.BoundingBox.X) {
          this.BoundingBox.X = child.BoundingBox.X;
        }

        if (child.BoundingBox.Y < this.BoundingBox.Y) {
          this.BoundingBox.Y = child.BoundingBox.Y;
        }
      }

      if (this.BoundingBox.X == double.PositiveInfinity) {
        this.BoundingBox.X = originX;
      }

      if (this.BoundingBox.Y == double.PositiveInfinity) {
        this.BoundingBox.Y = originY;
      }
    }

    public override TextRun VE() {
      return this.formatStart;
    }

    public override GCD ZE() {
      // The base result is kept so that IE can keep it in sync with BoundingBox.
      return this.groupBoundingBox = base.ZE();
    }

    /// <summary>
    /// Null is ignored; adding the same metric twice makes it run twice in each pass.
    /// </summary>
    public void HH(AAD wmetrics) {
      if (wmetrics == null) {
        return;
      }

      if (this.pwMetrics == null) {
        this.pwMetrics = new List<AAD>();
      }

      this.pwMetrics.Add(wmetrics);
    }

    /// <summary>
    /// The XML element is appended before the list entry, so the two orders stay matched, and the
    /// bounds are recomputed after each add.
    /// </summary>
    public void Add(CQC element) {
      if (element == null || element.BindingElement == null) {
        return;
      }

      this.BindingElement.AppendChild(element.BindingElement);
      this.group.Add(element);
      this.IE();
    }

    public void Clear() {
      // Clear detaches the XML elements but does not run IE, so BoundingBox keeps its last values.
      foreach (var child in this.group) {
        if (child.BindingElement != null) {
          XmlNode oldElement = this.BindingElement.RemoveChild(child.BindingElement);
        }
      }

      this.group.Clear();
    }

    public bool Contains(CQC element) {
      return this.group.Contains(element);
    }

    /// <summary>
    /// Returns the first child of type T whose PF and OF match. A null or empty filter is not
    /// checked, and null is returned when nothing matches.
    /// </summary>
    public T YF<T>(string localName, string wordID) where T : CQC {
      foreach (CQC element in this.group) {
        T typedElement = element as T;

        if (typedElement != null) {
          if (!string.IsNullOrEmpty(localName)) {
            if (typedElement.PF != localName) {
              continue;
            }
          }

          if (!string.IsNullOrEmpty(wordID)) {
            if (typedElement.OF != wordID) {
              continue;
            }
          }

          return typedElement;
        }
      }

      return null;
    }

    public void CopyTo(CQC[] array, int arrayIndex) {
      this.group.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// An element not in the group leaves the XML untouched and returns false. On success the
    /// bounds are recomputed.
    /// </summary>
    public bool Remove(CQC element) {
      if (element != null && this.group.Contains(element)) {
        XmlNode oldElement = this.BindingElement.RemoveChild(element.BindingElement);

        bool isRemoved = this.group.Remove(element);

        this.IE();

        return true;
      }

      return false;
    }

    public int IndexOf(CQC element) {
      if (element == null) {
        return -1;
      }

      return this.group.IndexOf(element);
    }

    public void Insert(int index, CQC element) {
      // When the group is empty the index is ignored and the element is appended, as it is for an
      // index equal to Count.
      if (this.group.Count == 0 || index == this.group.Count) {
        this.Add(element);
        return;
      }

      // When the group is not empty, Insert ignores a null element or one without an XML element,
      // and it never recomputes the bounds.
      if (element == null || element.BindingElement == null) {
        return;
      }

      // An index equal to Count was already appended above.
      var succElement = this.group[index];

      // An index past Count throws from the list indexer before the XML is changed.
      XmlNode newElement = this.BindingElement.InsertBefore(element.BindingElement, succElement.BindingElement);
      this.group.Insert(index, element);
    }

    public void RemoveAt(int index) {
      // The list indexer is read before anything changes, so a bad index throws with both the XML
      // and the list left intact. The bounds are not recomputed.
      XmlNode oldElement = this.BindingElement.RemoveChild(this.group[index].BindingElement);
      this.group.RemoveAt(index);
    }

    public IEnumerator<CQC> GetEnumerator() {
      return this.group.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return this.GetEnumerator();
    }
  }
}
