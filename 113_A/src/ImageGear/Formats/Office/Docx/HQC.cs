/*
 * Sorts child elements into two lists by their wrapping style, registers those lists once per
 * package, and later moves the collected XML elements into new group wrappers placed next to an
 * anchor child of the linked element. Call G for each child, then H, which stores the instance in
 * the package's ZOrders list or merges its lists into an entry already stored for the same linked
 * element. Then call the static F once, which runs Fixup on each stored entry. Only F changes the
 * XML tree; G and H only record.
 */
namespace ImageGear.Formats.Office.Docx {
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Provides Z-order context for WordprocessingML children within a paragraph (or other children of a w:p).
  /// </summary>
  internal class HQC {
    /// <summary>
    /// Defines the element whose children are wrapped.
    /// </summary>
    private JSD link;

    /// <summary>
    /// Wraps inserted after the anchor element.
    /// </summary>
    private List<FQC> wrap1;

    /// <summary>
    /// Wraps inserted before the anchor element.
    /// </summary>
    private List<FQC> wrap0;

    /// <summary>
    /// Initializes a new instance of the <see cref="HQC"/> class.
    /// </summary>
    public HQC(JSD link) {
      this.link = link;
    }

    /// <summary>
    /// Applies all Z-order contexts stored for the specified package.
    /// </summary>
    public static void F(System.Xml.XmlElement docxPackage) {
      // Package info comes from IGD.C here, while H stores entries through IGD.B; with no info or
      // no stored entries there is nothing to apply.
      var pkgInfo = IGD.C(docxPackage);

      if (pkgInfo == null || pkgInfo.ZOrders == null) {
        return;
      }

      foreach (var zOrder in pkgInfo.ZOrders) {
        zOrder.Fixup();
      }
    }

    public void G(FQC child) {
      // Only IQC children with a wrapping are accepted. Styles other than the two handled cases
      // fall through the switch and are ignored, and a child already in a list is not added twice.
      if (child == null || child.Wrapping == null || !(child is IQC)) {
        return;
      }

      switch (child.Wrapping.Style) {
        case XZC.E: {
          if (this.wrap1 == null) {
            this.wrap1 = new List<FQC>();
          }

          if (!this.wrap1.Contains(child)) {
            this.wrap1.Add(child);
          }

          break;
        }

        case XZC.D: {
          if (this.wrap0 == null) {
            this.wrap0 = new List<FQC>();
          }

          if (!this.wrap0.Contains(child)) {
            this.wrap0.Add(child);
          }

          break;
        }
      }
    }

    public void H(System.Xml.XmlElement docxPackage) {
      // An instance that never accepted a child is not registered, so F never sees empty entries.
      if (this.wrap1 == null && this.wrap0 == null) {
        return;
      }

      var pkgInfo = IGD.B(docxPackage);

      if (pkgInfo == null) {
        return;
      }

      if (pkgInfo.ZOrders == null) {
        pkgInfo.ZOrders = new List<HQC>();
        pkgInfo.ZOrders.Add(this);
        return;
      }

      HQC existing = null;

      // Entries are matched by comparing the linked elements with ==, so contexts collected
      // separately for the same element end up in one entry.
      foreach (var zOrder in pkgInfo.ZOrders) {
        if (this.link == zOrder.link) {
          existing = zOrder;
          break;
        }
      }

      if (existing == null) {
        pkgInfo.ZOrders.Add(this);
        return;
      }

      // When the stored entry has no list yet, it takes this instance's list object itself.
      // Otherwise AddRange appends with no duplicate check, unlike G.
      if (existing.wrap1 == null) {
        existing.wrap1 = this.wrap1;
      } else if (this.wrap1 != null) {
        existing.wrap1.AddRange(this.wrap1);
      }

      if (existing.wrap0 == null) {
        existing.wrap0 = this.wrap0;
      } else if (this.wrap0 != null) {
        existing.wrap0.AddRange(this.wrap0);
      }
    }

    private void Fixup() {
      if (this.wrap1 != null) {
        // The anchor is the last child when it has the WLD.B(3127) local name. Otherwise the scan
        // keeps overwriting, so the last such child wins, and one is created and appended if none
        // exists.
        JSD wrap = this.link.LastChild as JSD;

        if (wrap == null || wrap.LocalName != WLD.B(3127)) {
          wrap = null;

          foreach (JSD child in this.link.ChildNodes) {
            if (child.LocalName == WLD.B(3127)) {
              wrap = child;
            }
          }

          if (wrap == null) {
            wrap = this.link.SP.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
            this.link.AppendChild(wrap);
          }
        }

        var wrapper = IQC.GH(this.link.SP, WLD.B(3130));

        foreach (var child in this.wrap1) {
          if (child.BindingElement != null) {
            // Children without an element, or whose element has no parent, are skipped. Each moved
            // element is detached before it is appended, so the wrapper keeps the list order.
            if (child.BindingElement.ParentNode != null) {
              child.BindingElement.ParentNode.RemoveChild(child.BindingElement);
              wrapper.BindingElement.AppendChild(child.BindingElement);
            }
          }
        }

        // The wrapper is inserted even when no child was moved.
        this.link.InsertAfter(wrapper.BindingElement, wrap);
      }

      if (this.wrap0 != null) {
        JSD wrap = null;

        // Unlike the branch above, the first matching child wins here. The wrapper inserted by
        // that branch is created by IQC.GH with the same local name, so it can also be chosen as
        // the anchor.
        foreach (JSD child in this.link.ChildNodes) {
          if (child.LocalName == WLD.B(3127)) {
            var element = child.CQ as DQC;

            if (element == null || !(element is PTC) && !(element is EGD)) {
              wrap = child;
              break;
            }
          }
        }

        if (wrap == null) {
          wrap = this.link.SP.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
          this.link.AppendChild(wrap);
        }

        var wrapper = IQC.GH(this.link.SP, WLD.B(3137));

        foreach (var child in this.wrap0) {
          if (child.BindingElement != null) {
            if (child.BindingElement.ParentNode != null) {
              child.BindingElement.ParentNode.RemoveChild(child.BindingElement);
              wrapper.BindingElement.AppendChild(child.BindingElement);
            }
          }
        }

        this.link.InsertBefore(wrapper.BindingElement, wrap);
      }
    }
  }
}
