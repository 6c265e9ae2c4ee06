/*
 * Draws reference lines on the sagittal page for three other kinds of view (coronal, axial and
 * oblique), and keeps one page-view collection for each of those kinds. Each collection raises
 * Changed, and the matching handler creates that line's mark when the first view arrives or
 * removes it when the last view leaves. The mark number is kept in a field, and -1 means the line
 * is not drawn. GetLineData maps a view type to that field. The two Calculate methods size the
 * sagittal slice stack from the orientation the source pages were taken in.
 */
using A;
using System;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.DICOM;
using ImageGear.Windows.Forms;
using ImageGear.Display;

namespace ImageGear.Dicom.Forms
{
    /// <summary>
    /// Mpr controller of the sagittal view
    /// </summary>
    public class ImGearMprSagittalController : ImGearMprController
    {
        #region members

        /// <summary>
        /// The views in these collections are the ones whose position is shown as a line on this
        /// sagittal view, and the handlers read their Count to decide whether the line should
        /// exist.
        /// </summary>
        private readonly PageViewCollection _coronalViews = new PageViewCollection();
        private readonly PageViewCollection _axialViews = new PageViewCollection();
        private readonly PageViewCollection _obliqueViews = new PageViewCollection();

        /// <summary>
        /// These hold the mark numbers returned by CreateMark. The value -1 means no mark, and both
        /// the count handlers and GetLineData depend on that sentinel.
        /// </summary>
        private int _coronalLine = -1;
        private int _axialLine = -1;
        private int _obliqueLine = -1;

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the ImGearMprSagittalController class
        /// </summary>
        /// <param name="pageView">ImGearPageView object in which ImGearMprSagittalController displays the sagittal view.</param>
        public ImGearMprSagittalController( ImGearPageView pageView ) : base( pageView )
        {
            // The handlers are attached in the constructor, so the collections are tracked for the
            // controller's whole life and a view added at any later time still adds its line.
            _coronalViews.Changed += new PageViewCollection.ChangedHandler( OnCoronalPageViewCountChanged );
            _axialViews.Changed += new PageViewCollection.ChangedHandler( OnAxialPageViewCountChanged );
            _obliqueViews.Changed += new PageViewCollection.ChangedHandler( OnObliquePageViewCountChanged );
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets coronal ImGearPageView collection
        /// </summary>
        public ICollection<ImGearPageView> CoronalViews
        {
            get { return _coronalViews; }
        }

        /// <summary>
        /// Gets axial ImGearPageView collection
        /// </summary>
        public ICollection<ImGearPageView> AxialViews
        {
            get { return _axialViews; }
        }

        /// <summary>
        /// Gets oblique ImGearPageView collection
        /// </summary>
        public ICollection<ImGearPageView> ObliqueViews
        {
            get { return _obliqueViews; }
        }

        /// <summary>
        /// Gets this controller type
        /// </summary>
        protected override ImGearMprViewType ControllerType
        {
            get { return ImGearMprViewType.Sagittal; }
        }

        /// <summary>
        /// Returns the line data of the mark drawn for the given line type. It returns null when
        /// that mark does not exist (field still -1) or when the type is one this controller never
        /// draws, such as Sagittal, which falls to the default case. Callers must expect null.
        /// </summary>
        internal override TDB GetLineData( IGMprViewType lineType )
        {
            int lineNumber;
            switch( lineType )
            {
                case IGMprViewType.Coronal:
                    lineNumber = _coronalLine;
                    break;

                case IGMprViewType.Axial:
                    lineNumber = _axialLine;
                    break;

                case IGMprViewType.Oblique:
                    lineNumber = _obliqueLine;
                    break;

                default:
                    lineNumber = -1;
                    break;
            }
            if( lineNumber < 0 )
            {
                return null;
            }
            return GetLineData( lineNumber );
        }

        /// <summary>
        /// Hands out the same instances the public properties return, so a view added by either
        /// route fires the same Changed handler. Any other type gives null.
        /// </summary>
        internal override ICollection<ImGearPageView> GetViewCollection( IGMprViewType viewType )
        {
            switch( viewType )
            {
                case IGMprViewType.Coronal:
                    return this._coronalViews;

                case IGMprViewType.Axial:
                    return this._axialViews;

                case IGMprViewType.Oblique:
                    return this._obliqueViews;

                default:
                    return null;
            }
        }

        /// <summary>
        /// For axial or coronal source pages, each sagittal slice is one column taken through the
        /// whole stack, so the count is the width of the first page. For example, 40 axial pages
        /// 512 pixels wide give 512 slices. For sagittal sources (default), each page is already a
        /// slice. Both branches need at least one page.
        /// </summary>
        protected internal override int CalculatePageCount()
        {
            switch( this.PagesViewType )
            {
                case ImGearMprViewType.Axial:
                case ImGearMprViewType.Coronal:
                    return Pages[0].DIB.Width;

                default:
                    return Pages.Count;
            }
        }

        /// <summary>
        /// Gives the same page count as CalculatePageCount plus the pixel size of one slice. For
        /// axial or coronal sources, the slice is as wide as a page is high and as tall as the page
        /// count: 40 pages of 512x400 give 512 slices of 400x40. For sagittal sources, the slice is
        /// a page.
        /// </summary>
        protected internal override IImGearSize CalculateInitialSize( out int pageCount )
        {
            switch( this.PagesViewType )
            {
                case ImGearMprViewType.Axial:
                case ImGearMprViewType.Coronal:
                    pageCount = Pages[0].DIB.Width;
                    return new ImGearSize { cX = Pages[0].DIB.Height, cY = Pages.Count };

                default:
                    pageCount = Pages.Count;
                    return new ImGearSize { cX = Pages[0].DIB.Width, cY = Pages[0].DIB.Height };
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Nothing is done while no page is shown, so views added before a page exists get no line
        /// until the collection changes again. The mark is made only on the move from zero views to
        /// one or more, and removed only on the move back to zero. Changes between two non-zero
        /// counts are ignored.
        /// </summary>
        private void OnCoronalPageViewCountChanged( object sender, EventArgs e )
        {
            if( null == PageView.Page )
            {
                return;
            }

            if( _coronalLine < 0 )
            {
                if( _coronalViews.Count > 0 )
                {
                    TDB options = CreateVerticalLineData( Settings.CoronalLineColor );
                    options.ViewType = IGMprViewType.Coronal;
                    this._coronalLine = CreateMark( options );
                    // Redraws the page view so the new mark is shown at once.
                    PageView.Update();
                }
            }
            else
            {
                if( _coronalViews.Count == 0 )
                {
                    ArtForms.Page.MarkRemove( this._coronalLine );
                    // Resetting to -1 after removal lets the next add create a fresh mark, and it
                    // makes GetLineData return null from now on.
                    _coronalLine = -1;
                    PageView.Update();
                }
            }
        }

        /// <summary>
        /// This follows the same add and remove rules as the coronal handler, but draws a
        /// horizontal line in the axial color.
        /// </summary>
        private void OnAxialPageViewCountChanged( object sender, EventArgs e )
        {
            if( null == PageView.Page )
            {
                return;
            }

            if( _axialLine < 0 )
            {
                if( _axialViews.Count > 0 )
                {
                    TDB options = CreateHorizontalLineData( Settings.AxialLineColor );
                    options.ViewType = IGMprViewType.Axial;
                    this._axialLine = CreateMark( options );
                    PageView.Update();
                }
            }
            else
            {
                if( _axialViews.Count == 0 )
                {
                    ArtForms.Page.MarkRemove( this._axialLine );
                    _axialLine = -1;
                    PageView.Update();
                }
            }
        }

        /// <summary>
        /// This follows the same rules again, using the oblique line builder and the oblique color.
        /// </summary>
        private void OnObliquePageViewCountChanged( object sender, EventArgs e )
        {
            if( null == PageView.Page )
            {
                return;
            }

            if( this._obliqueLine < 0 )
            {
                if( this._obliqueViews.Count > 0 )
                {
                    TDB options = CreateObliqueLineData( Settings.ObliqueLineColor );
                    options.ViewType = IGMprViewType.Oblique;
                    this._obliqueLine = CreateMark( options );
                    PageView.Update();
                }
            }
            else
            {
                if( _obliqueViews.Count == 0 )
                {
                    ArtForms.Page.MarkRemove( this._obliqueLine );
                    this._obliqueLine = -1;
                    PageView.Update();
                }
            }
        }

        #endregion
    }
}
