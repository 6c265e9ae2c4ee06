/*
 * Loads a group shape and its children into one OED tree. PE builds the instance, and Load first
 * applies the group's transform. It then walks the child elements in document order, creating a
 * node for each shape, nested group, picture, connector or graphic frame and attaching it to WE.
 * Children receive this group's transform, and nested groups recurse through PE with it.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Presentation;

namespace A
{
internal class GED : VWC
  {
    private readonly GroupShapeType groupShape;
    /// <summary>
    /// Stays null when the group has no transform group, and the children then receive null.
    /// </summary>
    private DUC groupTransform;

    private GED(GroupShapeType groupShape, CUC context, DUC transform)
      : base(context, transform)
    {
      this.groupShape = groupShape;
    }

    /// <summary>
    /// True only when the group's application properties hold a placeholder element. False when
    /// either properties element is missing.
    /// </summary>
    public static bool UF(GroupShapeType groupShape)
    {
      if (groupShape.NonVisualGroupShapeProperties != null && groupShape.NonVisualGroupShapeProperties.ApplicationNonVisualDrawingProperties != null)
        return groupShape.NonVisualGroupShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
      return false;
    }

    public static OED PE(GroupShapeType groupShape, CUC context, DUC transform)
    {
      GED ged = new GED(groupShape, context, transform);
      ged.Load();
      return ged.WE;
    }

    private void Load()
    {
      if (this.groupShape.NonVisualGroupShapeProperties != null && this.groupShape.NonVisualGroupShapeProperties.NonVisualDrawingProperties != null)
      {
        string str = (string) this.groupShape.NonVisualGroupShapeProperties.NonVisualDrawingProperties.Name;
        // An empty or missing name keeps whatever WE.FD already holds.
        if (!string.IsNullOrEmpty(str))
          this.WE.FD = str;
      }
      // Must run before the child loop, so groupTransform is already set when the children are
      // created.
      this.ApplyGroupProperties(this.groupShape.GroupShapeProperties);
      foreach (OpenXmlElement openXmlElement in this.groupShape.Elements())
      {
        if (openXmlElement is Shape shape)
        {
          // While a layout is loading, children whose type-specific UF check returns true are
          // skipped; otherwise every recognized child is added. Other element types are ignored.
          if (!this.Framework.IsLayoutLoading || !ALD.UF(shape))
          {
            VWC vwc = ALD.PE(shape, this.Framework, this.groupTransform);
            // When the shape has an EffectiveShapeInfo, it is added ahead of the shape's own node.
            if (vwc.EffectiveShapeInfo != null)
              this.WE.SE(vwc.EffectiveShapeInfo);
            this.WE.SE(vwc.WE);
          }
        }
        else if (openXmlElement is GroupShape childGroup)
        {
          if (!this.Framework.IsLayoutLoading || !GED.UF((GroupShapeType) childGroup))
          {
            OED child = GED.PE((GroupShapeType) childGroup, this.Framework, this.groupTransform);
            this.WE.SE(child);
          }
        }
        else if (openXmlElement is Picture picture)
        {
          if (!this.Framework.IsLayoutLoading || !WWC.UF(picture))
          {
            OED child = WWC.PE(picture, this.Framework, this.groupTransform);
            this.WE.SE(child);
          }
        }
        else if (openXmlElement is ConnectionShape connectionShape)
        {
          if (!this.Framework.IsLayoutLoading || !SGD.UF(connectionShape))
          {
            OED child = SGD.PE(connectionShape, this.Framework, this.groupTransform);
            this.WE.SE(child);
          }
        }
        else if (openXmlElement is GraphicFrame graphicFrame && (!this.Framework.IsLayoutLoading || !XWC.UF(graphicFrame)))
        {
          OED child = XWC.VF(graphicFrame, this.Framework, this.groupTransform);
          // VF can return null, in which case the frame adds nothing.
          if (child != null)
            this.WE.SE(child);
        }
      }
    }

    private void ApplyGroupProperties(GroupShapeProperties properties)
    {
      if (properties == null)
        return;
      DocumentFormat.OpenXml.Drawing.TransformGroup transformGroup = properties.TransformGroup;
      if (transformGroup == null)
        return;
      this.groupTransform = DUC.H(transformGroup);
      // ApplyParentGroup runs before the box is copied, so WE gets the box as it stands after that
      // call.
      this.ApplyParentGroup(this.groupTransform);
      this.WE.BoundingBox.F = this.groupTransform.BoundingBox.F;
      this.WE.BoundingBox.G = this.groupTransform.BoundingBox.G;
      this.WE.BoundingBox.H = this.groupTransform.BoundingBox.H;
      this.WE.BoundingBox.I = this.groupTransform.BoundingBox.I;
    }
  }
}
