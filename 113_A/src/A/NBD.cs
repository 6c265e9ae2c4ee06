namespace A
{
    using DocumentFormat.OpenXml.Packaging;
    using Picture = DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;

    /// <summary>
    /// A picture of a sheet's drawing (xdr:pic): its image, sized to the picture's box, and its
    /// outline when it has one (the twin of the PowerPoint map's WWC, after LSC and KID).
    /// </summary>
    internal class NBD : KSC
    {
        private readonly Picture picture;

        private NBD(Picture picture, GXC worksheet, OIE owner, IHD parentGroup, OTD bounds)
            : base(worksheet, owner, parentGroup, bounds)
        {
            this.picture = picture;
        }

        public static ESC JE(Picture picture, GXC worksheet, OIE owner, IHD parentGroup, OTD bounds)
        {
            NBD result = new NBD(picture, worksheet, owner, parentGroup, bounds);
            result.Load();
            return result.QE;
        }

        private void Load()
        {
            if (picture.NonVisualPictureProperties != null && picture.NonVisualPictureProperties.NonVisualDrawingProperties != null)
            {
                string name = picture.NonVisualPictureProperties.NonVisualDrawingProperties.Name;
                // An empty name leaves the container's existing name unchanged.
                if (!string.IsNullOrEmpty(name))
                {
                    QE.XE = name;
                }
            }

            // The properties are read before the image, so the box the image is sized to is set.
            BF(picture.ShapeStyle);
            CF(picture.ShapeProperties);

            // A missing fill, blip or image part leaves the picture without an image.
            DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill blipFill = picture.BlipFill;
            if (blipFill != null && blipFill.Blip != null && blipFill.Blip.Embed != null)
            {
                ImagePart imagePart = IE(blipFill.Blip.Embed);
                if (imagePart != null)
                {
                    MsoPicture image = MsoPicture.Create(QE.BindingElement, imagePart.GetStream(), (int)QE.BoundingBox.H, (int)QE.BoundingBox.I, blipFill, Document);
                    if (image != null)
                    {
                        image.VD = QE.BoundingBox.F;
                        image.WD = QE.BoundingBox.G;
                        QE.QG(image);
                    }
                }
            }

            // The outline, when the picture has one, is drawn over the image.
            if (ShapeTransform != null && LineStyle != null)
            {
                GF();
            }
        }
    }
}
