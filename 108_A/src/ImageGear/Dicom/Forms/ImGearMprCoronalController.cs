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
    /// Mpr controller of the coronal view
    /// </summary>
    public class ImGearMprCoronalController : ImGearMprController
    {
        #region members

        private readonly PageViewCollection _sagittalViews = new PageViewCollection();
        private readonly PageViewCollection _axialViews = new PageViewCollection();
        private readonly PageViewCollection _obliqueViews = new PageViewCollection();

        private int _sagittalLine = -1;
        private int _axialLine = -1;
        private int _obliqueLine = -1;

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the ImGearMprCoronalController class
        /// </summary>
        /// <param name="pageView">ImGearPageView object in which ImGearMprCoronalController displays the coronal view.</param>
        public ImGearMprCoronalController( ImGearPageView pageView ) : base( pageView )
        {
            _sagittalViews.Changed += new PageViewCollection.ChangedHandler( OnSagittalPageViewCountChanged );
            _axialViews.Changed += new PageViewCollection.ChangedHandler( OnAxialPageViewCountChanged );
            _obliqueViews.Changed += new PageViewCollection.ChangedHandler( OnObliquePageViewCountChanged );
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets sagittal ImGearPageView collection
        /// </summary>
        public ICollection<ImGearPageView> SagittalViews
        {
            get { return _sagittalViews; }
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
            get { return ImGearMprViewType.Coronal; }
        }

        internal override TDB GetLineData( IGMprViewType lineType )
        {
            int lineNumber;
            switch( lineType )
            {
                case IGMprViewType.Sagittal:
                    lineNumber = _sagittalLine;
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

        internal override ICollection<ImGearPageView> GetViewCollection( IGMprViewType viewType )
        {
            switch( viewType )
            {
                case IGMprViewType.Sagittal:
                    return this._sagittalViews;

                case IGMprViewType.Axial:
                    return this._axialViews;

                case IGMprViewType.Oblique:
                    return this._obliqueViews;

                default:
                    return null;
            }
        }

        protected internal override int CalculatePageCount()
        {
            switch( this.PagesViewType )
            {
                case ImGearMprViewType.Axial:
                    return Pages[0].DIB.Height;

                case ImGearMprViewType.Sagittal:
                    return Pages[0].DIB.Width;

                default:
                    return Pages.Count;
            }
        }

        protected internal override IImGearSize CalculateInitialSize( out int pageCount )
        {
            switch( this.PagesViewType )
            {
                case ImGearMprViewType.Axial:
                    pageCount = Pages[0].DIB.Height;
                    return new ImGearSize { cX = Pages[0].DIB.Width, cY = Pages.Count };

                case ImGearMprViewType.Sagittal:
                    pageCount = Pages[0].DIB.Width;
                    return new ImGearSize { cX = Pages[0].DIB.Height, cY = Pages.Count };

                default:
                    pageCount = Pages.Count;
                    return new ImGearSize { cX = Pages[0].DIB.Width, cY = Pages[0].DIB.Height };
            }
        }

        #endregion

        #region private methods

        private void OnSagittalPageViewCountChanged( object sender, EventArgs e )
        {
            if( null == PageView.Page )
            {
                return;
            }

            if( _sagittalLine < 0 )
            {
                if( _sagittalViews.Count > 0 )
                {
                    TDB options = CreateVerticalLineData( Settings.SagittalLineColor );
                    options.ViewType = IGMprViewType.Sagittal;
                    this._sagittalLine = CreateMark( options );
                    PageView.Update();
                }
            }
            else
            {
                if( _sagittalViews.Count == 0 )
                {
                    ArtForms.Page.MarkRemove( this._sagittalLine );
                    _sagittalLine = -1;
                    PageView.Update();
                }
            }
        }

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
