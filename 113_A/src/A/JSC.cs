/*
 * Holds the state for turning chart shape properties into a drawing group: one group shape created
 * at construction, a fill style and a line style. JE feeds each child element of the properties to
 * UE, which merges outlines into the line style and fills into the fill style. When the fill
 * style's P is true, VE builds an image fill sized to the group box, hands it to the group through
 * PE and records the fill value on the target object. A non-zero angle rotates the fill about the
 * box center. Subclasses supply IE to resolve embedded image ids.
 */
namespace A
{
    using System;
    using System.Globalization;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Presentation;
    using DrawingML = DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing.Charts;

    internal abstract class JSC
    {
        private readonly ESC groupShape;
        private OIE ownerDocument;
        private ExcelCore document;
        private DZC fillStyle;
        private SCD lineStyle;

        protected JSC(OIE ownerDocument, ExcelCore document)
        {
            // Both fields are set before RE runs, because RE builds the group from OwnerDocument
            // and Document.
            this.document = document;
            this.ownerDocument = ownerDocument;
            // A default fill exists from the start; the line style stays null until an outline
            // arrives.
            this.FillStyle = new DZC(null, null);
            this.groupShape = this.RE();  
        }

        public OIE OwnerDocument
        {
            get { return this.ownerDocument; }
            private set { this.ownerDocument = value; }
        }

        public ExcelCore Document
        {
            get { return this.document; }
            private set { this.document = value; }
        }

        public OTD PE
        {
            // Returns the group box itself, so changes made through PE land on the group shape.
            get { return this.groupShape.BoundingBox; }
        }

        public ESC QE
        {
            get { return this.groupShape; }
        }

        public DZC FillStyle
        {
            get { return this.fillStyle; }
            set { this.fillStyle = value; }
        }

        public SCD LineStyle
        {
            get { return this.lineStyle; }
            set { this.lineStyle = value; }
        }

        public ESC RE()
        {
            var r = ESC.AG(this.OwnerDocument, this.Document);
            return r;
        }

        public abstract ImagePart IE(string relId);

        public void SE(double x, double y, double width, double height)
        {
            // Offsets add to the current position, so repeated calls accumulate; sizes replace the
            // old values and clamp at zero, e.g. a width of -5 becomes 0.
            this.PE.F += x;
            this.PE.G += y;
            this.PE.H = Math.Max(width, 0);
            this.PE.I = Math.Max(height, 0);
        }

        public virtual void JE(ChartShapeProperties prop)
        {
            if (prop == null)
            {
                return;
            }

            // Elements that UE does not recognize return false and are skipped.
            foreach (OpenXmlElement element in prop.Elements())
            {
                this.UE(element);
            }
        }

        protected void TE(DrawingML.Outline outline)
        {
            // The first outline creates the line style; later ones merge into it through N.
            if (this.LineStyle == null)
            {
                this.LineStyle = new SCD(outline);
            }
            else
            {
                this.LineStyle.N(outline);
            }
        }

        protected bool UE(OpenXmlElement element)
        {
            // Type tests run in order: outline, no fill, solid fill, picture fill, gradient fill.
            // True means the element was taken as a line or fill setting.
            var outline = element as DrawingML.Outline;

            if (outline != null)
            {
                this.TE(outline);
                return true;
            }

            var noFill = element as DrawingML.NoFill;

            if (noFill != null)
            {
                this.EnsureFillStyle();
                this.FillStyle.N(noFill);
                return true;
            }

            var solidFill = element as DrawingML.SolidFill;

            if (solidFill != null)
            {
                this.EnsureFillStyle();
                this.FillStyle.N(solidFill);
                return true;
            }

            var blipFill = element as DrawingML.BlipFill;

            if (blipFill != null)
            {
                var p = this.IE(blipFill.Blip.Embed);

                // An unresolved image id leaves the fill unchanged but still reports the element
                // as handled.
                if (p != null)
                {
                    this.EnsureFillStyle();
                    // A picture fill replaces the fill style instead of merging into it.
                    this.FillStyle = new DZC(blipFill, p);
                }

                return true;
            }

            var gradientFill = element as DrawingML.GradientFill;

            if (gradientFill != null)
            {
                this.EnsureFillStyle();
                this.FillStyle.N(gradientFill);
                return true;
            }

            return false;
        }

        protected void VE(OPC toObject)
        {
            this.VE(toObject, 0.0);
        }

        protected void VE(OPC toObject, double angle)
        {
            // Nothing happens unless there is a fill style whose P is true.
            if (this.FillStyle == null || !this.FillStyle.P)
            {
                return;
            }

            var it = this.CreateImageFill(this.FillStyle.Image, this.FillStyle.BlipFill);

            if (it != null)
            {
                it.PE(this.QE, toObject);
                toObject.HF(WLD.B(808), this.FillStyle.R());

                if (angle != 0.0)
                {
                    // The rotation pivot is the group box center: F=10 and H=100 give x=60.
                    it.BJ(angle, this.groupShape.BoundingBox.F + this.groupShape.BoundingBox.H * 0.5, this.groupShape.BoundingBox.G + this.groupShape.BoundingBox.I * 0.5);
                }
            }
        }

        private GID CreateImageFill(ImagePart image, DrawingML.BlipFill blipFill)
        {
            var r = GID.AG(this.QE.BindingElement.SP);
            // The box size is truncated to whole units, e.g. 99.7 becomes 99.
            var image2 = MsoPicture.Create(r.BindingElement, image.GetStream(), (int)this.QE.BoundingBox.H, (int)this.QE.BoundingBox.I, blipFill, this.Document);

            if (image2 != null)
            {
                double ix = 0.0, iy = 0.0;

                // With a fill rectangle the image spans the group box; otherwise it keeps its
                // original size, scaled by the tile ratios and shifted by the tile offsets.
                if (MsoPicture.GetFillRectangle(blipFill) != null)
                {
                    r.AH = this.QE.BoundingBox.H;
                    r.BH = this.QE.BoundingBox.I;
                }
                else
                {
                    double sx = 1.0, sy = 1.0;
                    DrawingML.Tile tile = MsoPicture.GetTile(blipFill);

                    if (tile != null)
                    {
                        if (tile.HorizontalRatio != null)
                        {
                            sx = XAD.K(tile.HorizontalRatio.Value);
                        }

                        if (tile.VerticalRatio != null)
                        {
                            sy = XAD.K(tile.VerticalRatio.Value);
                        }

                        if (tile.HorizontalOffset != null)
                        {
                            ix = XAD.C(tile.HorizontalOffset.Value);
                        }

                        if (tile.VerticalOffset != null)
                        {
                            iy = XAD.C(tile.VerticalOffset.Value);
                        }
                    }

                    r.AH = image2.OrigWidth * sx;
                    r.BH = image2.OrigHeight * sy;
                    r.AJ = string.Format(CultureInfo.InvariantCulture, WLD.B(7780), image2.OrigWidth, image2.OrigHeight);
                }

                // Tile offsets apply only in the tiled branch; stretched fills sit at the box
                // origin.
                r.VD = this.QE.BoundingBox.F + ix;
                r.WD = this.QE.BoundingBox.G + iy;
                r.QG(image2);
                return r;
            }

            // A null result from MsoPicture.Create discards the new element.
            return null;
        }

        private void EnsureFillStyle()
        {
            // FillStyle has a public setter, so it can be null when a fill arrives.
            if (this.FillStyle == null)
            {
                this.FillStyle = new DZC(null, null);
            }
        }
    }
}
