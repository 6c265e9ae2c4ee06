using DocumentFormat.OpenXml.Packaging;
using Drarivan.ImagXpressSdk;
using Pml = DocumentFormat.OpenXml.Presentation;

namespace A
{
    /// <summary>
    /// The slide renderer: holds what the shapes of one slide are loaded with (the document K, the
    /// theme and colour map L, the master M and layout N, the root element O). Loading the master,
    /// layout and slide shape trees into the output page waits on the shape loaders, which no file
    /// holds, so nothing makes a CUC yet.
    /// </summary>
    internal partial class CUC
    {
        private readonly Pml.Slide slide;

        private readonly SlidePart slidePart;

        /// <summary>
        /// Stays true unless the slide explicitly sets ShowMasterShapes to false.
        /// </summary>
        private readonly bool showMasterShapes = true;

        private CUC(SlidePart slidePart, WSC theme, FFD layout, FFD master, JSD root, OLD document)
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
        public OLD K { get; private set; }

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
        /// Where the shapes of a slide (with those of its master and layout, when shown) are to
        /// load into the root element of the output page; until the shape loaders exist it loads
        /// nothing.
        /// </summary>
        public static void Q(SlidePart slidePart, JSD root, OLD document)
        {
            // The shape trees of the master, layout and slide load into the root through the group
            // loader GED and the shape loaders it calls, with the master and layout (FFD.Create)
            // and the theme with the colour maps of the master, layout and slide (WSC) held by a
            // CUC. No file holds those loaders yet, so nothing is set up and the page has no shapes.
        }
    }
}
