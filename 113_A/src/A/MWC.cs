using System;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace A {
  /// <summary>
  /// Paragraph indentation value.
  /// </summary>
  internal class MWC : ICloneable {
    BFD left;
    BFD right;
    BFD firstLine;

    /// <summary>
    /// Initializes a new instance of the Indentation class.
    /// </summary>
    public MWC() {
      this.Left = null;
      this.Right = null;
      this.FirstLine = null;
    }

    /// <summary>
    /// Gets or sets left side indentation value.
    /// </summary>
    public BFD Left {
      get { return left; }
      set { left = value; }
    }

    /// <summary>
    /// Gets or sets right side indentation value.
    /// </summary>
    public BFD Right {
      get { return right; }
      set { right = value; }
    }

    /// <summary>
    /// Gets or sets first line indentation value.
    /// </summary>
    public BFD FirstLine {
      get { return firstLine; }
      set { firstLine = value; }
    }

    /// <summary>
    /// Adds setter with indentation attribute to the style in case it exists.
    /// </summary>
    /// <param name="style">Current style.</param>
    /// <param name="wordIndentation">Indentation to apply.</param>
    /// <param name="flowDirection">Flow direction.</param>
    /// <param name="oneWayProperty">Indicates whether property is considered to be one-way inherited.</param>
    public static void E(DGD style, Indentation wordIndentation, FlowDirection flowDirection, bool oneWayProperty) {
      // Each side is converted as the raw value divided by 20 and then multiplied by JDD.B. For
      // example, a raw value of 720 gives 36 before that scale is applied.
      MWC indentation = new MWC();

      if (wordIndentation.Left != null) {
        if (wordIndentation.Left.HasValue) {
          indentation.Left = new BFD(JDD.E(wordIndentation.Left.Value) / 20.0 * JDD.B, oneWayProperty);
        }
      }

      if (wordIndentation.Right != null) {
        if (wordIndentation.Right.HasValue) {
          indentation.Right = new BFD(JDD.E(wordIndentation.Right.Value) / 20.0 * JDD.B, oneWayProperty);
        }
      }

      // Start and End are applied after Left and Right, so a present Start or End overrides them.
      // Under RightToLeft, Start maps to the right side and End maps to the left.
      if (wordIndentation.Start != null) {
        if (wordIndentation.Start.HasValue) {
          if (flowDirection == FlowDirection.RightToLeft) {
            indentation.Right = new BFD(JDD.E(wordIndentation.Start.Value) / 20.0 * JDD.B, oneWayProperty);
          } else {
            indentation.Left = new BFD(JDD.E(wordIndentation.Start.Value) / 20.0 * JDD.B, oneWayProperty);
          }
        }
      }

      if (wordIndentation.End != null) {
        if (wordIndentation.End.HasValue) {
          if (flowDirection == FlowDirection.RightToLeft) {
            indentation.Left = new BFD(JDD.E(wordIndentation.End.Value) / 20.0 * JDD.B, oneWayProperty);
          } else {
            indentation.Right = new BFD(JDD.E(wordIndentation.End.Value) / 20.0 * JDD.B, oneWayProperty);
          }
        }
      }

      // Hanging takes precedence over FirstLine. It is stored negated, so a hanging value of 360
      // becomes -18 before scaling, which pulls the first line outward.
      if (wordIndentation.Hanging != null && wordIndentation.Hanging.HasValue) {
        indentation.FirstLine = new BFD(-(JDD.E(wordIndentation.Hanging.Value) / 20.0) * JDD.B, oneWayProperty);
      } else if (wordIndentation.FirstLine != null) {
        if (wordIndentation.FirstLine.HasValue) {
          indentation.FirstLine = new BFD(JDD.E(wordIndentation.FirstLine.Value) / 20.0 * JDD.B, oneWayProperty);
        }
      }

      // The setter is added even when no attribute was set. In that case it carries an indentation
      // whose three sides are all null.
      style.Setters.Add(BHD.F(LXC.SC, indentation, false, oneWayProperty));
    }

    /// <summary>
    /// Creates new value containing both up and down indents values.
    /// </summary>
    /// <param name="up">Upper indentation.</param>
    /// <param name="down">Lower indentation.</param>
    /// <returns>Created value.</returns>
    public static BHD F(BHD up, BHD down) {
      // If either side is not an MWC, the other side is returned unmerged. When both are MWC, each
      // side is combined separately through BFD.Update.
      MWC upIndentation = up.Value as MWC;
      if (upIndentation == null) {
        return down.G();
      }

      MWC downIndentation = down.Value as MWC;
      if (downIndentation == null) {
        return up.G();
      }

      MWC indentation = new MWC();
      indentation.Left = BFD.Update(upIndentation.Left, downIndentation.Left);
      indentation.Right = BFD.Update(upIndentation.Right, downIndentation.Right);
      indentation.FirstLine = BFD.Update(upIndentation.FirstLine, downIndentation.FirstLine);

      return BHD.F(LXC.SC, indentation);
    }

    /// <summary>
    /// Creates deep copy of the indentation.
    /// </summary>
    /// <returns>Copy of the indentation.</returns>
    public MWC G() {
      // Each BFD is copied through Clone, so editing the clone does not affect this instance. Null
      // sides stay null.
      MWC indentation = new MWC();

      if (Left != null) {
        indentation.Left = Left.Clone();
      }

      if (Right != null) {
        indentation.Right = Right.Clone();
      }

      if (FirstLine != null) {
        indentation.FirstLine = FirstLine.Clone();
      }

      return indentation;
    }

    object ICloneable.Clone() {
      return G();
    }
  }
}
