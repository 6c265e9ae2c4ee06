using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;

namespace A
{
    /// <summary>
    /// Loads a picture (p:pic): its transform, style and outline through VWC, and its image, sized
    /// to the picture's box and placed at its top-left corner. Written from its caller GED and its
    /// twin PicturePowerPointReader (PowerPointReader.Picture.cs, another version's).
    /// </summary>
    internal class WWC : VWC
    {
        private readonly Picture picture;

        private WWC(Picture picture, CUC context, DUC transform)
            : base(context, transform)
        {
            this.picture = picture;
        }

        /// <summary>
        /// True only when the picture carries a placeholder marker.
        /// </summary>
        public static bool UF(Picture picture)
        {
            if (picture.NonVisualPictureProperties != null && picture.NonVisualPictureProperties.ApplicationNonVisualDrawingProperties != null)
                return picture.NonVisualPictureProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
            return false;
        }

        public static OED PE(Picture picture, CUC context, DUC transform)
        {
            WWC wwc = new WWC(picture, context, transform);
            wwc.Load();
            return wwc.WE;
        }

        private void Load()
        {
            if (this.picture.NonVisualPictureProperties != null && this.picture.NonVisualPictureProperties.NonVisualDrawingProperties != null)
            {
                string name = (string) this.picture.NonVisualPictureProperties.NonVisualDrawingProperties.Name;
                if (!string.IsNullOrEmpty(name))
                    this.WE.FD = name;
            }
            // The properties are read before the image, so the box the image is sized to is set.
            this.ReadNonVisualProperties(this.picture.NonVisualPictureProperties);
            this.ReadShapeStyle(this.picture.ShapeStyle);
            this.ReadShapeProperties(this.picture.ShapeProperties, false);

            // A missing fill, blip or image part leaves the picture without an image.
            BlipFill blipFill = this.picture.BlipFill;
            if (blipFill == null || blipFill.Blip == null || blipFill.Blip.Embed == null)
                return;
            ImagePart imagePart = this.OE(blipFill.Blip.Embed);
            if (imagePart == null)
                return;

            UGD image = UGD.GE(this.WE.BindingElement, imagePart.GetStream(), (int) this.WE.BoundingBox.H, (int) this.WE.BoundingBox.I, blipFill, this.Document);
            if (image == null)
                return;
            image.QC = this.WE.BoundingBox.F;
            image.RC = this.WE.BoundingBox.G;
            this.WE.SE(image);

            // The outline, when the picture has one, is drawn over the image.
            if (this.ShapeTransform != null && this.LineStyle != null)
                this.CreatePrimitives();
        }
    }
}
