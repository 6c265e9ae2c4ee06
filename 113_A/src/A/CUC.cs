using DocumentFormat.OpenXml.Packaging;
using Drarivan.ImagXpressSdk;
using Pml = DocumentFormat.OpenXml.Presentation;

namespace A
{
    /// <summary>
    /// The slide renderer: holds what the shapes of one slide are loaded with (the document K, the
    /// theme and colour map L, the master M and layout N, the root element O, the background), and
    /// Q loads the background and the master, layout and slide shape trees into the output page.
    /// </summary>
    internal partial class CUC
    {
        private readonly Pml.Slide slide;

        private readonly SlidePart slidePart;

        /// <summary>
        /// Stays true unless the slide explicitly sets ShowMasterShapes to false.
        /// </summary>
        private readonly bool showMasterShapes = true;

        private CUC(SlidePart slidePart, WSC theme, FFD layout, FFD master, JSD root, PowerPointCore document)
        {
            this.slidePart = slidePart;
            this.slide = slidePart.Slide;
            this.L = theme;
            this.N = layout;
            this.M = master;
            this.O = root;
            this.K = document;

            if (this.slide.ShowMasterShapes != null && !this.slide.ShowMasterShapes.Value)
                this.showMasterShapes = false;
        }

        /// <summary>
        /// Gets the document the slide belongs to.
        /// </summary>
        public PowerPointCore K { get; private set; }

        /// <summary>
        /// Gets the theme and colour map of the slide.
        /// </summary>
        public WSC L { get; private set; }

        /// <summary>
        /// Gets the slide master.
        /// </summary>
        public FFD M { get; private set; }

        /// <summary>
        /// Gets the slide layout.
        /// </summary>
        public FFD N { get; private set; }

        /// <summary>
        /// Gets the root element of the output page.
        /// </summary>
        public JSD O { get; private set; }

        /// <summary>
        /// Gets the background of the slide (its own, else its layout's, else its master's); null
        /// when none of them has one.
        /// </summary>
        public FED Background { get; private set; }

        /// <summary>
        /// True while the master or layout shape trees load.
        /// </summary>
        public bool IsLayoutLoading { get; private set; }

        /// <summary>
        /// True while the master shape tree loads.
        /// </summary>
        public bool IsMasterLayoutLoading { get; private set; }

        /// <summary>
        /// Resolves a relationship id against the part whose shapes are being loaded, because ids
        /// are only unique within one part.
        /// </summary>
        public OpenXmlPart P(string relationshipId)
        {
            if (this.IsLayoutLoading)
                return this.IsMasterLayoutLoading ? this.M.GetPartById(relationshipId) : this.N.GetPartById(relationshipId);

            // For slide content the slide part is tried first, then the layout, then the master.
            try
            {
                return this.slidePart.GetPartById(relationshipId);
            }
            catch (System.Exception)
            {
                try
                {
                    return this.N.GetPartById(relationshipId);
                }
                catch (System.Exception)
                {
                    return this.M.GetPartById(relationshipId);
                }
            }
        }

        /// <summary>
        /// Loads the shapes of a slide, with those of its master and layout when shown, into the
        /// root element of the output page.
        /// </summary>
        public static void Q(SlidePart slidePart, JSD root, PowerPointCore document)
        {
            SlideMasterPart masterPart = slidePart.SlideLayoutPart.SlideMasterPart;
            Pml.SlideMaster master = masterPart.SlideMaster;
            Pml.SlideLayout layout = slidePart.SlideLayoutPart.SlideLayout;

            // The master layer always shows its shapes; only the layout and the slide can hide
            // them. A missing ShowMasterShapes on the layout means true.
            FFD masterLayer = FFD.Create(true, master.CommonSlideData, masterPart);
            FFD layoutLayer = FFD.Create(layout.ShowMasterShapes != null ? layout.ShowMasterShapes.Value : true, layout.CommonSlideData, slidePart.SlideLayoutPart);

            // The colour map is taken from the master, then the layout's override, then the
            // slide's, each later one winning.
            WSC theme = new WSC(document);
            theme.LoadFromSlideMaterPart(masterPart);
            if (layout.ColorMapOverride != null)
                theme.LoadColorOverride(layout.ColorMapOverride.OverrideColorMapping);
            if (slidePart.Slide.ColorMapOverride != null)
                theme.LoadColorOverride(slidePart.Slide.ColorMapOverride.OverrideColorMapping);

            CUC cuc = new CUC(slidePart, theme, layoutLayer, masterLayer, root, document);
            if (cuc.slide.CommonSlideData != null)
                cuc.Load(cuc.slide.CommonSlideData);
        }

        private void Load(Pml.CommonSlideData commonSlideData)
        {
            // The background falls back from the slide to the layout to the master.
            BackgroundSource source = BackgroundSource.SlideElement;
            Pml.Background background = commonSlideData.Background;
            if (background == null)
            {
                background = this.N.Background;
                source = BackgroundSource.LayoutElement;
            }
            if (background == null)
            {
                background = this.M.Background;
                source = BackgroundSource.MasterElement;
            }
            if (background != null)
            {
                this.Background = FED.PE(background, this, source, null);
                this.O.AppendChild(this.Background.WE.BindingElement);
            }

            // Master shapes need both the layout and the slide to allow them; while the master or
            // layout trees load, relationship ids resolve against their parts (P).
            if (this.N.ShowMasterShapes && this.showMasterShapes && this.M.ShapeTree != null)
            {
                this.IsLayoutLoading = true;
                this.IsMasterLayoutLoading = true;
                this.O.AppendChild(GED.PE(this.M.ShapeTree, this, null).BindingElement);
            }
            if (this.showMasterShapes && this.N.ShapeTree != null)
            {
                this.IsLayoutLoading = true;
                this.IsMasterLayoutLoading = false;
                this.O.AppendChild(GED.PE(this.N.ShapeTree, this, null).BindingElement);
            }
            this.IsLayoutLoading = false;
            this.IsMasterLayoutLoading = false;

            if (commonSlideData.ShapeTree != null)
                this.O.AppendChild(GED.PE(commonSlideData.ShapeTree, this, null).BindingElement);
        }
    }
}
