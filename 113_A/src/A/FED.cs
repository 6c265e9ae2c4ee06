/*
 * Builds the slide background as a shape that covers the whole slide. PE creates the instance and
 * runs Load. Load takes a fill from the background's own properties or from a theme style
 * reference, turns it into a brush or hands the shape to BF, and adds the resulting RAD shape to
 * WE. The source argument decides which package part resolves an embedded picture.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using System;
using System.Windows;
using System.Windows.Media;
using Background = DocumentFormat.OpenXml.Presentation.Background;
using BlipFill = DocumentFormat.OpenXml.Drawing.BlipFill;

namespace A
{
internal class FED : VWC
  {
    private readonly Background background;

    private FED(Background background, CUC context, DUC transform)
      : base(context, transform)
    {
      this.background = background;
      this.WE.FD = WLD.B(1456);
    }

    internal static FED PE(Background background, CUC context, BackgroundSource source, DUC transform)
    {
      FED fed = new FED(background, context, transform);
      fed.Load(source);
      return fed;
    }

    private void Load(BackgroundSource source)
    {
      // The box starts at the origin and spans the slide size taken from Framework.K.
      this.WE.BoundingBox.F = 0.0;
      this.WE.BoundingBox.G = 0.0;
      this.WE.BoundingBox.H = this.Framework.K.SlideSize.Width;
      this.WE.BoundingBox.I = this.Framework.K.SlideSize.Height;
      if (this.background.BackgroundProperties != null)
      {
        // Each picture, solid or gradient fill element replaces the previous one, so the last such
        // child decides. Other children are ignored.
        foreach (OpenXmlElement openXmlElement in this.background.BackgroundProperties.Elements())
        {
          BlipFill blipFill = openXmlElement as BlipFill;
          if (blipFill != null)
            this.FillStyle = new DZC(blipFill, this.GetImagePart(blipFill, source));
          else if (openXmlElement is SolidFill || openXmlElement is GradientFill)
            this.FillStyle = new DZC(openXmlElement, (ThemePart) null);
        }
      }
      // A style reference, when present, overrides any fill set above, and a missing Index selects
      // style 0.
      if (this.background.BackgroundStyleReference != null)
      {
        uint style = (uint) (this.background.BackgroundStyleReference.Index ?? (UInt32Value) 0U);
        this.FillStyle = this.Framework.L.GetBackgroundOrFillStyle(style);
        this.FillStyle.N(this.background.BackgroundStyleReference);
      }
      OTD oTd = new OTD(0.0, 0.0, this.WE.BoundingBox.H, this.WE.BoundingBox.I);
      Brush foreground = null;
      if (this.FillStyle != null)
      {
        // When P is false, the fill becomes a brush for the slide rectangle, using the shape's
        // rotation or 0. When P is true, no brush is passed and the shape goes to BF after it is
        // created.
        if (!this.FillStyle.P)
          foreground = this.FillStyle.M(this.Framework.L, new Rect(this.WE.BoundingBox.F, this.WE.BoundingBox.G, this.WE.BoundingBox.H, this.WE.BoundingBox.I), this.ShapeTransform != null ? this.ShapeTransform.RotationAngle : 0.0);
      }
      RAD backgroundShape = RAD.GE(this.WE.BindingElement.SP, null, oTd, foreground);
      if (this.FillStyle != null && this.FillStyle.P)
        this.BF((KRC) backgroundShape);
      this.WE.SE(backgroundShape);
    }

    /// <summary>
    /// Resolves the picture's relationship id in the master part, the layout part, or through
    /// Framework.P for any other source. The result is null when the part found is not an
    /// ImagePart.
    /// </summary>
    private ImagePart GetImagePart(BlipFill blipFill, BackgroundSource source)
    {
      switch (source)
      {
        case BackgroundSource.MasterElement:
          return this.Framework.M.GetPartById((string) blipFill.Blip.Embed) as ImagePart;
        case BackgroundSource.LayoutElement:
          return this.Framework.N.GetPartById((string) blipFill.Blip.Embed) as ImagePart;
        default:
          return this.Framework.P((string) blipFill.Blip.Embed) as ImagePart;
      }
    }
  }
}
