/*
 * Shows a list of document pages as thumbnails in a WPF ListBox, builds scaled thumbnails off the
 * UI thread, and keeps a full-size display of the selected page with its annotation marks. Each
 * realized container goes through PrepareContainerForItemOverride. That method either reuses a
 * cached thumbnail or starts a BackgroundWorker, and at most three of those load and shrink pages
 * at once. Finished results are queued, and a 20 ms background timer applies them to their
 * containers. Selection builds SelectedPageDisplay from an in-memory page or from a full-size
 * image loaded in the background, with the neighbours prefetched. Marks come from the MarksLoading
 * event, are cached per item, and flow back from the selected display to its thumbnail through a
 * property notifier.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.IO;
using ImageGear.Display;
using System.ComponentModel;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
namespace ImageGear.Windows.Controls {

    /// <summary>
    /// Represents a thumbnail viewer. 
    /// </summary>
    public class ImGearThumbnailList : ListBox, IImGearCommandManager {
        #region Private Fields

        /// <summary>
        /// Background-priority timer that drains queued generation results. StartTimer creates and
        /// starts it and Unloaded discards it, so it runs only between construction or Loaded and
        /// the next Unloaded.
        /// </summary>
        System.Windows.Threading.DispatcherTimer mTimer = null;

        /// <summary>
        /// Scaled thumbnails per item, with the scale they were shrunk by and their page count. An
        /// entry whose Page is null records a source that failed to load, so that item is not
        /// retried until a reload or a new ItemsSource removes the entry.
        /// </summary>
        private ImGearLRUCacheDictionary<ImGearThumbnailPage, ThumbnailCacheItem> thumbnailCache;
        /// <summary>
        /// Marks per item, filled from the MarksLoading event or from edits on the selected
        /// display. It is handed out read-only through ARTPageCache and changed here only through
        /// its Internal_ methods.
        /// </summary>
        private ImGearReadOnlyDictionary<ImGearThumbnailPage, ImGearARTPage> marksCache;
        /// <summary>
        /// Full-size pages for the selected display, filled by the current-selection loader and by
        /// neighbour prefetching and keyed like the thumbnail cache.
        /// </summary>
        private ImGearLRUCacheDictionary<ImGearThumbnailPage, ImGearPage> fullcache;


        /// <summary>
        /// Together with the next flag, holds the state VerifyHighLevelAPIPresence reads and
        /// writes.
        /// </summary>
        bool imagingHPDFVersionChecked = false;
        bool imagingHPDFIsPresent = false;

        /// <summary>
        /// Watches the ARTPage property of the current SelectedPageDisplay. It is unhooked, stopped
        /// and replaced whenever a new display is made, so only the newest display writes its marks
        /// back.
        /// </summary>
        ImGearNotifier mNotifierARTPage = null;

        /// <summary>
        /// Index of the item whose page SelectedPageDisplay shows, or -1 when nothing is selected.
        /// Full-image loads compare their own index to it so that stale results are dropped.
        /// </summary>
        int mListCurrentItemIndex = -1;

        /// <summary>
        /// Limits how many thumbnail workers run their load at once. Each worker waits on it at the
        /// start of DoWork, and backgroundWorker_RunWorkerCompleted releases it whether the work
        /// finished or was cancelled.
        /// </summary>
        Semaphore m_MaxThread = null;

        /// <summary>
        /// Results waiting to be applied to their containers. PrepareContainerForItemOverride and
        /// the worker completion handler add to it, and the timer removes from its end, so the
        /// newest entries are applied first.
        /// </summary>
        List<GenerationResult> m_GenerationResults = null;

        /// <summary>
        /// Carries what a container needs from preparation through the worker and back to the
        /// timer. Because it is a struct, each worker gets its own copy and returns the filled copy
        /// through e.Result.
        /// </summary>
        private struct GenerationResult {
            public DependencyObject Container;
            public int PageNumber;
            public int PageCount;
            public string Caption;
            public int Index;
            public double Width;
            public double Height;
            public ImGearPage Page;
            public ImGearARTPage ARTPage;
            public double Scale;
            public ImGearThumbnailPage ThumbnailPage;
            public object Item;
            public static bool operator ==(GenerationResult A, GenerationResult B) {
                if (Object.ReferenceEquals(A, null)) {
                    if (Object.ReferenceEquals(B, null)) {
                        return true;
                    }
                }
                // Comparison falls through to Equals, so two results count as equal when they
                // refer to the same item object.
                return A.Equals(B);
            }
            public static bool operator !=(GenerationResult A, GenerationResult B) {
                if (Object.ReferenceEquals(A, null)) {
                    if (Object.ReferenceEquals(B, null)) {
                        return false;
                    }
                }
                return !A.Equals(B);
            }
            /// <summary>
            /// Two results are equal when their Item fields are the same reference, which lets the
            /// queue find and replace an older result for the same item. obj must be a
            /// GenerationResult, or the cast throws.
            /// </summary>
            public override bool Equals(object obj) {
                return ((GenerationResult)obj).Item == Item;
            }
            /// <summary>
            /// Hashes on Item, which PrepareContainerForItemOverride sets before any result is
            /// queued.
            /// </summary>
            public override int GetHashCode() {
                return Item.GetHashCode();
            }
        }

        /// <summary>
        /// Value stored in the thumbnail cache. Page null stands for a source that could not be
        /// opened, and both container preparation and the full-image loader check for it before
        /// using the entry.
        /// </summary>
        private struct ThumbnailCacheItem {
            public ImGearPage Page;
            public double Scale;
            public int PageCount;
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies the ItemBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemBackgroundProperty;
        /// <summary>
        /// Identifies the ItemCaptionBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemCaptionBackgroundProperty;
        /// <summary>
        /// Identifies the ItemCaptionForeground dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemCaptionForegroundProperty;
        /// <summary>
        /// Identifies the ItemBorderBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemBorderBrushProperty;
        /// <summary>
        /// Identifies the ItemBorderThickness dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemBorderThicknessProperty;
        /// <summary>
        /// Identifies the ItemWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty;
        /// <summary>
        /// Identifies the ItemHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty;
        /// <summary>
        /// Identifies the XSpacing dependency property.
        /// </summary>
        public static readonly DependencyProperty XSpacingProperty;
        /// <summary>
        /// Identifies the YSpacing dependency property.
        /// </summary>
        public static readonly DependencyProperty YSpacingProperty;
        /// <summary>
        /// Identifies the ItemsMargin dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemsMarginProperty;
        /// <summary>
        /// Identifies the CacheItemContainers dependency property.
        /// </summary>
        public static readonly DependencyProperty CacheItemContainersProperty;
        /// <summary>
        /// Identifies the SelectedPageDisplay dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedPageDisplayProperty;
        /// <summary>
        /// Identifies the DisplayMarks dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayMarksProperty;
        /// <summary>
        /// Identifies the ScrollDirection dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrollDirectionProperty;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImGearThumbnailList class.
        /// </summary>
        public ImGearThumbnailList()
            : base() {
            // Lets the default template bind to the control's own properties, such as ItemWidth
            // and the item brushes.
            DataContext = this;

            // Both LRU caches get the same capacity figure. Entries are added later with a size
            // computed from the page bitmap, or 0 for failed loads.
            thumbnailCache = new ImGearLRUCacheDictionary<ImGearThumbnailPage, ThumbnailCacheItem>(100000000);
            // The read-only wrapper sits over a private dictionary, so outside code can look marks
            // up through ARTPageCache while only this class adds or removes them.
            marksCache = new ImGearReadOnlyDictionary<ImGearThumbnailPage, ImGearARTPage>(new Dictionary<ImGearThumbnailPage, ImGearARTPage>());
            fullcache = new ImGearLRUCacheDictionary<ImGearThumbnailPage, ImGearPage>(100000000);

            // Raises the data-binding trace threshold to Critical. The trace source is static, so
            // the setting applies to bindings in the whole application, not just this control.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;
            // The semaphore starts with no free slots, and releasing three opens three, so at most
            // three thumbnail workers get past WaitOne at the same time.
            m_MaxThread = new Semaphore(0, 3);
            int previous = m_MaxThread.Release(3);

            m_GenerationResults = new List<GenerationResult>();

            // The timer is started at construction, so results queued before the first Loaded are
            // also drained.
            StartTimer();

            // Unloaded stops and drops the timer and Loaded makes a new one, so a control that is
            // removed and added again keeps draining results.
            this.Unloaded += new RoutedEventHandler(ImGearThumbnailList_Unloaded);
            this.Loaded += new RoutedEventHandler(ImGearThumbnailList_Loaded);
        }

        /// <summary>
        /// Starts the timer again when the control is loaded after an unload.
        /// </summary>
        private void ImGearThumbnailList_Loaded(object sender, RoutedEventArgs e) {
            StartTimer();
        }

        /// <summary>
        /// Makes the timer when there is none, at construction or after an unload, and starts it.
        /// </summary>
        private void StartTimer() {
            // A call while a timer exists only restarts it. The constructor and Loaded both call
            // this, so the first Loaded after construction reuses the timer the constructor made.
            if (mTimer == null) {
                // Timer to request more items to be rendered:
                mTimer = new DispatcherTimer(DispatcherPriority.Background, this.Dispatcher);
                // Every 20 ms a tick applies up to eight queued results, which spreads container
                // updates over many frames instead of applying them all at once.
                mTimer.Interval = TimeSpan.FromMilliseconds(20);
                mTimer.Tick += new EventHandler(timer_Tick);
            }
            mTimer.Start();
        }

        void ImGearThumbnailList_Unloaded(object sender, RoutedEventArgs e) {
            if (mTimer == null)
                return;

            // The handler is detached before the timer is dropped, so the stopped timer no longer
            // calls back into this control.
            mTimer.Tick -= new EventHandler(timer_Tick);
            mTimer.Stop();
            mTimer = null;
        }

        void timer_Tick(object sender, EventArgs e) {
            // A tick does nothing while the queue is empty.
            if (m_GenerationResults.Count > 0) {
                AnalyzeThumbnailGenerationResults();
            }
        }

        /// <summary>
        /// Initializes static members of the ImGearThumbnailList class.
        /// </summary>
        static ImGearThumbnailList() {
            // Default item look: gray background, transparent caption background, an opaque colour
            // for caption text, and a black border 2 units thick.
            ItemBackgroundProperty = DependencyProperty.Register("ItemBackground", typeof(Brush), typeof(ImGearThumbnailList), new PropertyMetadata(new SolidColorBrush(Colors.Gray)));
            ItemCaptionBackgroundProperty = DependencyProperty.Register("ItemCaptionBackground", typeof(Brush), typeof(ImGearThumbnailList), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
            ItemCaptionForegroundProperty = DependencyProperty.Register("ItemCaptionForeground", typeof(Brush), typeof(ImGearThumbnailList), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 153))));
            ItemBorderBrushProperty = DependencyProperty.Register("ItemBorderBrush", typeof(Brush), typeof(ImGearThumbnailList), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
            ItemBorderThicknessProperty = DependencyProperty.Register("ItemBorderThickness", typeof(Thickness), typeof(ImGearThumbnailList), new PropertyMetadata(new Thickness(2)));
            // ItemWidth and ItemHeight, 128 by 144 by default, form the box that worker thumbnails
            // are shrunk to fit. With the spacings, they also set the band offsets used in
            // ScrollIntoView.
            ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(ImGearThumbnailList), new PropertyMetadata(128.0));
            ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(ImGearThumbnailList), new PropertyMetadata(144.0));
            XSpacingProperty = DependencyProperty.Register("XSpacing", typeof(double), typeof(ImGearThumbnailList), new PropertyMetadata(4.0));
            YSpacingProperty = DependencyProperty.Register("YSpacing", typeof(double), typeof(ImGearThumbnailList), new PropertyMetadata(4.0));
            ItemsMarginProperty = DependencyProperty.Register("ItemsMargin", typeof(Thickness), typeof(ImGearThumbnailList), new PropertyMetadata(new Thickness(5.0, 5.0, 0.0, 0.0)));
            // Only CacheItemContainers and DisplayMarks have change callbacks; the other
            // properties are plain storage here.
            CacheItemContainersProperty = DependencyProperty.Register("CacheItemContainers", typeof(bool), typeof(ImGearThumbnailList), new PropertyMetadata(true, new PropertyChangedCallback(OnCacheItemContainersChanged)));
            // SelectedPageDisplay starts null. Each selection or completed full-size load assigns
            // a new display object to it, while mark edits change its ARTPage in place.
            SelectedPageDisplayProperty = DependencyProperty.Register("SelectedPageDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearThumbnailList), new PropertyMetadata(null));
            DisplayMarksProperty = DependencyProperty.Register("DisplayMarks", typeof(bool), typeof(ImGearThumbnailList), new PropertyMetadata(true, new PropertyChangedCallback(OnDisplayMarksChanged)));
            ScrollDirectionProperty = DependencyProperty.Register("ScrollDirection", typeof(ImGearScrollDirection), typeof(ImGearThumbnailList), new PropertyMetadata(ImGearScrollDirection.Vertical));

            // Points the default style key at this type, so the theme style for
            // ImGearThumbnailList applies instead of the ListBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearThumbnailList), new FrameworkPropertyMetadata(typeof(ImGearThumbnailList)));
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the items to display in the thumbnail list.
        /// <para>Either a collection of page objects or a collection of page sources, 
        /// such as file paths, URI, ImGearPage objects, ImGearDocument objects or streams.</para>
        /// </summary>
        public new System.Collections.IEnumerable ItemsSource {
            get { return base.ItemsSource; }
            // Before the new source is set, each current item's worker is cancelled and its
            // thumbnail, full page and marks are dropped. Because this property hides the base one
            // with new, the cleanup runs only when it is set through a reference typed as
            // ImGearThumbnailList.
            set {
                for (int i = 0; i < this.Items.Count; ++i) {
                    ImGearThumbnailPage thumbnailItem = null;
                    var item = this.Items[i];

                    // Items that are not already thumbnail pages are wrapped the same way
                    // PrepareContainerForItemOverride wraps them before using them as cache keys.
                    if (item is ImGearThumbnailPage)
                        thumbnailItem = item as ImGearThumbnailPage;
                    else {
                        thumbnailItem = new ImGearThumbnailPage(item);
                    }

                    // Locking on the source object serialises this cleanup with any worker that is
                    // loading the same source under the same lock.
                    lock (thumbnailItem.Source) {
                        var thumbnailItemContainer = this.ItemContainerGenerator.ContainerFromItem(thumbnailItem) as ImGearThumbnailListItem;
                        // Cancellation is only a request. A worker that is already past its
                        // cancellation check finishes, and its result is still queued.
                        if (thumbnailItemContainer != null && thumbnailItemContainer.BackgroundWorker != null) {
                            thumbnailItemContainer.BackgroundWorker.CancelAsync();
                        }

                        // A focused container is about to be discarded, so keyboard focus moves to
                        // the list itself first.
                        if (thumbnailItemContainer != null && thumbnailItemContainer.IsFocused) {
                            IInputElement focused = Keyboard.Focus(this);
                        }

                        // Each of the three caches is checked, then cleared for this item. The
                        // marks cache uses Internal_Remove because its public face is read-only.
                        if (thumbnailCache.ContainsKey(thumbnailItem))
                            thumbnailCache.Remove(thumbnailItem);

                        if (fullcache.ContainsKey(thumbnailItem))
                            fullcache.Remove(thumbnailItem);

                        if (marksCache.ContainsKey(thumbnailItem))
                            marksCache.Internal_Remove(thumbnailItem);
                    }
                }

                // Selection is cleared and the panel scrolled back to the start while the old
                // items are still in place, before the base ItemsSource is swapped.
                this.SelectedItem = null;
                ScrollToFirstItem();

                base.ItemsSource = value;
            }
        }
        /// <summary>
        /// Gets or sets the background color of items.
        /// </summary>
        public System.Windows.Media.Brush ItemBackground {
            get {
                return (System.Windows.Media.Brush)GetValue(ItemBackgroundProperty);
            }
            set {
                SetValue(ItemBackgroundProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the caption background color of items.
        /// </summary>
        public System.Windows.Media.Brush ItemCaptionBackground {
            get {
                return (System.Windows.Media.Brush)GetValue(ItemCaptionBackgroundProperty);
            }
            set {
                SetValue(ItemCaptionBackgroundProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the caption color of items.
        /// </summary>
        public System.Windows.Media.Brush ItemCaptionForeground {
            get {
                return (System.Windows.Media.Brush)GetValue(ItemCaptionForegroundProperty);
            }
            set {
                SetValue(ItemCaptionForegroundProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the border color of items.
        /// </summary>
        public System.Windows.Media.Brush ItemBorderBrush {
            get {
                return (System.Windows.Media.Brush)GetValue(ItemBorderBrushProperty);
            }
            set {
                SetValue(ItemBorderBrushProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the item border thickness.
        /// </summary>
        public Thickness ItemBorderThickness {
            get {
                return (Thickness)GetValue(ItemBorderThicknessProperty);
            }
            set {
                SetValue(ItemBorderThicknessProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the width of the items.
        /// </summary>
        public double ItemWidth {
            get {
                return (double)GetValue(ItemWidthProperty);
            }
            set {
                SetValue(ItemWidthProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the height of the items.
        /// </summary>
        public double ItemHeight {
            get {
                return (double)GetValue(ItemHeightProperty);
            }
            set {
                SetValue(ItemHeightProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the x-spacing between the items.
        /// </summary>
        public double XSpacing {
            get {
                return (double)GetValue(XSpacingProperty);
            }
            set {
                SetValue(XSpacingProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the y-spacing between the items.
        /// </summary>
        public double YSpacing {
            get {
                return (double)GetValue(YSpacingProperty);
            }
            set {
                SetValue(YSpacingProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the margins for the items.
        /// </summary>
        public Thickness ItemsMargin {
            get {
                return (Thickness)GetValue(ItemsMarginProperty);
            }
            set {
                SetValue(ItemsMarginProperty, value);
            }
        }
        /// <summary>
        /// Reloads the items.
        /// </summary>
        public void ReloadItems() {
            // Same cleanup as the ItemsSource setter, except that marks are kept and focus is not
            // moved, so reloaded thumbnails are drawn again with the marks already loaded.
            for (int i = 0; i < this.Items.Count; ++i) {
                ImGearThumbnailPage thumbnailItem = null;
                var item = this.Items[i];

                if (item is ImGearThumbnailPage)
                    thumbnailItem = item as ImGearThumbnailPage;
                else {
                    thumbnailItem = new ImGearThumbnailPage(item);
                }

                // The lock keeps this cache removal from interleaving with a worker that is
                // writing the same source's entry.
                lock (thumbnailItem.Source) {
                    var thumbnailItemContainer = this.ItemContainerGenerator.ContainerFromItem(thumbnailItem) as ImGearThumbnailListItem;
                    if (thumbnailItemContainer != null) {
                        if (thumbnailItemContainer.BackgroundWorker != null) {
                            thumbnailItemContainer.BackgroundWorker.CancelAsync();
                        }
                    }

                    if (thumbnailCache.ContainsKey(thumbnailItem))
                        thumbnailCache.Remove(thumbnailItem);

                    if (fullcache.ContainsKey(thumbnailItem))
                        fullcache.Remove(thumbnailItem);
                }
            }

            // Refresh regenerates the containers, which runs PrepareContainerForItemOverride again
            // and, with the caches now empty, starts new workers.
            Items.Refresh();
        }

        /// <summary>
        /// Reloads the specified item.
        /// </summary>
        /// <param name="index">The item to reload.</param>
        public void ReloadItem(int index) {
            ImGearThumbnailPage thumbnailItem = null;
            // index must be between 0 and Items.Count - 1. Only this item's cache entries are
            // cleared, but the refresh still prepares every realized container again, and the
            // others are filled from their cached thumbnails.
            var item = this.Items[index];

            if (item is ImGearThumbnailPage)
                thumbnailItem = item as ImGearThumbnailPage;
            else {
                thumbnailItem = new ImGearThumbnailPage(item);
            }

            lock (thumbnailItem.Source) {
                var thumbnailItemContainer = this.ItemContainerGenerator.ContainerFromItem(thumbnailItem) as ImGearThumbnailListItem;
                if (thumbnailItemContainer != null) {
                    if (thumbnailItemContainer.BackgroundWorker != null) {
                        thumbnailItemContainer.BackgroundWorker.CancelAsync();
                    }
                }

                if (thumbnailCache.ContainsKey(thumbnailItem))
                    thumbnailCache.Remove(thumbnailItem);

                if (fullcache.ContainsKey(thumbnailItem))
                    fullcache.Remove(thumbnailItem);
            }

            Items.Refresh();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item container should cache
        /// the thumbnails.
        /// </summary>
        public bool CacheItemContainers {
            get {
                return (bool)GetValue(CacheItemContainersProperty);
            }
            set {
                SetValue(CacheItemContainersProperty, value);
            }
        }

        /// <summary>
        /// Turning container caching off refreshes the items so their containers are made again;
        /// turning it on does nothing here.
        /// </summary>
        private static void OnCacheItemContainersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if ((bool)e.NewValue == true)
                return;

            ImGearThumbnailList thumbnailList = d as ImGearThumbnailList;
            // d is always this class, because the property is registered with ImGearThumbnailList
            // as its owner.
            thumbnailList.Items.Refresh();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when the <see cref="E:System.Windows.Controls.Primitives.Selector.SelectionChanged"/>
        /// event occurs. 
        /// Selection has the updated page's image marks blended automatically.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
            // The base handler runs first, so SelectedItem and SelectedItems already reflect the
            // change below.
            base.OnSelectionChanged(e);

            // Commands such as SelectNextItemCommand depend on the selection, so they are asked to
            // requery.
            OnRequerySuggested(EventArgs.Empty);

            // True when SelectedItem now sits at an index other than the one last shown and the
            // change also removed something. In that case the display is rebuilt for SelectedItem
            // instead of for AddedItems[0].
            bool fromCollectionChanged = (SelectedItem != null && Items.IndexOf(SelectedItem as Object) != mListCurrentItemIndex) && e.RemovedItems.Count > 0;

            // When nothing was added and the case above does not apply, the selection was cleared,
            // and the current index falls back to -1 at the end.
            if (e.AddedItems.Count > 0 || fromCollectionChanged) {
                object selectedItem = null;
                if (fromCollectionChanged)
                    selectedItem = SelectedItem;
                else
                    selectedItem = e.AddedItems[0];

                // A null selection leaves thumbnailItem null, so no display is built.
                ImGearThumbnailPage thumbnailItem = null;
                if (selectedItem is ImGearThumbnailPage)
                    thumbnailItem = selectedItem as ImGearThumbnailPage;
                else if (selectedItem != null) {
                    thumbnailItem = new ImGearThumbnailPage(selectedItem);
                }

                if (thumbnailItem != null) {
                    GenerationResult resultParam = new GenerationResult();
                    resultParam.ThumbnailPage = thumbnailItem;
                    // The current index is recorded before any load starts, so late full-image
                    // results can be compared against it.
                    resultParam.Index = Items.IndexOf(selectedItem);
                    mListCurrentItemIndex = resultParam.Index;

                    // Pages and documents already in memory are shown at once; any other source,
                    // such as a path or a stream, is loaded in the background.
                    if (resultParam.ThumbnailPage.Source is ImGearPage) {
                        lock (resultParam.ThumbnailPage.Source) {
                            // The marks come from the marks cache when present. Otherwise an empty
                            // mark page is used, and it is not stored in the cache here.
                            if (marksCache.ContainsKey(resultParam.ThumbnailPage))
                                resultParam.ARTPage = marksCache[resultParam.ThumbnailPage];
                            else
                                resultParam.ARTPage = new ImGearARTPage();
                        }

                        SelectedPageDisplay = new ImGearPresentationPageDisplay(resultParam.ThumbnailPage.Source as ImGearPage, resultParam.ARTPage);
                        // The old notifier is unhooked and stopped before the new one is made, so
                        // edits on an earlier display no longer reach the marks cache.
                        if (mNotifierARTPage != null) {
                            mNotifierARTPage.ValueChanged -= new EventHandler(m_NotifierARTPage_ValueChanged);
                            mNotifierARTPage.Stop();
                        }
                        mNotifierARTPage = new ImGearNotifier(SelectedPageDisplay, ImGearPresentationPageDisplay.ARTPageProperty.Name);
                        mNotifierARTPage.ValueChanged += new EventHandler(m_NotifierARTPage_ValueChanged);
                    } else if (resultParam.ThumbnailPage.Source is ImGearDocument) {
                        lock (resultParam.ThumbnailPage.Source) {
                            if (marksCache.ContainsKey(resultParam.ThumbnailPage)) {
                                resultParam.ARTPage = marksCache[resultParam.ThumbnailPage];
                            }
                            else {
                                resultParam.ARTPage = new ImGearARTPage();
                            }
                        }

                        // A document with no pages clears the display and returns.
                        if ((resultParam.ThumbnailPage.Source as ImGearDocument).Pages.Count == 0) {
                            SelectedPageDisplay = null;
                            return;
                        }
                        // Only the document's first page is shown.
                        SelectedPageDisplay = new ImGearPresentationPageDisplay((resultParam.ThumbnailPage.Source as ImGearDocument).Pages[0], resultParam.ARTPage);
                        if (mNotifierARTPage != null) {
                            mNotifierARTPage.ValueChanged -= new EventHandler(m_NotifierARTPage_ValueChanged);
                            mNotifierARTPage.Stop();
                        }
                        mNotifierARTPage = new ImGearNotifier(SelectedPageDisplay, ImGearPresentationPageDisplay.ARTPageProperty.Name);
                        mNotifierARTPage.ValueChanged += new EventHandler(m_NotifierARTPage_ValueChanged);
                    } else {
                        // The worker takes a copy of resultParam and reports back through its
                        // completion handler, which applies the page only if this index is still
                        // current.
                        System.ComponentModel.BackgroundWorker fullImageLoadBackgroundWorker = new BackgroundWorker();
                        fullImageLoadBackgroundWorker.WorkerReportsProgress = false;
                        fullImageLoadBackgroundWorker.WorkerSupportsCancellation = false;
                        fullImageLoadBackgroundWorker.DoWork += new DoWorkEventHandler(loadCurrentFullImageBackgroundWorker_DoWork);
                        fullImageLoadBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadCurrentFullImageBackgroundWorker_RunWorkerCompleted);
                        fullImageLoadBackgroundWorker.RunWorkerAsync(resultParam);

                        // Prefetch next and previous full-size images:
                        if (mListCurrentItemIndex < this.Items.Count - 1) {
                            // Neighbours on both sides are loaded into the full-page cache without
                            // touching the display, so moving the selection by one can find its
                            // page already cached. Example: selecting index 0 of 5 items
                            // prefetches only index 1, and selecting index 4 prefetches only index
                            // 3.
                            PrefetchFullSizeImage(mListCurrentItemIndex + 1);
                        }

                        if (mListCurrentItemIndex > 0) {
                            PrefetchFullSizeImage(mListCurrentItemIndex - 1);
                        }
                    }
                }
            } else {
                // No item is current, so later full-image results for any index are ignored.
                mListCurrentItemIndex = -1;
            }
        }

        /// <summary>
        /// Runs when the selected display's ARTPage changes. It stores the new mark page as the
        /// item's marks and gives it to the item's thumbnail display, so the thumbnail shows the
        /// same marks.
        /// </summary>
        void m_NotifierARTPage_ValueChanged(object sender, EventArgs e) {
            // These checks skip the update when the selection was cleared, the list shrank below
            // the current index, or the display has no mark page.
            if (SelectedItems.Count > 0 && mListCurrentItemIndex >= 0 && mListCurrentItemIndex < this.Items.Count && SelectedPageDisplay != null && SelectedPageDisplay.ARTPage != null) {
                var thumbnailItem = this.Items[mListCurrentItemIndex];
                ImGearThumbnailPage item = null;
                if (thumbnailItem is ImGearThumbnailPage)
                    item = thumbnailItem as ImGearThumbnailPage;
                else
                    item = new ImGearThumbnailPage(thumbnailItem);
                lock (item) {
                    // The item's cache entry is set to the selected display's mark page object
                    // itself, so both share one object.
                    marksCache.Internal_SetValue(item, SelectedPageDisplay.ARTPage as ImGearARTPage);
                    // Only a realized container is updated. A virtualized item picks the marks up
                    // from the cache when it is prepared again.
                    ImGearThumbnailListItem thumbnailItemC = this.ItemContainerGenerator.ContainerFromIndex(mListCurrentItemIndex) as ImGearThumbnailListItem;
                    if (thumbnailItemC != null) {
                        ImGearPresentationPageDisplay sourceThumbnailItemC = thumbnailItemC.GetValue(ImGearThumbnailListItem.PageDisplayProperty) as ImGearPresentationPageDisplay;
                        if (sourceThumbnailItemC != null) {
                            sourceThumbnailItemC.ARTPage = SelectedPageDisplay.ARTPage;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread for the selected item and fills in ARTPage, Scale and the full
        /// page. It leaves e.Result null when the source is known to be unloadable or the load
        /// fails, and the completion handler treats that as nothing to show.
        /// </summary>
        void loadCurrentFullImageBackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            GenerationResult resultParam = (GenerationResult)e.Argument;

            lock (resultParam.ThumbnailPage.Source) {
                if (marksCache.ContainsKey(resultParam.ThumbnailPage)) {
                    resultParam.ARTPage = marksCache[resultParam.ThumbnailPage];
                }
                else {
                    resultParam.ARTPage = new ImGearARTPage();
                }

                ThumbnailCacheItem ft;
                if (thumbnailCache.ContainsKey(resultParam.ThumbnailPage)) {
                    ft = thumbnailCache[resultParam.ThumbnailPage];
                    // The thumbnail scale is carried along when a thumbnail exists; without a
                    // cached thumbnail the scale is 1.
                    if (ft.Page == null) // in non-loadable extension case, cache content is null
                        return;

                    resultParam.Scale = ft.Scale;
                } else {
                    resultParam.Scale = 1;
                }

                // A full page that is already cached, for example by prefetching, is returned
                // without loading it again.
                if (fullcache.ContainsKey(resultParam.ThumbnailPage)) {
                    resultParam.Page = fullcache[resultParam.ThumbnailPage];
                    e.Result = resultParam;
                }
                else {
                    // Any failure, including a null page from OpenPage for a missing file, ends in
                    // the empty catch and leaves e.Result null.
                    try {
                        int insideThumbnailPages = 1;
                        // The full page is opened unscaled, and the out page count is not used
                        // here.
                        ImGearPage page = OpenPage(resultParam.ThumbnailPage.Source, resultParam.ThumbnailPage.PageNumber, out insideThumbnailPages);

                        // Cache cost estimate: the bits per row are rounded up to a multiple of
                        // 32, multiplied by the height and divided by the bits per channel.
                        // Example: 10 pixels wide at 8 bits and 3 channels is 240 bits, rounded to
                        // 256; 20 rows give 5120, and dividing by 8 gives 640. A zero
                        // BitsPerChannel skips the formula and leaves the cost 0.
                        int memSize = 0;
                        if (page.DIB != null) {
                            if (page.DIB.BitsPerChannel != 0)
                                memSize = (page.DIB.Height * (((page.DIB.Width * page.DIB.BitsPerChannel * page.DIB.ChannelCount) + 31) & ~31)) / page.DIB.BitsPerChannel;
                        }
                        // Added only on the branch where ContainsKey returned false under the lock
                        // held here.
                        fullcache.AddWithoutChecks(resultParam.ThumbnailPage, page, memSize);

                        resultParam.Page = page;
                        e.Result = resultParam;
                    } catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Runs on the thread that started the worker. A result is applied only if its index is
        /// still current and something is selected, so a slow load for an item the user has already
        /// left is dropped.
        /// </summary>
        void loadCurrentFullImageBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (e.Result == null)
                return;

            GenerationResult resultParam = (GenerationResult)e.Result;

            if (resultParam.Index == mListCurrentItemIndex) {
                if (SelectedItems.Count > 0) {
                    lock (resultParam.ThumbnailPage.Source) {
                        // The page is read back from the full cache rather than from the result,
                        // so if the entry has already been evicted nothing new is shown.
                        if (fullcache.ContainsKey(resultParam.ThumbnailPage)) {
                            SelectedPageDisplay = new ImGearPresentationPageDisplay(fullcache[resultParam.ThumbnailPage], resultParam.ARTPage);
                            if (mNotifierARTPage != null) {
                                mNotifierARTPage.ValueChanged -= new EventHandler(m_NotifierARTPage_ValueChanged);
                                mNotifierARTPage.Stop();
                            }
                            mNotifierARTPage = new ImGearNotifier(SelectedPageDisplay, ImGearPresentationPageDisplay.ARTPageProperty.Name);
                            mNotifierARTPage.ValueChanged += new EventHandler(m_NotifierARTPage_ValueChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a background load of the item at index into the full-page cache. There is no
        /// completion handler, so the load has no effect beyond the cache. index must be within the
        /// list.
        /// </summary>
        void PrefetchFullSizeImage(int index) {
            var thumbnailItem = this.Items[index];
            ImGearThumbnailPage item = null;
            if (thumbnailItem is ImGearThumbnailPage)
                item = thumbnailItem as ImGearThumbnailPage;
            else {
                item = new ImGearThumbnailPage(thumbnailItem);
            }
            System.ComponentModel.BackgroundWorker fullImageLoadBackgroundWorker = new BackgroundWorker();
            fullImageLoadBackgroundWorker.WorkerReportsProgress = false;
            fullImageLoadBackgroundWorker.WorkerSupportsCancellation = false;
            fullImageLoadBackgroundWorker.DoWork += new DoWorkEventHandler(loadFullImageBackgroundWorker_DoWork);
            fullImageLoadBackgroundWorker.RunWorkerAsync(item);
        }

        /// <summary>
        /// Prefetch worker. It loads under the source's lock and skips the work when the page is
        /// already cached, for example because the selection loader finished first. Exceptions are
        /// swallowed and leave no cache entry.
        /// </summary>
        void loadFullImageBackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            ImGearThumbnailPage thumbnailItem = e.Argument as ImGearThumbnailPage;

            lock (thumbnailItem.Source) {
                if (!fullcache.ContainsKey(thumbnailItem)) {
                    try {
                        int previewPages = 1;
                        ImGearPage page = OpenPage(thumbnailItem.Source, thumbnailItem.PageNumber, out previewPages);

                        int memSize = 0;
                        if (page.DIB != null) {
                            if (page.DIB.BitsPerChannel != 0)
                                memSize = (page.DIB.Height * (((page.DIB.Width * page.DIB.BitsPerChannel * page.DIB.ChannelCount) + 31) & ~31)) / page.DIB.BitsPerChannel;
                        }
                        fullcache.AddWithoutChecks(thumbnailItem, page, memSize);
                    } catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// This property is used to get and set the page which ImGearPresentationPageDisplay displays.
        /// </summary>
        public ImGearPresentationPageDisplay SelectedPageDisplay {
            get {
                return (ImGearPresentationPageDisplay)GetValue(SelectedPageDisplayProperty);
            }
            set {
                SetValue(SelectedPageDisplayProperty, value);
            }
        }

        /// <summary>
        /// Selects the first item in the list.
        /// </summary>
        public void SelectFirstItem() {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    // Setting SelectedItem raises OnSelectionChanged, which builds the display for
                    // the new item. An empty list leaves the selection alone.
                    SelectedItem = this.Items[0];
                }
            }
        }

        /// <summary>
        /// Selects the last item in the list.
        /// </summary>
        public void SelectLastItem() {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    SelectedItem = this.Items[this.Items.Count - 1];
                }
            }
        }

        /// <summary>
        /// Selects the previous item in the list.
        /// </summary>
        public void SelectPreviousItem() {
            // Moves the selection one item back; with nothing selected or the first item selected,
            // it does nothing.
            if (SelectedItems != null && SelectedItems.Count > 0) {
                int previousIndex = this.Items.IndexOf(this.SelectedItem);
                if (previousIndex > 0) {
                    this.SelectedItem = this.Items[previousIndex - 1];

                    // See if we need to scroll the panel to get us to the next item:
                    ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
                    if (thumbnailListPanel != null) {
                        int firstIndex = -1;
                        int lastIndex = -1;
                        // The visible range is read after the selection changes; firstIndex and
                        // lastIndex are the first and last item indexes the panel reports as
                        // visible.
                        thumbnailListPanel.GetVisibleRange(out firstIndex, out lastIndex);
                        // Scrolls one band only when the old item was on screen and the new one is
                        // just above the first visible item. Example: items 8 to 15 are visible
                        // and 8 is selected; the new index 7 is below 8 and 8 was visible, so
                        // LineUp runs. If the old item was already scrolled out of view, nothing
                        // scrolls.
                        if ((previousIndex - 1) < firstIndex && (previousIndex >= firstIndex) && (previousIndex <= lastIndex))
                            thumbnailListPanel.LineUp();
                    }
                }
            }
        }

        /// <summary>
        /// Selects the next item in the list.
        /// </summary>
        public void SelectNextItem() {
            if (SelectedItems != null) {
                if (SelectedItems.Count > 0) {
                    int previousIndex = this.Items.IndexOf(this.SelectedItem);
                    // Moves one item forward and stops at the last item.
                    if (previousIndex < this.Items.Count - 1) {
                        this.SelectedItem = this.Items[previousIndex + 1];

                        // See if we need to scroll the panel to get us to the next item:
                        ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
                        if (thumbnailListPanel != null) {
                            int firstIndex = -1;
                            int lastIndex = -1;
                            thumbnailListPanel.GetVisibleRange(out firstIndex, out lastIndex);
                            // Mirror of the previous-item case: scroll one band down only when the
                            // old item was visible and the new index lies past lastIndex.
                            if ((previousIndex + 1) > lastIndex && (previousIndex >= firstIndex) && (previousIndex <= lastIndex))
                                thumbnailListPanel.LineDown();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the previous band item.
        /// </summary>
        public void SelectPreviousBandItem() {
            // Moves by one band, using the panel's line count as the number of items per band, as
            // the index arithmetic treats it. Nothing happens until the panel exists in the visual
            // tree.
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                int bandCount = thumbnailListPanel.GetPanelLineCount();
                if (SelectedItems != null) {
                    if (SelectedItems.Count > 0) {
                        int previousIndex = this.Items.IndexOf(this.SelectedItem);
                        // Example: with 4 items per band and index 9 selected, the new index is 5.
                        // From index 2 the target would be negative, so the selection stays where
                        // it is.
                        if ((previousIndex - bandCount) >= 0) {
                            this.SelectedItem = this.Items[previousIndex - bandCount];

                            // See if we need to scroll the panel to get us to the next item:
                            int firstIndex = -1;
                            int lastIndex = -1;
                            thumbnailListPanel.GetVisibleRange(out firstIndex, out lastIndex);
                            // LineUp scrolls a single band, which is enough only when the new item
                            // sits in the band just above the visible range.
                            if (((previousIndex - bandCount) < firstIndex) && (previousIndex >= firstIndex) && (previousIndex <= lastIndex))
                                thumbnailListPanel.LineUp();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the next band item.
        /// </summary>
        public void SelectNextBandItem() {
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                int bandCount = thumbnailListPanel.GetPanelLineCount();
                if (SelectedItems != null) {
                    if (SelectedItems.Count > 0) {
                        int previousIndex = this.Items.IndexOf(this.SelectedItem);
                        // Example: with 4 per band and 10 items, index 5 moves to 9. From index 6
                        // the target 10 is past the end, so nothing changes.
                        if ((previousIndex + bandCount) < this.Items.Count) {
                            this.SelectedItem = this.Items[previousIndex + bandCount];

                            // See if we need to scroll the panel to get us to the next item:
                            int firstIndex = -1;
                            int lastIndex = -1;
                            thumbnailListPanel.GetVisibleRange(out firstIndex, out lastIndex);
                            if ((previousIndex + bandCount) > lastIndex && (previousIndex >= firstIndex) && (previousIndex <= lastIndex))
                                thumbnailListPanel.LineDown();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is invoked when a key is pressed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e) {
            // Keys already handled elsewhere go straight to the base class without any of the
            // navigation below.
            if (e.Handled) {
                base.OnKeyDown(e);
                return;
            }

            // Page Up and Page Down scroll the panel by a page without changing the selection.
            if (e.Key == Key.Next) {
                ScrollToNextPage();
            } else if (e.Key == Key.Prior) {
                ScrollToPreviousPage();
            } else if (ScrollDirection == ImGearScrollDirection.Vertical) {
                // In vertical scrolling, Up and Down move a whole band and Left and Right move one
                // item; horizontal scrolling swaps these roles.
                if (e.Key == Key.Down) {
                    SelectNextBandItem();
                } else if (e.Key == Key.Up) {
                    SelectPreviousBandItem();
                } else if (e.Key == Key.Left) {
                    SelectPreviousItem();
                } else if (e.Key == Key.Right) {
                    SelectNextItem();
                } else {
                    // Other keys go to the ListBox and return early, so Handled is not forced to
                    // true.
                    base.OnKeyDown(e);
                    return;
                }
            } else {
                if (e.Key == Key.Down) {
                    SelectNextItem();
                } else if (e.Key == Key.Up) {
                    SelectPreviousItem();
                } else if (e.Key == Key.Left) {
                    SelectPreviousBandItem();
                } else if (e.Key == Key.Right) {
                    SelectNextBandItem();
                } else {
                    base.OnKeyDown(e);
                    return;
                }
            }
            // Marks the navigation keys handled, so the ListBox's own arrow and paging behaviour
            // does not also run.
            e.Handled = true;
        }
        #endregion Protected Methods

        /// <summary>
        /// Applies a DisplayMarks change to every realized container. Off detaches the marks from
        /// each thumbnail display, and on restores them from the marks cache. Containers prepared
        /// later read the setting in AnalyzeThumbnailGenerationResult.
        /// </summary>
        private static void OnDisplayMarksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue == e.OldValue)
                return;

            ImGearThumbnailList list = d as ImGearThumbnailList;

            foreach (var item in list.Items) {
                ImGearThumbnailPage thumbnailItem = null;
                if (item is ImGearThumbnailPage)
                    thumbnailItem = item as ImGearThumbnailPage;
                else if (item != null) {
                    thumbnailItem = new ImGearThumbnailPage(item);
                }

                // Only realized items have containers; the others return null and are skipped.
                ImGearThumbnailListItem thumbnailItemC = list.ItemContainerGenerator.ContainerFromItem(item) as ImGearThumbnailListItem;
                if (thumbnailItemC != null) {
                    ImGearPresentationPageDisplay sourceThumbnailItemC = thumbnailItemC.GetValue(ImGearThumbnailListItem.PageDisplayProperty) as ImGearPresentationPageDisplay;
                    if (sourceThumbnailItemC != null) {
                        if (list.DisplayMarks == false) {
                            sourceThumbnailItemC.ARTPage = null;
                        } else {
                            // Items without cached marks keep whatever ARTPage their display
                            // already has.
                            lock (thumbnailItem) {
                                if (list.ARTPageCache.ContainsKey(thumbnailItem)) {
                                    sourceThumbnailItemC.ARTPage = list.ARTPageCache[thumbnailItem];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether marks are blended on the thumbnail.
        /// </summary>
        public bool DisplayMarks {
            get {
                return (bool)GetValue(DisplayMarksProperty);
            }
            set {
                SetValue(DisplayMarksProperty, value);
            }
        }

        /// <summary>
        /// Loads the marks for the list of thumbnail pages.
        /// </summary>
        public void LoadAllARTPages() {
            // Walks every item, not only the realized ones, and raises MarksLoading once for each
            // item whose marks are not cached yet. This lets a handler supply marks before the
            // thumbnails are made.
            foreach (var item in this.Items) {
                ImGearThumbnailPage thumbnailItem = null;
                if (item is ImGearThumbnailPage)
                    thumbnailItem = item as ImGearThumbnailPage;
                else if (item != null) {
                    thumbnailItem = new ImGearThumbnailPage(item);
                }

                lock (thumbnailItem.Source) {
                    if (!marksCache.ContainsKey(thumbnailItem)) {
                        // The handler gets a fresh empty mark page and may fill it or replace it;
                        // whatever e.ARTPage holds after the event is what gets cached.
                        ImGearMarksLoadingEventArgs e = new ImGearMarksLoadingEventArgs();
                        e.ARTPage = new ImGearARTPage();
                        e._item = thumbnailItem;
                        OnMarksLoading(e);

                        marksCache.Internal_Add(thumbnailItem, e.ARTPage);

                        // If the item is the one on display, its display takes the newly loaded
                        // marks at once.
                        if (SelectedPageDisplay != null) {
                            if (Items.IndexOf(item) == mListCurrentItemIndex) {
                                if (SelectedItems.Count > 0) {
                                    SelectedPageDisplay.ARTPage = e.ARTPage;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ARTPage cache.
        /// </summary>
        public ImGearReadOnlyDictionary<ImGearThumbnailPage, ImGearARTPage> ARTPageCache {
            // Read-only view of the marks cache itself, so entries added later are visible through
            // it.
            get {
                return marksCache;
            }
        }

        /// <summary>
        /// Scrolls the item at the specified index into view.
        /// </summary>
        /// <param name="index">The zero-based index of the item to scroll into view.</param>
        /// <exception cref="ImageGear.Core.ImGearException">The index value is greater than or equal to the number of
        /// items in the list.</exception>
        public void ScrollIntoView(int index) {
            // Brings the band holding index into view by setting the panel offset directly; the
            // selection does not change.
            if (this.Items != null) {
                // An empty list, or an index at or past the end, raises an ImGear error through
                // ThrowError.
                if (this.Items.Count <= 0 || index >= this.Items.Count)
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAM, "index");

                ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
                if (thumbnailListPanel != null) {
                    int bandCount = thumbnailListPanel.GetPanelLineCount();
                    // Example: with 4 items per band, index 10 is in band 2, and in vertical mode
                    // the offset is 2 × (144 + 4) = 296 with the default ItemHeight and YSpacing.
                    int bandIndex = index / bandCount;
                    if (thumbnailListPanel.ScrollDirection == ImGearScrollDirection.Vertical) {
                        thumbnailListPanel.SetVerticalOffset(bandIndex * (ItemHeight + YSpacing));
                    } else {
                        thumbnailListPanel.SetHorizontalOffset(bandIndex * (ItemWidth + XSpacing));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the scroll direction.
        /// </summary>
        public ImGearScrollDirection ScrollDirection {
            get {
                return (ImGearScrollDirection)GetValue(ScrollDirectionProperty);
            }
            set {
                SetValue(ScrollDirectionProperty, value);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first T whose visual parent is an
        /// ItemsPresenter. This picks the items host panel rather than another element of type T
        /// deeper in the templates. Returns default(T), which is null for class types, when there
        /// is no such element, for example before the template is applied; every caller checks for
        /// null.
        /// </summary>
        private T FindChild<T>(Visual parent) {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); ++i) {
                Visual child = VisualTreeHelper.GetChild(parent, i) as Visual;

                if (child != null) {
                    if (child is T && VisualTreeHelper.GetParent(child) is ItemsPresenter)
                        return (T)(object)child;

                    T match;
                    // Recurses into each child in order, and the first match found in a subtree
                    // wins.
                    if ((match = FindChild<T>(child)) != null) {
                        return match;
                    }
                }
            }

            return default(T);
        }
        /// <summary>
        /// Scrolls to the previous page.
        /// </summary>
        public void ScrollToPreviousPage() {
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                // Each scroll helper does nothing while the panel cannot be found.
                thumbnailListPanel.PageUp();
            }
        }
        /// <summary>
        /// Scrolls to the next page.
        /// </summary>
        public void ScrollToNextPage() {
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                thumbnailListPanel.PageDown();
            }
        }
        /// <summary>
        /// Scrolls to the previous band.
        /// </summary>
        public void ScrollToPreviousBand() {
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                thumbnailListPanel.LineUp();
            }
        }
        /// <summary>
        /// Scrolls to the next band.
        /// </summary>
        public void ScrollToNextBand() {
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                thumbnailListPanel.LineDown();
            }
        }
        /// <summary>
        /// Scrolls to the first item.
        /// </summary>
        public void ScrollToFirstItem() {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
                    if (thumbnailListPanel != null) {
                        // The reset uses the list's ScrollDirection, while ScrollIntoView reads
                        // the panel's own ScrollDirection.
                        if (ScrollDirection == ImGearScrollDirection.Vertical) {
                            thumbnailListPanel.SetVerticalOffset(0);
                        } else {
                            thumbnailListPanel.SetHorizontalOffset(0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Scrolls to the last item.
        /// </summary>
        public void ScrollToLastItem() {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
                    if (thumbnailListPanel != null) {
                        // Layout is brought up to date before ScrollToEnd, so the end is measured
                        // against the current items.
                        UpdateLayout();
                        thumbnailListPanel.ScrollToEnd();
                    }
                }
            }
        }
        /// <summary>
        /// Called when the <see cref="E:System.Windows.Controls.ItemsControl.ItemsChanged"/> event occurs.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            // Adding or removing items changes what the commands allow, so they are asked to
            // requery before the base handling runs.
            OnRequerySuggested(EventArgs.Empty);

            base.OnItemsChanged(e);
        }
        #region ScrollToFirstItemCommand

        /// <summary>
        /// Each command below follows one pattern. Execute calls the matching public method, and
        /// CanExecute repeats that method's preconditions, so a bound control is disabled in cases
        /// where the call would do nothing.
        /// </summary>
        private void ExecuteScrollToFirstItemCommand(object obj) {
            ScrollToFirstItem();
        }

        private bool CanExecuteScrollToFirstItemCommand(object obj) {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each command is created on the first read of its property, and the same instance is
        /// returned after that.
        /// </summary>
        private ICommand mScrollToFirstItemCommand;

        /// <summary>
        /// Gets the scroll to first item command.
        /// </summary>
        public ICommand ScrollToFirstItemCommand {
            get {
                if (mScrollToFirstItemCommand == null) {
                    mScrollToFirstItemCommand = new ImGearDelegateCommand(ExecuteScrollToFirstItemCommand, CanExecuteScrollToFirstItemCommand, this);
                }
                return mScrollToFirstItemCommand;
            }
        }
        #endregion

        #region ScrollToLastItemCommand

        private void ExecuteScrollToLastItemCommand(object obj) {
            ScrollToLastItem();
        }

        private bool CanExecuteScrollToLastItemCommand(object obj) {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    return true;
                }
            }

            return false;
        }

        private ICommand mScrollToLastItemCommand;

        /// <summary>
        /// Gets the scroll to last item command.
        /// </summary>
        public ICommand ScrollToLastItemCommand {
            get {
                if (mScrollToLastItemCommand == null) {
                    mScrollToLastItemCommand = new ImGearDelegateCommand(ExecuteScrollToLastItemCommand, CanExecuteScrollToLastItemCommand, this);
                }
                return mScrollToLastItemCommand;
            }
        }
        #endregion

        #region ScrollToPreviousPageCommand

        private void ExecuteScrollToPreviousPageCommand(object obj) {
            ScrollToPreviousPage();
        }

        private bool CanExecuteScrollToPreviousPageCommand(object obj) {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    return true;
                }
            }

            return false;
        }

        private ICommand mScrollToPreviousPageCommand;

        /// <summary>
        /// Gets the scroll to previous page command.
        /// </summary>
        public ICommand ScrollToPreviousPageCommand {
            get {
                if (mScrollToPreviousPageCommand == null) {
                    mScrollToPreviousPageCommand = new ImGearDelegateCommand(ExecuteScrollToPreviousPageCommand, CanExecuteScrollToPreviousPageCommand, this);
                }
                return mScrollToPreviousPageCommand;
            }
        }
        #endregion

        #region ScrollToNextPageCommand

        private void ExecuteScrollToNextPageCommand(object obj) {
            ScrollToNextPage();
        }

        private bool CanExecuteScrollToNextPageCommand(object obj) {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    return true;
                }
            }

            return false;
        }

        private ICommand mScrollToNextPageCommand;

        /// <summary>
        /// Gets the scroll to next page command.
        /// </summary>
        public ICommand ScrollToNextPageCommand {
            get {
                if (mScrollToNextPageCommand == null) {
                    mScrollToNextPageCommand = new ImGearDelegateCommand(ExecuteScrollToNextPageCommand, CanExecuteScrollToNextPageCommand, this);
                }
                return mScrollToNextPageCommand;
            }
        }
        #endregion

        #region ScrollToPreviousBandCommand

        private void ExecuteScrollToPreviousBandCommand(object obj) {
            ScrollToPreviousBand();
        }

        private bool CanExecuteScrollToPreviousBandCommand(object obj) {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    return true;
                }
            }

            return false;
        }

        private ICommand mScrollToPreviousBandCommand;

        /// <summary>
        /// Gets the scroll to previous band command.
        /// </summary>
        public ICommand ScrollToPreviousBandCommand {
            get {
                if (mScrollToPreviousBandCommand == null) {
                    mScrollToPreviousBandCommand = new ImGearDelegateCommand(ExecuteScrollToPreviousBandCommand, CanExecuteScrollToPreviousBandCommand, this);
                }
                return mScrollToPreviousBandCommand;
            }
        }
        #endregion

        #region ScrollToNextBandCommand

        private void ExecuteScrollToNextBandCommand(object obj) {
            ScrollToNextBand();
        }

        private bool CanExecuteScrollToNextBandCommand(object obj) {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    return true;
                }
            }

            return false;
        }

        private ICommand mScrollToNextBandCommand;

        /// <summary>
        /// Gets the scroll to next band command.
        /// </summary>
        public ICommand ScrollToNextBandCommand {
            get {
                if (mScrollToNextBandCommand == null) {
                    mScrollToNextBandCommand = new ImGearDelegateCommand(ExecuteScrollToNextBandCommand, CanExecuteScrollToNextBandCommand, this);
                }
                return mScrollToNextBandCommand;
            }
        }
        #endregion

        #region SelectFirstItemCommand

        private void ExecuteSelectFirstItemCommand(object obj) {
            SelectFirstItem();
        }

        private bool CanExecuteSelectFirstItemCommand(object obj) {
            if (this.Items != null) {
                if (this.Items.Count > 0) {
                    // The first item is already selected, so selecting it again is not offered.
                    if (this.SelectedIndex == 0)
                        return false;

                    return true;
                }
            }

            return false;
        }

        private ICommand mSelectFirstItemCommand;

        /// <summary>
        /// Gets the select first item command.
        /// </summary>
        public ICommand SelectFirstItemCommand {
            get {
                if (mSelectFirstItemCommand == null) {
                    mSelectFirstItemCommand = new ImGearDelegateCommand(ExecuteSelectFirstItemCommand, CanExecuteSelectFirstItemCommand, this);
                }
                return mSelectFirstItemCommand;
            }
        }
        #endregion

        #region SelectLastItemCommand

        private void ExecuteSelectLastItemCommand(object obj) {
            SelectLastItem();
        }

        private bool CanExecuteSelectLastItemCommand(object obj) {
            if (this.Items != null && this.Items.Count > 0) {
                // The last item is already selected, so selecting it again is not offered.
                if (this.SelectedIndex == this.Items.Count - 1)
                    return false;

                return true;
            }

            return false;
        }

        private ICommand mSelectLastItemCommand;

        /// <summary>
        /// Gets the select last item command.
        /// </summary>
        public ICommand SelectLastItemCommand {
            get {
                if (mSelectLastItemCommand == null) {
                    mSelectLastItemCommand = new ImGearDelegateCommand(ExecuteSelectLastItemCommand, CanExecuteSelectLastItemCommand, this);
                }
                return mSelectLastItemCommand;
            }
        }
        #endregion

        #region SelectPreviousItemCommand

        private void ExecuteSelectPreviousItemCommand(object obj) {
            SelectPreviousItem();
        }

        /// <summary>
        /// Matches SelectPreviousItem: true only when something is selected and it is not the first
        /// item.
        /// </summary>
        private bool CanExecuteSelectPreviousItemCommand(object obj) {
            if (SelectedItems != null) {
                if (SelectedItems.Count > 0) {
                    int previousIndex = this.Items.IndexOf(this.SelectedItem);
                    if (previousIndex > 0) {
                        return true;
                    }
                }
            }

            return false;
        }

        private ICommand mSelectPreviousItemCommand;

        /// <summary>
        /// Gets the select previous item command.
        /// </summary>
        public ICommand SelectPreviousItemCommand {
            get {
                if (mSelectPreviousItemCommand == null) {
                    mSelectPreviousItemCommand = new ImGearDelegateCommand(ExecuteSelectPreviousItemCommand, CanExecuteSelectPreviousItemCommand, this);
                }
                return mSelectPreviousItemCommand;
            }
        }
        #endregion

        #region SelectNextItemCommand

        private void ExecuteSelectNextItemCommand(object obj) {
            SelectNextItem();
        }

        private bool CanExecuteSelectNextItemCommand(object obj) {
            if (SelectedItems != null) {
                if (SelectedItems.Count > 0) {
                    int previousIndex = this.Items.IndexOf(this.SelectedItem);
                    if (previousIndex < this.Items.Count - 1) {
                        return true;
                    }
                }
            }

            return false;
        }

        private ICommand mSelectNextItemCommand;

        /// <summary>
        /// Gets the select next item command.
        /// </summary>
        public ICommand SelectNextItemCommand {
            get {
                if (mSelectNextItemCommand == null) {
                    mSelectNextItemCommand = new ImGearDelegateCommand(ExecuteSelectNextItemCommand, CanExecuteSelectNextItemCommand, this);
                }
                return mSelectNextItemCommand;
            }
        }
        #endregion

        #region SelectPreviousBandItemCommand

        private void ExecuteSelectPreviousBandItemCommand(object obj) {
            SelectPreviousBandItem();
        }

        /// <summary>
        /// The band commands need the panel to exist; before the template is applied they report
        /// false.
        /// </summary>
        private bool CanExecuteSelectPreviousBandItemCommand(object obj) {
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                int bandCount = thumbnailListPanel.GetPanelLineCount();
                if (SelectedItems != null) {
                    if (SelectedItems.Count > 0) {
                        int previousIndex = this.Items.IndexOf(this.SelectedItem);
                        if ((previousIndex - bandCount) >= 0) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private ICommand mSelectPreviousBandItemCommand;

        /// <summary>
        /// Gets the select previous band item command.
        /// </summary>
        public ICommand SelectPreviousBandItemCommand {
            get {
                if (mSelectPreviousBandItemCommand == null) {
                    mSelectPreviousBandItemCommand = new ImGearDelegateCommand(ExecuteSelectPreviousBandItemCommand, CanExecuteSelectPreviousBandItemCommand, this);
                }
                return mSelectPreviousBandItemCommand;
            }
        }
        #endregion

        #region SelectNextBandItemCommand

        private void ExecuteSelectNextBandItemCommand(object obj) {
            SelectNextBandItem();
        }

        private bool CanExecuteSelectNextBandItemCommand(object obj) {
            ImGearVirtualizingWrapPanel thumbnailListPanel = (ImGearVirtualizingWrapPanel)FindChild<ImGearVirtualizingWrapPanel>(this);
            if (thumbnailListPanel != null) {
                int bandCount = thumbnailListPanel.GetPanelLineCount();
                if (SelectedItems != null) {
                    if (SelectedItems.Count > 0) {
                        int previousIndex = this.Items.IndexOf(this.SelectedItem);
                        if ((previousIndex + bandCount) < this.Items.Count) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private ICommand mSelectNextBandItemCommand;

        /// <summary>
        /// Gets the select next band item command.
        /// </summary>
        public ICommand SelectNextBandItemCommand {
            get {
                if (mSelectNextBandItemCommand == null) {
                    mSelectNextBandItemCommand = new ImGearDelegateCommand(ExecuteSelectNextBandItemCommand, CanExecuteSelectNextBandItemCommand, this);
                }
                return mSelectNextBandItemCommand;
            }
        }
        #endregion

        /// <summary>
        /// Occurs when the marks of a thumbnail page are loaded.
        /// </summary>
        public event ImGearMarksLoadingEventHandler MarksLoading;

        /// <summary>
        /// Raises the <see cref="E:ImageGear.Windows.Controls.ImGearThumbnailList.MarksLoading"/> event.
        /// </summary>
        protected void OnMarksLoading(ImGearMarksLoadingEventArgs e) {
            // Raised synchronously; handlers can fill or replace e.ARTPage before the caller reads
            // it back.
            if (MarksLoading != null) {
                MarksLoading(this, e);
            }
        }

        /// <summary>
        /// Occurs when the commands bound to the control need to be queried again
        /// to determine whether they can execute.
        /// </summary>
        public event EventHandler RequerySuggested;

        /// <summary>
        /// Raises the <see cref="E:ImageGear.Windows.Controls.ImGearThumbnailList.RequerySuggested"/> event.
        /// </summary>
        protected void OnRequerySuggested(EventArgs e) {
            // Raised on selection and item changes, so command bindings evaluate CanExecute again.
            if (RequerySuggested != null) {
                RequerySuggested(this, e);
            }
        }
        /// <summary>
        /// Determines if the specified item is (or is eligible to be) its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>True if the item is (or is eligible to be) its own container; otherwise, false.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item) {
            // Only ImGearThumbnailListItem objects serve as their own containers, and every other
            // item gets one from GetContainerForItemOverride, so every container here is an
            // ImGearThumbnailListItem.
            return item is ImGearThumbnailListItem;
        }

        /// <summary>
        /// Applies at most eight queued results per timer tick, taking them from the end of the
        /// list, so the most recently added or re-queued results are applied first.
        /// </summary>
        private void AnalyzeThumbnailGenerationResults() {
            for (int i = 0; i < 8; ++i) {
                if (m_GenerationResults.Count <= 0)
                    return;

                // The result is applied before it is removed, so the count still points at the
                // same entry.
                AnalyzeThumbnailGenerationResult(m_GenerationResults[m_GenerationResults.Count - 1]);
                m_GenerationResults.RemoveAt(m_GenerationResults.Count - 1);
            }
        }

        /// <summary>
        /// Applies one result to its container on the UI thread. A result with a page gets a
        /// display, caption, page number and count, and one without a page gets only the base
        /// preparation. For every queued result, the base PrepareContainerForItemOverride runs here
        /// rather than when the container was first prepared.
        /// </summary>
        private void AnalyzeThumbnailGenerationResult(GenerationResult result) {
            if (result.Page != null) {
                // DisplayMarks is read at apply time, so a toggle made while the result waited in
                // the queue is honoured.
                ImGearARTPage artPage = null;
                if (DisplayMarks)
                    artPage = result.ARTPage;
                else
                    artPage = new ImGearARTPage();
                ImGearPresentationPageDisplay display = new ImGearPresentationPageDisplay(result.Page, artPage);
                // For worker results this is the scale the page was shrunk by, or 1 when it was
                // not shrunk.
                display.DeviceScaleFactor = result.Scale;

                result.Container.SetValue(ImGearThumbnailListItem.CaptionProperty, result.Caption);
                result.Container.SetValue(ImGearThumbnailListItem.PageNumberProperty, result.PageNumber);
                result.Container.SetValue(ImGearThumbnailListItem.PageCountProperty, result.PageCount);
                result.Container.SetValue(ImGearThumbnailListItem.PageDisplayProperty, display);

                // When this item is on display, its display takes the item's marks, so the large
                // view and the thumbnail share one mark page.
                if (SelectedPageDisplay != null) {
                    if (Items.IndexOf(result.Item) == mListCurrentItemIndex) {
                        if (SelectedItems.Count > 0) {
                            SelectedPageDisplay.ARTPage = result.ARTPage;
                        }
                    }
                }
            }
            base.PrepareContainerForItemOverride(result.Container, result.Item);
        }

        /// <summary>
        /// Prepares the specified item to display.
        /// </summary>
        /// <param name="element">The element used to display the specified item.</param>
        /// <param name="item">The item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            // element is always an ImGearThumbnailListItem, because containers come from
            // GetContainerForItemOverride or are items of that type.
            ImGearThumbnailListItem c = element as ImGearThumbnailListItem;

            // The list's ItemContainerStyle is copied onto a container that has no style of its
            // own.
            if (this.ItemContainerStyle != null) {
                // Copy the style from the containing ListBox if the item container doesn't have any custom style:
                if (c != null && c.Style == null) {
                    c.SetValue(ImGearThumbnailListItem.StyleProperty, ItemContainerStyle);
                }
            }

            // Builds the result that carries this item through caching, loading and the timer
            // queue.
            GenerationResult resultParam = new GenerationResult();

            // There are three item kinds. A thumbnail page keeps its own page number and caption.
            // A page extension gets only a caption and page number, never an image. Anything else
            // is wrapped, uses page 0, and takes its caption from the string if it is one.
            if (item is ImGearThumbnailPage) {
                resultParam.ThumbnailPage = item as ImGearThumbnailPage;
                resultParam.PageNumber = (item as ImGearThumbnailPage).PageNumber;
                resultParam.PageCount = 1;
                resultParam.Caption = (item as ImGearThumbnailPage).Caption;
            } else if (item is ImGearThumbnailPageExtension) {
                resultParam.Caption = (item as ImGearThumbnailPageExtension).Caption;
                resultParam.PageNumber = (item as ImGearThumbnailPageExtension).PageNumber;
            } else {
                resultParam.ThumbnailPage = new ImGearThumbnailPage(item);
                resultParam.PageNumber = 0;
                resultParam.PageCount = 1;

                if (item is String) {
                    // The caption is the text after the last backslash. Example: dir\a.tif gives
                    // a.tif, while a string with no backslash gives index 0 and is kept whole.
                    int index = (item as String).LastIndexOf('\\') + 1;
                    string caption = item as String;
                    if (index > 0)
                        caption = caption.Substring(index, caption.Length - index);
                    resultParam.Caption = caption;
                } else
                    resultParam.Caption = "";
            }
            // Item is what queued results are compared by, so it must be the original item object.
            resultParam.Item = item;

            resultParam.Container = c;
            resultParam.Width = ItemWidth;
            resultParam.Height = ItemHeight;
            resultParam.Page = null;
            resultParam.ARTPage = null;

            // Items without a thumbnail page, the extension case, get a caption and page number
            // and are prepared at once.
            if (resultParam.ThumbnailPage == null) {
                resultParam.Container.SetValue(ImGearThumbnailListItem.CaptionProperty, resultParam.Caption);
                resultParam.Container.SetValue(ImGearThumbnailListItem.PageNumberProperty, resultParam.PageNumber);
                base.PrepareContainerForItemOverride(resultParam.Container, resultParam.Item);
                return;
            }

            // Marks are loaded first, raising MarksLoading at most once per item and caching the
            // result, so every later path has the item's mark page.
            lock (resultParam.ThumbnailPage.Source) {
                if (marksCache.ContainsKey(resultParam.ThumbnailPage)) {
                    resultParam.ARTPage = marksCache[resultParam.ThumbnailPage];
                }
                else {
                    ImGearMarksLoadingEventArgs e = new ImGearMarksLoadingEventArgs();
                    e.ARTPage = new ImGearARTPage();
                    e._item = resultParam.ThumbnailPage;
                    OnMarksLoading(e);
                    resultParam.ARTPage = e.ARTPage;
                    // Cached even when the handler left the page empty, so the event is not raised
                    // again for this item.
                    marksCache.Internal_Add(resultParam.ThumbnailPage, resultParam.ARTPage);
                }

                // A cached thumbnail is queued for the timer directly, without a worker.
                if (thumbnailCache.ContainsKey(resultParam.ThumbnailPage)) {
                    ImGearARTPage artPage = null;
                    ThumbnailCacheItem savedThumbnail = thumbnailCache[resultParam.ThumbnailPage];

                    // in non-loadable extensions case result content will be null
                    if (savedThumbnail.Page == null) {
                        // An unloadable source gets only the base preparation and no image.
                        base.PrepareContainerForItemOverride(resultParam.Container, resultParam.Item);
                        return;
                    }

                    // The chosen mark page replaces the cached one in this result only; an empty
                    // page hides the marks when DisplayMarks is off.
                    if (DisplayMarks)
                        artPage = resultParam.ARTPage;
                    else
                        artPage = new ImGearARTPage();

                    resultParam.ARTPage = artPage;
                    resultParam.Scale = savedThumbnail.Scale;
                    resultParam.Page = savedThumbnail.Page;
                    resultParam.PageCount = savedThumbnail.PageCount;


                    c.GenerationStarted = true;


                    // A result already waiting for the same item is removed and this one is added
                    // at the end, so only the newest result per item is applied, and it is applied
                    // next.
                    if (m_GenerationResults.Contains(resultParam)) {
                        bool removed = m_GenerationResults.Remove(resultParam);
                        m_GenerationResults.Add(resultParam);
                    }
                    else
                        m_GenerationResults.Add(resultParam);

                }
                else {
                    // In the designer nothing is loaded; the container shows only its caption and
                    // page number.
                    if (!DesignerProperties.GetIsInDesignMode(this)) {
                        // In-memory pages and documents need no worker: the page itself, or a
                        // document's first page, is queued unscaled.
                        if (resultParam.ThumbnailPage.Source is ImGearPage) {
                            c.GenerationStarted = true;

                            resultParam.Page = resultParam.ThumbnailPage.Source as ImGearPage;

                            if (m_GenerationResults.Contains(resultParam)) {
                                m_GenerationResults.Remove(resultParam);
                                m_GenerationResults.Add(resultParam);
                            }
                            else
                                m_GenerationResults.Add(resultParam);

                            // Returns without the base preparation, which runs when the timer
                            // applies the queued result.
                            return;
                        } else if (resultParam.ThumbnailPage.Source is ImGearDocument) {
                            c.GenerationStarted = true;

                            // An empty document leaves Page null, so its queued result gets only
                            // the base preparation.
                            if ((resultParam.ThumbnailPage.Source as ImGearDocument).Pages.Count > 0) {
                                resultParam.Page = (resultParam.ThumbnailPage.Source as ImGearDocument).Pages[0];
                            }

                            if (m_GenerationResults.Contains(resultParam)) {
                                bool removed = m_GenerationResults.Remove(resultParam);
                                m_GenerationResults.Add(resultParam);
                            }
                            else
                                m_GenerationResults.Add(resultParam);

                            return;
                        }

                        // A container starts a worker when it has none or when its worker has been
                        // cancelled; a running worker that was not cancelled is kept.
                        if (c.BackgroundWorker == null || c.BackgroundWorker.CancellationPending) {
                            // The worker is stored on the container, so ItemsSource changes,
                            // reloads and ClearContainerForItemOverride can cancel it.
                            var backgroundWorker = new BackgroundWorker();
                            c.BackgroundWorker = backgroundWorker;
                            backgroundWorker.WorkerReportsProgress = false;
                            backgroundWorker.WorkerSupportsCancellation = true;
                            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
                            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
                            // resultParam is boxed and copied here, so later changes to the local
                            // variable do not reach the worker.
                            backgroundWorker.RunWorkerAsync(resultParam);
                        }
                    }
                    else {
                        resultParam.Container.SetValue(ImGearThumbnailListItem.CaptionProperty, resultParam.Caption);
                        resultParam.Container.SetValue(ImGearThumbnailListItem.PageNumberProperty, resultParam.PageNumber);
                        base.PrepareContainerForItemOverride(resultParam.Container, resultParam.Item);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the effects of the PrepareContainerForItemOverride method.
        /// </summary>
        /// <param name="element">The container element.</param>
        /// <param name="item">The item.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
            // Called when a container is removed or recycled; any thumbnail worker still tied to
            // it is asked to stop.
            ImGearThumbnailListItem c = element as ImGearThumbnailListItem;
            if (c.BackgroundWorker != null) {
                c.BackgroundWorker.CancelAsync();
            }
            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>
        /// Worker body for one thumbnail. It waits for one of three slots and gives up if
        /// cancelled. Under the source's lock, it then reuses a cached thumbnail or opens the page,
        /// shrinks it to fit ItemWidth by ItemHeight, and caches it. Every path that is not
        /// cancelled sets e.Result, so the completion handler can queue it.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            // Blocks this worker thread until a slot is free; the slot is released in
            // backgroundWorker_RunWorkerCompleted, not here.
            bool wat = m_MaxThread.WaitOne();
            GenerationResult resultParam = (GenerationResult)e.Argument;
            ImGearThumbnailListItem resultUI = resultParam.Container as ImGearThumbnailListItem;
            resultUI.GenerationStarted = true;

            if (resultUI.BackgroundWorker != null) {
                // Cancellation is checked once, after the wait, so a worker cancelled while queued
                // behind the semaphore does no loading.
                if ((sender as BackgroundWorker).CancellationPending) {
                    e.Cancel = true;
                    return;
                }
            }

            lock (resultParam.ThumbnailPage.Source) {
                // Another worker for the same source may have cached the thumbnail while this one
                // waited for the lock.
                if (thumbnailCache.ContainsKey(resultParam.ThumbnailPage)) {
                    ThumbnailCacheItem savedThumbnail = thumbnailCache[resultParam.ThumbnailPage];
                    resultParam.Page = savedThumbnail.Page;
                    resultParam.Scale = savedThumbnail.Scale;
                    resultParam.PageCount = savedThumbnail.PageCount;
                    e.Result = resultParam;
                    return;
                }

                try {
                    ImGearPage page = null;

                    int insideThumbnailPages = 0;
                    page = OpenPage(resultParam.ThumbnailPage.Source, resultParam.PageNumber, out insideThumbnailPages);
                    // The page count is the out value from OpenPage, which that method sets to 1.
                    resultParam.PageCount = insideThumbnailPages;

                    if (page != null) {
                        double scale = 1;
                        // The scale fits the page inside the item box by its tighter side.
                        // Example: a 1000 × 2000 page in a 128 × 144 box gives ratios 7.8 and
                        // 13.9, so height governs, scale = 144 / 2000 = 0.072, and the page is
                        // resized to 72 × 144.
                        if (page.DIB.Width / resultParam.Width > page.DIB.Height / resultParam.Height)
                            scale = resultParam.Width / page.DIB.Width;
                        else
                            scale = resultParam.Height / page.DIB.Height;

                        // The page is only ever shrunk; a page already smaller than the box is
                        // kept as is, with scale 1.
                        if (scale < 1) {
                            // The interpolation depends on the image. 1-bit images use grayscale
                            // interpolation, and images without a palette or gray raster images
                            // use bilinear. Paletted colour images use nearest neighbour, which
                            // copies existing pixel values instead of blending them.
                            if (page.DIB.BitDepth == 1) {
                                ImageGear.Processing.ImGearProcessing.Resize(page, Convert.ToInt32(page.DIB.Width * scale), Convert.ToInt32(page.DIB.Height * scale), new ImageGear.Processing.ImGearGrayScaleInterpolationOptions(50));
                            }
                            else {
                                if (page.DIB.Palette == null || (page is ImGearRasterPage && ImageGear.Processing.ImGearRasterProcessing.ImageIsGray(page as ImGearRasterPage)))
                                {
                                    ImageGear.Processing.ImGearProcessing.Resize(page, Convert.ToInt32(page.DIB.Width * scale), Convert.ToInt32(page.DIB.Height * scale), new ImageGear.Processing.ImGearBilinearInterpolationOptions());
                                }
                                else
                                {
                                    ImageGear.Processing.ImGearProcessing.Resize(page, Convert.ToInt32(page.DIB.Width * scale), Convert.ToInt32(page.DIB.Height * scale), new ImageGear.Processing.ImGearNearestNeighborInterpolationOptions());
                                }
                            }
                            resultParam.Scale = scale;
                        } else {
                            resultParam.Scale = 1d;
                        }

                        resultParam.Page = page;
                        ThumbnailCacheItem savedThumbnail;
                        savedThumbnail.Page = resultParam.Page;
                        savedThumbnail.Scale = resultParam.Scale;
                        savedThumbnail.PageCount = resultParam.PageCount;

                        int memSize = 0;
                        if (page.DIB != null) {
                            if (page.DIB.BitsPerChannel != 0)
                                memSize = (page.DIB.Height * (((page.DIB.Width * page.DIB.BitsPerChannel * page.DIB.ChannelCount) + 31) & ~31)) / page.DIB.BitsPerChannel;
                        }
                        // The cache entry keeps the shrunk page, its scale and its page count,
                        // sized with the same estimate as the full-page cache.
                        thumbnailCache.AddWithoutChecks(resultParam.ThumbnailPage, savedThumbnail, memSize);

                    } else {
                        // A null page, such as one from a path to a missing file, is cached as a
                        // null entry of cost 0, so the item is not retried and shows no image.
                        ThumbnailCacheItem savedThumbnail = new ThumbnailCacheItem();
                        savedThumbnail.Page = null;

                        thumbnailCache.AddWithoutChecks(resultParam.ThumbnailPage, savedThumbnail, 0);
                    }
                } catch (Exception) {
                    // Any load or resize failure is cached the same way as a null page.
                    ThumbnailCacheItem savedThumbnail = new ThumbnailCacheItem();
                    savedThumbnail.Page = null;

                    thumbnailCache.AddWithoutChecks(resultParam.ThumbnailPage, savedThumbnail, 0);
                }

                e.Result = resultParam;
            }
        }

        /// <summary>
        /// Asks ImageGear to detect the stream's format and reports whether it is PDF.
        /// </summary>
        bool IsFileFormatPDF(Stream stream) {
            IImGearFormat format = ImGearFileFormats.Detect(stream);
            return format.ID == ImGearFormats.PDF;
        }

        /// <summary>
        /// Turns one PDF page into a raster page. The library is initialised, the page loaded and
        /// saved as PNG into memory, and the PDF page disposed and the library terminated in
        /// finally. Only then is the PNG loaded back, so the caller receives a raster page, not the
        /// disposed PDF page.
        /// </summary>
        ImGearPage OpenPagePDF(Stream stream, int pageNumber) {
            ImGearPDF.Initialize();
            ImGearPage pdfPage = null;
            MemoryStream rasterStream = new MemoryStream();
            try {
                pdfPage = ImGearFileFormats.LoadPage(stream, pageNumber);
                ImGearFileFormats.SavePage(pdfPage, rasterStream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PNG);
                rasterStream.Position = 0;
            } finally {
                if (pdfPage is ImGearPDFPage) {
                    (pdfPage as ImGearPDFPage).Dispose();
                }
                ImGearPDF.Terminate();
            }
            // The PNG stream holds a single page, so page 0 is loaded.
            return ImGearFileFormats.LoadPage(rasterStream, 0);
        }

        /// <summary>
        /// Returns false without throwing.
        /// </summary>
        bool AttemptToLoadHighLevelAPI() {
            return false;
        }

        /// <summary>
        /// AttemptToLoadHighLevelAPI does not throw, so the first branch sets the presence flag and
        /// returns true before the checked flag is set. Each call therefore runs the attempt again
        /// and reports true.
        /// </summary>
        bool VerifyHighLevelAPIPresence() {
            if (!imagingHPDFVersionChecked) {
                try {
                    AttemptToLoadHighLevelAPI();
                    imagingHPDFIsPresent = true;
                    return true;
                } catch {
                    imagingHPDFIsPresent = false;
                }
            }
            imagingHPDFVersionChecked = true;

            return imagingHPDFIsPresent;
        }

        /// <summary>
        /// Opens a page from a stream or a file path; a missing file or any other kind of source
        /// gives null, which the callers treat as unloadable. previewSize is set to 1 and no path
        /// here changes it.
        /// </summary>
        ImGearPage OpenPage(Object source, int pageNumber, out int previewSize) {
            previewSize = 1;
            if (source is Stream) {
                bool isPDF = false;
                // When the presence check passes, PDF streams go through OpenPagePDF; every other
                // format loads directly with ImGearFileFormats.LoadPage.
                if (VerifyHighLevelAPIPresence())
                    isPDF = IsFileFormatPDF(source as Stream);
                if (isPDF  && VerifyHighLevelAPIPresence()) {
                    return OpenPagePDF(source as Stream, pageNumber);
                } else {
                    return ImGearFileFormats.LoadPage(source as Stream, pageNumber);
                }
            }
            else if (source is String) {
                if (!System.IO.File.Exists(source.ToString()))
                    return null;

                // The file is opened for reading and shared for reading and writing, so a file
                // held open elsewhere can still be read. The stream closes when the using block
                // ends, after the page has been loaded.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(source.ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)) {
                    bool isPDF = false;
                    if (VerifyHighLevelAPIPresence())
                        isPDF = IsFileFormatPDF(fileStream);

                    if (isPDF && VerifyHighLevelAPIPresence()) {
                        return OpenPagePDF(fileStream, pageNumber);
                    } else {
                        return ImGearFileFormats.LoadPage(fileStream, pageNumber);
                    }
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Runs on the UI thread that started the worker. A completed result is queued unless the
        /// same item already has one waiting, and the semaphore slot is released on both paths.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (e.Cancelled) {
                m_MaxThread.Release();
                return;
            }
            GenerationResult result = (GenerationResult)e.Result;
            // Unlike PrepareContainerForItemOverride, this keeps an existing entry for the item
            // and drops the new result.
            if (!m_GenerationResults.Contains(result))
                m_GenerationResults.Add(result);
            m_MaxThread.Release();
        }

        /// <summary>
        /// When implemented in a derived class, creates or identifies the element that is used to display the given item.
        /// </summary>
        /// <returns>The element that is used to display the given item.</returns>
        protected override DependencyObject GetContainerForItemOverride() {
            // Every generated container is an ImGearThumbnailListItem, which the rest of the class
            // casts to.
            return new ImGearThumbnailListItem();
        }
    }
}
