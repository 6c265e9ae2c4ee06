using System;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.Windows.Forms;
using ImageGear.Formats;
using ImageGear.Display;
using ImageGear.WPF.BitmapSourceConversion;
using ImageGear.Processing;

namespace ImageGear.WPF
{
    /// <summary>
    /// Defines a single item in the thumbnail viewer
    /// </summary>
    public class ImGearThumbnailItem : DependencyObject
    {
        private int m_nImageSize;
        private int m_nBitsPerPixel;
        private int m_nPageNumber;
        private ImGearLoadingSelection m_source;
        private ImGearFormats m_format;
        private ImGearPage m_pageToLoad;
        private ImGearThumbnailCtl m_parent;
        private ImGearARTPage m_artPage;
        private BitmapSource m_image;

        /// <summary>
        /// All public constructors chain here before setting their fields.
        /// </summary>
        private ImGearThumbnailItem()
        {
            // DO NOT REMOVE!!
            // At this point we have absolutely nothing
        }

        /// <summary>
        /// Initializes a new instance of the ThumbnailItem class. Creates a thumbnail item from a loading selection. 
        /// </summary>
        /// <param name="loadingSelection">Incapsulates access to file's pages.</param>
        /// <param name="title">The item's title.</param>
        /// <param name="pageNumber">The item's page number.</param>
        public ImGearThumbnailItem(ImGearThumbnailCtl parent, ImGearLoadingSelection loadingSelection, string title, int pageNumber)
            : this()
        {
            this.m_source = loadingSelection;
            this.m_format = loadingSelection.Format;
            this.Title = title;
            this.m_parent = parent;
            this.m_nPageNumber = pageNumber;
            updateColorCache();
            // Reload runs after m_parent is set, because loading reads the parent's ImageSize and
            // converter.
            this.Reload();
        }

