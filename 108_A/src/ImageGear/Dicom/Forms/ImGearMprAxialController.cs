/*
 * Axial MPR controller that links its page view to coronal, sagittal and oblique page views. Each
 * of the three linked-view collections raises Changed, and the matching handler adds a
 * reference-line mark on the axial page when the first view arrives. It removes the mark when the
 * last view leaves, and remembers the mark's index so that GetLineData can find it. Page count and
 * page size are derived from the loaded pages, depending on whether they are coronal or sagittal
 * slices or axial ones.
 */
using A;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Formats.DICOM;
using ImageGear.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace ImageGear.Dicom.Forms
{
    public class ImGearMprAxialController : ImGearMprController
    {
        private readonly PageViewCollection coronalViews = new PageViewCollection();

        private readonly PageViewCollection sagittalViews = new PageViewCollection();

        private readonly PageViewCollection obliqueViews = new PageViewCollection();

        /// <summary>
        /// -1 means no mark exists for that view type. Each index is set when its mark is created
        /// and reset to -1 when the mark is removed.
        /// </summary>
        private int coronalMarkIndex = -1;

        private int sagittalMarkIndex = -1;

        private int obliqueMarkIndex = -1;

        public ICollection<ImGearPageView> CoronalViews
        {
            get
            {
                return this.coronalViews;
            }
        }

        public ICollection<ImGearPageView> SagittalViews
        {
            get
            {
                return this.sagittalViews;
            }
        }

        public ICollection<ImGearPageView> ObliqueViews
        {
            get
            {
                return this.obliqueViews;
            }
        }

        protected override ImGearMprViewType ControllerType
        {
            get
            {
                return ImGearMprViewType.ImGearMprViewTypeAxial;
            }
        }

        /// <summary>
        /// Subscribing here lets views added later through the public collections drive mark
        /// creation.
        /// </summary>
        public ImGearMprAxialController(ImGearPageView pageView) : base(pageView)
        {
            this.coronalViews.Changed += new PageViewCollection.ChangedHandler(this.OnCoronalViewsChanged);
            this.sagittalViews.Changed += new PageViewCollection.ChangedHandler(this.OnSagittalViewsChanged);
            this.obliqueViews.Changed += new PageViewCollection.ChangedHandler(this.OnObliqueViewsChanged);
        }

        /// <summary>
        /// Axial, and any view type without a mark, give null; otherwise the stored index goes to
        /// the base lookup.
        /// </summary>
        internal override TDB GetLineData(IGMprViewType viewType)
        {
            int markIndex;
            switch (viewType)
            {
            case IGMprViewType.Coronal:
                markIndex = this.coronalMarkIndex;
                break;
            case IGMprViewType.Sagittal:
                markIndex = this.sagittalMarkIndex;
                break;
            case IGMprViewType.Oblique:
                markIndex = this.obliqueMarkIndex;
                break;
            default:
                markIndex = -1;
                break;
            }
            if (markIndex < 0)
            {
                return null;
            }
            return base.GetLineData(markIndex);
        }

        /// <summary>
        /// Returns the same objects exposed by the public properties, so either path raises the
        /// same handlers; Axial gives null.
        /// </summary>
        internal override ICollection<ImGearPageView> GetViewCollection(IGMprViewType viewType)
        {
            switch (viewType)
            {
            case IGMprViewType.Coronal:
                return this.coronalViews;
            case IGMprViewType.Sagittal:
                return this.sagittalViews;
            case IGMprViewType.Oblique:
                return this.obliqueViews;
            default:
                return null;
            }
        }

        /// <summary>
        /// Coronal or sagittal source pages are rebuilt as axial slices, one per row of the first
        /// source image, so coronal pages 300 rows high give 300 axial pages. Axial source pages
        /// map one to one.
        /// </summary>
        protected internal override int CalculatePageCount()
        {
            switch (base.PagesViewType)
            {
            case ImGearMprViewType.ImGearMprViewTypeCoronal:
            case ImGearMprViewType.ImGearMprViewTypeSagittal:
                return base.Pages[0].DIB.Height;
            default:
                return base.Pages.Count;
            }
        }

        /// <summary>
        /// Uses the same page count as CalculatePageCount. For 200 coronal pages of 512 by 300, the
        /// result is 300 pages of 512 by 200, because each source page becomes one row. Axial
        /// sources keep the first page's own width and height. Pages[0] is read in every branch, so
        /// Pages must not be empty.
        /// </summary>
        protected internal override IImGearSize CalculateInitialSize(out int pageCount)
        {
            switch (base.PagesViewType)
            {
            case ImGearMprViewType.ImGearMprViewTypeCoronal:
            case ImGearMprViewType.ImGearMprViewTypeSagittal:
                pageCount = base.Pages[0].DIB.Height;
                return new ImGearSize
                {
                    cX = base.Pages[0].DIB.Width,
                    cY = base.Pages.Count
                };
            default:
                pageCount = base.Pages.Count;
                return new ImGearSize
                {
                    cX = base.Pages[0].DIB.Width,
                    cY = base.Pages[0].DIB.Height
                };
            }
        }

        /// <summary>
        /// Changes are ignored while the page view has no page. A mark is created only when none
        /// exists and at least one coronal view is present, and it is removed only when one exists
        /// and the last view is gone. Adding a second view, or removing one of several, changes
        /// nothing.
        /// </summary>
        private void OnCoronalViewsChanged(object sender, EventArgs e)
        {
            if (base.PageView.Page == null)
            {
                return;
            }
            if (this.coronalMarkIndex < 0)
            {
                if (this.coronalViews.Count > 0)
                {
                    // Coronal views get a horizontal line in the coronal color read from the
                    // settings at this moment. The index returned by CreateMark is kept for later
                    // lookup and removal.
                    TDB tDB = base.CreateHorizontalLineData(base.Settings.CoronalLineColor);
                    tDB.ViewType = IGMprViewType.Coronal;
                    this.coronalMarkIndex = base.CreateMark(tDB);
                    base.PageView.Update();
                    return;
                }
            }
            else if (this.coronalViews.Count == 0)
            {
                base.ArtForms.Page.MarkRemove(this.coronalMarkIndex);
                this.coronalMarkIndex = -1;
                base.PageView.Update();
            }
        }

        /// <summary>
        /// Same rules as the coronal handler, with a vertical line in the sagittal color.
        /// </summary>
        private void OnSagittalViewsChanged(object sender, EventArgs e)
        {
            if (base.PageView.Page == null)
            {
                return;
            }
            if (this.sagittalMarkIndex < 0)
            {
                if (this.sagittalViews.Count > 0)
                {
                    TDB tDB = base.CreateVerticalLineData(base.Settings.SagittalLineColor);
                    tDB.ViewType = IGMprViewType.Sagittal;
                    this.sagittalMarkIndex = base.CreateMark(tDB);
                    base.PageView.Update();
                    return;
                }
            }
            else if (this.sagittalViews.Count == 0)
            {
                base.ArtForms.Page.MarkRemove(this.sagittalMarkIndex);
                this.sagittalMarkIndex = -1;
                base.PageView.Update();
            }
        }

        /// <summary>
        /// Same rules again, with the base controller's oblique line in the oblique color.
        /// </summary>
        private void OnObliqueViewsChanged(object sender, EventArgs e)
        {
            if (base.PageView.Page == null)
            {
                return;
            }
            if (this.obliqueMarkIndex < 0)
            {
                if (this.obliqueViews.Count > 0)
                {
                    TDB tDB = base.CreateObliqueLineData(base.Settings.ObliqueLineColor);
                    tDB.ViewType = IGMprViewType.Oblique;
                    this.obliqueMarkIndex = base.CreateMark(tDB);
                    base.PageView.Update();
                    return;
                }
            }
            else if (this.obliqueViews.Count == 0)
            {
                base.ArtForms.Page.MarkRemove(this.obliqueMarkIndex);
                this.obliqueMarkIndex = -1;
                base.PageView.Update();
            }
        }
    }
}
