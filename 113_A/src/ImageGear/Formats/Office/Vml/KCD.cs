/*
 * Turns a DrawingML picture into a TTC image vector. A resolves the blip's embedded relationship
 * id to an ImagePart in the document's active part, and returns null at the first missing link. It
 * then lets the picture's Transform2D override the given width and height and supply left and top.
 * It takes any SourceRectangle from the fill for cropping, builds the vector from the image stream
 * and styles it with the parent.
 */
namespace ImageGear.Formats.Office.Vml
{
    using Core;

    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing.Pictures;
    using DocumentFormat.OpenXml.Packaging;
    using Picture = DocumentFormat.OpenXml.Drawing.Pictures.Picture;

    internal static class KCD
    {
        public static FQC A(Picture picData, int width, int height, OIE bindingElement, DGD parent, WordCore doc)
        {
            if (picData.BlipFill == null)
            {
                return null;
            }

            if (picData.BlipFill.Blip == null)
            {
                return null;
            }
            if (picData.BlipFill.Blip.Embed == null)
            {
                return null;
            }

            OpenXmlPart part;
            // An id that does not resolve, or that resolves to a part other than an ImagePart,
            // ends with null.
            ImagePart imagePart = ((OpenXmlPartContainer)doc.ActivePart).TryGetPartById(picData.BlipFill.Blip.Embed, out part) ? part as ImagePart : null;
            if (imagePart == null)
            {
                return null;
            }

            //read the new latest image dimensions from Word Art picture
            double left = 0, top = 0;
            // Extents and offsets are in EMUs, and dividing by 9525 (914400 per inch over 96 DPI)
            // gives pixels. The division is integer division, so 960000 becomes 100. Width and
            // height keep the caller's values when an extent is absent, and left and top stay 0
            // when the offset is absent.
            if (picData != null && picData.ShapeProperties != null)
            {
                Transform2D t2d = picData.ShapeProperties.Transform2D;
                if (t2d != null)
                {
                    Extents extents = t2d.Extents;
                    if (extents != null)
                    {
                        if (extents.Cx != null)
                        {
                            if (extents.Cx.HasValue)
                            {
                                width = (int)JDD.F(extents.Cx.InnerText) / 9525;
                            }
                        }
                        if ((extents.Cy != null) && (extents.Cy.HasValue))
                        {
                            height = (int)JDD.F(extents.Cy.InnerText) / 9525;
                        }
                    }

                    Offset offset = t2d.Offset;
                    if (offset != null)
                    {
                        if (offset.X != null)
                        {
                            if (offset.X.HasValue)
                            {
                                left = (int)JDD.F(offset.X.InnerText) / 9525;
                            }
                        }
                        if (offset.Y != null)
                        {
                            if (offset.Y.HasValue)
                            {
                                top = (int)JDD.F(offset.Y.InnerText) / 9525;
                            }
                        }
                    }
                }
            }

            //now find Source rectangle and use it for correct cropping (if it's available) 
            SourceRectangle sourceRectangle = null;
            // If there are several SourceRectangle children the last one wins, and if there are
            // none, null is passed on.
            foreach (OpenXmlElement element in picData.BlipFill)
            {
                SourceRectangle sourceElement = element as SourceRectangle;
                if (sourceElement != null)
                {
                    sourceRectangle = sourceElement;
                }
            }

            TTC tTCVector = TTC.GH(bindingElement, imagePart.GetStream(),
              width, height, left, top, sourceRectangle);

            // TTC.GH may return null, in which case no style is set and null is returned.
            if (tTCVector != null)
            {
                tTCVector.Style = parent;
            }
            return tTCVector;
        }
    }
}
