/*
 * A Windows Forms user control that shows image pages as thumbnail items in a wrapping grid inside
 * a scrollable child panel. Items come from files, whole directories scanned on a background
 * thread, in-memory pages and documents, or drag-and-drop. Each append path raises the
 * ItemBeforeLoad, ItemAfterLoad and ItemAfterCreate events, adds items through PrvAddItem, which
 * moves the work onto the UI thread, and then re-sorts by the current Sort option. SetItemLocation
 * recomputes the grid positions whenever items, sizes, spacing or the panel width change. The
 * nested Selection class handles click and rubber-band selection, and DragDropItems starts drags
 * of the selected items' source files.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Formats;

namespace ImageGear.Windows.Forms.Thumbnails
{
	public class ImGearThumbnailCtl : System.Windows.Forms.UserControl, IImGearThumbnailCtl
	{
		private bool		flat = false;
		/// <summary>
		/// Holds the ImGearThumbnailItem controls in display order. Layout, sorting and selection
		/// all walk this list, and the same list object is handed to Selection and DragDropItems,
		/// which read it and remove items from it.
		/// </summary>
		private ArrayList	items = new ArrayList();
		private int			itemWidth = 100;
		private int			itemHeight = 100;
		private int			xSpacing = 20;
		private int			ySpacing = 20;
		private int			borderWidth = 3;
		private int			titleHeight = 40;
		private int			shadowWidth = 3;
		private bool		showTitles = true;
		private bool		allPages = true;
		private bool		showMagnify = true;
		private float		zoomFactor = 2.50F;
		private bool		multiSelect = true;
		private ImGearThumbnailCtl.Selection selection = new ImGearThumbnailCtl.Selection();
		/// <summary>
		/// Passed to every item through UpdateVisuals(LayoutOnly) when it changes.
		/// </summary>
		private int			interior = 1;
		private Color		selectionBackColor;
		private Color		selectionForeColor;
		private ImGearThumbnailCtl.DragDropItems dragDropItems = new ImGearThumbnailCtl.DragDropItems();
		private ImGearDragDropOptions dragDropOptions;
		private Color		highlightBackColor;
		private Color		highlightForeColor;
		private int			leftMargin = 20;
		private int			topMargin = 20;
		/// <summary>
		/// Backs the AutoScroll override below, so the getter reports this flag and not the
		/// UserControl's own scrolling state.
		/// </summary>
		private bool		vertScrollBar = false;
		private bool		autoFocus = false;
		/// <summary>
		/// Consulted only when Sort is UserSort.
		/// </summary>
		private IComparer	sortComparer = null;
		private ImGearSortOptions sort = ImGearSortOptions.None;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Fills the control and hosts the item controls. Its width and AutoScrollPosition drive
		/// the layout in SetItemLocation.
		/// </summary>
		private ThumbPanel listPanel;

		public ImGearThumbnailCtl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listPanel = new ThumbPanel();
			this.SuspendLayout();
			this.listPanel.AutoScroll = true;
			this.listPanel.BackColor = System.Drawing.SystemColors.Window;
			this.listPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listPanel.Location = new System.Drawing.Point(0, 0);
			this.listPanel.Name = "listPanel";
			this.listPanel.Size = new System.Drawing.Size(358, 310);
			this.listPanel.TabIndex = 0;
			this.listPanel.SizeChanged += new System.EventHandler(this.listPanel_SizeChanged);
			this.listPanel.MouseUp += new MouseEventHandler(this.listPanel_MouseUp);
			this.listPanel.MouseMove += new MouseEventHandler(this.listPanel_MouseMove);
			this.listPanel.MouseDown += new MouseEventHandler(this.listPanel_MouseDown);
			this.listPanel.MouseClick += new MouseEventHandler(this.listPanel_MouseClick);
			this.listPanel.MouseDoubleClick += new MouseEventHandler(this.listPanel_MouseDoubleClick);
			this.listPanel.MouseWheel += new MouseEventHandler(this.listPanel_MouseWheel);
			this.listPanel.Click += new EventHandler(this.listPanel_Click);
			this.listPanel.DoubleClick += new EventHandler(this.listPanel_DoubleClick);
			this.listPanel.MouseEnter += new EventHandler(this.listPanel_MouseEnter);
			this.listPanel.MouseHover += new EventHandler(this.listPanel_MouseHover);
			this.listPanel.MouseLeave += new EventHandler(this.listPanel_MouseLeave);
			this.listPanel.MouseCaptureChanged += new EventHandler(this.listPanel_MouseCaptureChanged);
			this.AllowDrop = true;
			this.AutoScroll = true;
			this.Controls.Add(this.listPanel);
			this.Name = "ThumbnailCtl";
			this.Size = new System.Drawing.Size(358, 310);
			this.DragEnter += new DragEventHandler(this.ThumbnailCtl_DragEnter);
			this.DragLeave += new EventHandler(this.ThumbnailCtl_DragLeave);
			this.DragDrop += new DragEventHandler(this.ThumbnailCtl_DragDrop);
			this.QueryContinueDrag +=new QueryContinueDragEventHandler(this.ThumbnailCtl_QueryContinueDrag);
			this.DragOver += new DragEventHandler(this.ThumbnailCtl_DragOver);
			this.ResumeLayout(false);

		}
		#endregion

		#region Overridden properties
		/// <summary>
		/// Hidden from the designer's property grid. TitleFont reads and writes this same font.
		/// </summary>
		[ Browsable(false) ]
		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}

		[ Browsable(false) ]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		[ Browsable(false) ]
		public override RightToLeft RightToLeft
		{
			get { return base.RightToLeft; }
			set { base.RightToLeft = value; }
		}

		/// <summary>
		/// The colour lives on the inner panel, because that panel covers the whole control. The
		/// getter therefore returns the panel's colour, and the setter refreshes the colours of
		/// every item.
		/// </summary>
		[ DefaultValue(typeof(Color), "Window"), 
		Category("Appearance") ]
		public override Color BackColor
		{
			get { return this.listPanel.BackColor; }
			set 
			{
				this.listPanel.BackColor = value;
				UpdateAllItems(ItemUpdateOptions.ColorsOnly);
			}
		}
		#endregion

		#region Properties

		[ Category("Appearance") ]
		public BorderStyle BorderStyle
		{
			get { return this.listPanel.BorderStyle; }
			set 
			{ 
				this.listPanel.BorderStyle = value;
			}
		}

		/// <summary>
		/// Another name for the control's Font. Setting it refreshes only item colours, not layout.
		/// </summary>
		[ Category("Appearance") ]
		public Font TitleFont
		{
			get { return this.Font; }
			set 
			{ 
				Font = value; 
				UpdateAllItems(ItemUpdateOptions.ColorsOnly);
			}
		}

		
		/// <summary>
		/// The setter resizes every existing item to the new width and then lays the grid out
		/// again.
		/// </summary>
		[ Category("Items"),
		Description("") ]
		public int ItemWidth { get { return itemWidth; } set { itemWidth = value; SetItemWidth(); } }

		[ Category("Items"),
		Description("") ]
		public int ItemHeight { get { return itemHeight; } set { itemHeight = value; SetItemHeight(); } }

		/// <summary>
		/// Only re-runs layout, because spacing affects positions and not the items themselves.
		/// </summary>
		[ Category("Appearance"),
		Description("") ]
		public int XSpacing { get { return xSpacing; } set { xSpacing = value; SetItemLocation();} }

		[ Category("Appearance"),
		Description("")]
		public int YSpacing { get { return ySpacing; } set { ySpacing = value; SetItemLocation(); } }

		/// <summary>
		/// LayoutOnly refresh: each item recomputes its own drawing geometry, and no positions
		/// change here.
		/// </summary>
		[ Category("Items"),
		Description("")]
		public int BorderWidth 
		{ 
			get { return borderWidth; }
			set 
			{ 
				borderWidth = value; 
				UpdateAllItems(ItemUpdateOptions.LayoutOnly);
			}
		}

		[ Category("Items"),
		Description("") ]
		public int TitleHeight
		{
			get { return titleHeight; }
			set 
			{ 
				titleHeight = value; 
				UpdateAllItems(ItemUpdateOptions.LayoutOnly);
			}
		}

		[ Category("Items"),
		Description("") ]
		public int ShadowWidth
		{
			get { return shadowWidth; }
			set 
			{ 
				shadowWidth = value; 
				UpdateAllItems(ItemUpdateOptions.LayoutOnly);
			}
		}

		[ Category("Items"),
		Description("") ]
		public bool Flat
		{
			get { return flat; }
			set 
			{ 
				flat = value; 
				UpdateAllItems(ItemUpdateOptions.LayoutOnly);
			}
		}

		[ Category("Items"),
		Description("") ]
		public bool ShowTitles
		{
			get { return showTitles; }
			set 
			{ 
				showTitles = value; 
				UpdateAllItems(ItemUpdateOptions.LayoutOnly);
			}
		}

		/// <summary>
		/// Read only while a file is being appended, so changing it does not affect items that are
		/// already loaded.
		/// </summary>
		[ Category("Items"),
		Description("") ]
		public bool AllPages
		{
			get { return allPages; }
			set { allPages = value; }
		}

		[ Description(""), 
		Browsable(false)]
		public int Count { get { return items.Count; } }

		/// <summary>
		/// Stored here without refreshing any item.
		/// </summary>
		[ Category("Behavior"),
		Description("") ]
		public bool ShowMagnify
		{
			get { return showMagnify; }
			set { showMagnify = value; }
		}

		/// <summary>
		/// The value is clamped to the range 1 to 50. For example, 0.5 is stored as 1.0, 75 as
		/// 50.0, and 2.5 unchanged.
		/// </summary>
		[ Category("Behavior"),
		Description("") ]
		public float ZoomFactor
		{
			get { return zoomFactor; }
			set 
			{ 
                float zf = value;

				if ( value < 1.0F ) 
				{
                    zf = 1.0F;
				}

				if ( value > 50.0F ) 
				{
                    zf = 50.0F;
				}

                zoomFactor = zf;
			}
		}

		/// <summary>
		/// Read on each item mouse-down. When false, holding Ctrl still clears the other selected
		/// items.
		/// </summary>
		[ Category("Behavior"),
		Description("Determines whether the user can select multiple Thumbnail items at the same time.") ]
		public bool MultiSelect
		{
			get { return multiSelect; }
			set {  multiSelect = value; }
		}

		[ Category("Items"),
		Description("Background color used for the Title of selected Thumbnail item.") ]
		public Color SelectionBackColor
		{
			get 
			{ 
				return (Color) selectionBackColor; 
			}
			set 
			{ 
				selectionBackColor = value; 
				UpdateAllItems(ItemUpdateOptions.ColorsOnly);
			}
		}

		[ Category("Items"),
		Description("Foreground color used for the Title of selected Thumbnail item.") ]
		public Color SelectionForeColor
		{
			get { return (Color) selectionForeColor; }
			set 
			{ 
				selectionForeColor = value; 
				UpdateAllItems(ItemUpdateOptions.ColorsOnly);
			}
		}

		[ Category("Appearance"),
		Description("") ]
		public int Interior
		{
			get { return interior; }
			set 
			{ 
				interior = value; 
				UpdateAllItems(ItemUpdateOptions.LayoutOnly);
			}
		}

		[ Category("Behavior"),
		Description("") ]
		public ImGearDragDropOptions DragDropOptions
		{
			get { return dragDropOptions; }
			set { dragDropOptions = value; }
		}

		[ Category("Items"),
		Description("Background color used for the Title of highlighted Thumbnail item.") ]
		public Color HighlightBackColor
		{
			get { return highlightBackColor; }
			set 
			{ 
				highlightBackColor = value; 
				UpdateAllItems(ItemUpdateOptions.ColorsOnly);
			}
		}

		[ Category("Items"),
		Description("Foreground color used for the Title of highlighted Thumbnail item.") ]
		public Color HighlightForeColor
		{
			get { return highlightForeColor; }
			set 
			{ 
				highlightForeColor = value; 
				UpdateAllItems(ItemUpdateOptions.ColorsOnly);
			}
		}


		/// <summary>
		/// Overridden to store the flag and forward it to the inner panel. The call in
		/// InitializeComponent goes through this override, so both start out true.
		/// </summary>
		[ Category("Appearance"),
		Description("") ]
		public override bool AutoScroll
		{
			get { return vertScrollBar; }
			set 
			{
				vertScrollBar = value;
				this.listPanel.AutoScroll = value;
			}
		}

		/// <summary>
		/// Margins are the origin of the grid, so a change moves every item.
		/// </summary>
		[ Category("Appearance"),
		Description("") ]
		public int LeftMargin
		{
			get { return leftMargin; }
			set 
			{ 
				leftMargin = value; 
				SetItemLocation(); 
			}
		}

		[ Category("Appearance"),
		Description("") ]
		public int TopMargin
		{
			get { return topMargin; }
			set 
			{ 
				topMargin = value; 
				SetItemLocation(); 
			}
		}

		[ Category("Behavior"),
		Description("") ]
		public bool AutoFocus
		{
			get { return autoFocus; }
			set { autoFocus = value; }
		}

		/// <summary>
		/// The setter goes through SortItems, which stores the option and sorts at once. Setting
		/// None keeps the current order.
		/// </summary>
		[ Category("Items"),
		Description("") ]
		public ImGearSortOptions Sort
		{
			get { return sort; }
			set { SortItems(value); }
		}

		/// <summary>
		/// Used only with UserSort. If it is null, ItemsComparer is used instead, and it treats all
		/// items as equal for that option.
		/// </summary>
		[ Description(""),
		Browsable(false)]
		public System.Collections.IComparer SortComparer
		{
			get { return sortComparer; }
			set { sortComparer = value; }
		}

		#endregion

	    #region Public methods
		/// <summary>
		/// Runs synchronously on the caller's thread, then re-sorts so the new items take their
		/// sorted places.
		/// </summary>
		[ Description("") ]
		public void FileAppend(ImGearLoadingSelection loadSelection)
		{
			PrvFileAppend(loadSelection);
			SortItems(sort);
		}

		/// <summary>
		/// Opens the file, reads its page count and raises ItemBeforeLoad once for the whole file,
		/// where Skip drops every page. It then builds one item per page. Any exception, including
		/// a file that is not an ImGearLocalFile, is swallowed, so a bad file adds nothing, or only
		/// the pages added before the failure.
		/// </summary>
		[ Description("") ]
		private void PrvFileAppend(ImGearLoadingSelection loadSelection)
		{
			if (IsDisposed) return;

			try
			{ 
				using ( FileStream inputStream = ((ImGearLocalFile)loadSelection.File).OpenToRead() )
				{
					int pageCount = ImGearFileFormats.GetPageCount( inputStream, loadSelection.Format );

					ImGearThumbnailBeforeLoadEventArgs ti = new ImGearThumbnailBeforeLoadEventArgs( loadSelection, null, 0, false );
					OnItemBeforeLoad( this, ti );
					
					if ( ti.Skip ) { return; }

					for(int i = 0; i < pageCount; i++)
					{
						ImGearThumbnailItem item = new ImGearThumbnailItem(this, loadSelection, loadSelection.File.Path, i);
						
						// With AllPages off, only page 0 is added. The page 1 item is still
						// constructed before the loop breaks.
						if ( AllPages == false && i > 0 ) break;

						// Page numbers are zero-based and are appended to the title set by the
						// item's constructor. For a three-page file this gives ", page 0", ", page
						// 1" and ", page 2". A single-page file keeps its title unchanged.
						if ( pageCount != 1 )
							item.Title += ", page " + i;
 

						ImGearThumbnailAfterLoadEventArgs tia = new ImGearThumbnailAfterLoadEventArgs( null, false );
						OnItemAfterLoad( this, tia );

						// ItemAfterCreate fires even when an ItemAfterLoad handler asked to skip
						// the item.
						OnItemAfterCreate( this, new ImGearThumbnailItemEventArgs(item) );

						if ( tia.Skip == false )
						{
							PrvAddItem( item );
							// Update item only if control panel is created.
							if ( listPanel.InvokeRequired == false && item.InvokeRequired == false ) { item.Update(); }
						}
					}
				}
			}
			catch( Exception ) {}
		}

		/// <summary>
		/// Returns at once. The scan runs on a thread-pool thread through the delegate's
		/// BeginInvoke, and its items reach the UI thread through PrvAddItem's Invoke.
		/// </summary>
		[ Description("") ]
		public void DirectoryAppend(string directory, string filters)
		{
			AppendDirDelegate appendDir = new AppendDirDelegate( PrvDirectoryAppend );
			appendDir.BeginInvoke( directory, filters, null, null );
		}

		delegate void AppendDirDelegate(string dir, string filters);

		/// <summary>
		/// Splits filters on ';' or ',', so "*.tif;*.jpg,*.png" becomes three patterns, each passed
		/// to GetFiles. A file that matches two patterns is appended twice. Null or empty filters
		/// do nothing. The IsDisposed checks stop the scan once the control is gone, and any
		/// exception, such as a missing directory, ends it silently.
		/// </summary>
		private void PrvDirectoryAppend(string dir, string filters)
		{
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo( dir );
				if ( dirInfo != null && filters != null && filters.Length > 0 )
				{
					char[] filter = {';' , ','};
					string[] filters1 = filters.Split( filter );
					for(int u=0;u<filters1.Length;u++)
					{
						if ( IsDisposed ) { break; }
						FileInfo[] files = dirInfo.GetFiles( filters1[u] );
						if ( files != null )
						{
							foreach ( FileInfo fileInfo in files )
							{
								if ( IsDisposed ) { break; }
								ImGearLoadingSelection loadSelection = MakeSelection(fileInfo.FullName);
								if ( loadSelection != null ) 
								{
									PrvFileAppend(loadSelection);
								}
							}
						}
					}
					// Sorting moves items in the list and the panel, so it is marshalled back to
					// the UI thread when this runs on the background thread.
					if ( this.InvokeRequired ) { this.Invoke( (MethodInvoker)delegate { SortItems(sort); } ); }
					else { SortItems(sort); }
				}
			} catch {} 
		}

		/// <summary>
		/// Chooses the format from the file's contents and not its extension. It returns null when
		/// the file cannot be opened, when detection throws, or when the format is None, and
		/// callers then skip the file.
		/// </summary>
		private ImGearLoadingSelection MakeSelection(string fileName)
		{
			try
			{
			using ( FileStream inputStream = new ImGearLocalFile( fileName ).OpenToRead() )
			{
				IImGearFormat format = null;
				try 
				{
					format = ImGearFileFormats.Detect( inputStream );
				} 
				catch 
				{
					format = null;
					return null;
				}
				if ( format != null && format.ID != ImGearFormats.None )
				{
					ImGearLoadingSelection loadSelection = new ImGearLoadingSelection( new ImGearLocalFile(fileName), format.ID );
					return loadSelection;
				}
			}
			}
			catch ( Exception ) {}
			return null;
		}

		/// <summary>
		/// Each item gets ItemBeforeDelete while it is still in the list. It is then detached from
		/// the panel and disposed, and the list is cleared last so the loop never changes the
		/// collection it is walking.
		/// </summary>
		[ Description("") ]
		public void DeleteAllItems()
		{
			foreach ( ImGearThumbnailItem item in items )
			{
				OnItemBeforeDelete( this, new ImGearThumbnailItemEventArgs(item) );
				item.Parent = null;
				item.Dispose();
			}
			items.Clear();
			SetItemLocation();
		}

		/// <summary>
		/// The event is raised first, so handlers see the item still in place. If the item is not
		/// in the list, Remove does nothing, but the item is still detached and disposed.
		/// </summary>
		[ Description("") ]
		public void DeleteItem(ImGearThumbnailItem item)
		{
			OnItemBeforeDelete( this, new ImGearThumbnailItemEventArgs(item) );
			item.Parent = null;
			items.Remove(item);
			item.Dispose();
			SetItemLocation();
		}

		[ Description("") ]
		private void UpdateAllItems( ItemUpdateOptions updateOptions )
		{
			foreach( ImGearThumbnailItem item in items ) { item.UpdateVisuals(updateOptions); }
		}

		[ Description("") ]
		public void ReloadAll()
		{
			foreach ( ImGearThumbnailItem item in items ) { item.Reload(); }
		}

		/// <summary>
		/// An index out of range returns null instead of throwing.
		/// </summary>
		[ Description("") ]
		public ImGearThumbnailItem Item(int index)
		{
			if ( index < 0 || index >= items.Count ) { return null; }
			return (ImGearThumbnailItem)items[index];
		}

		[ Description("") ]
		public void ReloadItem( ImGearThumbnailItem item )
		{
			item.Reload();
		}

		/// <summary>
		/// A null page adds nothing but still triggers a sort. The -1 indexes and format None mark
		/// an item built from an in-memory page and not from a file.
		/// </summary>
		[ Description("") ]
		public void PageAppend( ImGearPage pageToAppend, string name )
		{
			if ( pageToAppend != null ) 
			{ 
				PrvPageAppend( null, pageToAppend, name, -1, -1, ImGearFormats.None ); 
			}
			SortItems(sort);
		}

		/// <summary>
		/// documentToAppend must not be null. Items are titled "name: page i" with zero-based i,
		/// and all of them are added before a single sort.
		/// </summary>
		[ Description("") ]
		public void DocumentAppend( ImGearDocument documentToAppend, string name )
		{
			for(int i = 0; i < documentToAppend.Pages.Count; i++)
			{
				string itemName = name + ": page " + i;
				PrvPageAppend( null, documentToAppend.Pages[i], itemName, -1, -1, ImGearFormats.None );
			}
			SortItems(sort);
		}
		#endregion

		#region Private methods
		private void SetItemLocation()
		{
			SetItemLocation(null);
		}

		/// <summary>
		/// Walks every item in order to compute its grid slot. With curItem set, only that item is
		/// moved, which lets PrvAddItem place a new last item without touching the others. Adding
		/// AutoScrollPosition.Y, which is zero or negative, keeps positions right after scrolling.
		/// Example: margins 20, width 100, xSpacing 20, shadow 3, no scrollbar, panel width 358.
		/// Item one goes at x=20; 20+200+20+3=243&lt;358, so the next goes at x=140. Then
		/// 140+200+20+3=363 is not less than 358, so the row wraps after two items.
		/// </summary>
		private void SetItemLocation( ImGearThumbnailItem curItem )
		{
			int countX = leftMargin; 
			int countY = topMargin;
	
			countY += this.listPanel.AutoScrollPosition.Y;

			foreach( ImGearThumbnailItem item in items )
			{
				if( curItem == null || item == curItem )
				{
					item.Location = new Point(countX, countY);  
				}

				// The scrollbar's width is reserved only while the panel shows its vertical bar.
				int vscrollBarWidth = (this.listPanel.VScroll) ? SystemInformation.VerticalScrollBarWidth : 0;
				
				// The test checks whether another item of the current item's width would still
				// fit, so mixed-size items can overrun.
				if ( countX + ( item.Size.Width * 2 ) + xSpacing + vscrollBarWidth + shadowWidth < this.listPanel.Width ) 
				{
					countX += item.Size.Width + xSpacing;
				} 
				else 
				{
					countX = leftMargin;
					countY += item.Size.Height + ySpacing;
				}
			}
		}

		private void SetItemWidth()
		{
			foreach( ImGearThumbnailItem item in items ) { item.Width = itemWidth; }
			SetItemLocation();
		}

		
		/// <summary>
		/// Applies the height to every existing item, then lays the grid out again because the row
		/// pitch depends on item height.
		/// </summary>
		private void SetItemHeight()
		{
			foreach( ImGearThumbnailItem item in items ) { item.Height = itemHeight; }
			SetItemLocation();
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Reflows the grid whenever the panel is resized.
		/// </summary>
		private void listPanel_SizeChanged(object sender, System.EventArgs e)
		{
			SetItemLocation();
		}

		delegate void AddItemDelegate( ImGearThumbnailItem item );

		/// <summary>
		/// The same event sequence as a file append, but for one page. A Skip from ItemBeforeLoad
		/// returns before any item exists. A Skip from ItemAfterLoad only prevents the add, after
		/// the item was constructed and ItemAfterCreate was raised.
		/// </summary>
		internal void PrvPageAppend( ImGearLoadingSelection source, ImGearPage pageToAppend, string name, int pageIndex, int index, ImGearFormats format )
		{
			ImGearThumbnailBeforeLoadEventArgs ti = new ImGearThumbnailBeforeLoadEventArgs( source, pageToAppend, pageIndex, false );
			OnItemBeforeLoad( this, ti );

			if ( ti.Skip ) { return; }

			ImGearThumbnailItem item = new ImGearThumbnailItem(this, pageToAppend, name, pageIndex, format);
								 
			ImGearThumbnailAfterLoadEventArgs tia = new ImGearThumbnailAfterLoadEventArgs( pageToAppend, false );
			OnItemAfterLoad( this, tia ); 
			
			OnItemAfterCreate( this, new ImGearThumbnailItemEventArgs(item) );

			if ( tia.Skip == false )
			{
				PrvAddItem( item );
			}
		}

		/// <summary>
		/// When called off the UI thread, it re-enters itself through Invoke, so the list, layout
		/// and panel controls are changed only on the UI thread, and the calling thread waits. The
		/// item's mouse events are hooked before it joins the list.
		/// </summary>
		private void PrvAddItem( ImGearThumbnailItem item )
		{
			if ( this.InvokeRequired == false )
			{
				item.MouseDown += new MouseEventHandler(this.item_MouseDown);
				item.MouseMove += new MouseEventHandler(this.item_MouseMove);
				item.DoubleClick += new EventHandler(this.item_DoubleClick);
				item.Click += new EventHandler(this.item_Click);

				items.Add(item);
				// Positions only the new item before it is shown, because the items already in the
				// list keep their slots when one is appended.
				SetItemLocation(item); 
				item.InvokeRequired.ToString();
				this.listPanel.Controls.Add(item);
				item.Update();
			} 
			else 
			{
				AddItemDelegate adddel = new AddItemDelegate( this.PrvAddItem );
				this.Invoke( adddel, new object[] { item } );
			}
		}

		/// <summary>
		/// The option is stored before anything else, so later appends sort the same way. The list
		/// is copied to a typed array, sorted and copied back, then laid out again. Array.Sort is
		/// not stable, so items that compare equal may change their relative order.
		/// </summary>
		private void SortItems( ImGearSortOptions sort )
		{
			this.sort = sort;

			if ( items != null && sort != ImGearSortOptions.None )
			{
				Array itemsList = items.ToArray( typeof(ImGearThumbnailItem) );
				if ( sort == ImGearSortOptions.UserSort && sortComparer != null )
				{
					Array.Sort(itemsList, sortComparer);
				}
				else 
				{
					Array.Sort( itemsList, new ItemsComparer(sort) );
				}
				items.Clear();
				items.AddRange( itemsList );
				SetItemLocation();
			}
		}

		/// <summary>
		/// Builds a new list on each call, in display order.
		/// </summary>
		private System.Collections.ArrayList GetSelectedItems()
		{
			System.Collections.ArrayList selItems = new System.Collections.ArrayList();
			foreach( ImGearThumbnailItem item in items ) 
			{ 
				if ( item.Selected ) { selItems.Add( item ); } 
			}
			return selItems;
		}

		/// <summary>
		/// Selects the clicked item and keeps the others only when Ctrl is held and MultiSelect is
		/// on. It then arms a drag, so the next move with the left button starts one. Pressing on
		/// an already selected item keeps the whole group selected for dragging.
		/// </summary>
		private void item_MouseDown(object sender, MouseEventArgs e)
		{
			selection.SelectItem( GetSelectedItems(), (ImGearThumbnailItem)sender, ( (Control.ModifierKeys & Keys.Control) != 0 && multiSelect ) );
			dragDropItems.BeginDrag();
		}

		/// <summary>
		/// Drag returns true only after a Move drop has removed items, and the relayout then closes
		/// the gaps.
		/// </summary>
		private void item_MouseMove(object sender, MouseEventArgs e)
		{
			if ( dragDropItems.Drag(this, items, GetSelectedItems()) ) 
			{ 
				SetItemLocation();
			} 
		}

		private void item_DoubleClick(object sender, System.EventArgs e)
		{
			OnItemDoubleClicked( this, new ImGearThumbnailItemEventArgs( (ImGearThumbnailItem)sender ) );
		}

		private void item_Click(object sender, System.EventArgs e)
		{
			OnItemClicked( this, new ImGearThumbnailItemEventArgs( (ImGearThumbnailItem)sender ) );
		}

		/// <summary>
		/// A press on empty panel space starts a rubber-band selection that first clears every
		/// selection. The event is then re-raised as this control's MouseDown, because the panel
		/// covers the control and would otherwise hide it from the host.
		/// </summary>
		private void listPanel_MouseDown(object sender, MouseEventArgs e)
		{
			selection.Begin(items, e);
      this.OnMouseDown(e);
		}

		/// <summary>
		/// The control's screen rectangle is passed so the overlay cannot extend past the control.
		/// </summary>
		private void listPanel_MouseMove(object sender, MouseEventArgs e)
		{
			selection.SelectItems(e, this.RectangleToScreen( this.ClientRectangle ) );
      this.OnMouseMove(e);
		}

		private void listPanel_MouseUp(object sender, MouseEventArgs e)
		{
			selection.End();
      this.OnMouseUp(e);
		}

    // ----------------------------------------------------------------------
    // The following private methods were added, because these event aren't maped by the VS designer.

    private void listPanel_MouseClick(object sender, MouseEventArgs e)
    {
      // Each of these forwarders re-raises a panel event as the matching event of this control, so
      // the host can subscribe to the control instead of the hidden panel.
      this.OnMouseClick(e);
    }

    private void listPanel_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      this.OnMouseDoubleClick(e);
    }

    private void listPanel_MouseWheel(object sender, MouseEventArgs e)
    {
      this.OnMouseWheel(e);
    }

    private void listPanel_Click(object sender, EventArgs e)
    {
      this.OnClick(e);
    }

    private void listPanel_DoubleClick(object sender, EventArgs e)
    {
      this.OnDoubleClick(e);
    }

    private void listPanel_MouseEnter(object sender, EventArgs e)
    {
      this.OnMouseEnter(e);
    }

    private void listPanel_MouseHover(object sender, EventArgs e)
    {
      this.OnMouseHover(e);
    }

    private void listPanel_MouseLeave(object sender, EventArgs e)
    {
      this.OnMouseLeave(e);
    }

    private void listPanel_MouseCaptureChanged(object sender, EventArgs e)
    {
      this.OnMouseCaptureChanged(e);
    }


    // ----------------------------------------------------------------------
		#endregion

    #region Thumbnail Event Handlers

		[ Category("Item") ]
		public event ImGearThumbnailItemEventHandler ItemDoubleClicked;
		/// <summary>
		/// sender is this control, and the clicked item travels in the event arguments.
		/// </summary>
		private void OnItemDoubleClicked( object sender, ImGearThumbnailItemEventArgs e ) 
		{ if ( ItemDoubleClicked != null ) { ItemDoubleClicked( sender, e ); } }

		[ Category("Item") ]
		public event ImGearThumbnailItemEventHandler ItemClicked;
		private void OnItemClicked( object sender, ImGearThumbnailItemEventArgs e ) 
		{ if ( ItemClicked != null ) { ItemClicked( sender, e ); } }

		[ Category("Item") ]
		public event ImGearThumbnailItemEventHandler ItemBeforeDelete;
		private void OnItemBeforeDelete( object sender, ImGearThumbnailItemEventArgs e )
		{ if ( ItemBeforeDelete != null ) { ItemBeforeDelete( sender, e ); } }

		[ Category("Item") ]
		public event ImGearThumbnailItemEventHandler ItemAfterCreate;
		private void OnItemAfterCreate( object sender, ImGearThumbnailItemEventArgs e )
		{ if ( ItemAfterCreate != null ) { ItemAfterCreate( sender, e ); } }
	
		[ Category("Item") ]
		public event ImGearThumbnailBeforeLoadEventHandler ItemBeforeLoad;
		/// <summary>
		/// Handlers may set Skip on the arguments. The appending code reads it after this returns.
		/// </summary>
		private void OnItemBeforeLoad( object sender, ImGearThumbnailBeforeLoadEventArgs e )
		{ if ( ItemBeforeLoad != null ) { ItemBeforeLoad( sender, e ); } }

		[ Category("Item") ]
		public event ImGearThumbnailAfterLoadEventHandler ItemAfterLoad;
		private void OnItemAfterLoad( object sender, ImGearThumbnailAfterLoadEventArgs e )
		{ if ( ItemAfterLoad != null ) { ItemAfterLoad( sender, e ); } }

		#endregion

		#region Drag Drop

		/// <summary>
		/// Cancels drags that start here when the options allow no dragging out.
		/// </summary>
		private void ThumbnailCtl_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
		{
			if (dragDropOptions == ImGearDragDropOptions.None || dragDropOptions == ImGearDragDropOptions.Drop)
			{
				e.Action = DragAction.Cancel;
			}
		}

		/// <summary>
		/// Drops are ignored when the options forbid them, or while IsDrop shows this control is
		/// itself the drag source. An ArrayList payload of thumbnail items is cloned when the
		/// effect is Copy or Move. Otherwise each dropped file path is format-detected and
		/// appended. Either path ends with a single sort.
		/// </summary>
		private void ThumbnailCtl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (dragDropOptions == ImGearDragDropOptions.None || dragDropOptions == ImGearDragDropOptions.Drag)
			{
				return;
			}

			if ( dragDropItems.IsDrop )
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			ArrayList thumbnails = 
				(ArrayList)e.Data.GetData(typeof(ArrayList));
			
			if ( thumbnails != null ) 
			{
				foreach ( ImGearThumbnailItem item in thumbnails )
				{
					if ( e.Effect == DragDropEffects.Copy || e.Effect == DragDropEffects.Move ) 
					{
						ImGearThumbnailItem newItem;
						if ( item.Source != null ) 
						{
							// Items backed by a file are rebuilt from their source selection, and
							// page-backed items from the page object. The title is copied
							// afterwards, so it overrides the one the constructor set.
							newItem = new ImGearThumbnailItem(this, item.Source, item.Title, item.PageNumber);
						} 
						else 
						{
							newItem = new ImGearThumbnailItem(this, item.Page, item.Title, item.PageNumber, item.Format);
						}
						newItem.Title = item.Title;
						PrvAddItem(newItem);
					}
				}
				SortItems(sort);
				return;
			}

			Array filesArray = (Array)e.Data.GetData(DataFormats.FileDrop);
			if ( filesArray != null )
			{
				foreach ( object fileObj in filesArray )
				{
					string fileName = fileObj.ToString();
					ImGearLoadingSelection loadSelection = MakeSelection(fileName);
					if ( loadSelection != null ) 
					{
						PrvFileAppend(loadSelection);
					}
				}
				SortItems(sort);
			}

		}

		/// <summary>
		/// Only rejects drops here. When allowed, the effect is chosen in DragOver.
		/// </summary>
		private void ThumbnailCtl_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if ( dragDropOptions == ImGearDragDropOptions.None || dragDropOptions == ImGearDragDropOptions.Drag )
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void ThumbnailCtl_DragLeave(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// KeyState bit 4 is Shift and bit 8 is Ctrl. Shift gives Move and Ctrl gives Copy, each
		/// only if the source allows it. With no key held, Move is used if allowed, otherwise None.
		/// A payload that is neither an ArrayList nor files returns early and leaves the effect
		/// unchanged.
		/// </summary>
		private void ThumbnailCtl_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if ( dragDropOptions == ImGearDragDropOptions.None || dragDropOptions == ImGearDragDropOptions.Drag )
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			if ( ! e.Data.GetDataPresent( typeof(ArrayList)) &&
				! e.Data.GetDataPresent( DataFormats.FileDrop ) )
			{
				return;
			}

			if ( (e.KeyState & 4 ) == 4 && ( e.AllowedEffect & DragDropEffects.Move ) == DragDropEffects.Move ) { e.Effect = DragDropEffects.Move; }
			else if ( ( e.KeyState & 8 ) == 8 && ( e.AllowedEffect & DragDropEffects.Copy ) == DragDropEffects.Copy ) { e.Effect = DragDropEffects.Copy; }
			else if ( ( e.AllowedEffect & DragDropEffects.Move ) == DragDropEffects.Move ) { e.Effect = DragDropEffects.Move; }
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		#endregion

		/// <summary>
		/// Two flags link the item mouse handlers and the control's own drop handler. isDrag is
		/// armed by a mouse-down, and isDrop stays true while DoDragDrop's loop runs, so a drop
		/// back onto this control is recognised and ignored.
		/// </summary>
		private class DragDropItems
		{
			private bool isDrag = false;
			private bool isDrop = false;

			public bool IsDrop { get { return isDrop; } }

			public void BeginDrag()
			{
				isDrag = true;
			}
			
			
			/// <summary>
			/// Two passes: the first counts the items that have a source file, and the second fills
			/// an array of exactly that size. Page-only items are left out. It returns null when no
			/// item qualifies. The only caller passes cut as false.
			/// </summary>
			private DataObject FilesToClipboard( bool cut, System.Collections.ArrayList itemsToDrag )
			{
				int count = 0;
				foreach( ImGearThumbnailItem item in itemsToDrag )
				{
					if ( item != null && item.Source != null && item.Source.File != null )
					{
						count++;
					}
				}
				string[] fname = new string[count];
				int z=0;
				foreach( ImGearThumbnailItem item in itemsToDrag )
				{
					if ( item != null && item.Source != null && item.Source.File != null )
					{
						fname[z++] = item.Source.File.Path;
					}
				}

				if (fname != null && fname.Length > 0)
				{
					DataObject dataObject = new DataObject(DataFormats.FileDrop, fname);  
					MemoryStream dropEffect = new MemoryStream(4);
					dropEffect.Write( new Byte[] {(byte)(cut?2:5), 0, 0, 0}, 0, 4);
					// "Preferred DropEffect" is a shell clipboard format that tells a drop target
					// which effect the source prefers.
					dataObject.SetData( "Preferred DropEffect", dropEffect );
					return dataObject;
				}
				return null;
			}

			/// <summary>
			/// Runs only when armed and while the left button is down, and it disarms at once, so
			/// one press starts at most one drag. DoDragDrop blocks until the drop ends. After a
			/// Move, file-backed items are detached and removed from the shared list, and true
			/// tells the caller to re-run layout. Copy, None or no files return false.
			/// </summary>
			public bool Drag(System.Windows.Forms.Control control, ArrayList allItems, ArrayList itemsToDrag)
			{
				if (isDrag && Control.MouseButtons == MouseButtons.Left)
				{
					isDrag = false;
					isDrop = true;
					
					System.Windows.Forms.DataObject picturesData = FilesToClipboard( false, itemsToDrag );
					if ( picturesData != null )
					{
						DragDropEffects effect = control.DoDragDrop( picturesData, DragDropEffects.Copy | DragDropEffects.Move );
						isDrop = false;
						// Without this, Move doesn't work, because items are deleted during process.
						if( effect == DragDropEffects.Move )
						{
							foreach( ImGearThumbnailItem item in itemsToDrag )
							{
								if ( item == null || item.Source == null || item.Source.File == null ) { continue; }
								item.Parent = null;
								allItems.Remove( item );
							}
							return true;
						}
					}
					else { isDrop = false; }
				}
				return false;
			}
		}


		#region Selection

		/// <summary>
		/// The rubber-band selection. beginSelPoint is in panel coordinates and is used for
		/// hit-testing. beginFormPoint is in screen coordinates and places a borderless, topmost,
		/// 30% opaque form that draws the band. A start point of Point.Empty means no band is
		/// active.
		/// </summary>
		private class Selection
		{
			private System.Windows.Forms.Form rectForm = null;
			
			private System.Drawing.Point beginSelPoint = System.Drawing.Point.Empty;
			private System.Drawing.Point endFormPoint	= System.Drawing.Point.Empty;
			private System.Drawing.Point beginFormPoint = System.Drawing.Point.Empty;
			private System.Collections.ArrayList items = new ArrayList();

			public Selection()
			{
			}

			/// <summary>
			/// Keeps a reference to the control's item list and creates a new overlay on each
			/// press. The overlay starts with empty bounds, so nothing shows until the mouse moves.
			/// </summary>
			public void Begin( ArrayList items, MouseEventArgs e )
			{
				this.items = items;
				beginSelPoint = new System.Drawing.Point(e.X, e.Y);
				beginFormPoint = Control.MousePosition;

				foreach( ImGearThumbnailItem item in items ) { if ( item.Selected ) { item.Selected = false; } }

				rectForm = new System.Windows.Forms.Form();
				rectForm.Bounds = System.Drawing.Rectangle.Empty;
				rectForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				rectForm.Opacity = .3;
				rectForm.BackColor = System.Drawing.SystemColors.Highlight;
				rectForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
				rectForm.Bounds = System.Drawing.Rectangle.Empty;
				rectForm.TopMost = true;
				rectForm.ShowInTaskbar = false;
				rectForm.Show();
			}

			/// <summary>
			/// Resetting the start point to Empty makes later moves without a press do nothing
			/// except keep the overlay hidden.
			/// </summary>
			public void End()
			{
				beginSelPoint = System.Drawing.Point.Empty;
				beginFormPoint = System.Drawing.Point.Empty;
				if( rectForm != null ) rectForm.Close();
			}

			//Handle event.
			public void SelectItems(System.Windows.Forms.MouseEventArgs e, System.Drawing.Rectangle controlRect)
			{
				if ( beginSelPoint != System.Drawing.Point.Empty )
				{
					// An item is selected only if its bounds lie fully inside the band. Items
					// partly covered are deselected. Example: a drag from (50,60) to (10,200)
					// gives the band x=10, y=60, width 40, height 140.
					if ( beginSelPoint.X != e.X || beginSelPoint.Y != e.Y )
					{
						System.Drawing.Point endSelPoint = new System.Drawing.Point( e.X, e.Y );
						System.Drawing.Rectangle rect = GetNormRect( beginSelPoint.X, beginSelPoint.Y, endSelPoint.X, endSelPoint.Y );

						foreach( ImGearThumbnailItem item in items )
						{
							if ( rect.Contains( item.Bounds ) ) 
							{ 
								item.Selected = true;
							}  
							else 
							{ 
								item.Selected = false;
							}
						}
						
						endFormPoint = Control.MousePosition;
						
						// The overlay's far corner is clamped to the control's screen rectangle,
						// while the start corner stays where the press happened.
						if ( endFormPoint.X > controlRect.Right ) { endFormPoint.X = controlRect.Right; } 
						else if ( endFormPoint.X < controlRect.Left ) { endFormPoint.X = controlRect.Left; }

						if ( endFormPoint.Y > controlRect.Bottom ) { endFormPoint.Y = controlRect.Bottom; }
						else if ( endFormPoint.Y < controlRect.Top ) { endFormPoint.Y = controlRect.Top; }

						rectForm.Bounds = GetNormRect( beginFormPoint.X, beginFormPoint.Y, endFormPoint.X, endFormPoint.Y );

						return;
					}
				}
				if( rectForm != null ) rectForm.Bounds = System.Drawing.Rectangle.Empty;
			}
			
			/// <summary>
			/// Acts only on an item that is not yet selected, so clicking a selected item never
			/// toggles it off. Without multiSelect, the earlier selection is cleared first.
			/// </summary>
			public void SelectItem( System.Collections.ArrayList selectedItems, ImGearThumbnailItem item, bool multiSelect )
			{
				if ( item.Selected == false ) 
				{
					if ( !multiSelect )
					{
						foreach ( ImGearThumbnailItem curItem in selectedItems ) { curItem.Selected = false; }
					}
					item.Selected = true;
				}
			}
			
			/// <summary>
			/// Builds a rectangle from two corners in any order, with non-negative width and
			/// height.
			/// </summary>
			private System.Drawing.Rectangle GetNormRect(int x1, int y1, int x2, int y2)
			{
				int x = Math.Min(x1, x2);
				int y = Math.Min(y1, y2);
				int width = Math.Abs(x1 -x2);
				int height = Math.Abs(y1 - y2);

				return new System.Drawing.Rectangle(x, y, width, height);
			}
		}
		#endregion


		//Custom sorting
		private class ItemsComparer : IComparer
		{
			ImGearSortOptions sortOptions;
			public ItemsComparer(ImGearSortOptions sortOptions)
			{ 
				this.sortOptions = sortOptions;
			}

			/// <summary>
			/// Title sorts use string.Compare, and descending simply negates its result. Every
			/// other option returns 0, so all items compare equal.
			/// </summary>
			int IComparer.Compare( object o1, object o2 ) 
			{
				ImGearThumbnailItem item1 = (ImGearThumbnailItem)o1;
				ImGearThumbnailItem item2 = (ImGearThumbnailItem)o2;
				switch ( sortOptions )
				{
					case ImGearSortOptions.TitleAscending:
						return string.Compare(item1.Title, item2.Title);
					case ImGearSortOptions.TitleDescending:
						return -string.Compare(item1.Title, item2.Title);						
				}
				return 0;
			}
		}
	}
   
}
