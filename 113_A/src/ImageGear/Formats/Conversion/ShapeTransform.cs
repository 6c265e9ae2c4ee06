/*
 * Holds the placement of a DrawingML shape and turns it into a WPF transform. Create builds an
 * instance with a zero bounding box and calls Load. Load copies whichever offset, extent, rotation
 * and flip attributes the element carries, converting offsets and extents from EMUs through
 * TSC.EmuToDIPs. GetTransform then reads that state to build a TransformGroup that flips and
 * rotates about the centre of the box.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Drawing;
using System.Windows.Media;
using System.Windows;
using A;
using Drarivan.ImagXpressSDK;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Shape transform details.
  /// </summary>
  internal class ShapeTransform
  {
    /// <summary>
    /// Bounding box of the shape.
    /// </summary>
    public OTD BoundingBox { get; private set; }

    /// <summary>
    /// Rotation angle of the transform.
    /// </summary>
    public double RotationAngle { get; protected set; }

    /// <summary>
    /// Flip horizontal.
    /// </summary>
    public bool FlipHorizontal { get; protected set; }

    /// <summary>
    /// Flip vertical.
    /// </summary>
    public bool FlipVertical { get; protected set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    protected ShapeTransform()
    {
      // Any offset or extent missing from the loaded element leaves that part of the box at 0.
      BoundingBox = new OTD(0, 0, 0, 0);
    }

    /// <summary>
    /// Create from the transform element.
    /// </summary>
    /// <param name="xfrm">Transform element.</param>
    /// <returns>ShapeTransform</returns>
    public static ShapeTransform Create(Transform2D xfrm)
    {
      // Create returns an instance even when xfrm is null. In that case Load leaves the zero box,
      // a rotation of 0 and no flips.
      var shapeTransform = new ShapeTransform();
      shapeTransform.Load(xfrm);
      return shapeTransform;
    }

    /// <summary>
    /// Create from the spreadsheet drawing transform element.
    /// </summary>
    /// <param name="xfrmEMU">EMU Transform element.</param>
    /// <returns>ShapeTransform</returns>
    public static ShapeTransform Create(DocumentFormat.OpenXml.Drawing.Spreadsheet.Transform xfrmEMU)
    {
      var shapeTransform = new ShapeTransform();
      shapeTransform.Load(xfrmEMU);
      return shapeTransform;
    }

    /// <summary>
    /// Load transform element.
    /// </summary>
    /// <param name="xfrm">Transform element.</param>
    public void Load(Transform2D xfrm)
    {
      // Each attribute is written only when present, so calling Load again on the same instance
      // keeps earlier values for any attribute the new element omits.
      if (null == xfrm)
        return;

      if (null != xfrm.Offset)
      {
        // The values are written into the existing BoundingBox object; no new box is created.
        if (null != xfrm.Offset.X)
          BoundingBox.X = TSC.EmuToDIPs((long)xfrm.Offset.X);
        if (null != xfrm.Offset.Y)
          BoundingBox.Y = TSC.EmuToDIPs((long)xfrm.Offset.Y);
      }
      if (null != xfrm.Extents)
      {
        if (null != xfrm.Extents.Cx)
          BoundingBox.Width = TSC.EmuToDIPs((long)xfrm.Extents.Cx);
        if (null != xfrm.Extents.Cy)
          BoundingBox.Height = TSC.EmuToDIPs((long)xfrm.Extents.Cy);
      }
      if (null != xfrm.Rotation)
      {
        // The raw attribute value goes through TSC.Deg. GetTransform later passes the result to
        // RotateTransform, which takes degrees.
        RotationAngle = TSC.Deg(xfrm.Rotation.Value);
      }
      if (null != xfrm.HorizontalFlip)
      {
        FlipHorizontal = xfrm.HorizontalFlip.Value;
      }
      if (null != xfrm.VerticalFlip)
      {
        FlipVertical = xfrm.VerticalFlip.Value;
      }
    }

    /// <summary>
    /// Load transform element.
    /// </summary>
    /// <param name="xfrm">Transform element.</param>
    public void Load(DocumentFormat.OpenXml.Drawing.Spreadsheet.Transform xfrm)
    {
      // Same steps as the Transform2D overload, applied to the spreadsheet drawing element.
      if (null == xfrm)
        return;

      if (null != xfrm.Offset)
      {
        if (null != xfrm.Offset.X)
          BoundingBox.X = TSC.EmuToDIPs((long)xfrm.Offset.X);
        if (null != xfrm.Offset.Y)
          BoundingBox.Y = TSC.EmuToDIPs((long)xfrm.Offset.Y);
      }
      if (null != xfrm.Extents)
      {
        if (null != xfrm.Extents.Cx)
          BoundingBox.Width = TSC.EmuToDIPs((long)xfrm.Extents.Cx);
        if (null != xfrm.Extents.Cy)
          BoundingBox.Height = TSC.EmuToDIPs((long)xfrm.Extents.Cy);
      }
      if (null != xfrm.Rotation)
      {
        RotationAngle = TSC.Deg(xfrm.Rotation.Value);
      }
      if (null != xfrm.HorizontalFlip)
      {
        FlipHorizontal = xfrm.HorizontalFlip.Value;
      }
      if (null != xfrm.VerticalFlip)
      {
        FlipVertical = xfrm.VerticalFlip.Value;
      }
    }

    /// <summary>
    /// Constructs the SVG transform matrix for the shape transform.
    /// </summary>
    /// <returns>The transform group.</returns>
    public System.Windows.Media.TransformGroup GetTransform()
    {
      var transformGroup = new System.Windows.Media.TransformGroup();
      System.Windows.Point topLeft = new System.Windows.Point(BoundingBox.X, BoundingBox.Y);
      System.Windows.Point bottomRight = new System.Windows.Point(topLeft.X + BoundingBox.Width, topLeft.Y + BoundingBox.Height);
      // For example, X = 10, Y = 20, Width = 100 and Height = 50 give corners (10, 20) and (110,
      // 70), so the centre is (60, 45).
      System.Windows.Point centerPoint = new System.Windows.Point((topLeft.X + bottomRight.X) / 2, (topLeft.Y + bottomRight.Y) / 2);

      // Both flips together become one ScaleTransform(-1, -1) about the centre. With neither flip
      // set, no scale is added.
      if (FlipHorizontal)
      {
        if (FlipVertical)
        {
          transformGroup.Children.Add(new ScaleTransform(-1, -1, centerPoint.X, centerPoint.Y));
        }
        else
        {
          transformGroup.Children.Add(new ScaleTransform(-1, 1, centerPoint.X, centerPoint.Y));
        }
      }
      else
      {
        if (FlipVertical)
        {
          transformGroup.Children.Add(new ScaleTransform(1, -1, centerPoint.X, centerPoint.Y));
        }
      }

      // Angles within 0.1 of zero, such as 0.05 or -0.1, add no rotation. The rotation is added
      // after any flip, and a TransformGroup applies its children in order, so the flip happens
      // first.
      if (Math.Abs(RotationAngle) > 0.1)
      {
        transformGroup.Children.Add(new RotateTransform(RotationAngle, centerPoint.X, centerPoint.Y));
      }
      // With no flip and no rotation, the group is returned empty.
      return transformGroup;
    }
  }
}
