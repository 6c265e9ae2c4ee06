/*
 * Places text built from a template paragraph onto the element `WE`. The parent `LLD` supplies the
 * owner document and document for the `DRC` base, image parts, paragraph styles and framework.
 * Both `DF` overloads only measure: they lay out the text and return its bounding box. `PE` draws
 * into `WE`: it first adds a shape at `WE`'s bounding box with the current fill and line styles,
 * then adds the laid-out text over it.
 */
using System;
using System.Windows;

using O = DocumentFormat.OpenXml;
using P = DocumentFormat.OpenXml.Presentation;

namespace Leadtools.ImageProcessing.OfficeFormats.PowerPoint
{
   using A = DocumentFormat.OpenXml.Drawing;
   //----------------------------------------------------------- 

   internal class ERC : DRC
   {
      private LLD _parent;

      public ERC(LLD parent)
         : base(parent.OwnerDocument, parent.Document)
      {
         this.Parent = parent;
      }

      public LLD Parent
      {
         get { return this._parent; }
         private set { this._parent = value; }
      }

      public override O.Packaging.ImagePart OE(string id)
      {
         return Parent.OE(id);
      }

      public OTD DF(string text, A.Paragraph paragraph, double width)
      {
         // Cloning keeps the caller's paragraph unchanged; only the copy gets the new run, so the
         // template's paragraph properties style the text.
         A.Paragraph clone = (A.Paragraph)paragraph.Clone();
         A.Run run = new A.Run();
         run.Text = new A.Text(text);
         clone.AppendChild(run);

         XHD textBody = XHD.KE(clone, null, WE.BindingElement, width, Parent.ParaStyles, Parent.GF, Parent.Framework, null, true);
         // The box's H is reduced to the first line's width when that is smaller, so text measured
         // at width 200 whose first line spans 80 reports H = 80.
         textBody.BoundingBox.H = Math.Min(textBody.BoundingBox.H, textBody.FirstLineMetrics.Width);
         return textBody.BoundingBox;
      }

      public OTD DF(string text, A.Paragraph paragraph)
      {
         // Without an explicit width, the text wraps at the parent's `VE.H`.
         return DF(text, paragraph, Parent.VE.H);
      }

      public void PE(string text, A.Paragraph paragraph, MJD paraStyles)
      {
         RAD shape = RAD.GE(WE.BindingElement.SP, null, WE.BoundingBox, null);
         WE.SE(shape);

         // A null `FillStyle` leaves the shape unfilled. With `P` set, `BF` fills it; otherwise
         // `M` computes the fill from the bounding box passed as a `Rect`.
         if (FillStyle != null)
         {
            if (FillStyle.P)
            {
               BF(shape);
            }
            else
            {
               shape.KD = FillStyle.M(Parent.Framework.L, new Rect(WE.BoundingBox.F, WE.BoundingBox.G, WE.BoundingBox.H, WE.BoundingBox.I), 0.0);
            }
         }

         if (LineStyle != null)
         {
            // The stroke width is scaled by `TSC.LeftRightRatio` before use.
            shape.GD = LineStyle.Width * TSC.LeftRightRatio;
            shape.HD = LineStyle.L(Parent.Style);
            shape.ID = LineStyle.T();
         }

         // A null paragraph still produces the styled shape, just with no text.
         if (paragraph == null)
         {
            return;
         }

         A.Paragraph clone = (A.Paragraph)paragraph.Clone();
         A.Run run = new A.Run();
         run.Text = new A.Text(text);
         clone.AppendChild(run);

         // The binding element is moved to the box's F/G corner before layout, so the text body is
         // placed where the shape was drawn.
         WE.BindingElement.SP.TN.N.X = WE.BoundingBox.F;
         WE.BindingElement.SP.TN.N.Y = WE.BoundingBox.G;

         // `Math.Max` keeps a negative box H from being passed as a negative layout width.
         XHD textBody = XHD.KE(clone, null, WE.BindingElement, Math.Max(0.0, WE.BoundingBox.H), paraStyles, Parent.GF, Parent.Framework, null, true);
         WE.SE(textBody);
      }
   }
}
