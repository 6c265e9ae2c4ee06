namespace A {
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Packaging;
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Represents the base class for chart shapes.
    /// </summary>
    internal abstract class DRC {
        /// <summary>
        /// Created once in the constructor; every bounds change goes through this one element.
        /// </summary>
        private readonly OED rootPath;

        private OIE owner;
        private PowerPointCore document;
        private DZC fill;
        private SCD lineStyle;

        /// <summary>
        /// Initializes a new instance of the <see cref="DRC"/> class.
        /// </summary>
        /// <param name="ownerDocument">
        /// The top level document.
        /// </param>
        /// <param name="document">
        /// The current document.
        /// </param>
        protected DRC(OIE ownerDocument, PowerPointCore document) {
            this.Document = document;
            this.OwnerDocument = ownerDocument;

            // Starts with an empty fill so later fill elements can update it in place.
            this.FillStyle = new DZC(null, null);
            // Must run after Document and OwnerDocument are set, because the root path is created
            // from both.
            this.rootPath = this.XE();
        }

        /// <summary>
        /// Gets the owner document.
        /// </summary>
        public OIE OwnerDocument {
            get { return this.owner; }

            private set { this.owner = value; }
        }

        /// <summary>
        /// Gets the document.
        /// </summary>
        public PowerPointCore Document {
            get { return this.document; }

            private set { this.document = value; }
        }

        /// <summary>
        /// Gets the shape bounds.
        /// </summary>
        public OTD VE {
            get {
                return this.rootPath.BoundingBox; 
            } 
        }

        /// <summary>
        /// Gets the current root path.
        /// </summary>
        public OED WE {
            get { return this.rootPath; }
        }

        /// <summary>
        /// Gets or sets the fill style for the current shape.
        /// </summary>
        public DZC FillStyle {
            get { return this.fill; }

            set { this.fill = value; }
        }

        /// <summary>
        /// Gets or sets the line style for the current shape.
        /// </summary>
        public SCD LineStyle {
            get { return this.lineStyle; }

            set { this.lineStyle = value; }
        }

        /// <summary>
        /// Creates a root path element, used to store all child objects.
        /// </summary>
        /// <returns>
        /// The root path element.
        /// </returns>
        public OED XE() {
            OED shape = OED.GE(this.OwnerDocument, this.Document);
            shape.HasFixedPosition = true;

            return shape;
        }

        /// <summary>
        /// Changes the size and location of the current shape.
        /// </summary>
        /// <param name="x">
        /// The horizontal offset added to the location of the current shape.
        /// </param>
        /// <param name="y">
        /// The vertical offset added to the location of the current shape.
        /// </param>
        /// <param name="width">
        /// The width of the current shape.
        /// </param>
        /// <param name="height">
        /// The height of the current shape.
        /// </param>
        public void YE(double x, double y, double width, double height) {
            // Location is shifted by the offsets, while the size is replaced outright and clamped
            // so a negative width or height becomes zero.
            this.VE.F += x;
            this.VE.G += y;
            this.VE.H = Math.Max(width, 0d);
            this.VE.I = Math.Max(height, 0d);
        }

        /// <summary>
        /// Processes the <c>c:spPr</c> element.
        /// </summary>
        /// <param name="element">
        /// The <c>c:spPr</c> element.
        /// </param>
        public virtual void PE(DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties element) {
            if (element == null) {
                return;
            }

            foreach (OpenXmlElement e in element.Elements()) {
                this.AF(e, false);
            }
        }

        /// <summary>
        /// Processes the <c>a:ln</c> element.
        /// </summary>
        /// <param name="element">
        /// The <c>a:ln</c> element.
        /// </param>
        protected void ZE(Outline element) {
            // The first outline creates the line style; later outlines are merged into the
            // existing one.
            if (this.LineStyle == null) {
                this.LineStyle = new SCD(element);
            } else {
                this.LineStyle.N(element);
            }
        }

        /// <summary>
        /// Processes various shape fill related elements.
        /// Returns <see langword="true"/> if the element was processed.
        /// </summary>
        /// <param name="element">
        /// The element to process.
        /// </param>
        /// <param name="skipImage">
        /// Determines whether to skip fill images.
        /// </param>
        protected bool AF(OpenXmlElement element, bool skipImage) {
            Outline outline = element as Outline;
            if (outline != null) {
                this.ZE(outline);

                return true;
            }

            NoFill noFill = element as NoFill;
            if (noFill != null) {
                this.CF();
                this.FillStyle.N(noFill);

                return true;
            }

            SolidFill solidFill = element as SolidFill;
            if (solidFill != null) {
                this.CF();
                this.FillStyle.N(solidFill);

                return true;
            }

            // An image fill with no matching image part leaves the current fill unchanged but
            // still counts as processed.
            BlipFill blipFill = element as BlipFill;
            if (blipFill != null) {
                // When images are skipped the element falls through and, not matching any other
                // type, is reported as unprocessed.
                if (!skipImage) {
                    ImagePart image = this.OE(blipFill.Blip.Embed);
                    if (image != null) {
                        this.CF();
                        // An image fill replaces the whole fill style instead of updating it, so
                        // earlier colour or gradient settings are dropped.
                        this.FillStyle = new DZC(blipFill, image);
                    }

                    return true;
                }
            }

            GradientFill gradientFill = element as GradientFill;
            if (gradientFill != null) {
                this.CF();
                this.FillStyle.N(gradientFill);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Extracts and sets the image for a current image fill.
        /// </summary>
        /// <param name="animation">
        /// The library animation.
        /// </param>
        protected void BF(KRC animation) {
            // Only fills that carry an image are extracted; any other fill leaves the animation
            // untouched.
            if (this.FillStyle == null || !this.FillStyle.P) {
                return;
            }

            string file = this.BF(this.FillStyle.Image, this.FillStyle.BlipFill);
            // When extraction fails no image settings are written to the animation.
            if (file != null) {
                animation.OD<string>(WLD.B(799), string.Format(WLD.B(3144), file));
                animation.OD<double>(WLD.B(808), this.FillStyle.R());
            }
        }

        /// <summary>
        /// Extracts and saves an image.
        /// </summary>
        /// <param name="image">
        /// The image part.
        /// </param>
        /// <param name="blipFill">
        /// The <c>a:blipFill</c> element.
        /// </param>
        /// <returns>
        /// The path to image file.
        /// </returns>
        private string BF(ImagePart image, BlipFill blipFill) {
            YED imageShape = YED.Create(this.WE.BindingElement.SP);

            UGD temp = UGD.GE(imageShape.BindingElement, image.GetStream(), (int)this.WE.BoundingBox.H, (int)this.WE.BoundingBox.I, blipFill, this.Document);
            if (temp != null) {
                double offsetX = 0d, offsetY = 0d;

                // A stretched image is sized to the full shape bounds; otherwise the image keeps
                // its own size, scaled by the tile ratios.
                if (UGD.DF(blipFill) != null) {
                    imageShape.ShapeWidth = this.WE.BoundingBox.H;
                    imageShape.ShapeHeight = this.WE.BoundingBox.I;
                } else {
                    // Tile ratios default to 1 and offsets to 0 when the tile element or any
                    // attribute is missing.
                    double ratioHorz = 1d, ratioVert = 1d;

                    Tile tile = UGD.EF(blipFill);
                    if (tile != null) {
                        if (tile.HorizontalRatio != null) {
                            ratioHorz = TSC.Pct(tile.HorizontalRatio.Value);
                        }

                        if (tile.VerticalRatio != null) {
                            ratioVert = TSC.Pct(tile.VerticalRatio.Value);
                        }

                        if (tile.HorizontalOffset != null) {
                            offsetX = TSC.EmuToDIPs(tile.HorizontalOffset.Value);
                        }

                        if (tile.VerticalOffset != null) {
                            offsetY = TSC.EmuToDIPs(tile.VerticalOffset.Value);
                        }
                    }

                    // Each dimension is scaled by its own ratio, so horizontal 0.5 and vertical 2
                    // make a 100 by 50 image 50 by 100.
                    imageShape.ShapeWidth = temp.OrigWidth * ratioHorz;
                    imageShape.ShapeHeight = temp.OrigHeight * ratioVert;

                    imageShape.BoundaryMode = string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        WLD.B(7780),
                        temp.OrigWidth,
                        temp.OrigHeight);
                }

                // The tile offset moves the image from the shape's top-left corner; it stays 0 for
                // stretched images.
                imageShape.QC = this.WE.BoundingBox.F + offsetX;
                imageShape.RC = this.WE.BoundingBox.G + offsetY;

                imageShape.Add(temp);

                return imageShape.FD;
            }

            return null;
        }

        /// <summary>
        /// Creates an empty fill style when none is set.
        /// </summary>
        private void CF() {
            // Only creates a fill when none exists, so an existing fill keeps its settings before
            // the next update.
            if (this.FillStyle == null) {
                this.FillStyle = new DZC(null, null);
            }
        }

        /// <summary>
        /// Extracts an image associated with a given relationship ID.
        /// </summary>
        /// <param name="relId">
        /// The relationship ID.
        /// </param>
        /// <returns>
        /// The <see cref="ImagePart"/> object.
        /// </returns>
        public abstract ImagePart OE(string relId);
    }
}
