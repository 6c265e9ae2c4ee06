/*
 * A WPF control that shows image thumbnails in a templated ListBox, filled from files,
 * directories, dropped files, whole documents or single pages. Every item lives in one
 * ObservableCollection; each adding path raises the before-load, after-load and after-create
 * routed events and then appends the item, and sorting is applied to the collection's default view
 * rather than to the collection itself. The layout properties feed UpdateSizes, which works out
 * ImageSize and CellSize and calls loadNewPage on each item. The mouse handlers hit-test the
 * WrapPanel to find the item under the pointer, raise click events, show a magnifier popup and
 * route drag and drop. Directory loading runs on a background delegate and posts each file to the
 * dispatcher, sorting after the last one.
 */
using A;
using ImageGear.WPF.BitmapSourceConversion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace ImageGear.WPF
{
	/// <summary>
	/// Declares the ListBox part for templates and designers. OnApplyTemplate looks up its ListBox
	/// by an encoded name and throws when the template does not supply it.
	/// </summary>
	[TemplatePart(Name="PART_ThumbnailListBox", Type=typeof(ListBox))]
	public class ImGearThumbnailCtl : Control
	{
		/// <summary>
		/// Target type for DirectoryAppend's asynchronous BeginInvoke. The directory and the filter
		/// string travel together as one string[] boxed as object.
		/// </summary>
		private delegate void AppendDirectoryDelegate(object obj);

		/// <summary>
		/// Registered in the static constructor with a default of 2.5 and a validate callback that
		/// accepts only 1.0 to 50.0, so setting a value outside that range makes SetValue throw an
		/// ArgumentException.
		/// </summary>
		public static readonly DependencyProperty ZoomFactorProperty;

		public static readonly DependencyProperty SortProperty;

		public static readonly DependencyProperty SortComparerProperty;

		public static readonly DependencyProperty AllPagesProperty;

		public static readonly DependencyProperty AutoFocusProperty;

		public static readonly DependencyProperty MarginProperty;

		public static readonly DependencyProperty ScrollBarVisibilityProperty;

		/// <summary>
		/// The only store of items. It is created in the constructor before UpdateSizes runs,
		/// because UpdateSizes enumerates it. ApplySort changes only its default view, so this
		/// collection keeps insertion order.
		/// </summary>
		private ObservableCollection<ImGearThumbnailItem> _thumbnails;

		/// <summary>
		/// Shared by the mouse-down, mouse-move and drop handlers. When its C flag is set,
		/// PreviewDrop marks the drop handled without loading any file.
		/// </summary>
		private readonly XDF _dragDropHelper = new XDF();

		internal ImGearBitmapSourceConverter E = new ImGearBitmapSourceConverter();

		/// <summary>
		/// Created lazily on right-button-up and set back to null by CloseMagnifier, so a magnifier
		/// opened after a close always gets a new Popup.
		/// </summary>
		private Popup _magnifierPopup;

		/// <summary>
		/// Number of files AppendDirectory has posted to the dispatcher that LoadSelectionCallback
		/// has not yet handled. It is incremented on the worker thread and decremented on the UI
		/// thread, and the view is sorted when it reaches zero.
		/// </summary>
		private volatile int _pendingLoads;

		public static readonly DependencyProperty SelectionModeProperty;

		public static readonly DependencyProperty SelectionBackColorProperty;

		public static readonly DependencyProperty SelectionForeColorProperty;

		public static readonly DependencyProperty DragDropOptionsProperty;

		public static readonly DependencyProperty ShadowsVisibilityProperty;

		public static readonly DependencyProperty TitleHeightProperty;

		public static readonly DependencyProperty TitlesVisibilityProperty;

		public static readonly DependencyProperty HighlightBackColorProperty;

		public static readonly DependencyProperty HighlightForeColorProperty;

		public static readonly DependencyProperty InteriorProperty;

		public static readonly DependencyProperty ItemWidthProperty;

		public static readonly DependencyProperty ItemHeightProperty;

		public static readonly DependencyProperty BorderWidthProperty;

		/// <summary>
		/// Private registration with a public getter only. UpdateSizes is the only code shown that
		/// writes it.
		/// </summary>
		private static readonly DependencyProperty CellSizeProperty;

		private static readonly DependencyProperty ImageSizeProperty;

		public static readonly DependencyProperty XSpacingProperty;

		public static readonly DependencyProperty YSpacingProperty;

		public static readonly DependencyProperty ShowMagnifyProperty;

		public static readonly DependencyProperty ShadowWidthProperty;

		/// <summary>
		/// All six routed events are registered with Bubble routing, so handlers on ancestor
		/// elements also receive them.
		/// </summary>
		private static readonly RoutedEvent ItemDoubleClickedEvent;

		private static readonly RoutedEvent ItemClickedEvent;

		private static readonly RoutedEvent ItemBeforeDeleteEvent;

		private static readonly RoutedEvent ItemAfterCreateEvent;

		private static readonly RoutedEvent ItemAfterLoadEvent;

		private static readonly RoutedEvent ItemBeforeLoadEvent;

		/// <summary>
		/// Wraps the inherited Control.FontFamilyProperty, so it shares storage with the base
		/// property; the attributes only group it for designers. The four font properties below
		/// follow the same pattern.
		/// </summary>
		[Description("Determines title font family.")]
		[Category("Title font")]
		[ImGearFilter("Default")]
		public FontFamily FontFamily
		{
			get
			{
				return (FontFamily)GetValue(Control.FontFamilyProperty);
			}
			set
			{
				SetValue(Control.FontFamilyProperty, value);
			}
		}

		[Description("Determines title font size.")]
		[Category("Title font")]
		[ImGearFilter("Default")]
		public double FontSize
		{
			get
			{
				return (double)GetValue(Control.FontSizeProperty);
			}
			set
			{
				SetValue(Control.FontSizeProperty, value);
			}
		}

		[ImGearFilter("Default")]
		[Description("Determines title font stretch.")]
		[Category("Title font")]
		public FontStretch FontStretch
		{
			get
			{
				return (FontStretch)GetValue(Control.FontStretchProperty);
			}
			set
			{
				SetValue(Control.FontStretchProperty, value);
			}
		}

		[ImGearFilter("Default")]
		[Description("Determines title font style.")]
		[Category("Title font")]
		public FontStyle FontStyle
		{
			get
			{
				return (FontStyle)GetValue(Control.FontStyleProperty);
			}
			set
			{
				SetValue(Control.FontStyleProperty, value);
			}
		}

		[Category("Title font")]
		[ImGearFilter("Default")]
		[Description("Determines title font weight.")]
		public FontWeight FontWeight
		{
			get
			{
				return (FontWeight)GetValue(Control.FontWeightProperty);
			}
			set
			{
				SetValue(Control.FontWeightProperty, value);
			}
		}

		/// <summary>
		/// Scales ImageSize into the magnifier size. With the default sizes ImageSize is 92 by 52,
		/// so the default 2.5 gives a 230 by 130 magnifier.
		/// </summary>
		[Category("Behavior")]
		[Description("")]
		[ImGearFilter("Default")]
		public double ZoomFactor
		{
			get
			{
				return (double)GetValue(ImGearThumbnailCtl.ZoomFactorProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.ZoomFactorProperty, value);
			}
		}

		/// <summary>
		/// A change runs OnSortChanged and so ApplySort. Only TitleAscending and TitleDescending
		/// add a sort description, and any other value leaves the view unsorted.
		/// </summary>
		[ImGearFilter("Default")]
		[Category("Items")]
		[Description("")]
		public ImageGear.Windows.Forms.Thumbnails.ImGearSortOptions Sort
		{
			get
			{
				return (ImageGear.Windows.Forms.Thumbnails.ImGearSortOptions)GetValue(ImGearThumbnailCtl.SortProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.SortProperty, value);
			}
		}

		/// <summary>
		/// A change also runs OnSortChanged, which reapplies the current Sort value.
		/// </summary>
		[Browsable(false)]
		[Description]
		public IComparer<ImGearThumbnailItem> SortComparer
		{
			get
			{
				return (IComparer<ImGearThumbnailItem>)GetValue(ImGearThumbnailCtl.SortComparerProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.SortComparerProperty, value);
			}
		}

		/// <summary>
		/// Read by AddFile for each multi-page file. When it is false, only page 0 of the file is
		/// added.
		/// </summary>
		[Description]
		[Category("Items")]
		[ImGearFilter("Default")]
		public bool AllPages
		{
			get
			{
				return (bool)GetValue(ImGearThumbnailCtl.AllPagesProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.AllPagesProperty, value);
			}
		}

		/// <summary>
		/// When it is true, the MouseEnter handler calls Focus, so keyboard focus follows the
		/// pointer into the control.
		/// </summary>
		[Description]
		[Category("Behavior")]
		[ImGearFilter("Default")]
		public bool AutoFocus
		{
			get
			{
				return (bool)GetValue(ImGearThumbnailCtl.AutoFocusProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.AutoFocusProperty, value);
			}
		}

		/// <summary>
		/// Reads and writes the control's own registered MarginProperty, with a default of (20, 20,
		/// 0, 0), rather than FrameworkElement.MarginProperty. Any layout effect therefore depends
		/// on the template using it.
		/// </summary>
		[ImGearFilter("Default")]
		[Category("Appearance")]
		public Thickness Margin
		{
			get
			{
				return (Thickness)GetValue(ImGearThumbnailCtl.MarginProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.MarginProperty, value);
			}
		}

		[ImGearFilter("Default")]
		[Description]
		[Category("Appearance")]
		public ScrollBarVisibility VerticalScrollBarVisibility
		{
			get
			{
				return (ScrollBarVisibility)GetValue(ImGearThumbnailCtl.ScrollBarVisibilityProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.ScrollBarVisibilityProperty, value);
			}
		}

		/// <summary>
		/// Counts the underlying collection, which holds the same items as the sorted view.
		/// </summary>
		[ImGearFilter("Default")]
		[Description]
		[Browsable(false)]
		public int Count
		{
			get
			{
				return _thumbnails.Count;
			}
		}

		[ImGearFilter("Default")]
		[Description("Determines whether the user can select multiple Thumbnail items at the same time.")]
		[Category("Behavior")]
		public SelectionMode SelectionMode
		{
			get
			{
				return (SelectionMode)GetValue(ImGearThumbnailCtl.SelectionModeProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.SelectionModeProperty, value);
			}
		}

		/// <summary>
		/// The default is a semi-transparent color with alpha 70. A change runs OnColorsChanged for
		/// every existing item.
		/// </summary>
		[Category("Items")]
		[ImGearFilter("Default")]
		[Description("Background color used for the Title of selected Thumbnail item.")]
		public Color SelectionBackColor
		{
			get
			{
				return (Color)GetValue(ImGearThumbnailCtl.SelectionBackColorProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.SelectionBackColorProperty, value);
			}
		}

		/// <summary>
		/// Called for the four color properties and for SelectionMode. It asks each existing item
		/// to refresh its cached colors, so a change shows on items already loaded and not only on
		/// new ones.
		/// </summary>
		private static void OnColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ImGearThumbnailCtl imGearThumbnailCtl = (ImGearThumbnailCtl)d;
			// A handler that adds or removes items during this loop would make the enumerator
			// throw.
			using (IEnumerator<ImGearThumbnailItem> enumerator = imGearThumbnailCtl._thumbnails.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ImGearThumbnailItem current = enumerator.Current;
					current.updateColorCache();
				}
			}
		}

		[ImGearFilter("Default")]
		[Category("Items")]
		[Description("Foreground color used for the Title of selected Thumbnail item.")]
		public Color SelectionForeColor
		{
			get
			{
				return (Color)GetValue(ImGearThumbnailCtl.SelectionForeColorProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.SelectionForeColorProperty, value);
			}
		}

		[Description]
		[Category("Behavior")]
		[ImGearFilter("Default")]
		public ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions DragDropOptions
		{
			get
			{
				return (ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions)GetValue(ImGearThumbnailCtl.DragDropOptionsProperty);
			}
			// AllowDrop becomes true only for Both or Drop. OnDragOptionsChanged repeats the same
			// rule because bindings and styles set the property without calling this setter.
			set
			{
				SetValue(ImGearThumbnailCtl.DragDropOptionsProperty, value);
				// For example, Drag alone leaves AllowDrop false, and the control then accepts no
				// drops.
				base.AllowDrop = ((DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Both || DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Drop) ? true : false);
			}
		}

		[Description]
		[Category("Items")]
		[ImGearFilter("Default")]
		public Visibility ShadowsVisibility
		{
			get
			{
				return (Visibility)GetValue(ImGearThumbnailCtl.ShadowsVisibilityProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.ShadowsVisibilityProperty, value);
			}
		}

		[Category("Items")]
		[Description]
		[ImGearFilter("Default")]
		public Visibility TitlesVisibility
		{
			get
			{
				return (Visibility)GetValue(ImGearThumbnailCtl.TitlesVisibilityProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.TitlesVisibilityProperty, value);
			}
		}

		/// <summary>
		/// Used by UpdateSizes only while TitlesVisibility is not Collapsed. Hidden titles still
		/// reserve this height.
		/// </summary>
		[ImGearFilter("Default")]
		[Category("Items")]
		[Description]
		public int TitleHeight
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.TitleHeightProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.TitleHeightProperty, value);
			}
		}

		[Category("Items")]
		[ImGearFilter("Default")]
		[Description("Background color used for the Title of highlighted Thumbnail item.")]
		public Color HighlightBackColor
		{
			get
			{
				return (Color)GetValue(ImGearThumbnailCtl.HighlightBackColorProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.HighlightBackColorProperty, value);
			}
		}

		[ImGearFilter("Default")]
		[Category("Items")]
		[Description("Foreground color used for the Title of highlighted Thumbnail item.")]
		public Color HighlightForeColor
		{
			get
			{
				return (Color)GetValue(ImGearThumbnailCtl.HighlightForeColorProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.HighlightForeColorProperty, value);
			}
		}

		/// <summary>
		/// Subtracted twice, once per side, from both ItemWidth and ItemHeight in UpdateSizes,
		/// together with twice BorderWidth.
		/// </summary>
		[Category("Appearance")]
		[ImGearFilter("Default")]
		[Description]
		public int Interior
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.InteriorProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.InteriorProperty, value);
			}
		}

		[Category("Items")]
		[Description]
		[ImGearFilter("Default")]
		public int ItemWidth
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.ItemWidthProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.ItemWidthProperty, value);
			}
		}

		/// <summary>
		/// Change callback for TitleHeight, TitlesVisibility, Interior, ItemWidth, ItemHeight,
		/// BorderWidth and the two spacings. Each change recomputes all derived sizes.
		/// </summary>
		private static void OnSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ImGearThumbnailCtl imGearThumbnailCtl = (ImGearThumbnailCtl)d;
			imGearThumbnailCtl.UpdateSizes();
		}

		/// <summary>
		/// Keeps AllowDrop in step when DragDropOptions changes through SetValue, a binding or a
		/// style.
		/// </summary>
		private static void OnDragOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ImGearThumbnailCtl imGearThumbnailCtl = (ImGearThumbnailCtl)d;
			imGearThumbnailCtl.AllowDrop = (imGearThumbnailCtl.DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Both || imGearThumbnailCtl.DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Drop);
		}

		[Description]
		[Category("Items")]
		[ImGearFilter("Default")]
		public int ItemHeight
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.ItemHeightProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.ItemHeightProperty, value);
			}
		}

		[Description]
		[Category("Items")]
		[ImGearFilter("Default")]
		public int BorderWidth
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.BorderWidthProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.BorderWidthProperty, value);
			}
		}

		/// <summary>
		/// The image area plus spacing per cell. With the defaults of 100 plus 20 in each direction
		/// it is 120 by 120.
		/// </summary>
		public Size CellSize
		{
			get
			{
				return (Size)GetValue(ImGearThumbnailCtl.CellSizeProperty);
			}
		}

		public Size ImageSize
		{
			get
			{
				return (Size)GetValue(ImGearThumbnailCtl.ImageSizeProperty);
			}
		}

		/// <summary>
		/// With the defaults (ItemHeight 100, Interior 1, BorderWidth 3, TitleHeight 40, titles
		/// visible), innerHeight is 100 - 2 - 6 = 92 and imageHeight is 92 - 40 = 52. imageWidth is
		/// 100 - 2 - 6 = 92, and CellSize is (120, 120).
		/// </summary>
		private void UpdateSizes()
		{
			int innerHeight = ItemHeight - 2 * Interior - 2 * BorderWidth;
			int titleBandHeight;
			if (TitlesVisibility != Visibility.Collapsed)
			{
				titleBandHeight = TitleHeight;
			}
			else
			{
				titleBandHeight = 0;
			}
			// Small items with a large TitleHeight would give a negative height here; Size
			// throws on negative values, so the height is kept at zero or more.
			float imageHeight = Math.Max(0, innerHeight - titleBandHeight);
			float imageWidth = ItemWidth - 2 * Interior - 2 * BorderWidth;
			SetValue(ImGearThumbnailCtl.ImageSizeProperty, new Size(imageWidth, imageHeight));
			SetValue(ImGearThumbnailCtl.CellSizeProperty, new Size(ItemWidth + XSpacing, ItemHeight + YSpacing));
			// Runs after both sizes are stored, so each item's loadNewPage reads the new
			// ImageSize. In the constructor the collection is still empty, so nothing is loaded
			// there.
			using (IEnumerator<ImGearThumbnailItem> enumerator = _thumbnails.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ImGearThumbnailItem current = enumerator.Current;
					current.loadNewPage();
				}
			}
		}

		[Description]
		[Category("Appearance")]
		[ImGearFilter("Default")]
		public int XSpacing
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.XSpacingProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.XSpacingProperty, value);
			}
		}

		[Description]
		[ImGearFilter("Default")]
		[Category("Appearance")]
		public int YSpacing
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.YSpacingProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.YSpacingProperty, value);
			}
		}

		[Description("")]
		[Category("Behavior")]
		[ImGearFilter("Default")]
		public bool ShowMagnify
		{
			get
			{
				return (bool)GetValue(ImGearThumbnailCtl.ShowMagnifyProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.ShowMagnifyProperty, value);
			}
		}

		[ImGearFilter("Default")]
		[Description]
		[Category("Items")]
		public int ShadowWidth
		{
			get
			{
				return (int)GetValue(ImGearThumbnailCtl.ShadowWidthProperty);
			}
			set
			{
				SetValue(ImGearThumbnailCtl.ShadowWidthProperty, value);
			}
		}

		public ObservableCollection<ImGearThumbnailItem> Thumbnails
		{
			get
			{
				return _thumbnails;
			}
		}

		public event ImGearThumbnailItemEventHandler ItemDoubleClicked
		{
			add
			{
				AddHandler(ImGearThumbnailCtl.ItemDoubleClickedEvent, value);
			}
			remove
			{
				RemoveHandler(ImGearThumbnailCtl.ItemDoubleClickedEvent, value);
			}
		}

		public event ImGearThumbnailItemEventHandler ItemClicked
		{
			add
			{
				AddHandler(ImGearThumbnailCtl.ItemClickedEvent, value);
			}
			remove
			{
				RemoveHandler(ImGearThumbnailCtl.ItemClickedEvent, value);
			}
		}

		public event ImGearThumbnailItemEventHandler ItemBeforeDelete
		{
			add
			{
				AddHandler(ImGearThumbnailCtl.ItemBeforeDeleteEvent, value);
			}
			remove
			{
				RemoveHandler(ImGearThumbnailCtl.ItemBeforeDeleteEvent, value);
			}
		}

		public event ImGearThumbnailItemEventHandler ItemAfterCreate
		{
			add
			{
				AddHandler(ImGearThumbnailCtl.ItemAfterCreateEvent, value);
			}
			remove
			{
				RemoveHandler(ImGearThumbnailCtl.ItemAfterCreateEvent, value);
			}
		}

		public event ImGearThumbnailAfterLoadEventHandler ItemAfterLoad
		{
			add
			{
				AddHandler(ImGearThumbnailCtl.ItemAfterLoadEvent, value);
			}
			remove
			{
				RemoveHandler(ImGearThumbnailCtl.ItemAfterLoadEvent, value);
			}
		}

		public event ImGearThumbnailBeforeLoadEventHandler ItemBeforeLoad
		{
			add
			{
				AddHandler(ImGearThumbnailCtl.ItemBeforeLoadEvent, value);
			}
			remove
			{
				RemoveHandler(ImGearThumbnailCtl.ItemBeforeLoadEvent, value);
			}
		}

		/// <summary>
		/// Sets DataContext to the control itself so that template bindings resolve to its own
		/// properties.
		/// </summary>
		public ImGearThumbnailCtl()
		{
			DataContext = this;
			_thumbnails = new ObservableCollection<ImGearThumbnailItem>();
			base.MouseDoubleClick += ImGearThumbnailCtl_MouseDoubleClick;
			base.MouseLeftButtonUp += ImGearThumbnailCtl_MouseLeftButtonUp;
			base.MouseRightButtonUp += ImGearThumbnailCtl_MouseRightButtonUp;
			base.MouseRightButtonDown += ImGearThumbnailCtl_MouseRightButtonDown;
			base.MouseEnter += ImGearThumbnailCtl_MouseEnter;
			base.MouseDown += ImGearThumbnailCtl_MouseDown;
			base.PreviewMouseDown += ImGearThumbnailCtl_PreviewMouseDown;
			base.MouseMove += ImGearThumbnailCtl_MouseMove;
			base.PreviewDragOver += ImGearThumbnailCtl_PreviewDragOver;
			base.PreviewDrop += ImGearThumbnailCtl_PreviewDrop;
			// Gives ImageSize and CellSize real values before any item exists, because their
			// registered defaults are an empty Size.
			UpdateSizes();
		}

		/// <summary>
		/// Registers every dependency property and routed event. Each size property points at
		/// OnSizeChanged, each color property at OnColorsChanged, and Sort and SortComparer at
		/// OnSortChanged.
		/// </summary>
		static ImGearThumbnailCtl()
		{
			ImGearThumbnailCtl.ZoomFactorProperty = DependencyProperty.Register(A.VHF.B(6492), typeof(double), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(2.5), (object x) => (double)x >= 1.0 && (double)x <= 50.0);
			ImGearThumbnailCtl.SortProperty = DependencyProperty.Register(A.VHF.B(6513), typeof(ImageGear.Windows.Forms.Thumbnails.ImGearSortOptions), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(ImageGear.Windows.Forms.Thumbnails.ImGearSortOptions.None, OnSortChanged));
			ImGearThumbnailCtl.SortComparerProperty = DependencyProperty.Register(A.VHF.B(6522), typeof(IComparer<ImGearThumbnailItem>), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(null, OnSortChanged));
			ImGearThumbnailCtl.AllPagesProperty = DependencyProperty.Register(A.VHF.B(6547), typeof(bool), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(true));
			ImGearThumbnailCtl.AutoFocusProperty = DependencyProperty.Register(A.VHF.B(6564), typeof(bool), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(false));
			ImGearThumbnailCtl.MarginProperty = DependencyProperty.Register(A.VHF.B(6583), typeof(Thickness), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(new Thickness(20.0, 20.0, 0.0, 0.0)));
			ImGearThumbnailCtl.ScrollBarVisibilityProperty = DependencyProperty.Register(A.VHF.B(6596), typeof(ScrollBarVisibility), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));
			ImGearThumbnailCtl.SelectionModeProperty = DependencyProperty.Register(A.VHF.B(6635), typeof(SelectionMode), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(SelectionMode.Extended, OnColorsChanged));
			ImGearThumbnailCtl.SelectionBackColorProperty = DependencyProperty.Register(A.VHF.B(6662), typeof(Color), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(Color.FromArgb(70, 0, 60, 20), OnColorsChanged));
			ImGearThumbnailCtl.SelectionForeColorProperty = DependencyProperty.Register(A.VHF.B(6699), typeof(Color), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(Colors.Black, OnColorsChanged));
			ImGearThumbnailCtl.DragDropOptionsProperty = DependencyProperty.Register(A.VHF.B(6736), typeof(ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.None, OnDragOptionsChanged));
			ImGearThumbnailCtl.ShadowsVisibilityProperty = DependencyProperty.Register(A.VHF.B(6767), typeof(Visibility), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(Visibility.Visible));
			ImGearThumbnailCtl.TitleHeightProperty = DependencyProperty.Register(A.VHF.B(6802), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(40, OnSizeChanged));
			ImGearThumbnailCtl.TitlesVisibilityProperty = DependencyProperty.Register(A.VHF.B(6825), typeof(Visibility), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(Visibility.Visible, OnSizeChanged));
			ImGearThumbnailCtl.HighlightBackColorProperty = DependencyProperty.Register(A.VHF.B(6228), typeof(Color), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(Color.FromArgb(100, 100, 100, 30), OnColorsChanged));
			ImGearThumbnailCtl.HighlightForeColorProperty = DependencyProperty.Register(A.VHF.B(6191), typeof(Color), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(Colors.Black, OnColorsChanged));
			ImGearThumbnailCtl.InteriorProperty = DependencyProperty.Register(A.VHF.B(6858), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(1, OnSizeChanged));
			ImGearThumbnailCtl.ItemWidthProperty = DependencyProperty.Register(A.VHF.B(6875), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(100, OnSizeChanged));
			ImGearThumbnailCtl.ItemHeightProperty = DependencyProperty.Register(A.VHF.B(6894), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(100, OnSizeChanged));
			ImGearThumbnailCtl.BorderWidthProperty = DependencyProperty.Register(A.VHF.B(4305), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(3, OnSizeChanged));
			ImGearThumbnailCtl.CellSizeProperty = DependencyProperty.Register(A.VHF.B(6915), typeof(Size), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata());
			ImGearThumbnailCtl.ImageSizeProperty = DependencyProperty.Register(A.VHF.B(6932), typeof(Size), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata());
			ImGearThumbnailCtl.XSpacingProperty = DependencyProperty.Register(A.VHF.B(6951), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(20, OnSizeChanged));
			ImGearThumbnailCtl.YSpacingProperty = DependencyProperty.Register(A.VHF.B(6968), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(20, OnSizeChanged));
			ImGearThumbnailCtl.ShowMagnifyProperty = DependencyProperty.Register(A.VHF.B(6985), typeof(bool), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(true));
			ImGearThumbnailCtl.ShadowWidthProperty = DependencyProperty.Register(A.VHF.B(7008), typeof(int), typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(3));
			ImGearThumbnailCtl.ItemDoubleClickedEvent = EventManager.RegisterRoutedEvent(A.VHF.B(7031), RoutingStrategy.Bubble, typeof(ImGearThumbnailItemEventHandler), typeof(ImGearThumbnailCtl));
			ImGearThumbnailCtl.ItemClickedEvent = EventManager.RegisterRoutedEvent(A.VHF.B(7066), RoutingStrategy.Bubble, typeof(ImGearThumbnailItemEventHandler), typeof(ImGearThumbnailCtl));
			ImGearThumbnailCtl.ItemBeforeDeleteEvent = EventManager.RegisterRoutedEvent(A.VHF.B(7089), RoutingStrategy.Bubble, typeof(ImGearThumbnailItemEventHandler), typeof(ImGearThumbnailCtl));
			ImGearThumbnailCtl.ItemAfterCreateEvent = EventManager.RegisterRoutedEvent(A.VHF.B(7122), RoutingStrategy.Bubble, typeof(ImGearThumbnailItemEventHandler), typeof(ImGearThumbnailCtl));
			ImGearThumbnailCtl.ItemAfterLoadEvent = EventManager.RegisterRoutedEvent(A.VHF.B(7153), RoutingStrategy.Bubble, typeof(ImGearThumbnailAfterLoadEventHandler), typeof(ImGearThumbnailCtl));
			ImGearThumbnailCtl.ItemBeforeLoadEvent = EventManager.RegisterRoutedEvent(A.VHF.B(7180), RoutingStrategy.Bubble, typeof(ImGearThumbnailBeforeLoadEventHandler), typeof(ImGearThumbnailCtl));
			// Makes WPF look up the theme style keyed by this type. That style has to supply the
			// ListBox part that OnApplyTemplate requires.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearThumbnailCtl), new FrameworkPropertyMetadata(typeof(ImGearThumbnailCtl)));
		}

		/// <summary>
		/// Ignores the new value in args and reads Sort, so a SortComparer change also just
		/// reapplies the current Sort option.
		/// </summary>
		private static void OnSortChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ImGearThumbnailCtl imGearThumbnailCtl = (ImGearThumbnailCtl)obj;
			imGearThumbnailCtl.ApplySort(imGearThumbnailCtl.Sort);
		}

		/// <summary>
		/// Hooks the template's ListBox so that its selection is mirrored into each item's Selected
		/// flag. A template without that part throws here, so the control cannot run without it.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			ListBox listBox = (ListBox)GetTemplateChild(A.VHF.B(6358));
			if (listBox != null)
			{
				listBox.SelectionChanged += listBox_SelectionChanged;
				listBox.MouseDown += ImGearThumbnailCtl_MouseDown;
				return;
			}
			throw new Exception(A.VHF.B(6401));
		}

		private void ImGearThumbnailCtl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Closing also drops the reference, so the handlers attached to the old popup are not used
		/// by the next magnifier.
		/// </summary>
		private void CloseMagnifier()
		{
			if (_magnifierPopup != null)
			{
				_magnifierPopup.IsOpen = false;
				_magnifierPopup = null;
			}
		}

		/// <summary>
		/// Every button press closes an open magnifier first. For a single click on an already
		/// selected item, the event is marked handled during tunnelling, so the ListBox does not
		/// receive the press and does not collapse the current selection.
		/// </summary>
		private void ImGearThumbnailCtl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			CloseMagnifier();
			if (e.ClickCount < 2)
			{
				ImGearThumbnailItem imGearThumbnailItem = GetItemAt(e);
				if (imGearThumbnailItem != null && imGearThumbnailItem.Selected)
				{
					e.Handled = true;
				}
				if (DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Both || DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Drag)
				{
					_dragDropHelper.D();
				}
				_dragDropHelper.D();
			}
		}

		private void ImGearThumbnailCtl_MouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Refuses drops when the options are None or Drag. It accepts only ArrayList data or a
		/// file list, and it returns without changing Effects for any other data.
		/// </summary>
		private void ImGearThumbnailCtl_PreviewDragOver(object sender, DragEventArgs e)
		{
			if (DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.None || DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Drag)
			{
				e.Effects = DragDropEffects.None;
				return;
			}
			if (!e.Data.GetDataPresent(typeof(ArrayList)) && !e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				return;
			}
			// Shift asks for Move and Ctrl asks for Copy, each only if the source allows it.
			// Otherwise Move is used when allowed and None when not. For example, Ctrl held with a
			// source that allows only Move gives Move.
			if ((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey && (e.AllowedEffects & DragDropEffects.Move) == DragDropEffects.Move)
			{
				e.Effects = DragDropEffects.Move;
			}
			else if ((e.KeyStates & DragDropKeyStates.ControlKey) == DragDropKeyStates.ControlKey && (e.AllowedEffects & DragDropEffects.Copy) == DragDropEffects.Copy)
			{
				e.Effects = DragDropEffects.Copy;
			}
			else if ((e.AllowedEffects & DragDropEffects.Move) == DragDropEffects.Move)
			{
				e.Effects = DragDropEffects.Move;
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
			e.Handled = true;
		}

		/// <summary>
		/// Loads only file-list data. Each dropped path goes through DetectSelection, and paths
		/// whose format is not recognised are skipped silently.
		/// </summary>
		private void ImGearThumbnailCtl_PreviewDrop(object sender, DragEventArgs e)
		{
			if (DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.None || DragDropOptions == ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Drag)
			{
				return;
			}
			if (_dragDropHelper.C)
			{
				e.Handled = true;
				return;
			}
			// The cast yields null when the drop carries no file list, and the loop is then
			// skipped.
			Array droppedFiles = (Array)e.Data.GetData(DataFormats.FileDrop);
			if (droppedFiles != null)
			{
				foreach (object droppedFile in droppedFiles)
				{
					string fileName = droppedFile.ToString();
					ImageGear.Windows.Forms.ImGearLoadingSelection selection = DetectSelection(fileName);
					if (selection != null)
					{
						AddFile(selection);
					}
					// Effects is set on every pass, so the value left after the last file is the
					// one reported: Copy when Ctrl is held, otherwise Move.
					if ((e.KeyStates & DragDropKeyStates.ControlKey) == DragDropKeyStates.ControlKey)
					{
						e.Effects = DragDropEffects.Copy;
					}
					else
					{
						e.Effects = DragDropEffects.Move;
					}
				}
			}
			e.Handled = true;
		}

		/// <summary>
		/// Copies the ListBox selection into each item's Selected flag. PreviewMouseDown reads that
		/// flag, so it relies on this handler staying attached.
		/// </summary>
		private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			foreach (ImGearThumbnailItem addedItem in e.AddedItems)
			{
				addedItem.Selected = true;
			}
			foreach (ImGearThumbnailItem removedItem in e.RemovedItems)
			{
				removedItem.Selected = false;
			}
		}

		private void ImGearThumbnailCtl_MouseEnter(object sender, MouseEventArgs e)
		{
			if (AutoFocus)
			{
				Focus();
			}
		}

		/// <summary>
		/// Shows an enlarged copy of the page under the pointer when ShowMagnify is on. A click on
		/// empty space does nothing.
		/// </summary>
		private void ImGearThumbnailCtl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!ShowMagnify)
			{
				return;
			}
			ImGearThumbnailItem imGearThumbnailItem = GetItemAt(e);
			if (imGearThumbnailItem == null)
			{
				return;
			}
			if (_magnifierPopup == null)
			{
				_magnifierPopup = new Popup();
			}
			_magnifierPopup.Placement = PlacementMode.Absolute;
			_magnifierPopup.MouseMove += magnifierForm_MouseMove;
			_magnifierPopup.MouseDown += magnifierForm_MouseDown;
			_magnifierPopup.MouseLeave += magnifierForm_MouseMove;
			// Removing and then adding the handler keeps exactly one MouseMove subscription,
			// however many times the magnifier opens.
			base.MouseMove -= ImGearThumbnailCtl_MouseMove;
			base.MouseMove += ImGearThumbnailCtl_MouseMove;
			_magnifierPopup.CaptureMouse();
			double magnifiedWidth = ImageSize.Width * ZoomFactor;
			double magnifiedHeight = ImageSize.Height * ZoomFactor;
			_magnifierPopup.Child = new ImGearThumbnailMagnifierCtl(imGearThumbnailItem.Page, (int)magnifiedWidth, (int)magnifiedHeight);
			// Centres the popup on the pointer in screen coordinates. A pointer at (500, 400) with
			// a 230 by 130 magnifier gives a rectangle from (385, 335) to (615, 465).
			Point topLeft = PointToScreen(e.MouseDevice.GetPosition(this));
			topLeft.X = topLeft.X - magnifiedWidth / 2.0;
			topLeft.Y = topLeft.Y - magnifiedHeight / 2.0;
			Point bottomRight = new Point(topLeft.X + magnifiedWidth, topLeft.Y + magnifiedHeight);
			_magnifierPopup.PlacementRectangle = new Rect(topLeft, bottomRight);
			_magnifierPopup.IsOpen = true;
			_magnifierPopup.CaptureMouse();
			e.Handled = true;
		}

		/// <summary>
		/// Passes the control, the item collection and the event to the drag helper only when
		/// dragging is enabled (Drag or Both). Any movement closes the magnifier, so it stays open
		/// only while the pointer is still.
		/// </summary>
		private void ImGearThumbnailCtl_MouseMove(object sender, MouseEventArgs e)
		{
			if (DragDropOptions != ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.None && DragDropOptions != ImageGear.Windows.Forms.Thumbnails.ImGearDragDropOptions.Drop)
			{
				_dragDropHelper.F(this, _thumbnails, e);
			}
			CloseMagnifier();
		}

		/// <summary>
		/// Any click on the magnifier popup closes it.
		/// </summary>
		private void magnifierForm_MouseDown(object sender, MouseButtonEventArgs e)
		{
			CloseMagnifier();
		}

		/// <summary>
		/// Also wired to the popup's MouseLeave, so moving the pointer over the popup or off it
		/// closes it.
		/// </summary>
		private void magnifierForm_MouseMove(object sender, MouseEventArgs e)
		{
			CloseMagnifier();
		}

		/// <summary>
		/// Raises ItemDoubleClicked only for the left button and only when an item is under the
		/// pointer.
		/// </summary>
		private void ImGearThumbnailCtl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			ImGearThumbnailItem imGearThumbnailItem = GetItemAt(e);
			if (imGearThumbnailItem != null && e.ChangedButton == MouseButton.Left)
			{
				RaiseEvent(new ImGearThumbnailItemEventArgs(ImGearThumbnailCtl.ItemDoubleClickedEvent, imGearThumbnailItem));
			}
		}

		/// <summary>
		/// Raises ItemClicked after the left button is released over an item. Releasing over empty
		/// space raises nothing.
		/// </summary>
		private void ImGearThumbnailCtl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			ImGearThumbnailItem imGearThumbnailItem = GetItemAt(e);
			if (imGearThumbnailItem != null)
			{
				RaiseEvent(new ImGearThumbnailItemEventArgs(ImGearThumbnailCtl.ItemClickedEvent, imGearThumbnailItem));
			}
		}

		/// <summary>
		/// Hit-tests the first WrapPanel found in the visual tree and walks up visual parents until
		/// it reaches a ListBoxItem. It returns that item's content when the content is a
		/// thumbnail, and null when nothing is hit, no ListBoxItem is found or the walk meets a
		/// non-Visual element.
		/// </summary>
		private ImGearThumbnailItem GetItemAt(MouseButtonEventArgs e)
		{
			WrapPanel wrapPanel = FindWrapPanel(this);
			if (wrapPanel != null)
			{
				DependencyObject element = (DependencyObject)wrapPanel.InputHitTest(e.MouseDevice.GetPosition(wrapPanel));
				while (element != null && !(element is ListBoxItem))
				{
					if (element is Visual)
					{
						element = VisualTreeHelper.GetParent(element);
					}
					else
					{
						return null;
					}
				}
				if (element != null)
				{
					ListBoxItem listBoxItem = (ListBoxItem)element;
					if (listBoxItem.Content is ImGearThumbnailItem)
					{
						return (ImGearThumbnailItem)listBoxItem.Content;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A depth-first, pre-order search that returns the first WrapPanel found. Before the
		/// template is applied there are no visual children, so it returns null.
		/// </summary>
		private static WrapPanel FindWrapPanel(DependencyObject parent)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				if (child is WrapPanel)
				{
					return (WrapPanel)child;
				}
				WrapPanel wrapPanel = FindWrapPanel(child);
				if (wrapPanel != null)
				{
					return wrapPanel;
				}
			}
			return null;
		}

		/// <summary>
		/// Raises ItemBeforeDelete for every item before clearing. No handler result is checked, so
		/// the event cannot cancel the delete, and a handler that changes the collection during the
		/// loop makes the enumeration throw.
		/// </summary>
		[Description]
		public void DeleteAllItems()
		{
			foreach (ImGearThumbnailItem thumbnail in _thumbnails)
			{
				RaiseEvent(new ImGearThumbnailItemEventArgs(ImGearThumbnailCtl.ItemBeforeDeleteEvent, thumbnail));
			}
			_thumbnails.Clear();
		}

		/// <summary>
		/// The event is raised even when the item is not in the collection; Remove then just
		/// returns false.
		/// </summary>
		[Description]
		public void DeleteItem(ImGearThumbnailItem item)
		{
			RaiseEvent(new ImGearThumbnailItemEventArgs(ImGearThumbnailCtl.ItemBeforeDeleteEvent, item));
			_thumbnails.Remove(item);
		}

		[Description]
		public void ReloadItem(ImGearThumbnailItem item)
		{
			item.Reload();
		}

		[Description]
		public void ReloadAll()
		{
			// Enumerates the live collection, so a Reload that adds or removes items would break
			// the loop.
			foreach (ImGearThumbnailItem thumbnail in Thumbnails)
			{
				thumbnail.Reload();
			}
		}

		/// <summary>
		/// Returns at once; the directory is scanned on a thread-pool thread through the delegate's
		/// BeginInvoke. No callback is given, and AppendDirectory swallows its own exceptions.
		/// </summary>
		public void DirectoryAppend(string directory, string filters)
		{
			string[] arguments = new string[2];
			arguments[0] = directory;
			arguments[1] = filters;
			AppendDirectoryDelegate worker = new AppendDirectoryDelegate(AppendDirectoryWorker);
			worker.BeginInvoke(arguments, null, null);
		}

		/// <summary>
		/// Posted at the same Background priority as the per-file callbacks but after them, so the
		/// dispatcher runs it once they have all finished.
		/// </summary>
		private void ApplySortCallback(object state)
		{
			ApplySort(Sort);
		}

		/// <summary>
		/// Runs on the UI thread. If the control is not loaded it returns without adding the file
		/// or decrementing the counter. Otherwise the call that brings the counter to zero applies
		/// the sort.
		/// </summary>
		private object LoadSelectionCallback(object state)
		{
			ImageGear.Windows.Forms.ImGearLoadingSelection selection = (ImageGear.Windows.Forms.ImGearLoadingSelection)state;
			if (!base.IsLoaded)
			{
				return null;
			}
			AddFile(selection);
			if ((_pendingLoads = _pendingLoads - 1) == 0)
			{
				ApplySort(Sort);
			}
			return null;
		}

		private void AppendDirectoryWorker(object state)
		{
			string[] arguments = (string[])state;
			AppendDirectory(arguments[0], arguments[1]);
		}

		/// <summary>
		/// Runs on the worker thread. Opening each file and detecting its format happen here, and
		/// only AddFile is posted to the UI thread. Null or empty filters return silently, and any
		/// exception, such as a missing directory, ends the scan with nothing more queued.
		/// </summary>
		private void AppendDirectory(string directory, string filters)
		{
			try
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(directory);
				if (directoryInfo == null || filters == null || filters.Length <= 0)
				{
					return;
				}
				// Both separators are accepted: "*.tif;*.jpg,*.png" gives three patterns, each
				// searched on its own. A file that matches two patterns is therefore queued twice.
				string[] patterns = filters.Split(new char[] { ';', ',' });
				for (int i = 0; i < patterns.Length; i++)
				{
					FileInfo[] files = directoryInfo.GetFiles(patterns[i]);
					if (files == null)
					{
						continue;
					}
					foreach (FileInfo file in files)
					{
						ImageGear.Windows.Forms.ImGearLoadingSelection selection = DetectSelection(file.FullName);
						if (selection != null)
						{
							// The counter is raised before the callback is posted, so the count
							// already covers the file by the time the callback can run.
							_pendingLoads++;
							base.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(LoadSelectionCallback), selection);
						}
					}
				}
				base.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<object>(ApplySortCallback), null);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each page gets the given name, an encoded separator and its zero-based index as title.
		/// The sort runs once after all pages have been added.
		/// </summary>
		public void DocumentAppend(ImageGear.Core.ImGearDocument documentToAppend, string name)
		{
			for (int i = 0; i < documentToAppend.Pages.Count; i++)
			{
				string title = name + A.VHF.B(6462) + i.ToString();
				AddPage(null, documentToAppend.Pages[i], title, -1, -1, ImageGear.Formats.ImGearFormats.UNKNOWN);
			}
			ApplySort(Sort);
		}

		/// <summary>
		/// ItemBeforeLoad can skip the page before any item exists. The after-load skip is checked
		/// only after the item has been built and ItemAfterCreate has been raised, so AfterCreate
		/// handlers can see items that are never added.
		/// </summary>
		private void AddPage(ImageGear.Windows.Forms.ImGearLoadingSelection selection, ImageGear.Core.ImGearPage page, string title, int pageIndex, int reserved, ImageGear.Formats.ImGearFormats format)
		{
			ImGearThumbnailBeforeLoadEventArgs beforeLoadArgs = new ImGearThumbnailBeforeLoadEventArgs(ImGearThumbnailCtl.ItemBeforeLoadEvent, selection, page, pageIndex, false);
			RaiseEvent(beforeLoadArgs);
			if (beforeLoadArgs.Skip)
			{
				return;
			}
			ImGearThumbnailItem imGearThumbnailItem = new ImGearThumbnailItem(this, page, title, pageIndex, format);
			ImGearThumbnailAfterLoadEventArgs afterLoadArgs = new ImGearThumbnailAfterLoadEventArgs(ImGearThumbnailCtl.ItemAfterLoadEvent, page, false);
			RaiseEvent(afterLoadArgs);
			RaiseEvent(new ImGearThumbnailItemEventArgs(ImGearThumbnailCtl.ItemAfterCreateEvent, imGearThumbnailItem));
			if (afterLoadArgs.Skip)
			{
				return;
			}
			AddItem(imGearThumbnailItem);
		}

		/// <summary>
		/// Opens the file once to count its pages and keeps the stream open while the items are
		/// built. A selection whose File is not an ImGearLocalFile fails the cast, and like any
		/// other failure the outer catch makes it add nothing.
		/// </summary>
		private void AddFile(ImageGear.Windows.Forms.ImGearLoadingSelection selection)
		{
			try
			{
				using (FileStream stream = ((ImageGear.Windows.Forms.ImGearLocalFile)selection.File).OpenToRead())
				{
					int pageCount = ImageGear.Formats.ImGearFileFormats.GetPageCount(stream, selection.Format);
					// Raised once per file with a null page and index 0; setting Skip drops the
					// whole file.
					ImGearThumbnailBeforeLoadEventArgs beforeLoadArgs = new ImGearThumbnailBeforeLoadEventArgs(ImGearThumbnailCtl.ItemBeforeLoadEvent, selection, null, 0, false);
					RaiseEvent(beforeLoadArgs);
					if (beforeLoadArgs.Skip)
					{
						return;
					}
					for (int i = 0; i < pageCount; i++)
					{
						ImGearThumbnailItem imGearThumbnailItem;
						try
						{
							imGearThumbnailItem = new ImGearThumbnailItem(this, selection, selection.File.Path, i);
						}
						catch
						{
							// A page that fails to build is skipped, and the loop goes on with the
							// next page.
							continue;
						}
						// With AllPages off, the loop stops at page 1, so only page 0 is added.
						if (!AllPages && i > 0)
						{
							break;
						}
						// Only multi-page files get the encoded separator and the zero-based page
						// index appended to the title; a single-page file keeps the item's own
						// title.
						if (pageCount != 1)
						{
							imGearThumbnailItem.Title = imGearThumbnailItem.Title + A.VHF.B(6477) + i.ToString();
						}
						ImGearThumbnailAfterLoadEventArgs afterLoadArgs = new ImGearThumbnailAfterLoadEventArgs(ImGearThumbnailCtl.ItemAfterLoadEvent, null, false);
						RaiseEvent(afterLoadArgs);
						RaiseEvent(new ImGearThumbnailItemEventArgs(ImGearThumbnailCtl.ItemAfterCreateEvent, imGearThumbnailItem));
						if (!afterLoadArgs.Skip)
						{
							AddItem(imGearThumbnailItem);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Every adding path ends here. Callers reach it on the UI thread, because a collection
		/// behind a bound ListBox view may not change from another thread.
		/// </summary>
		private void AddItem(ImGearThumbnailItem item)
		{
			_thumbnails.Add(item);
		}

		private ImageGear.Windows.Forms.ImGearLoadingSelection DetectSelection(string fileName)
		{
			// Opening can throw for a missing or locked file; that also gives null, so the callers
			// skip the file and go on with the others.
			try
			{
			using (FileStream stream = new ImageGear.Windows.Forms.ImGearLocalFile(fileName).OpenToRead())
			{
				ImageGear.Formats.IImGearFormat format;
				try
				{
					format = ImageGear.Formats.ImGearFileFormats.Detect(stream);
				}
				catch
				{
					return null;
				}
				// A null format or UNKNOWN gives null. A recognised one gives a selection for a
				// new ImGearLocalFile of the same path, which AddFile reopens once this stream has
				// closed.
				if (format != null && format.ID != ImageGear.Formats.ImGearFormats.UNKNOWN)
				{
					return new ImageGear.Windows.Forms.ImGearLoadingSelection(new ImageGear.Windows.Forms.ImGearLocalFile(fileName), format.ID);
				}
			}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Loads synchronously on the caller's thread and then resorts the view.
		/// </summary>
		[Description]
		public void FileAppend(ImageGear.Windows.Forms.ImGearLoadingSelection selection)
		{
			AddFile(selection);
			ApplySort(Sort);
		}

		[Description]
		public void PageAppend(ImageGear.Core.ImGearPage pageToAppend, string name)
		{
			// A null page adds nothing, but the view is still resorted.
			if (pageToAppend != null)
			{
				AddPage(null, pageToAppend, name, -1, -1, ImageGear.Formats.ImGearFormats.UNKNOWN);
			}
			ApplySort(Sort);
		}

		/// <summary>
		/// Clears the view's sort descriptions first so that repeated calls never stack them. Only
		/// the two title options add a description, on the encoded property name, and any other
		/// option leaves the view in insertion order.
		/// </summary>
		private void ApplySort(ImageGear.Windows.Forms.Thumbnails.ImGearSortOptions sortOption)
		{
			if (_thumbnails == null)
			{
				return;
			}
			// The default view of an ObservableCollection is a ListCollectionView, which the cast
			// relies on.
			ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(_thumbnails);
			view.SortDescriptions.Clear();
			if (sortOption == ImageGear.Windows.Forms.Thumbnails.ImGearSortOptions.TitleAscending)
			{
				view.SortDescriptions.Add(new SortDescription(A.VHF.B(4237), ListSortDirection.Ascending));
			}
			else if (sortOption == ImageGear.Windows.Forms.Thumbnails.ImGearSortOptions.TitleDescending)
			{
				view.SortDescriptions.Add(new SortDescription(A.VHF.B(4237), ListSortDirection.Descending));
			}
		}
	}
}