        /// <summary>
        /// Initializes a new instance of the ThumbnailItem class. Creates a thumbnail item from a page. 
        /// </summary>
        /// <param name="pageToLoad">The page to load into the thumbnail item (for example, added by the user).</param>
        /// <param name="title">The item's title.</param>
        /// <param name="pageNumber">The item's page number.</param>
        /// <param name="format">A value of ImGearFileFormat used for saving this page if necessary.</param>
        public ImGearThumbnailItem(ImGearThumbnailCtl parent, ImGearPage pageToLoad, string title, int pageNumber, ImGearFormats format)
            : this()
        {
            this.m_pageToLoad = pageToLoad;
            this.Title = title;
            this.m_parent = parent;
            this.m_nPageNumber = pageNumber;
            this.m_format = format;
            updateColorCache();
            this.Reload();
        }
        #region declarations
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(A.VHF.B(4237), typeof(string), typeof(ImGearThumbnailItem),
new FrameworkPropertyMetadata(""));
        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register(A.VHF.B(6151), typeof(bool),
            typeof(ImGearThumbnailItem), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnColorsChanged)));
        public static readonly DependencyProperty HighlightedProperty = DependencyProperty.Register(A.VHF.B(6168), typeof(bool),
            typeof(ImGearThumbnailItem), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnColorsChanged)));

        public static readonly DependencyProperty HighlightForeColorProperty = DependencyProperty.Register(A.VHF.B(6191), typeof(Color),
            typeof(ImGearThumbnailItem), new FrameworkPropertyMetadata(Colors.Transparent, new PropertyChangedCallback(OnColorsChanged)));
        public static readonly DependencyProperty HighlightBackColorProperty = DependencyProperty.Register(A.VHF.B(6228), typeof(Color),
            typeof(ImGearThumbnailItem), new FrameworkPropertyMetadata(Colors.Transparent, new PropertyChangedCallback(OnColorsChanged)));

        private static readonly DependencyProperty CurrentBackgroundProperty = DependencyProperty.Register(A.VHF.B(6265), typeof(Brush),
            typeof(ImGearThumbnailItem), new FrameworkPropertyMetadata(null));
        private static readonly DependencyProperty CurrentForegroundProperty = DependencyProperty.Register(A.VHF.B(6300), typeof(Brush),
            typeof(ImGearThumbnailItem), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty PrivateDataProperty = DependencyProperty.Register(A.VHF.B(6335), typeof(object), typeof(ImGearThumbnailItem),
            new FrameworkPropertyMetadata(null));
        #endregion

        #region interface
        /// <summary>
        /// Call this method to reload a page.
        /// </summary>
        public void Reload()
        {
            this.loadNewPage();
        }
        #endregion

        #region internal
        /// <summary>
        /// Rebuilds the thumbnail, fitted to the parent's ImageSize at 72 dpi whatever the
        /// thumbnail size. Annotations, when present, are burned into a copy of the page first.
        /// With no page, only the garbage collection runs.
        /// </summary>
        internal void loadNewPage()
        {
            ImGearPage pg = null;

            pg = Page;
            if (pg != null)
            {
                // Use DPI for created thumbnail and icon  not matter what thumb size is
                int dpiX = 72;
                int dpiY = 72;
                int nMaxWidth, nMaxHeight;
                nMaxWidth = (int)m_parent.ImageSize.Width;
                nMaxHeight = (int)m_parent.ImageSize.Height;

                {
               
                    ImGearInterpolations intrp = ImGearInterpolations.BILINEAR;
                    // 1-bit images use binary interpolation so they stay black and white instead
                    // of turning grey.
                    if (pg.DIB.BitDepth == 1)
                        intrp = ImGearInterpolations.NEAREST_NEIGHBOR;


                    // The annotation page is loaded once and kept, so a later Reload reuses it
                    // even if it was set through ArtPage.
                    if (this.m_artPage == null)
                        this.m_artPage = ImGearART.LoadPage(pg);

                    if (this.m_artPage == null)
                    {
                        m_image = m_parent.E.ThumbnailFromImGearPage(pg, nMaxWidth, nMaxHeight, Colors.Transparent, dpiX, dpiY, ImGearInterpolationOptions.GetDefault(intrp));
                    }
                    else
                    {
                        //prepare source for New Thumbnails
                        ImGearPageDisplay pd = new ImGearPageDisplay(pg, this.m_artPage);
                        ImGearPage pg1 = ImGearART.BurnIn(pg, this.m_artPage, ImGearARTBurnInOptions.VISIBLE, null);

                        m_image = m_parent.E.ThumbnailFromImGearPage(pg1, nMaxWidth, nMaxHeight, Colors.Transparent, dpiX, dpiY, 
                            ImGearInterpolationOptions.GetDefault(intrp));
                    }
                }

                this.m_nBitsPerPixel = pg.DIB.BitDepth;
                // The product of bit depth, width and height, so this counts bits, not bytes. For
                // example, 24 x 100 x 50 = 120000.
                this.m_nImageSize = pg.DIB.BitDepth* pg.DIB.Width * pg.DIB.Height;
            }

            // clean up a possibly allocated garbage
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        #endregion

        #region properties
        /// <summary>
        /// Get's the parent control
        /// </summary>
        public ImGearThumbnailCtl ParentCtl
        {
            get
            {
                return m_parent;
            }
        }
        /// <summary>
        /// Use this call to get the thumbnail image
        /// </summary>
        public BitmapSource Image
        {
            get
            {
                return m_image;
            }
        }
        /// <summary>
        /// Use this call to get or set the annotation page
        /// </summary>
        public ImGearARTPage ArtPage
        {
            get
            {
                return m_artPage;
            }
            set
            {
                m_artPage = value;
            }
        }
        /// <summary>
        /// Use this call to get the full size image
        /// </summary>
        public ImGearPage Page
        {
            // A page passed in at construction wins. Otherwise the page is reloaded from the
            // source file on every get, which assumes the source is an ImGearLocalFile.
            get
            {
                if (m_pageToLoad != null)
                    return m_pageToLoad;

                if (m_source != null)
                {
                    using (FileStream stmIn = ((ImGearLocalFile)m_source.File).OpenToRead())
                    {
                        return ImGearFileFormats.LoadPage(stmIn, this.m_nPageNumber);
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Use this call to get the title
        /// </summary>
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }
        /// <summary>
        /// Use this call to get whether or not this thumbnail item is selected
        /// </summary>
        public bool Selected
        {
            get
            {
                return (bool)GetValue(SelectedProperty);
            }
            set
            {
                SetValue(SelectedProperty, value);
            }
        }

        private static void OnColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImGearThumbnailItem item = (ImGearThumbnailItem)d;
            item.updateColorCache();
        }

        /// <summary>
        /// Use this call to get whether or not to use the highlight colors
        /// </summary>
        public bool Highlighted
        {
            get
            {
                return (bool)GetValue(HighlightedProperty);
            }
            set
            {
                SetValue(HighlightedProperty, value);
            }
        }
        /// <summary>
        /// Use this call to get the highlight foreground color
        /// </summary>
        public Color HighlightForeColor
        {
            get
            {
                return (Color)GetValue(HighlightForeColorProperty);
            }
            set
            {
                SetValue(HighlightForeColorProperty, value);
            }
        }
        /// <summary>
        /// Use this call to get the highlight background color
        /// </summary>
        public Color HighlightBackColor
        {
            get
            {
                return (Color)GetValue(HighlightBackColorProperty);
            }
            set
            {
                SetValue(HighlightBackColorProperty, value);
            }
        }

        /// <summary>
        /// Works out the effective brushes. Highlight colours override selection colours, and the
        /// item's own highlight colours override the parent's. A transparent result falls back to
        /// the parent's Background or Foreground.
        /// </summary>
        internal void updateColorCache()
        {
            // Default colours for an item that is neither selected nor highlighted.
            Color backColor = Color.FromArgb(20, 0, 50, 0);
            Color foreColor = Color.FromArgb(255, 0, 0, 0);

            if (this.Selected)
            {
                backColor = ParentCtl.SelectionBackColor;
                foreColor = ParentCtl.SelectionForeColor;
            }
            if (this.Highlighted)
            {
                if (HighlightBackColor != Colors.Transparent)
                    backColor = HighlightBackColor;
                else
                    backColor = ParentCtl.HighlightBackColor;
                if (HighlightForeColor != Colors.Transparent)
                    foreColor = HighlightForeColor;
                else
                    foreColor = ParentCtl.HighlightForeColor;
            }

            SetValue(CurrentBackgroundProperty,
                backColor == Colors.Transparent ? ParentCtl.Background : (Brush)new SolidColorBrush(backColor));
            SetValue(CurrentForegroundProperty,
                foreColor == Colors.Transparent ? ParentCtl.Foreground : (Brush)new SolidColorBrush(foreColor));
        }

        //DO NOT use this property to customize status item colors, use dependency properties HighlightBackColor and ForegroundColor instead.
        public Brush CurrentBackground
        {
            get
            {
                return (Brush)GetValue(CurrentBackgroundProperty);
            }
        }
        //DO NOT use this property to customize status item colors, use dependency properties HighlightBackColor and ForegroundColor instead.
        public Brush CurrentForeground
        {
            get
            {
                return (Brush)GetValue(CurrentForegroundProperty);
            }
        }

        public object PrivateData
        {
            get
            {
                return GetValue(PrivateDataProperty);
            }
            set
            {
                SetValue(PrivateDataProperty, value);
            }
        }
        #endregion

        #region read-only properties
        /// <summary>
        /// Use this call to get the thumbnail size of this image
        /// </summary>
        public int ImageSize
        {
            get
            {
                return m_nImageSize;
            }
        }
        /// <summary>
        /// Use this call to get the bit depth
        /// </summary>
        public int BitDepth
        {
            get
            {
                return m_nBitsPerPixel;
            }
        }
        /// <summary>
        /// Use this call to get the page number
        /// </summary>
        public int PageNumber
        {
            get
            {
                return m_nPageNumber;
            }
        }
        /// <summary>
        /// Use this call to get the loading selection
        /// </summary>
        public ImGearLoadingSelection Source
        {
            get
            {
                return m_source;
            }
        }
        /// <summary>
        /// Use this call to get the format of the image
        /// </summary>
        public ImGearFormats Format
        {
            get
            {
                return m_format;
            }
        }
        #endregion
    }
}
