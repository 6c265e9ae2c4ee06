using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A page of a document: its pixels (DIB, for raster pages), its metadata and orientation.
    /// </summary>
    [Serializable]
    public abstract class ImGearPage : ICloneable
    {
        private ImGearMetadataHead metadata = new ImGearMetadataHead();
        private ImGearOrientation orientation = new ImGearOrientation();
        private ImGearTransparency transparency;

        public abstract ImGearDIB DIB { get; }

        public ImGearMetadataHead Metadata
        {
            get { return metadata; }
            set { metadata = value; }
        }

        public ImGearOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        /// <summary>The colour shown as transparent, or null.</summary>
        public ImGearTransparency Transparency
        {
            get { return transparency; }
            set { transparency = value; }
        }

        /// <summary>The document the page was loaded in, or null for a page loaded alone.</summary>
        public ImGearDocument Document { get; internal set; }

        /// <summary>The annotation page XML saved with the page, or null.</summary>
        internal object D { get; set; }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>A deep copy: the pixels, metadata and orientation are copied.</summary>
        public virtual ImGearPage Clone()
        {
            ImGearPage page = (ImGearPage)MemberwiseClone();
            page.metadata = (ImGearMetadataHead)metadata.Clone();
            page.orientation = (ImGearOrientation)orientation.Clone();
            page.transparency = transparency == null ? null : (ImGearTransparency)transparency.Clone();
            return page;
        }

        /// <summary>Whether the page can be shown: a vector page that displays itself, or a page with pixels.</summary>
        public bool IsDisplayable()
        {
            ImGearVectorPage vectorPage = this as ImGearVectorPage;
            if (vectorPage != null)
                return vectorPage.IB();
            return DIB != null && !DIB.IsEmpty();
        }
    }
}
