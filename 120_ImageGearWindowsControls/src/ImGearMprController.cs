namespace ImageGear.Windows.Controls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ImageGear.Core;
    using ImageGear.Display;
    using ImageGear.ART;
    using ImageGear.Formats.DICOM;
    using System.Threading;
    using ART_MPRLine_Mark = ImageGear.Windows.Controls.ImGearMprLineMark;
    using ART_MPRLine_Mark_Controller = ImageGear.Windows.Controls.ImGearMprLineCustomController;
    using ART_MPRLine_Mark_AnnotatorController = ImageGear.Windows.Controls.ImGearMprLineResizeController;

    public abstract class ImGearMprController
        : Control
        , IDisposable
    {
        #region Members

        private const string ASYNCHRO_GENERATE_PAGE_KEY = "IG_DICOM_MPR";

        private int _pageNumber;
        private ImGearDocumentPageArray _pages;
        private ImGearMprViewType _viewType;
        private ImGearMprProcessor _processor;

        protected abstract ImGearMprViewType ControllerType { get; }

        private bool _isDisposed;

        private int _left;
        private int _right;
        private int _top;
        private int _bottom;
        private IImGearSize _initialSize;

#region Crazy stuff

        private readonly BackgroundWorker _backgroundWorker = 
            new BackgroundWorker();

        private readonly AutoResetEvent _autoResetEvent = 
            new AutoResetEvent(false);

        private Queue<ART_MPRLine_Mark> _generatePageMarks =
            new Queue<ART_MPRLine_Mark>();

        private Queue<KeyValuePair<ART_MPRLine_Mark, ImGearRasterPage>>
            _pageForDisplays =
                new Queue<KeyValuePair<ART_MPRLine_Mark, ImGearRasterPage>>();

        #endregion
        #endregion
        #region Constructor

        protected ImGearMprController()
        {
            this.SetValue(SettingsProperty, new ImGearMprSettings());

            // Registration is process-wide and static, so the check-then-register runs under one
            // static lock. This keeps two controllers constructed concurrently from both
            // registering the same name.
            lock (ComplexCrazyMagic)
            {
                if (ImGearARTCustomPresentationController.GetCustomController(ART_MPRLine_Mark_Controller_Name) == null)
                {                    
                    ImGearARTCustomPresentationController.RegisterCustomController(
                        ART_MPRLine_Mark_Controller_Name,
                        new ART_MPRLine_Mark_Controller());
                }

                if (ImGearARTCustomController.GetCustomMark(ART_MPRLine_Mark_Controller_Name) == null)
                {
                    ImGearARTCustomController.RegisterCustomMark(ART_MPRLine_Mark_Controller_Name, typeof(ART_MPRLine_Mark));
                }

                if (ImGearAnnotatorMarkController.GetCustomController(ART_MPRLine_Mark_Controller_Name) == null)
                {
                    ImGearAnnotatorMarkController.RegisterCustomController(
                        ART_MPRLine_Mark_Controller_Name,
                        new ART_MPRLine_Mark_AnnotatorController());
                }
            }

            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork);
            _backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(_backgroundWorker_Progress);
            _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
            // The worker loops until Dispose calls CancelAsync. A controller that is never
            // disposed keeps its worker thread alive.
            _backgroundWorker.RunWorkerAsync();
        }
        #endregion

        #region Events

        #endregion
        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="Settings"/> dependency property.
        /// Gets or sets a value that determines settings
        /// and look and feel for MPR.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register(
            "Settings",
            typeof(ImGearMprSettings),
            typeof(ImGearMprController),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="PageNumber"/> dependency property.
        /// Gets or sets the current page number. 
        /// </summary>
        public static readonly DependencyProperty PageNumberProperty =
            DependencyProperty.Register(
            "PageNumber",
            typeof(int),
            typeof(ImGearMprController),
            new PropertyMetadata(OnPageNumberChanged));

        /// <summary>
        /// Identifies the <see cref="PageCount"/> dependency property.
        /// Gets the total number of pages in the document. 
        /// </summary>
        public static readonly DependencyProperty PageCountProperty =
            DependencyProperty.Register(
            "PageCount",
            typeof(int),
            typeof(ImGearMprController),
            new PropertyMetadata());

        /// <summary>
        /// Identifies the <see cref="PageDisplay"/> dependency property.
        /// Gets or sets the current page display.
        /// </summary>
        public static readonly DependencyProperty PageDisplayProperty =
            DependencyProperty.Register(
            "PageDisplay",
            typeof(ImGearPresentationPageDisplay),
            typeof(ImGearMprController),
            new PropertyMetadata());

        /// <summary>
        /// Identifies the <see cref="MinimumPageNumber"/> dependency property.
        /// Gets the minimum allowed page number.
        /// </summary>
        public static readonly DependencyProperty MinimumPageNumberProperty =
            DependencyProperty.Register(
            "MinimumPageNumber",
            typeof(int),
            typeof(ImGearMprController),
            new PropertyMetadata(0));

        /// <summary>
        /// Identifies the <see cref="MaximumPageNumber"/> dependency property.
        /// Gets the maximum allowed page number.
        /// </summary>
        public static readonly DependencyProperty MaximumPageNumberProperty =
            DependencyProperty.Register(
            "MaximumPageNumber",
            typeof(int),
            typeof(ImGearMprController),
            new PropertyMetadata(0));

        /// <summary>
        /// Gets or sets the page display.
        /// </summary>
        public ImGearPresentationPageDisplay PageDisplay
        {
            get
            {
                return (ImGearPresentationPageDisplay)this.GetValue(PageDisplayProperty);
            }
            set
            {
                this.SetValue(PageDisplayProperty, value);
            }
        }

        /// <summary>
        /// Gets the pages.
        /// </summary>
        public ImGearDocumentPageArray Pages
        {
            get
            {
                return _pages;
            }
        }

        /// <summary>
        /// Gets the pages view type.
        /// </summary>
        public ImGearMprViewType PagesViewType
        {
            get
            {
                return _viewType;
            }
        }

        /// <summary>
        /// Gets the total number of pages in the document.
        /// </summary>
        /// <value>
        /// The total number of pages.
        /// </value>
        public int PageCount
        {
            get
            {
                return (int)this.GetValue(PageCountProperty);
            }
        }

        /// <summary>
        /// Gets or sets the current page number.
        /// </summary>
        /// <value>
        /// The index of the current page.
        /// </value>
        public int PageNumber
        {
            get
            {
                return (int)this.GetValue(PageNumberProperty);
            }
            set
            {
                this.SetValue(PageNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets a value that indicates Mpr settings.
        /// </summary>
        public ImGearMprSettings Settings
        {
            get
            {
                return (ImGearMprSettings)this.GetValue(SettingsProperty);
            }
        }

        /// <summary>
        /// Gets the minimum page number.
        /// </summary>
        public int MinimumPageNumber
        {
            get
            {
                return (int)this.GetValue(MinimumPageNumberProperty);
            }
        }

        /// <summary>
        /// Gets the maximum page number.
        /// </summary>
        public int MaximumPageNumber
        {
            get
            {
                return (int)this.GetValue(MaximumPageNumberProperty);
            }
        }

        internal int Left
        {
            get
            {
                return _left;
            }
            set
            {
                _left = value;
            }
        }

        internal int Right
        {
            get
            {
                return _right;
            }
            set
            {
                _right = value;
            }
        }

        internal int Top
        {
            get
            {
                return _top;
            }
            set
            {
                _top = value;
            }
        }

        internal int Bottom
        {
            get
            {
                return _bottom;
            }
            set
            {
                _bottom = value;
            }
        }

        internal IImGearSize InitialSize
        {
            get
            {
                return _initialSize;
            }
            private set
            {
                _initialSize = value;
            }
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        public void SetPages(ImGearDocumentPageArray pages, ImGearMprViewType pagesViewType)
        {
            ImGearMprProcessor.ValidatePages(pages);

            _pages = pages;
            this._viewType = pagesViewType;

            int pageCount;

            // InitialSize must be set before SetStartEndPointsAndTrims, which reads it for the right and bottom
            // bounds.
            this.InitialSize = this.CalculateInitialSize(out pageCount);

            this.SetValue(PageCountProperty, pageCount);

            this.SetStartEndPointsAndTrims();

            _processor = new ImGearMprProcessor(pages, pagesViewType);
            // If PageNumber is already 0, setting it raises no change callback. The explicit
            // GenerateViewPage(0) below ensures the first view is always built.
            this.PageNumber = 0;

            this.GenerateViewPage(0);
        }

        internal void SetStartEndPointsAndTrims()
        {
            this.Left = 0;
            this.Right = this.InitialSize.cX;
            this.Top = 0;
            this.Bottom = this.InitialSize.cY;

            this.SetValue(MinimumPageNumberProperty, 0);
            // With a page count of 0 this gives a maximum of -1.
            this.SetValue(MaximumPageNumberProperty, this.PageCount - 1);

            // Update page display
            if (this.PageDisplay != null)
            {
                // Always shows the first page, whatever PageNumber currently is.
                this.PageDisplay.Page = this.Pages[0];
            }
        }

        internal ImGearRasterPage GetMprPage(ART_MPRLine_Mark mark, bool drawImage)
        {
            if (mark == null) { return null; }

            ImGearRasterPage page;
            bool inverted;

            // If resize mode is Both, pass mark description as row and column.
            // The oblique view is 180 degrees rotated version of the original mark.
            // If 180 degrees rotated version is requested,  we have to modify it.

            if (mark.ResizeMode == IGMprLineResizeMode.None)
            {
                // The controller's own plane, a line across the source slices (see
                // GenerateViewPage), shown as the slices stand; a sagittal view of coronal slices
                // is turned, as the visualizer reads its lines (Left..Right down, Top..Bottom
                // across).
                page = _processor.GetPlane(
                    mark.StartPoint.X, mark.StartPoint.Y, mark.EndPoint.X, mark.EndPoint.Y,
                    mark.Z1, mark.Z2,
                    _viewType, _viewType == ImGearMprViewType.Coronal && this.ControllerType == ImGearMprViewType.Sagittal, true);
            }
            else if (mark.ResizeMode == IGMprLineResizeMode.Both)
            {
                inverted = false;

                switch (_viewType)
                {
                    case ImGearMprViewType.Sagittal:
                        if (this.ControllerType == ImGearMprViewType.Coronal)
                        {
                            inverted = true;
                        }
                        break;
                    case ImGearMprViewType.Coronal:
                        inverted = true;
                        break;
                    case ImGearMprViewType.Axial:
                    default:
                        break;
                }

                page = _processor.GetPlane(
                    mark.StartPoint.X, mark.StartPoint.Y, mark.EndPoint.X, mark.EndPoint.Y,
                    mark.Z1, mark.Z2,
                    _viewType, inverted, true);
            }
            else // Resize Horizontal/Vertical
            {
                // These marks are in display coordinates, so the current Left/Top offsets are
                // added to map them into volume coordinates.
                int xShift = this.Left;
                int yShift = this.Top;

                inverted = false;

                switch (this.ControllerType)
                {
                    case ImGearMprViewType.Sagittal:
                        if (mark.ViewType == IGMprViewType.Sagittal)
                        {
                            inverted = true;
                        }
                        break;
                    case ImGearMprViewType.Coronal:
                        inverted = true;
                        if (_viewType == ImGearMprViewType.Sagittal)
                        {
                            // Coronal controllers over sagittal source data have their axes
                            // transposed, so the two offsets swap.
                            xShift = this.Top;
                            yShift = this.Left;
                        }
                        break;
                    case ImGearMprViewType.Axial:
                    default:
                        break;
                }

                page = _processor.GetPlane(
                    xShift + mark.StartPoint.X,
                    yShift + mark.StartPoint.Y,
                    xShift + mark.EndPoint.X,
                    yShift + mark.EndPoint.Y,
                    this.ControllerType,
                    inverted, true);
            }            

            // An empty plane is returned as null, and UpdateDisplay then clears the target
            // display's page.
            if (page.DIB.Height < 1 || page.DIB.Width < 1)
            {
                page = null;
            }

            if (drawImage)
            {
                // Only call with drawImage true on the UI thread, since this sets display pages
                // directly.
                this.UpdateDisplay(mark, page);
            }

            return page;
        }

        internal ART_MPRLine_Mark GetMark(int index)
        {
            // Returns null when the mark at that index is not an MPR line.
            return ((ImGearARTPage)((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(index) as ART_MPRLine_Mark;
        }

        /// <summary>
        /// Rebuilds the view for the page even when PageNumber did not change, as setting a new
        /// PageNumber does.
        /// </summary>
        internal void NotifyPageChanged(int pageNumber)
        {
            this.GenerateViewPage(pageNumber);
        }

        /// <summary>
        /// Shows the plane under each of this controller's lines in the display linked to it, as
        /// a moved line does; used once the lines of a new main view are made.
        /// </summary>
        internal void PrepareViews()
        {
            foreach (IGMprViewType viewType in Enum.GetValues(typeof(IGMprViewType)))
            {
                this.GetMprPage(this.FindLine(viewType), true);
            }
        }

        /// <summary>
        /// Selects (or clears) a line on this controller's ART page, so the annotator shows its
        /// handles and resize cursors over it. A null line (no linked view) is skipped.
        /// </summary>
        internal void SetLineCursor(ART_MPRLine_Mark line, bool state)
        {
            if (line != null)
            {
                ((ImGearARTPage)((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage).MarkSelect(line, state);
            }
        }

        internal void EnsureAnnotationPage()
        {
            if (((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage == null)
            {
                ((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage = new ImGearARTPage();

                // One (only) way of handling MarkChanged event.
                // Otherwise if this method is called many times,
                // many event handlers will be registered and executed.
                ((ImGearARTPage)((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage).MarkChanged -= ArtPage_MarkChanged;
                ((ImGearARTPage)((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage).MarkChanged += ArtPage_MarkChanged;
            }
        }

        internal int AddToDisplayArtPage(ART_MPRLine_Mark mark)
        {
            this.EnsureAnnotationPage();
            return ((ImGearARTPage)((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage).AddMark(mark, ImGearARTCoordinatesType.Page, ART_MPRLine_Mark_Controller_Name);
        }

        internal ART_MPRLine_Mark CreateHorizontalMarkLine(SolidColorBrush lineBrush)
        {
            ImGearRGBQuad color;

            color = new ImageGear.Core.ImGearRGBQuad(lineBrush.Color.R, lineBrush.Color.G, lineBrush.Color.B);

            // Integer division puts the line on the middle row, so a height of 512 gives 256 and
            // 511 gives 255. The line spans the full width.
            var middleY = this.PageDisplay.Page.DIB.Height / 2;

            return new ART_MPRLine_Mark(
                new ImGearPoint(0, middleY),
                new ImGearPoint(this.PageDisplay.Page.DIB.Width, middleY),
                color,
                IGMprLineResizeMode.Horizontal);
        }

        internal ART_MPRLine_Mark CreateVerticalMarkLine(SolidColorBrush lineBrush)
        {
            ImGearRGBQuad color;

            color = new ImageGear.Core.ImGearRGBQuad(lineBrush.Color.R, lineBrush.Color.G, lineBrush.Color.B);

            // Same rule on the x axis: a width of 511 gives column 255, with the line spanning the
            // full height.
            var middleX = this.PageDisplay.Page.DIB.Width / 2;

            return new ART_MPRLine_Mark(
                new ImGearPoint(middleX, 0),
                new ImGearPoint(middleX, this.PageDisplay.Page.DIB.Height),
                color,
                IGMprLineResizeMode.Vertical);
        }

        internal ART_MPRLine_Mark CreateMarkLine(SolidColorBrush lineBrush)
        {
            ImGearRGBQuad color;

            color = new ImageGear.Core.ImGearRGBQuad(lineBrush.Color.R, lineBrush.Color.G, lineBrush.Color.B);

            // Diagonal from the top-left to the bottom-right corner of the current page.
            return new ART_MPRLine_Mark(
                new ImGearPoint(0, 0),
                new ImGearPoint(this.PageDisplay.Page.DIB.Width, this.PageDisplay.Page.DIB.Height),
                color,
                IGMprLineResizeMode.Both);
        }

        internal void GenerateViewPage(int pageIndex)
        {
            _pageNumber = pageIndex;

            int x1;
            int y1;
            int x2;
            int y2;
            int z1;
            int z2;
            ART_MPRLine_Mark mark = null;

            // When the source pages already match this controller's view, the slice is shown
            // directly. Otherwise a plane is requested from the volume in the background.
            if (this._viewType == this.ControllerType)
            {
                if (this.PageDisplay == null)
                {
                    this.PageDisplay = new ImGearPresentationPageDisplay();
                    this.PageDisplay.Background.Mode = ImGearBackgroundModes.Solid;
                    this.PageDisplay.Background.Color = new ImGearRGBQuad(0, 0, 0);
                }
                this.PageDisplay.Page = this.Pages[_pageNumber];

            }
            else
            {
                // we work with controller's view, but return, if necessary, projected view.
                if (this.PageDisplay != null && ((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage != null)
                {
                    x1 = 0;
                    y1 = 0;
                    x2 = 0;
                    y2 = 0;
                    z1 = 0;
                    z2 = 0;

                    switch (this.ControllerType)
                    {
                        case ImGearMprViewType.Coronal:
                            if (this._viewType == ImGearMprViewType.Axial)
                            {
                                x1 = this.Left;
                                x2 = this.Right;
                                // The plane is fixed at the slice index on one axis and spans the
                                // current Left..Right and Top..Bottom bounds on the others. For
                                // example, page 40 with bounds 0..512 gives a line from (0,40) to
                                // (512,40): the source slices' row 40.
                                y1 = y2 = _pageNumber;
                                z1 = this.Top;
                                z2 = this.Bottom;
                            }
                            else if (this._viewType == ImGearMprViewType.Sagittal)
                            {
                                y1 = this.Left;
                                y2 = this.Right;
                                x1 = x2 = _pageNumber;
                                z1 = this.Top;
                                z2 = this.Bottom;
                            }
                            break;

                        case ImGearMprViewType.Sagittal:
                            if (this._viewType == ImGearMprViewType.Axial)
                            {
                                y1 = this.Left;
                                y2 = this.Right;
                                x1 = x2 = _pageNumber;
                                z1 = this.Top;
                                z2 = this.Bottom;
                            }
                            else if (this._viewType == ImGearMprViewType.Coronal)
                            {
                                y1 = this.Left;
                                y2 = this.Right;
                                x1 = x2 = _pageNumber;
                                z1 = this.Top;
                                z2 = this.Bottom;
                            }
                            break;

                        case ImGearMprViewType.Axial:
                        default:
                            if (this._viewType == ImGearMprViewType.Sagittal)
                            {
                                x1 = this.Left;
                                x2 = this.Right;
                                y1 = y2 = _pageNumber;
                                z1 = this.Top;
                                z2 = this.Bottom;
                            }
                            else if (this._viewType == ImGearMprViewType.Coronal)
                            {
                                x1 = this.Left;
                                x2 = this.Right;
                                y1 = y2 = _pageNumber;
                                z1 = this.Top;
                                z2 = this.Bottom;
                            }
                            break;
                    }

                    mark = new ART_MPRLine_Mark(
                        new ImGearPoint(x1, y1),
                        new ImGearPoint(x2, y2),
                        new ImGearRGBQuad(0, 0, 0),
                        IGMprLineResizeMode.None
                        );
                    // Resize mode None marks the controller's own plane: GetMprPage cuts it from the
                    // source slices between Z1 and Z2, and UpdateDisplay shows it in PageDisplay.
                    mark.ViewType = IGMprViewType.Oblique;
                    mark.Z1 = z1;
                    mark.Z2 = z2;

                    // Enqueue under the lock, then signal outside it, so the worker never waits on
                    // the lock while being woken.
                    lock (_generatePageMarks)
                    {
                        _generatePageMarks.Enqueue(mark);
                    }
                    _autoResetEvent.Set();
                }
            }

            return;
        }

        protected internal abstract IImGearSize CalculateInitialSize(out int pageCount);

        protected virtual void Dispose(bool disposing)
        {
            if (!this._isDisposed)
            {
                try
                {
                    if (disposing && _backgroundWorker != null)
                    {
                        _backgroundWorker.CancelAsync();
                        _backgroundWorker.Dispose();
                        _autoResetEvent.Close();
                    }
                }
                finally
                {
                    // Set in finally so a second Dispose call is a no-op even if cancellation
                    // throws.
                    this._isDisposed = true;
                }
            }
        }

        protected internal abstract int CalculatePageCount();

        internal abstract ART_MPRLine_Mark FindLine(IGMprViewType viewType);

        internal abstract ImGearPresentationPageDisplay FindPageDisplay(IGMprViewType viewType);

        #endregion
        #region Event Handlers 

        private static void OnPageNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImGearMprController controller
                = d as ImGearMprController;

            // Rejects negative indexes, indexes at or past PageCount, and any change made before
            // SetPages has supplied pages.
            if (controller.Pages == null || ((int)e.NewValue) < 0 || ((int)e.NewValue) >= controller.PageCount)
            {
                throw new IndexOutOfRangeException("Required view type is not valid.");
            }

            controller.GenerateViewPage((int)e.NewValue);
        }

        private static readonly object
            ComplexCrazyMagic = new object();

        private static readonly string ART_MPRLine_Mark_Controller_Name = typeof(ART_MPRLine_Mark).Name;

        /// <summary>
        /// Pass-through generation of MPR page.
        /// </summary>
        /// <param name="sender">BackgroundWorker</param>
        /// <param name="e">Background worker event argument</param>
        /// <remarks>
        /// Purpose of this function is to generate MPR Page.
        /// It checks whether the ugly
        /// Enqueue/Dequeue/AutoResetEvent set is received or not?
        /// </remarks>
        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!_backgroundWorker.CancellationPending)
            {
                // The 500 ms timeout lets the loop notice CancelAsync at least twice a second even
                // when no work is signalled.
                if (_autoResetEvent.WaitOne(500))
                {
                    ART_MPRLine_Mark mark = null;

                    lock (_generatePageMarks)
                    {
                        // Drains the whole queue and keeps only the newest mark, so rapid drags
                        // coalesce into one plane rebuild. Older requests are dropped, not
                        // processed.
                        while (_generatePageMarks.Count > 0)
                        {
                            mark = _generatePageMarks.Dequeue();
                        }
                    }
                    if (mark != null)
                    {
                        // Runs with drawImage false because this is the worker thread. The display
                        // is updated later in the progress handler, on the thread that called
                        // RunWorkerAsync.
                        var result = this.GetMprPage(mark, false);
                        ImGearRasterPage rasterPage = (ImGearRasterPage)result;

                        lock (_pageForDisplays)
                        {
                            _pageForDisplays.Enqueue(
                                new KeyValuePair<ART_MPRLine_Mark, ImGearRasterPage>(mark, rasterPage));
                        }

                        // ReportProgress is what carries the result back to the constructing
                        // thread. The percentage value is ignored by the handler.
                        _backgroundWorker.ReportProgress(10);
                    }
                }
            }
        }

        private void _backgroundWorker_Progress(object sender, ProgressChangedEventArgs e)
        {
            KeyValuePair<ART_MPRLine_Mark, ImGearRasterPage> useMe;
            lock (_pageForDisplays)
            {
                // Each report pairs with one enqueue, but the guard keeps a report with no waiting
                // page from throwing on Dequeue.
                if (_pageForDisplays.Count == 0)
                {
                    return;
                }
                useMe = _pageForDisplays.Dequeue();
            }

            this.UpdateDisplay(useMe.Key, useMe.Value);
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null && !this._isDisposed)
            {
                _backgroundWorker.RunWorkerAsync();
            }
        }

        private void UpdateDisplay(ART_MPRLine_Mark mark, ImGearRasterPage markImage)
        {
            if (mark == null) { return; }

            if (mark.ResizeMode == IGMprLineResizeMode.None)
            {
                // The controller's own plane (GenerateViewPage) goes to its own view. Lines update
                // whichever view FindPageDisplay returns for their ViewType (the oblique line the
                // oblique view); if none is found, nothing changes.
                this.PageDisplay.Page = markImage;
            }
            else
            {
                ImGearPresentationPageDisplay currentDisplay
                    = this.FindPageDisplay(mark.ViewType);

                if (currentDisplay != null)
                {
                    currentDisplay.Page = markImage;
                }
            }
        }

        private void ArtPage_MarkChanged(object sender, ImGearARTMarkEventArgs e)
        {
            foreach (ImGearARTMark mark in ((ImGearARTPage)((ImGearPageDisplay)this.PageDisplay.InternalUseOnly()).InternalARTPage))
            {
                var lineMark = mark as ART_MPRLine_Mark;
                if (lineMark != null)
                {
                    // The flag is cleared before queueing so the same move is not queued twice.
                    // Only the first changed line per event is handled, because of the return
                    // below.
                    if (lineMark.CoordChanged)
                    {
                        lineMark.CoordChanged = false;
                        lock (_generatePageMarks)
                        {
                            _generatePageMarks.Enqueue(lineMark);
                        }
                        _autoResetEvent.Set();
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
