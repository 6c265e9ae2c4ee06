using System;
using System.Windows;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats.DICOM;
using ImageGear.ART;
using mprViewType = ImageGear.Windows.Controls.IGMprViewType;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// An ImGearMprAxialController can be used to fill a ImGearStackViewer with a collection of axial pages.
    /// </summary>
    public class ImGearMprAxialController : ImGearMprController
    {
        
        
        #region Static Fields #

        /// <summary>
        /// Identifies the SagittalDisplay dependency property.
        /// </summary>
        public static readonly DependencyProperty SagittalDisplayProperty;
        /// <summary>
        /// Identifies the CoronalDisplay dependency property.
        /// </summary>
        public static readonly DependencyProperty CoronalDisplayProperty;
        /// <summary>
        /// Identifies the ObliqueDisplay dependency property.
        /// </summary>
        public static readonly DependencyProperty ObliqueDisplayProperty;
        /// <summary>
        /// Registers the three display properties and points the default style key at this type, so
        /// the theme style for this control is looked up by its own type rather than by the base
        /// controller's type.
        /// </summary>
        static ImGearMprAxialController()
        {
            // No change callback is registered. Setting a display does not add or remove its line
            // by itself, so InitXxxLine or ResetXxxLine has to be called afterwards.
            SagittalDisplayProperty = DependencyProperty.Register("SagittalDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprAxialController), new PropertyMetadata((PropertyChangedCallback)null));
            CoronalDisplayProperty = DependencyProperty.Register("CoronalDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprAxialController), new PropertyMetadata((PropertyChangedCallback)null));
            ObliqueDisplayProperty = DependencyProperty.Register("ObliqueDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprAxialController), new PropertyMetadata((PropertyChangedCallback)null));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearMprAxialController), new FrameworkPropertyMetadata(typeof(ImGearMprAxialController)));
        }
        #endregion Static Fields

        #region Fields #

        /// <summary>
        /// Each index is -1 while no marker for that view sits on the axial ART page. Otherwise it
        /// holds the value AddToDisplayArtPage returned, which is later passed to MarkGet and MarkRemove.
        /// </summary>
        private int _iCoronalLineIndex = -1;
        private int _iObliqueLineIndex = -1;
        private int _iSagittalLineIndex = -1;

        #endregion Fields

        #region Constructor #


        /// <summary>
        /// Constructor
        /// </summary>
        public ImGearMprAxialController()
        {
            // Line colours follow later Settings changes through this handler. The update methods
            // only set the brush once, when they first create a line.
            Settings.PropertyChanged += Settings_PropertyChanged;
        }
    #endregion Constructor

    #region Public Properties ##

        /// <summary>
        /// Gets the SagittalDisplay.
        /// </summary>
        public ImGearPresentationPageDisplay SagittalDisplay
        {
            
            get
            {
                return (ImGearPresentationPageDisplay)GetValue(SagittalDisplayProperty);
            }
        }

        /// <summary>
        /// Gets the CoronalDisplay.
        /// </summary>
        public ImGearPresentationPageDisplay CoronalDisplay
        {
            
            get
            {
                return (ImGearPresentationPageDisplay)GetValue(CoronalDisplayProperty);
            }
        }

        /// <summary>
        /// Gets the ObliqueDisplay.
        /// </summary>
        public ImGearPresentationPageDisplay ObliqueDisplay
        {
            
            get
            {
                return (ImGearPresentationPageDisplay)GetValue(ObliqueDisplayProperty);
            }
        }
        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// Specifies what kind of MPR it is: axial, coronal, or sagittal.
        /// </summary>
        protected override ImGearMprViewType ControllerType
        {
            get { return ImGearMprViewType.Axial; }
        }
        #endregion Protected Properties

        #region Internal Methods ##

        /// <summary>
        /// Gets the line that represents the location of the specified view type.
        /// </summary>
        /// <param name="viewType">The view type</param>
        internal override ImGearMprLineMark FindLine(mprViewType viewType)
        {
            // Axial and any other view type fall through to -1. The axial controller draws no line
            // for its own plane, so null comes back for them.
            int selectedLineIndex;
            switch (viewType)
            {
                case mprViewType.Coronal:
                    selectedLineIndex = _iCoronalLineIndex;
                    break;
                case mprViewType.Sagittal:
                    selectedLineIndex = _iSagittalLineIndex;
                    break;
                case mprViewType.Oblique:
                    selectedLineIndex = _iObliqueLineIndex;
                    break;
                default:
                    selectedLineIndex = -1;
                    break;
            }

            // A negative index means the marker was never added or has been removed.
            if (selectedLineIndex < 0)
                return null;

            return GetMark(selectedLineIndex);
        }

        /// <summary>
        /// Gets the display on which the line of the specified view type is drawn.
        /// </summary>
        /// <param name="viewType">The view type.</param>
        internal override ImGearPresentationPageDisplay FindPageDisplay(mprViewType viewType)
        {
            // Axial has no display of its own here, so it yields null.
            switch (viewType)
            {
                case mprViewType.Coronal:
                    return CoronalDisplay;
                case mprViewType.Sagittal:
                    return SagittalDisplay;
                case mprViewType.Oblique:
                    return ObliqueDisplay;
                default:
                    return null;
            }
        }

        /// <summary>
        /// This method should be called when either the page, CoronalDisplay, or the Settings.CoronalLineBrush have changed, or when PageDisplay
        /// is about to be processed.
        /// </summary>
        internal void InitCoronalLine()
        {
            // A marker can only be placed once a page is displayed. Before that, the call does
            // nothing and the index stays -1.
            if ((PageDisplay == null) || (PageDisplay.Page == null))
                return;

            // The marker is added only once. Later calls leave an existing marker alone, so a new
            // brush does not reach it from here; Settings_PropertyChanged recolours it instead.
            if (_iCoronalLineIndex < 0)
            {
                // No coronal display means no line is drawn. The index stays -1 and a later call
                // can still add it.
                if (CoronalDisplay != null)
                {
                     var lineMarker = CreateHorizontalMarkLine(Settings.CoronalLineBrush);
                     lineMarker.ViewType = mprViewType.Coronal;
                     _iCoronalLineIndex = AddToDisplayArtPage(lineMarker);
                }
            }
        }

        /// <summary>
        /// This method should be called when either the page, CoronalDisplay, or the Settings.CoronalLineBrush have changed.
        /// </summary>
        internal void ResetCoronalLine()
        {
            if ((PageDisplay == null) || (PageDisplay.Page == null))
                return;

            // The line is removed only after CoronalDisplay has been cleared. While a display is
            // still set, the marker stays.
            if ((_iCoronalLineIndex >= 0) && (CoronalDisplay == null))
            {
                // If there is no ART page yet, the index is kept. A later call can then still
                // remove the marker.
                if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
                {
                    ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove((Int32)_iCoronalLineIndex);
                    _iCoronalLineIndex = -1;
                }
            }
        }

        /// <summary>
        /// This method should be called when either the page, SagittalDisplay, or the Settings.SagittalLineBrush have changed, or when PageDisplay
        /// is about to be processed.
        /// </summary>
        internal void InitSagittalLine()
        {
            if ((PageDisplay == null) || (PageDisplay.Page == null))
                return;

            // Same one-time creation as the coronal line. The sagittal brush is read only at
            // creation.
            if (_iSagittalLineIndex < 0)
            {
                if (SagittalDisplay != null)
                {
                    var lineMarker = CreateVerticalMarkLine(Settings.SagittalLineBrush);
                    lineMarker.ViewType = mprViewType.Sagittal;
                    _iSagittalLineIndex = AddToDisplayArtPage(lineMarker);
                }
            }
        }

        /// <summary>
        /// This method should be called when either the page, SagittalDisplay, or the Settings.SagittalLineBrush have changed.
        /// </summary>
        internal void ResetSagittalLine()
        {
            if ((PageDisplay == null) || (PageDisplay.Page == null))
                return;

            // The line is removed only once SagittalDisplay is null.
            if ((_iSagittalLineIndex >= 0) && (SagittalDisplay == null))
            {
                // The index is reset only when the marker was actually removed from an existing
                // ART page.
                if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
                {
                    ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove((Int32)_iSagittalLineIndex);
                    _iSagittalLineIndex = -1;
                }
            }
        }

        /// <summary>
        /// This method should be called when either the page, ObliqueDisplay, or the Settings.ObliqueLineBrush have changed, or when PageDisplay
        /// is about to be processed.
        /// </summary>
        internal void InitObliqueLine()
        {
            if ((PageDisplay == null) || (PageDisplay.Page == null))
                return;

            // Same one-time creation as the coronal line. The oblique brush is read only at
            // creation.
            if (_iObliqueLineIndex < 0)
            {
                if (ObliqueDisplay != null)
                {
                    var lineMarker = CreateMarkLine(Settings.ObliqueLineBrush);
                    lineMarker.ViewType = mprViewType.Oblique;
                    _iObliqueLineIndex = AddToDisplayArtPage(lineMarker);
                }
            }
        }

        /// <summary>
        /// This method should be called when either the page, ObliqueDisplay, or the Settings.ObliqueLineBrush have changed.
        /// </summary>
        internal void ResetObliqueLine()
        {
            if ((PageDisplay == null) || (PageDisplay.Page == null))
                return;

            // The line is removed only once ObliqueDisplay is null.
            if ((_iObliqueLineIndex >= 0) && (ObliqueDisplay == null))
            {
                // The index is reset only when the marker was actually removed from an existing
                // ART page.
                if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
                {
                    ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove((Int32)_iObliqueLineIndex);
                    _iObliqueLineIndex = -1;
                }
            }
        }
        #endregion Internal Methods

        #region Protected Internal Methods ##

        /// <summary>
        /// Calculates how many pages the controller contains.
        /// </summary>
        protected internal override int CalculatePageCount()
        {
            // When the source pages are coronal or sagittal slices, each image row becomes one
            // axial page. For example, 40 coronal pages of 512x300 give 300 axial pages. Axial
            // source pages map one to one.
            switch (PagesViewType)
            {
                case ImGearMprViewType.Coronal:
                case ImGearMprViewType.Sagittal:
                    return Pages[0].DIB.Height;
                default:
                    return Pages.Count;
            }
        }

        /// <summary>
        /// Calculates the size of the entire volumetric collection and returns the number of pages in the controller.
        /// </summary>
        /// <remarks>
        /// This method should always be called before anything is rendered to the controller.
        /// </remarks>
        protected internal override IImGearSize CalculateInitialSize(out int pageCount)
        {
            // Returns the width and height of one axial page together with the page count. With 40
            // coronal pages of 512x300 the result is size 512x40 and pageCount 300, because the
            // rows across the source stack form the axial image. With axial source pages of
            // 512x512 it is 512x512, with one page per source page.
            switch (PagesViewType)
            {
                case ImGearMprViewType.Coronal:
                case ImGearMprViewType.Sagittal:
                    pageCount = Pages[0].DIB.Height;
                    return new ImGearSize() { cX = Pages[0].DIB.Width, cY = Pages.Count };
                default:
                    pageCount = Pages.Count;
                    return new ImGearSize() { cX = Pages[0].DIB.Width, cY = Pages[0].DIB.Height };
            }
        }

        #endregion Protected Internal Methods

        #region Event Handlers #

        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs for any Settings property, not only the line brushes. All existing lines are
            // recoloured each time.
            if (PageDisplay != null)
            {
                if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
                {
                    // Only lines that have been added are recoloured. An index of -1 is skipped.
                    if (_iCoronalLineIndex >= 0)
                    {
                        var lineMarker = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(_iCoronalLineIndex) as ImGearMprLineMark;
                        // Only R, G and B are copied from the brush colour, so the brush's alpha
                        // has no effect on the marker.
                        lineMarker.Color = new ImGearRGBQuad((int)Settings.CoronalLineBrush.Color.R, (int)Settings.CoronalLineBrush.Color.G, (int)Settings.CoronalLineBrush.Color.B);
                    }
                    if (_iSagittalLineIndex >= 0)
                    {
                        var lineMarker = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(_iSagittalLineIndex) as ImGearMprLineMark;
                        lineMarker.Color = new ImGearRGBQuad((int)Settings.SagittalLineBrush.Color.R, (int)Settings.SagittalLineBrush.Color.G, (int)Settings.SagittalLineBrush.Color.B);
                    } 
                    if (_iObliqueLineIndex >= 0)
                    {
                        var lineMarker = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(_iObliqueLineIndex) as ImGearMprLineMark;
                        lineMarker.Color = new ImGearRGBQuad((int)Settings.ObliqueLineBrush.Color.R, (int)Settings.ObliqueLineBrush.Color.G, (int)Settings.ObliqueLineBrush.Color.B);
                    }
                }
            }
        }
        #endregion Event Handlers
    }
}
